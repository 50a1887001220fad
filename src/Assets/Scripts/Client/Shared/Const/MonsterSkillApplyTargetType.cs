namespace Core
{
    ///<summary>
    ///몬스터 스킬 적용 대상 타입.
    ///</summary>
    public enum MonsterSkillApplyTargetType
    {
        /// <summary>
        /// SingleTarget is 0, so a default value means a single target.
        /// </summary>
        SingleTarget = 0,                       //싱글 타겟.
        MultiTargetInDist,                      //멀티 타겟, 최대 거리 이내.
        MultiTargetInCircleOfSelf,              //멀티 타겟, 스킬 시전자 기준 원 내부.
        MultiTargetInBoxOfSelf,                 //멀티 타겟, 스킬 시전자 기준 사각 내부.
        MultiTargetInCircleOfDest,              //멀티 타겟, 스킬 대상지 기준 원 내부.
        MultiTargetInBoxOfDest,                 //멀티 타겟, 스킬 대상지 기준 사각 내부.
        ToSelf,					                //자신.
        AngerTarget,                            //분노하여 쫒는 대상.
        AllTarget,                              //전체 타겟.
        /// <summary>
        /// MaxCount is 9, one past AllTarget, so new targets go before it.
        /// </summary>
        MaxCount,
    }
}
