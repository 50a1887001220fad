namespace Core
{
    ///<summary>
    ///몬스터 스킬 트리거 타입.
    ///</summary>
    public enum MonsterSkillTriggerType
    {
        Normal = 0,                 //일반.
        OnHpIsOver,                 //HP가 일정 수치 이상일 때.
        OnHpIsUnder,		        //HP가 일정 수치 이하일 때.
        OnNewType,					//특수 능력 발동시.


        /// <summary>
        /// Values 4 to 19 are unused. Reaction triggers form the inclusive range 20 to 23.
        /// </summary>
        ReactionTrigger_Start       = 20,   //리액션 트리거 시작.
        OnDead                      = 20,   //사망시.
        OnDamaged                   = 21,   //데미지를 받았을 때, 맞았을 때만 발동(타게팅 대상x).
        OnBattleStarted             = 22,   //전투가 시작되었을 때 1회만 발동.
        OnEvade                     = 23,   //회피했을 때.
        ReactionTrigger_End         = 23,

        /// <summary>
        /// These share values with OnDead (20) and OnEvade (23), so a switch cannot list both names
        /// of a pair.
        /// </summary>
        OnWorldObjSkillAttacked     = ReactionTrigger_Start,    //리액션 트리거 범위의 처음.
        OnHeal                      = ReactionTrigger_End,      //리액션 트리거 범위의 끝.
    }
}
