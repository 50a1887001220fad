using UnityEngine;

public enum DropItemType
{
    ITEM = 0,   // 걍 랜덤 드랍 아이템. 아이템 테이블에서 찾으면 됨.
    MONSTER,    // 랜덤 드랍 몬스터 1마리. 몬스터 테이블에서 찾지 말고 몬스터 아이템 테이블에서 찾으셈.
    /// <summary>
    /// NONE is 2; the default value 0 is ITEM.
    /// </summary>
    NONE,
}
