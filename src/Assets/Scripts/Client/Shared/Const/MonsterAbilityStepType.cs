namespace Core
{
    ///<summary>
    ///몬스터 능력치 증감 단계 비율 타입.
    ///[증감 비율 타입별 설명]
    ///-VeryLow  : 매우 낮음.
    ///-Low      : 낮음.
    ///-Normal   : 노말.
    ///-High     : 높음.
    ///-VeryHigh : 매우 높음.
    ///</summary>
    public enum MonsterAbilityStepType
    {
        None = 0,

        VeryLow,
        Low,
        Low_1,
        Low_2,

        Normal,
        Normal_1,
        Normal_2,

        High,
        VeryHigh,
        SuperHigh,

        MaxCount,

        /// <summary>
        /// At 12 it sits past MaxCount (11), outside the counted range.
        /// </summary>
        LinkSkill,      //연계 스킬 (능력치가 아니라 표시하지 않음).
    }
}
