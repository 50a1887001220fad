using UnityEngine;

public enum SelectTrainingMonsterType
{
    /// <summary>
    /// MainMonster is 0 and the default.
    /// </summary>
    MainMonster = 0,            // 메인 몬스터
    StrengthenOfferingMonster,  // 강화할 몬스터
    MixSecondMonster,           // 합성할 몬스터
    EvolutionOfferingMonster,   // 진화 때 사용할 몬스터
}
