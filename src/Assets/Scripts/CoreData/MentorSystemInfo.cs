/*
 * Holds mentor and mentee balance settings and picks a dismiss grace period by mentee level,
 * searching the level-banded entries in dismissGracePeriods for the tightest band that still
 * covers the level and otherwise using defaultDismissGracePeriod.
 */
namespace Core
{
    using System.Collections.Generic;

    public class MentorSystemInfo
    {
        public int maxMenteeNum;
        public int menteeLevelLimit;
        public int minMentorLevel;
        public int menteeGraduateLevel;

        public int defaultDismissGracePeriod;
        public List<MenteeDismissGracePeriodInfo> dismissGracePeriods;

        public Dictionary<int, MenteeLevelUpRewardInfo> menteeLevelUpRewards;

        public MentorSystemInfo()
        {
            maxMenteeNum = 0;
            minMentorLevel = 0;

            menteeLevelLimit = 0;
            menteeGraduateLevel = 0;
            defaultDismissGracePeriod = 0;
            dismissGracePeriods = new List<MenteeDismissGracePeriodInfo>();
            menteeLevelUpRewards = new Dictionary<int, MenteeLevelUpRewardInfo>();
        }

       /// <summary>
       /// Picks the entry with the smallest maxLevel that is at least level, and the earlier entry
       /// wins a tie. Example: bands with maxLevel 10 (grace 3) and maxLevel 30 (grace 7) give 7
       /// for level 12. Level 31 or an empty list gives the default.
       /// </summary>
       public int getMenteeDismissGracePeriod(int level)
       {
            int minMaxLevel = 99999;
            int bestIdx = -1;
            for(int i = 0; i < dismissGracePeriods.Count; ++i)
            {
                if (level <= dismissGracePeriods[i].maxLevel && minMaxLevel > dismissGracePeriods[i].maxLevel)
                {
                    minMaxLevel = dismissGracePeriods[i].maxLevel;
                    bestIdx = i;
                }
            }

            if (bestIdx != -1)
                return dismissGracePeriods[bestIdx].gracePeriod;

            return defaultDismissGracePeriod;
       }
    }
}
