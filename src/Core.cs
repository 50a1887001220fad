/*
 * Computes the results of battles and monster strengthening: experience and level gains, gold and
 * other currencies, random item and monster drops, unlocks and VIP level. createRewardInfo is the
 * main path. It levels the scored monsters and the team from a reward preset scaled by percentage
 * bonuses. It then rolls items through gotchaItem and selectItemIfGroup and a monster through a
 * generator, all from one seeded MersenneTwister, so a seed reproduces the draws. New levels are
 * written back into the passed MonsterTeamInfo, and achievement updaters add to the same
 * RewardInfo, which is passed by ref; the nested classes are the cloneable data carried between
 * these steps.
 */
using System;
using System.Collections.Generic;

namespace Core
{
    public static class Reward
    {
        /// <summary>
        /// Builds a RewardInfo that holds only what the battle-finish achievement updater adds;
        /// with a null teamInfo it returns an empty RewardInfo.
        /// </summary>
        public static RewardInfo createFinishRewardInfo(BattleType battleType, int stageId, MonsterTeamInfo teamInfo)
        {
            var rewardInfo = new RewardInfo();
            if (teamInfo != null)
            {
                // Called with the team's current level before the updater runs against teamInfo,
                // the same order every path here uses.
                AchievementHelper.CombineWithNewAchievement(teamInfo, teamInfo.level);
                new AchievementUpdater_FinishBattle(battleType, stageId).Update(teamInfo, ref rewardInfo);
            }

            return rewardInfo;
        }

        /// <summary>
        /// Fills one RewardInfo in a fixed order: monster exp, team exp, gold and currencies, item
        /// drops, a monster drop, the PvE achievement, then costume and energy. rewardPreset is
        /// dereferenced unconditionally, while teamInfo, scoreInfo and bonusInfo may each be null
        /// and only skip their parts. Pass -1 for clearedStageId or clearedLevelIdx to skip the
        /// stage achievement.
        /// </summary>
        public static RewardInfo createRewardInfo(int randSeed, int clearedStageId, int clearedLevelIdx, int avgRank, MonsterTeamInfo teamInfo, ScoreInfo scoreInfo, BonusInfo bonusInfo, RewardPresetInfo rewardPreset, bool isSkipExpPotionItem = true)
        {
            var rewardInfo = new RewardInfo();
            if (teamInfo != null)
            {
                AchievementHelper.CombineWithNewAchievement(teamInfo, teamInfo.level);
            }

            // Monster exp is granted only when the preset's monsterExp is positive, so a preset of
            // 0 leaves monsterExps empty.
            if (teamInfo != null && rewardPreset.monsterExp > 0)
            {
                var newExps = new List<MonsterAndScore>();
                // Only score entries whose uid is found in the team get exp; with a null scoreInfo
                // no monster gains anything.
                if (scoreInfo != null)
                {
                    for (int i = 0; i < scoreInfo.monsters.Count; i++)
                    {
                        var m = teamInfo.findMonster(scoreInfo.monsters[i].monsterUid);
                        if (m == null)
                        {
                            continue;
                        }

                        var mns = new MonsterAndScore();
                        mns.monster = m;
                        mns.score = scoreInfo.monsters[i].score;
                        mns.isDead = scoreInfo.monsters[i].isDead;
                        newExps.Add(mns);
                    }
                }

                for (int i = 0; i < newExps.Count; i++)
                {
                    var mns = newExps[i];
                    var monster = mns.monster;
                    if (monster == null)
                    {
                        continue;
                    }

                    int mainExp = rewardPreset.monsterExp;
                    int lv = monster.level;
                    int maxLv = monster.maxLevel;
                    int score = newExps[i].score;
                    bool isLevelUp = false;

                    // Bonuses are percentages and apply only above 100, truncated by integer
                    // division: a preset of 33 with a bonus of 150 gives 33 * 150 / 100 = 49.
                    if (bonusInfo != null && bonusInfo.monsterExpBonus > 100)
                    {
                        mainExp = mainExp * bonusInfo.monsterExpBonus / 100;
                    }

                    int gainExp = mainExp;
                    int newExp = 0;
                    // The total exp repeatedly pays for the next level's threshold. For example,
                    // if calcMaxExp gives 80 for level 3 and 90 for level 4, a level-3 monster
                    // with 40 exp gaining 100 has 140; paying 80 leaves 60 at level 4, which is
                    // short of 90, so it stops there.
                    if (lv < maxLv)
                    {
                        newExp = monster.exp + gainExp;

                        while (lv < maxLv)
                        {
                            int nextExp = BalanceManager.getMonsterParameter().calcMaxExp(lv);

                            int remainExp = newExp - nextExp;
                            if (remainExp >= 0)
                            {
                                isLevelUp = true;
                                newExp = remainExp;
                                lv++;
                            }
                            else
                            {
                                break;
                            }
                        }

                        // Leftover exp at max level is dropped, but gainExp still reports the full
                        // grant here, unlike createStrengthen.
                        if (lv >= maxLv) // Level Max에 도달했다면 경험치는 초기화한다.
                        {
                            newExp = 0;
                        }
                    }
                    else
                    {
                        // A monster already at or past its max level is reported with zero gain
                        // and zero exp.
                        gainExp = 0;
                        newExp = 0;
                    }

                    var monsterExp = new ExpInfo() { monsterUid = monster._id, isLevelUp = isLevelUp, gainExp = gainExp, newExp = newExp, newLevel = lv };
                    rewardInfo.monsterExps.Add(monsterExp);
                    // Only the level is written back to the team's monster; the new exp value
                    // travels in the ExpInfo.
                    monster.level = lv;
                }
            }

            // Team exp follows the same threshold loop, with the cap taken from the team
            // parameters instead of the monster.
            if (teamInfo != null && rewardPreset.teamExp > 0)
            {
                int lv = teamInfo.level;
                bool isLevelUp = false;
                int gainExp = rewardPreset.teamExp;
                if (bonusInfo != null && bonusInfo.teamExpBonus > 100)
                {
                    gainExp = gainExp * bonusInfo.teamExpBonus / 100;
                }

                int newExp = teamInfo.exp + gainExp;
                int teamMaxLevel = BalanceManager.getTeamParameter().maxLevel;
                if (lv < teamMaxLevel)
                {
                    while (lv < teamMaxLevel)
                    {
                        int maxExp = BalanceManager.getTeamParameter().calcMaxExp(lv);
                        // A non-positive threshold from the table ends leveling at the current
                        // level.
                        if (maxExp <= 0)
                        {
                            break;
                        }

                        int remainExp = newExp - maxExp;
                        if (remainExp >= 0)
                        {
                            isLevelUp = true;
                            newExp = remainExp;
                            lv++;
                        }
                        else
                        {
                            break;
                        }
                    }

                    // The same reset happens for the team: reaching teamMaxLevel drops the
                    // remainder.
                    if (lv >= teamMaxLevel)
                    {
                        newExp = 0;
                    }
                }
                else
                {
                    newExp = 0;
                    gainExp = 0;
                }

                // An empty monsterUid marks this ExpInfo as the team's entry.
                var teamExp = new ExpInfo() { monsterUid = string.Empty, isLevelUp = isLevelUp, gainExp = gainExp, newExp = newExp, newLevel = lv };
                rewardInfo.teamExp = teamExp;
                // The team level-up updater runs only on a level-up and receives the final level,
                // even if several levels were gained.
                if (isLevelUp)
                {
                    new AchievementUpdater_TeamLevelUp(lv).Update(teamInfo, ref rewardInfo);
                }
            }

            // Gold uses the same above-100 percent bonus. Crystal, honor points, costume and
            // energy are copied unscaled.
            int gold = rewardPreset.gold;
            if (bonusInfo != null && bonusInfo.goldBonus > 100)
            {
                gold = gold * bonusInfo.goldBonus / 100;
            }

            rewardInfo.gold = gold;
            rewardInfo.crystal = rewardPreset.crystal;
            rewardInfo.honorPoint = rewardPreset.honorpoint;
            // One generator serves the item rolls and then seeds the monster generator, so results
            // depend on randSeed and on the order of the draws.
            var random = new MersenneTwister(randSeed);
            if (rewardPreset.items.Count > 0)
            {
                // The drop bonus is passed to gotchaItem as a raw percent; 0 means no boost.
                int chanceBonus = 0;
                if (bonusInfo != null && bonusInfo.itemDropBonus > 100)
                {
                    chanceBonus = bonusInfo.itemDropBonus;
                }

                // In this branch each preset item is rolled on its own and several items can drop.
                // Otherwise at most one item is drawn from the whole list.
                if (rewardPreset.giveAllItems || rewardPreset.checkAllItemChances)
                {
                    foreach (var item in rewardPreset.items)
                    {
                        if (isSkipExpPotionItem && ItemTypeUtil.isExpPotion(item.itemType))
                        {
                            continue;
                        }

                        var presets = new List<ItemRewardInfo>();
                        presets.Add(item);
                        if (rewardPreset.checkAllItemChances)
                        {
                            // Pairing an item with a -1 filler whose weight is 10000 minus its
                            // chance makes the pair sum to 10000. An item with chance 2500 gets a
                            // 7500 filler and, without bonus, wins a quarter of the rolls. With
                            // giveAllItems alone there is no filler, so the item is selected
                            // whenever its weight is positive.
                            presets.Add(new ItemRewardInfo() { itemType = -1, chance = 10000 - item.chance });
                        }

                        var getOne = gotchaItem(presets, chanceBonus, random);
                        if (getOne != null)
                        {
                            rewardInfo.items.Add(getOne);
                        }
                    }
                }
                else
                {
                    var items = new List<ItemRewardInfo>();
                    if (isSkipExpPotionItem)
                    {
                        foreach (var item in rewardPreset.items)
                        {
                            if (!ItemTypeUtil.isExpPotion(item.itemType))
                            {
                                items.Add(item);
                            }
                        }
                    }
                    else
                    {
                        // This reuses the preset's own list; gotchaItem sorts a copied array, so
                        // the preset order is not changed.
                        items = rewardPreset.items;
                    }

                    var getOne = gotchaItem(items, chanceBonus, random);
                    if (getOne != null)
                    {
                        rewardInfo.items.Add(getOne);
                    }
                }

                if (teamInfo != null)
                {
                    // The item achievement updater sees every item collected above, from either
                    // branch.
                    new AchievementUpdater_Item(rewardInfo.items).Update(teamInfo, ref rewardInfo);
                }
            }

            if (rewardPreset.monsters.units.Count > 0)
            {
                // The monster generator gets its own seed drawn from the shared generator after
                // all item rolls.
                var gen = new MonsterGenerator(random.Next());
                int monsterChanceBonus = 0;
                if (bonusInfo != null && bonusInfo.monsterDropBonus > 100)
                {
                    monsterChanceBonus = bonusInfo.monsterDropBonus;
                }

                int rare = -1;
                int epic = -1;
                int legend = -1;
                int index = -1;
                // Of the values gotchaMonster reports back, only rare is added to the reward's
                // monster list.
                if (gen.gotchaMonster(rewardPreset.monsters, monsterChanceBonus, ref rare, ref epic, ref legend, ref index))
                {
                    rewardInfo.monsters.Add(rare);
                }
            }

            // The PvE achievement needs a team and a real stage and level. It rebuilds the wild
            // mob team by filling one MonsterTeamInfo wave by wave.
            if (teamInfo != null && clearedStageId != -1 && clearedLevelIdx != -1)
            {
                var levelInfo = BalanceManager.getStageTable().findLevel(clearedStageId, clearedLevelIdx);
                if (levelInfo != null)
                {
                    var mobTeam = new MonsterTeamInfo();
                    mobTeam._id = "Predefined_WildMobTeam";
                    for (int wave = 0; wave < levelInfo.waves.Count; wave++)
                    {
                        BalanceManager.getStageTable().createStageMobTeamInfo(clearedStageId, clearedLevelIdx, wave, ref mobTeam);
                    }

                    new AchievementUpdater_PvE(teamInfo, mobTeam, clearedStageId, clearedLevelIdx, avgRank).Update(teamInfo, ref rewardInfo);
                }
            }

            // 특별 보상
            rewardInfo.costume = rewardPreset.costume;
            rewardInfo.energy = rewardPreset.energy;
            return rewardInfo;
        }

        /// <summary>
        /// Draws one entry from the weighted presets and turns it into an item with a rolled count
        /// and seed. It returns null when the list is empty, when the -1 filler wins, or when a
        /// group yields no item. The presets are copied to an array and sorted by ascending chance
        /// before the draw.
        /// </summary>
        public static ItemSchema gotchaItem(List<ItemRewardInfo> itemPresets, int chanceBonus, MersenneTwister random)
        {
            var item = new ItemSchema();

            var itemArray = itemPresets.ToArray();
            Array.Sort(itemArray, (a, b) =>
            {
                if (a.chance < b.chance)
                {
                    return -1;
                }

                if (a.chance > b.chance)
                {
                    return 1;
                }

                return 0;
            });

            int totalChance = 0;
            // The total uses unboosted chances and is the ceiling that boosted weights may not
            // push past.
            Array.ForEach(itemArray, itemProb => totalChance += itemProb.chance);

            int checkTotalChance = 0;
            var chanceList = new List<int>();
            for (int i = 0; i < itemArray.Length; i++)
            {
                int itemProb = itemArray[i].chance;

                // The bonus scales real items but never the -1 filler, so a boost shifts odds
                // toward items. With an item at 3000, a filler at 7000 and a bonus of 150, the
                // weights become 4500 and 7000, so the item wins 4500 of 11500.
                if (itemArray[i].itemType != -1 && chanceBonus > 100)
                {
                    itemProb = itemProb * chanceBonus / 100;
                }

                // When the running sum would pass totalChance, this entry falls back to its
                // unboosted chance. Only boosted entries are affected, since others already carry
                // their original value.
                if (checkTotalChance + itemProb > totalChance)
                {
                    itemProb = itemArray[i].chance;
                }

                checkTotalChance += itemProb;
                chanceList.Add(itemProb);
            }

            // chanceList is built in the same order as itemArray, so the selected index addresses
            // the sorted array directly.
            if (chanceList.Count > 0)
            {
                int selectedIndex = SelectByChanceList.select(chanceList, random);
                var itemProb = itemArray[selectedIndex];

                if (itemProb.itemType != -1)
                {
                    int numRand = itemProb.numItems.x;
                    int range = itemProb.numItems.y - itemProb.numItems.x;
                    if (range > 0)
                    {
                        // Counts are drawn from numItems.x to numItems.y inclusive: x = 2 and y =
                        // 5 give range 3 and 2 plus a draw modulo 4. When y is not above x, the
                        // count is x.
                        numRand = itemProb.numItems.x + random.Next() % (range + 1);
                    }

                    // A group type is resolved to a concrete item here; a -1 result makes
                    // gotchaItem return null.
                    int itemType = selectItemIfGroup(random, (ItemType)itemProb.itemType);
                    if (itemType != -1)
                    {
                        item.itemType = itemType;
                        item.numItems = numRand;

                        // Stackable items get seed -1. Other items draw their own seed from the
                        // shared generator, which also advances later rolls.
                        if (ItemTypeUtil.isStackable(item.itemType))
                        {
                            item.randSeed = -1;
                        }
                        else
                        {
                            item.randSeed = random.Next();
                        }

                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a non-group type unchanged. A group in the 80000 to 80203 range is resolved by
        /// scanning item types from Material_Start to Blueprint_Shield_G6_C, keeping those found in
        /// the item table that match the group's grade and icon set, and picking one uniformly.
        /// Other groups, or a scan that finds nothing, return -1.
        /// </summary>
        private static int selectItemIfGroup(MersenneTwister random, ItemType itemGroupType)
        {
            if (!ItemTypeUtil.isGroup(itemGroupType))
            {
                return (int)itemGroupType;
            }

            var itemList = new List<int>();

            ItemType minItem = ItemType.Material_Start;
            ItemType maxItem = ItemType.Material_Start;
            int itemGrade = -1;

            var iconTypeList = new List<ItemIconType>();

            if ((int)itemGroupType >= 80000 && (int)itemGroupType <= 80203)
            {
                maxItem = ItemType.Blueprint_Shield_G6_C;

                // Group_Start shares grade 2 with the G4 groups but adds no icon filter, so any
                // grade-2 item in the span qualifies.
                if (itemGroupType == ItemType.Group_Start || itemGroupType == ItemType.Group_Blueprint_G4_Weapon || itemGroupType == ItemType.Group_Blueprint_G4_Armor || itemGroupType == ItemType.Group_Blueprint_G4_Acc)
                {
                    itemGrade = 2;
                }

                if (itemGroupType == ItemType.Group_Blueprint_G5 || itemGroupType == ItemType.Group_Blueprint_G5_Weapon || itemGroupType == ItemType.Group_Blueprint_G5_Armor || itemGroupType == ItemType.Group_Blueprint_G5_Acc)
                {
                    itemGrade = 3;
                }

                if (itemGroupType == ItemType.Group_Blueprint_G6 || itemGroupType == ItemType.Group_Blueprint_G6_Weapon || itemGroupType == ItemType.Group_Blueprint_G6_Armor || itemGroupType == ItemType.Group_Blueprint_G6_Acc)
                {
                    itemGrade = 4;
                }

                if (itemGroupType == ItemType.Group_Blueprint_G4_Weapon || itemGroupType == ItemType.Group_Blueprint_G5_Weapon || itemGroupType == ItemType.Group_Blueprint_G6_Weapon)
                {
                    iconTypeList.Add(ItemIconType.BluePrint_Bow);
                    iconTypeList.Add(ItemIconType.BluePrint_Bible);
                    iconTypeList.Add(ItemIconType.BluePrint_Gun);
                    iconTypeList.Add(ItemIconType.BluePrint_Claw);
                    iconTypeList.Add(ItemIconType.BluePrint_Glove);
                    iconTypeList.Add(ItemIconType.BluePrint_Spear);
                    iconTypeList.Add(ItemIconType.BluePrint_Sword);
                    iconTypeList.Add(ItemIconType.BluePrint_Mace);
                    iconTypeList.Add(ItemIconType.BluePrint_Wand);
                    iconTypeList.Add(ItemIconType.BluePrint_Stick);
                }

                if (itemGroupType == ItemType.Group_Blueprint_G4_Armor || itemGroupType == ItemType.Group_Blueprint_G5_Armor || itemGroupType == ItemType.Group_Blueprint_G6_Armor)
                {
                    iconTypeList.Add(ItemIconType.BluePrint_HeavyArmor);
                    iconTypeList.Add(ItemIconType.BluePrint_Jacket);
                    iconTypeList.Add(ItemIconType.BluePrint_LightArmor);
                    iconTypeList.Add(ItemIconType.BluePrint_Robe);
                }

                if (itemGroupType == ItemType.Group_Blueprint_G4_Acc || itemGroupType == ItemType.Group_Blueprint_G5_Acc || itemGroupType == ItemType.Group_Blueprint_G6_Acc)
                {
                    iconTypeList.Add(ItemIconType.BluePrint_Ring);
                    iconTypeList.Add(ItemIconType.BluePrint_Marble);
                    iconTypeList.Add(ItemIconType.BluePrint_Necklace);
                }
            }
            else
            {
                return -1;
            }

            // An itemGrade of -1 or an empty icon list means that filter is skipped.
            for (ItemType i = minItem; (int)i <= (int)maxItem; i = (ItemType)((int)i + 1))
            {
                var iInfo = BalanceManager.getItemTable().findItem((int)i);
                if (iInfo == null)
                {
                    continue;
                }

                if (itemGrade != -1 && iInfo.grade != itemGrade)
                {
                    continue;
                }

                if (iconTypeList.Count != 0)
                {
                    bool findOne = false;
                    for (int j = 0; j < iconTypeList.Count; j++)
                    {
                        if ((int)iconTypeList[j] == iInfo.iconType)
                        {
                            findOne = true;
                            break;
                        }
                    }

                    if (!findOne)
                    {
                        continue;
                    }
                }

                itemList.Add((int)i);
            }

            if (itemList.Count > 0)
            {
                // Each kept type has an equal chance; the list order follows the type values.
                int rand = random.Next() % itemList.Count;
                return itemList[rand];
            }

            return -1;
        }

        public static bool createStrengthenResultInfo(MonsterTeamInfo teamInfo, string monsterUid, int orgGrade, int orgLevel, int orgMaxLevel, int orgExp, int gainExp, int bonus, ref RewardInfo outRewardInfo)
        {
            return createStrengthen(teamInfo, monsterUid, orgLevel, orgMaxLevel, orgExp, gainExp, bonus, "StrengthenMonster", ref outRewardInfo);
        }

        public static bool createStrengthenExtResultInfo(MonsterTeamInfo teamInfo, string monsterUid, int orgGrade, int orgLevel, int orgMaxLevel, int orgExp, int gainExp, int bonus, ref RewardInfo outRewardInfo)
        {
            return createStrengthen(teamInfo, monsterUid, orgLevel, orgMaxLevel, orgExp, gainExp, bonus, "StrengthenExtMonster", ref outRewardInfo);
        }

        /// <summary>
        /// Applies a bonus-scaled exp gain to one monster with the same threshold loop as battle
        /// rewards, adds an ExpInfo to outRewardInfo, and sets the team monster's level. It then
        /// runs achievement updates, with upgradeType naming the upgrade kind. It returns true in
        /// every path shown.
        /// </summary>
        private static bool createStrengthen(MonsterTeamInfo teamInfo, string monsterUid, int orgLevel, int orgMaxLevel, int orgExp, int gainExp, int bonus, string upgradeType, ref RewardInfo outRewardInfo)
        {
            int lv = orgLevel;
            int maxLv = orgMaxLevel;

            bool isLevelUp = false;
            bool isVeteran = false;

            if (bonus > 100)
            {
                gainExp = gainExp * bonus / 100;
            }

            int newExp = 0;
            if (lv < maxLv)
            {
                newExp = orgExp + gainExp;

                while (lv < maxLv)
                {
                    int nextExp = BalanceManager.getMonsterParameter().calcMaxExp(lv);

                    int remainExp = newExp - nextExp;
                    if (remainExp >= 0)
                    {
                        isLevelUp = true;
                        newExp = remainExp;
                        lv++;
                    }
                    else
                    {
                        break;
                    }
                }

                // On reaching max level the discarded remainder is taken out of gainExp, so the
                // reported gain is what was used. If 50 was gained and 20 was left over at the
                // cap, gainExp becomes 30.
                if (lv >= maxLv) // Level Max에 도달했다면 경험치는 초기화한다.
                {
                    gainExp -= newExp;
                    newExp = 0;
                }
            }
            else
            {
                gainExp = 0;
                newExp = 0;
            }

            var exp = new ExpInfo();
            exp.monsterUid = monsterUid;
            exp.isLevelUp = isLevelUp;
            exp.isVeteran = isVeteran;
            exp.gainExp = gainExp;
            exp.newExp = newExp;
            exp.newLevel = lv;
            outRewardInfo.monsterExps.Add(exp);

            // Without a team only the ExpInfo is recorded: no level is written back and no
            // achievement is updated.
            if (teamInfo != null)
            {
                var wm = teamInfo.findMonster(monsterUid);
                if (wm != null)
                {
                    wm.level = lv;
                }

                AchievementHelper.CombineWithNewAchievement(teamInfo, teamInfo.level);
                new AchievementUpdater_PvE(teamInfo, null, -1, -1, -1).Update(teamInfo, ref outRewardInfo); // Dummy
                new AchievementUpdater_Upgrade(upgradeType).Update(teamInfo, ref outRewardInfo);
            }

            return true;
        }

        /// <summary>
        /// Adds amount to the accumulated VIP exp and looks up the level for the new total.
        /// isLevelUp is true whenever that level is above the given vipLevel, whatever the gain.
        /// </summary>
        public static VipExpInfo addVipExp(int amount, int vipLevel, int vipExp)
        {
            int newVipExp = vipExp + amount;
            int newVipLevel = BalanceManager.getTeamParameter().getVipLevel(newVipExp);

            return new VipExpInfo() { newVipLevel = newVipLevel, newVipExp = newVipExp, isLevelUp = newVipLevel > vipLevel };
        }

        /// <summary>
        /// Collects unlock types newly reached at teamLevel or at the given stage and level that
        /// are not already in unlocks. It returns null rather than an empty list when nothing is
        /// new. Both tables are walked in order and the loops stop early, so they are expected to
        /// be sorted ascending.
        /// </summary>
        public static List<int> GetUnlocks(List<int> unlocks, int teamLevel, int stageId, int levelIdx)
        {
            var unlockTable = BalanceManager.getUnlockTable();

            List<int> newUnlocks = null;

            foreach (var unlock in unlockTable.unlockByTeamLevel)
            {
                // The first entry above the team level ends the scan, so entries after it are
                // never checked.
                if (unlock.level > teamLevel)
                {
                    break;
                }

                var unlockType = unlock.unlockType;
                if (unlocks != null && unlocks.Exists(c => c == unlockType))
                {
                    continue;
                }

                if (newUnlocks == null)
                {
                    newUnlocks = new List<int>();
                }

                newUnlocks.Add(unlockType);
            }

            foreach (var unlock in unlockTable.unlockByStage)
            {
                // The scan stops at the first entry at or past the stage whose level index exceeds
                // levelIdx. Only an exact stage and level match is added.
                if (unlock.stage >= stageId && unlock.level > levelIdx)
                {
                    break;
                }

                if (unlock.stage == stageId && unlock.level == levelIdx)
                {
                    var unlockType = unlock.unlockType;
                    if (unlocks != null && unlocks.Exists(c => c == unlockType))
                    {
                        continue;
                    }

                    if (newUnlocks == null)
                    {
                        newUnlocks = new List<int>();
                    }

                    newUnlocks.Add(unlockType);
                }
            }

            return newUnlocks;
        }

        /// <summary>
        /// Picks an index by weight: a value drawn from 0 up to the chance sum is reduced by each
        /// chance until it drops below zero. With chances 10, 30 and 60, a value of 35 becomes 25
        /// and then -5, so index 1 is returned.
        /// </summary>
        public static int PickDailyRouletteItem(List<DailyRouletteItemSchema> list, int randseed)
        {
            var random = new MersenneTwister(randseed);
            int sum = ContainerExtention.Sum(list, item => item.chance);
            int value = random.Next(0, sum);
            int index = 0;
            foreach (var item in list)
            {
                value -= item.chance;
                if (value < 0)
                {
                    return index;
                }

                index++;
            }

            // This fallback returns the last index when the loop finishes without the value going
            // negative.
            return list.Count - 1;
        }

        /// <summary>
        /// Per-monster battle outcome, matched to team monsters by monsterUid when exp is handed
        /// out.
        /// </summary>
        public class MonsterScoreInfo : ICloneable
        {
            public string monsterUid;
            public bool isDead;
            public bool isHelper;
            public int hp;
            public int score;

            public object Clone()
            {
                return new MonsterScoreInfo() { monsterUid = monsterUid, isDead = isDead, score = score, hp = hp };
            }
        }

        /// <summary>
        /// Clone copies each monster entry, so the copy shares no entries with the source.
        /// </summary>
        public class ScoreInfo : ICloneable
        {
            public List<MonsterScoreInfo> monsters = new List<MonsterScoreInfo>();

            public object Clone()
            {
                var ret = new ScoreInfo();
                monsters.ForEach(val => ret.monsters.Add(val.Clone() as MonsterScoreInfo));
                return ret;
            }
        }

        /// <summary>
        /// One exp result; newExp is the exp within newLevel after leveling, and gainExp is the
        /// amount credited.
        /// </summary>
        public class ExpInfo : ICloneable
        {
            public string monsterUid;
            public int newExp;
            public int newLevel;
            public int gainExp;
            public bool isLevelUp;
            public bool isVeteran;
            public bool isDead;

            public object Clone()
            {
                return new ExpInfo() { monsterUid = monsterUid, newExp = newExp, newLevel = newLevel, gainExp = gainExp, isLevelUp = isLevelUp, isVeteran = isVeteran, isDead = isDead };
            }
        }

        /// <summary>
        /// Everything one reward step produces; the achievement updaters append to the updated
        /// lists through the ref parameter.
        /// </summary>
        public class RewardInfo : ICloneable
        {
            public int star;
            public ExpInfo teamExp = new ExpInfo();
            public int gold;
            public int crystal;
            public int honorPoint;
            public int costume;
            public int energy;
            public List<ExpInfo> monsterExps = new List<ExpInfo>();
            public List<ItemSchema> items = new List<ItemSchema>();
            public List<int> monsters = new List<int>();
            public List<AchievementSchema> updatedAchievements = new List<AchievementSchema>();
            public List<AchievementSchema> updatedDailyQuests = new List<AchievementSchema>();
            public List<int> updatedUnlocks = new List<int>();

            /// <summary>
            /// The lists and teamExp are rebuilt from element clones, so changing the copy does not
            /// touch this instance.
            /// </summary>
            public object Clone()
            {
                var ret = new RewardInfo() { star = star, teamExp = teamExp.Clone() as ExpInfo, gold = gold, crystal = crystal, honorPoint = honorPoint, costume = costume, energy = energy };
                monsterExps.ForEach(val => ret.monsterExps.Add(val.Clone() as ExpInfo));
                items.ForEach(val => ret.items.Add(val.Clone() as ItemSchema));
                monsters.ForEach(val => ret.monsters.Add(val));
                updatedAchievements.ForEach(val => ret.updatedAchievements.Add(val.Clone() as AchievementSchema));
                updatedDailyQuests.ForEach(val => ret.updatedDailyQuests.Add(val.Clone() as AchievementSchema));
                updatedUnlocks.ForEach(val => ret.updatedUnlocks.Add(val));
                return ret;
            }
        }

        /// <summary>
        /// Percent multipliers for each reward kind; a value of 100 or less leaves that reward
        /// unscaled.
        /// </summary>
        public class BonusInfo : ICloneable
        {
            public int goldBonus;
            public int teamExpBonus;
            public int monsterExpBonus;
            public int itemDropBonus;
            public int monsterDropBonus;

            public object Clone()
            {
                return new BonusInfo() { goldBonus = goldBonus, teamExpBonus = teamExpBonus, monsterExpBonus = monsterExpBonus, itemDropBonus = itemDropBonus, monsterDropBonus = monsterDropBonus };
            }
        }

        public class VipExpInfo : ICloneable
        {
            public int newVipExp;
            public int newVipLevel;
            public bool isLevelUp;

            public object Clone()
            {
                return new VipExpInfo() { newVipExp = newVipExp, newVipLevel = newVipLevel, isLevelUp = isLevelUp };
            }
        }

        /// <summary>
        /// Pairs a team monster with its score entry while exp is handed out.
        /// </summary>
        private struct MonsterAndScore
        {
            public MonsterInfo monster;
            public int score;
            public bool isDead;
        }
    }
}
