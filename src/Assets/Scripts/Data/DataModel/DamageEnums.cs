using UnityEngine;


namespace Core {
    // 데미지 타입,복수 개 사용가능
    // Flag로 사용됨으로 값을 2의 배수로 해야 함
    public enum DamageEnumType
    {
        None = 0,

        /// <summary>
        /// Each value is a single bit so kinds combine with |, e.g. Fire | Ice = 192; the numbers
        /// match the DamageType constants.
        /// </summary>
        Bow      = 1,

        Gun      = 2,

        Hand     = 4,

        Blade    = 8,

        // -----------------
        // 이하 시스템 설정된 속성들
        Blunt    = 16,

        Spear    = 32,

        // -----------
        // 이하 마법 공격들
        Fire = 64,

        Ice = 128,

        Lightning = 256,

        Poison = 512,

        Holy = 1024,

        Dark = 2048
    }
}
