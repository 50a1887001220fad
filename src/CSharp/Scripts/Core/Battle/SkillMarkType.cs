namespace Core
{
    // 스킬 마크 판별값
    public enum SkillMarkType
    {
        None        = 0,
        Physical    = MonsterSkillMarkType.Blow | MonsterSkillMarkType.Bow | MonsterSkillMarkType.Gun,  // 물리 스킬
    }
}
