using System;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Core
{
    // 몬스터 쉴드 버프/디버프값. 값이 아니라 복사해서 쓰도록 하자.
    [Serializable]
    public class MonsterShield : ICloneable
    {
        /// <summary>
        /// Matched with &amp; against the incoming type, so any shared bit counts as a match.
        /// </summary>
        public int weakDmgType; // 약점 속성 데미지. 속성, TM_MonsterDamageType 의 비트마스크.
        public int dmgDecRate; // 피격 데미지 감소율.
        /// <summary>
        /// decreaseShieldHp never lowers it below 0 and skips shields already at 0.
        /// </summary>
        public int hp; // 체력. 0이면 부서진 상태.
        public int regenDelay; // 몇 밀리초 딜레이 후 재생성 되냐.
        public int index; // 몇 번 째 쉴드인지 초기화해주자.

        public MonsterShield()
        {
            weakDmgType = 0;
            dmgDecRate = 0;
            hp = 0;
            regenDelay = 0;
        }

        /// <summary>
        /// This constructor leaves index at 0; setIndex assigns it.
        /// </summary>
        public MonsterShield(int weakDmgType, int dmgDecRate, int hp, int regenDelay)
        {
            this.weakDmgType = weakDmgType;
            this.dmgDecRate = dmgDecRate;
            this.hp = hp;
            this.regenDelay = regenDelay;
        }

        public void setIndex(int idx)
        {
            index = idx;
        }

        public int getIndex()
        {
            return index;
        }

        public object Clone()
        {
            // All fields are ints, so the clone shares nothing with the source.
            MonsterShield archive = new MonsterShield
            {
                weakDmgType = this.weakDmgType,
                dmgDecRate = this.dmgDecRate,
                hp = this.hp,
                regenDelay = this.regenDelay,
                index = this.index,
            };
            return archive;
        }
    }
}
