namespace Core
{
    // 버프/디버프 갱신 계기 (MonsterSkillKeepType)
    public enum BuffDebuffType
    {
        Damaged = MonsterSkillKeepType.OnBeAttacked,    // 맞았을 때
    }
}
