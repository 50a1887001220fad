namespace Core
{
    // 몬스터 몸에서 일어나는 일로 발동하는 리액션 스킬 트리거 (스킬 헤더의 triggerType)
    public enum TM_SkillTriggerType
    {
        None            = (int)MonsterSkillTriggerType.Normal,
        Killed          = (int)MonsterSkillTriggerType.OnDead,
        Damaged         = (int)MonsterSkillTriggerType.OnDamaged,
        MarchEnd        = (int)MonsterSkillTriggerType.OnBattleStarted,
        EvadeSuccess    = (int)MonsterSkillTriggerType.OnEvade,
    }
}
