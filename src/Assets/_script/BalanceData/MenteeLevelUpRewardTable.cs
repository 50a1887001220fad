/*
 * Pairs the mentor's level-up reward with the mentee's. Each is a preset of currency amounts plus
 * item and monster fields. The constructor creates both presets, so neither is null on a new
 * instance.
 */
namespace Core
{
    public class MenteeLevelUpRewardPresetInfo
    {
        public MenteeLevelUpRewardPresetInfo() 
        {
            energy = 0;
            gold = 0;
            crystal = 0;
            honorPoint = 0;
            // Amounts start at 0. Item, race, grade and gotcha grade fields start at -1, and
            // monsterRoleType alone starts at 0.
            itemType = -1;
            itemNum = 0;
            monsterRaceType = -1;
            monsterGrade = -1;
            monsterRoleType = 0;
            monsterGotchaMinGrade = -1;
            monsterGotchaMaxGrade = -1;
        }
        
        public int energy;
        public int gold;
        public int crystal;
        public int honorPoint;
        public int itemType;
        public int itemNum;
        public int monsterRaceType;
        public int monsterRoleType;
        public int monsterGrade;
        public int monsterGotchaMinGrade;
        public int monsterGotchaMaxGrade;
    }

    public class MenteeLevelUpRewardInfo
    {
        public MenteeLevelUpRewardInfo ()
        {
            mentorReward = new MenteeLevelUpRewardPresetInfo();
            menteeReward = new MenteeLevelUpRewardPresetInfo();
        }
        
        public MenteeLevelUpRewardPresetInfo mentorReward;
        public MenteeLevelUpRewardPresetInfo menteeReward;
    }
}
