/*
 * Skill balance entry whose getUpgradeGold prices an upgrade linearly from tarLevel 2, where the
 * cost equals the base, with a steeper slope for higher levels.
 */
namespace Core
{
    public class GuildSkillInfo
    {
        public GuildSkillInfo()
        {
            skillType = 0;
            maxLevel = 1;
            upgradeCostGoldBase = 0;
            upgradeCostGoldInc = 0;
            upgradeCostGoldInflect = 0;
            upgradeCostGoldInflectLevel = 0;
        }

        /// <summary>
        /// Example: base 100, inc 10, inflect 5, inflectLevel 4 and tarLevel 6 give incStep 1, inc
        /// 15 and cost 100 + 4 * 15 = 160. An inflectLevel of 0 skips the step.
        /// </summary>
        public int getUpgradeGold(int tarLevel)
        {
            // 황금비율 계수 추가 처리
            int incStep = 0;
            if (0 < upgradeCostGoldInflectLevel)
            {
                incStep = tarLevel / upgradeCostGoldInflectLevel;
            }
            int addBase = incStep * upgradeCostGoldInflect;
            int inc = upgradeCostGoldInc + addBase;
            
            return upgradeCostGoldBase + ((tarLevel - 2) * inc);
        }

        public int skillType;
        public int maxLevel;
        
        public int upgradeCostGoldBase;
        public int upgradeCostGoldInc;
        
        public int upgradeCostGoldInflect;
        public int upgradeCostGoldInflectLevel;
    }
}
