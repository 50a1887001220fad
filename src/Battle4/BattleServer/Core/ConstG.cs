namespace Core {
    // 배틀 서버(Brain) 에서 쓰는 공용 상수.
    public static class ConstG {
        // 스킬 마크 (SkillHeaderInfo.skillMarkType 비트)
        public const int SKILL_MARK_TYPE_NEAR_FIND = MonsterSkillMarkType.NearToTarget;
        public const int SKILL_MARK_TYPE_FAR_FIND = MonsterSkillMarkType.FarToTarget;
        public const int SKILL_MARK_TYPE_SELF_TARGET = MonsterSkillMarkType.OnlySelf;
        public const int SKILL_MARK_TYPE_SHOUT = MonsterSkillMarkType.Global;

        // 뉴타입으로 증가하는 능력치 범위
        public const int ABILITY_BEGIN = (int)MonsterAbilityType.BaseAbilityStart;
        public const int ABILITY_END = (int)MonsterAbilityType.BaseAbilityEnd;

        // 버프/디버프 값 타입 (MutableBuffDebuff: 1 상수 증감, 2 비율 증감)
        public const int OP_TYPE_PERCENT = (int)Constant.AbilityValType.Percent;

        // 최대 HP 를 참조하는 힐 (SkillHealOpInfo.calcAmount.refAbility1)
        public const int HEAL_REF_ABILITY_MAX_HP = (int)MonsterAbilityType.MaxHpRate;

        // 스킬 적용 대상 (SkillHeaderInfo.applyTargetType)
        public const int TARGET_TYPE_MYSELF = (int)MonsterSkillApplyTargetType.ToSelf;
        public const int TARGET_TYPE_PARTY = (int)MonsterSkillApplyTargetType.AllTarget;
    }
}
