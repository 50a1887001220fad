namespace Core
{
    // 브레인이 고르는 스킬 묶음 (스킬 마크 비트, 하나라도 맞으면 선택)
    public enum TM_SkillSetType
    {
        Monster_Default = MonsterSkillMarkType.Default,                                     // 기본 공격
        PileBlow        = MonsterSkillMarkType.Blow | MonsterSkillMarkType.Bow | MonsterSkillMarkType.Gun,   // 물리 공격
        Growl           = MonsterSkillMarkType.MeleeAnger | MonsterSkillMarkType.RangeAnger
                        | MonsterSkillMarkType.MagicAnger | MonsterSkillMarkType.AllAnger,  // 도발(분노)
    }
}
