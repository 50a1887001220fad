namespace Core
{
    // 스킬 타입으로 스킬 성격 판별
    public static class MonsterSkillTypeUtil
    {
        // 일상적으로 쓰는 물리 공격 스킬
        public static bool isDefaultPhysicalAtkSkill(int skillType)
        {
            SkillInfo info = BalanceManager.getSkillTable().getInfo(skillType);
            return info != null && MonsterSkillMarkType.isDefaultPhysicalAtkSkillMarkType(info.header.skillMarkType);
        }

        // 일상적으로 쓰는 마법 공격 스킬
        public static bool isDefaultMagicAtkSkill(int skillType)
        {
            SkillInfo info = BalanceManager.getSkillTable().getInfo(skillType);
            return info != null && Global.checkType(info.header.skillMarkType, MonsterSkillMarkType.Default | MonsterSkillMarkType.Magic);
        }

        // 자기 체력을 깎는(자폭) 스킬
        public static bool isSuicideSkill(int skillType)
        {
            SkillInfo info = BalanceManager.getSkillTable().getInfo(skillType);
            return info != null && info.selfDamageOp.Count > 0;
        }
    }
}
