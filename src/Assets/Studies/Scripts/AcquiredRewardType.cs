using UnityEngine;

// 리워드를 뽑은 종류(?)
// Normal:일반 리워드(TID가 딸려서 오는 종류)
// Rare:레어 리워드(레어 리워드 정보가 별도로 있음)
public enum AcquiredRewardType
{
    /// <summary>
    /// None is 0, the value of an unset field; real kinds are 1 and 2.
    /// </summary>
    None=0,
    Normal=1,
    Rare=2,
}
