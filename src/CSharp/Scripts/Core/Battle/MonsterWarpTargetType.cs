namespace Core
{
    // 워프로 옮길 기준 (SkillWarpOpInfo.targetType)
    public enum MonsterWarpTargetType
    {
        Target  = 0,    // 스킬 대상
        Invoker = 1,    // 리액션을 일으킨 놈
        Self    = 2,    // 스킬 쓴 자신
    }
}
