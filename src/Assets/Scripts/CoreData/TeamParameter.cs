/*
 * Holds team-wide balance values and the formulas that turn a team, skill or storage level into a
 * limit. Most limits are linear: a default plus a per-level increment times (level - 1), so level
 * 1 yields the default. Energy is also capped, and friend slots grow in steps. The team skill,
 * guild skill and mentee reward tables are int-keyed dictionaries that keep the first entry added
 * for a key, and their lookups return null or 0 for a missing key. checkUnderMaxCost joins the
 * cost formula with the monster parameter table to validate a team's placed tactics.
 */
namespace Core
{
    using System.Collections.Generic;

    /// <summary>
    /// One cap on tactics slots for a stage and level index; Create fills all three fields in one
    /// call.
    /// </summary>
    public class MaxTacticsMonstersLimit
    {
        public int stageId;
        public int levelIdx;
        public int maxNum;

        public MaxTacticsMonstersLimit() { }

        public static MaxTacticsMonstersLimit Create(int _stageId, int _levelIdx, int _maxNum)
        {
            MaxTacticsMonstersLimit mtml = new MaxTacticsMonstersLimit();
            mtml.stageId = _stageId;
            mtml.levelIdx = _levelIdx;
            mtml.maxNum = _maxNum;
            return mtml;
        }
    }


    public class TeamParameter : BalanceData
    {
        public List<int> initialMonsterRaces1;
        public List<int> initialMonsterRaces2;

        public int initialGold;
        public int initialCrystal;

        public int defaultMaxNumItems;
        public int incMaxNumItemsPerStorageLevel;

        public int maxLevel;
        public ExpTableInfo expTableInfo;
        public VipExpTableInfo vipExpTableInfo;

        public int maxEnergyIncPerLevel;
        public int maxEnergyBase;
        public int maxEnergyLimit;
        public int rechargeEnergyTime;     //초단위
        public int EnergyPrice;
        public int EnergyAmount;

        public int defaultMaxHonorPoint;
        public int incHonorPointPerTeamLevel;

        public int helperUseDelay;      // 시간( 초 단위 )
        public int mentorUseDelay;      // 시간( 초단위 )

        public int mailKeepTime;

        public int defaultMaxFriendNum;
        public int incMaxFriendNumPerLevel;
        public int incMaxFriendNumAmount;

        public int inviteFriendIntervalTime;        //초단위

        public int defaultMaxCost;
        public int incMaxCostPerLevel;

        public int defaultMaxNumMonsters;
        public int incMaxNumMonstersPerManagingLevel;

        public int maxNumMonstersInTactics;
        public int minNumMonstersInTactics;
        public List<MaxTacticsMonstersLimit> maxTacticsMonstersLimits;

        public Dictionary<int, TeamSkillInfo> teamSkillMap;

        public Dictionary<int, GuildSkillInfo> guildSkillMap;
        public GuildInfo guildInfo;

        public int minTeamNameLength;
        public int maxTeamNameLength;
        public int maxBeRecommendedNum;

        public MentorSystemInfo mentorSystemInfo;

        public int maxRemodelPoint;
        public int rechargeRemodelPointTime;

        public int matShopInitSlotNum;
        public int matShopMaxSlotNum;
        public int matShopSlotPrice;        // 슬롯 구매 가격
        public int matShopRefreshPrice;     // 갱신 구매 가격

        public float maxMana;           // 필살기
        public float manaPerTick;
        public float manaPerKill;
        public float manaPerDeath;

        public float manaToUseNewType;
        public int newTypeTick;

        /// <summary>
        /// Creates the lists, maps and nested tables so the add and find methods work on a fresh
        /// instance.
        /// </summary>
        public TeamParameter()
        {
            initialMonsterRaces1 = new List<int>();
            initialMonsterRaces2 = new List<int>();

            expTableInfo = new ExpTableInfo();

            teamSkillMap = new Dictionary<int, TeamSkillInfo>();
            guildSkillMap = new Dictionary<int, GuildSkillInfo>();
            guildInfo = new GuildInfo();

            mentorSystemInfo = new MentorSystemInfo();

            initialGold = 0;
            initialCrystal = 0;
            defaultMaxNumItems = 0;
            incMaxNumItemsPerStorageLevel = 0;

            maxLevel = 0;
            rechargeEnergyTime = 0;

            defaultMaxHonorPoint = 0;
            incHonorPointPerTeamLevel = 0;

            helperUseDelay = 0;
            mailKeepTime = 0;

            defaultMaxFriendNum = 0;
            incMaxFriendNumPerLevel = 0;
            incMaxFriendNumAmount = 0;

            inviteFriendIntervalTime = 0;

            defaultMaxCost = 0;
            incMaxCostPerLevel = 0;

            defaultMaxNumMonsters = 0;
            incMaxNumMonstersPerManagingLevel = 0;

            maxNumMonstersInTactics = 0;
            minNumMonstersInTactics = 0;
            maxTacticsMonstersLimits = new List<MaxTacticsMonstersLimit>();

            minTeamNameLength = 0;
            maxTeamNameLength = 0;
            maxBeRecommendedNum = 0;

            
            maxRemodelPoint = 0;
            rechargeRemodelPointTime = 0;

            matShopInitSlotNum = 0;
            matShopMaxSlotNum = 0;
            matShopSlotPrice = 0;
            matShopRefreshPrice = 0;

            maxMana = 0;
            manaPerTick = 0;
            manaPerKill = 0;
            manaPerDeath = 0;

            manaToUseNewType = 0;
            // Starts at -1, while every other number assigned here starts at 0.
            newTypeTick = -1;
        }
        /// <summary>
        /// Appends the race as an int to list 1 or 2 and keeps duplicates. Any other type is
        /// silently ignored, because getInitialMonsterRaces returns null for it.
        /// </summary>
        public void addInitialMonsterRace(int type, MonsterRaceType race)
        {
            List<int> initialRaces = getInitialMonsterRaces(type);
            if (initialRaces == null)
                return;

            initialRaces.Add((int)race);
        }
        /// <summary>
        /// Only types 1 and 2 map to a list. The returned list is the live field, so adding to it
        /// changes this table.
        /// </summary>
        public List<int> getInitialMonsterRaces(int type)
        {
            switch(type)
            {
                case 1: return initialMonsterRaces1;
                case 2: return initialMonsterRaces2;
            }
            return null;
        }
        /// <summary>
        /// Delegates to expTableInfo, which the constructor creates.
        /// </summary>
        public int calcMaxExp(int teamLevel)
        {
            return expTableInfo.TeamCalcMaxExp(teamLevel); 
        }

        public int getVipLevel(int vipExp)
        {
            return vipExpTableInfo.getLevel(vipExp);
        }
        public float getVipExpRate(int vipExp)
        {
            return vipExpTableInfo.getExpRate(vipExp);
        }

        public int calcMaxFriendNum(int teamLevel)
        {
            // Integer division makes friend slots rise in steps, one step every
            // incMaxFriendNumPerLevel levels, so that field must be nonzero or this throws.
            // Example: default 20, step 10, amount 5 and level 25 give 20 + (24 / 10) * 5 = 30.
            int maxFriendNum = ((teamLevel-1)/incMaxFriendNumPerLevel) * incMaxFriendNumAmount;
            return defaultMaxFriendNum + maxFriendNum;
        }
        public int calcMaxNumMonsters(int managingSkillLevel)
        {
            // Example: default 30, increment 5 and skill level 3 give 40. Level 1 gives the
            // default, and level 0 falls below it.
            int maxNumMonsters = incMaxNumMonstersPerManagingLevel * (managingSkillLevel-1);
            return defaultMaxNumMonsters + maxNumMonsters;
        }
        /// <summary>
        /// Applies the same linear rule to item slots, keyed by storage skill level.
        /// </summary>
        public int calcMaxNumItems(int storageSkillLevel)
        {
            int maxNumItems = incMaxNumItemsPerStorageLevel * (storageSkillLevel-1);
            return defaultMaxNumItems + maxNumItems;
        }

        /// <summary>
        /// The honor cap grows by incHonorPointPerTeamLevel for each level past 1.
        /// </summary>
        public int calcMaxHonorPoint(int teamLevel)
        {
            int maxHonorPoint = incHonorPointPerTeamLevel * (teamLevel-1);
            return defaultMaxHonorPoint + maxHonorPoint;
        }

        /// <summary>
        /// The first info registered for a skill type wins, and later adds for that type are
        /// dropped without error.
        /// </summary>
        public void addTeamSkill(TeamSkillType skillType, TeamSkillInfo info)
        {
            if (teamSkillMap.ContainsKey((int)skillType) == false)
                teamSkillMap.Add((int)skillType, info);
        }

        public TeamSkillInfo findTeamSkill(int skillType)
        {
            if (teamSkillMap.ContainsKey(skillType) == false)
                return null;

            return teamSkillMap[skillType];
        }

        /// <summary>
        /// An unknown skill type yields 0 rather than throwing, the same value a free upgrade would
        /// give.
        /// </summary>
        public int getTeamSkillUpgradeGold(int skillType, int tarLevel)
        {
            TeamSkillInfo info = findTeamSkill(skillType);
            if (info != null)
                return info.getUpgradeGold(tarLevel);

            return 0;
        }

        public int getTeamSkillUpgradeCrystal(int skillType, int tarLevel)
        {
            TeamSkillInfo info = findTeamSkill(skillType);
            if (info != null)
                return info.getUpgradeCrystal(tarLevel);

            return 0;
        }

        /// <summary>
        /// Uses the same first-one-wins rule as addTeamSkill.
        /// </summary>
        public void addGuildSkill(GuildSkillType skillType, GuildSkillInfo info)
        {
            if (guildSkillMap.ContainsKey((int)skillType) == false)
                guildSkillMap.Add((int)skillType, info);
        }

        public GuildSkillInfo findGuildSkill(int skillType)
        {
            if (guildSkillMap.ContainsKey(skillType))
                return guildSkillMap[skillType];

            return null;
        }

        public int getGuildSkillUpgradeGold(int skillType, int tarLevel)
        {
            GuildSkillInfo info = findGuildSkill(skillType);
            if (info != null)
                return info.getUpgradeGold(tarLevel);

            return 0;
        }

        /// <summary>
        /// Mark types missing from guildInfo.markInfos cost 0 crystals.
        /// </summary>
        public int getGuildMarkUnlockCrystal(int markType)
        {
            if (guildInfo.markInfos.ContainsKey(markType) == false)
                return 0;

            return guildInfo.markInfos[markType].priceCrystal;
        }
        /// <summary>
        /// Rewards are stored in mentorSystemInfo, and a level that already has a reward keeps its
        /// first one.
        /// </summary>
        public void addMenteeLevelUpReward(int level, MenteeLevelUpRewardInfo info)
        {
            if (mentorSystemInfo.menteeLevelUpRewards.ContainsKey(level))
                return;

            mentorSystemInfo.menteeLevelUpRewards.Add(level, info);
        }
        public MenteeLevelUpRewardInfo findMenteeLevelUpReward(int level)
        {
            if(mentorSystemInfo.menteeLevelUpRewards.ContainsKey(level))
                return mentorSystemInfo.menteeLevelUpRewards[level];
            return null;
        }

        /// <summary>
        /// Growth is linear and capped at maxEnergyLimit. Example: base 50, increment 2 and level
        /// 11 give 70, which is cut to 60 when the limit is 60.
        /// </summary>
        public int calcMaxEnergy(int teamLevel)
        {
            int incEnergy = maxEnergyIncPerLevel * (teamLevel - 1);
            int result = maxEnergyBase + incEnergy;
            if (result > maxEnergyLimit)
                result = maxEnergyLimit;

            return result;
        }
        public int calcMaxCost(int teamLevel)
        {
            // Example: default 20, increment 3 and team level 5 give 32.
            int maxReserve = (teamLevel - 1) * incMaxCostPerLevel;
            return defaultMaxCost + maxReserve;
        }

        /// <summary>
        /// Sums the cost of each monster placed on the grid, taking costs from the monster
        /// parameter table by grade and race, and checks that the total fits calcMaxCost for the
        /// team's level.
        /// </summary>
        public bool checkUnderMaxCost(MonsterTeamInfo teamInfo)
        {
            int maxCost = calcMaxCost(teamInfo.level);
            int reserveCost = 0;
            for (int i = 0; i < teamInfo.tactics.personal.Count; ++i)
            {
                // A -1 on either axis marks an unplaced slot, which adds no cost.
                if (teamInfo.tactics.personal[i].posx == -1 || teamInfo.tactics.personal[i].posy == -1)
                    continue;

                MonsterInfo monsterInfo = teamInfo.findMonster(teamInfo.tactics.personal[i].monsterUid);
                // A placed uid that the team does not own fails the whole check at once.
                if (monsterInfo == null)
                    return false;

                int mCost = BalanceManager.getMonsterParameter().getCost(monsterInfo.grade, monsterInfo.raceType);
                reserveCost += mCost;
            }

            // A total equal to the cap still passes.
            if (reserveCost > maxCost)
                return false;

            return true;
        }
    }
}
