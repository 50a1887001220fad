// Stand-in for the game server's part of a battle's reward: the RewardInfo that the game's own rules computed (on a
// copy of the team) applied to the kept team, as the client applies it to its copy, and the answer's keys that
// the client reads: rewardInfo, monsterRewards (the dropped monsters, made by the game's generator from the seed),
// addedItems (the item stacks as they now stand) and unlocks (what the new team level opens).
using System.Collections.Generic;
using Core;
using LitJson;

namespace GameServer
{
    static class Rewards
    {
        public static void Apply(State state, MonsterTeamScheme team, Reward.RewardInfo reward, int seed, JsonData res)
        {
            JsonData unlocks = new JsonData(JsonType.Array);
            if (reward.teamExp.newLevel > 0)
            {
                List<int> opened = new List<int>();
                for (int level = team.level + 1; level <= reward.teamExp.newLevel; level++)
                    BalanceManager.getUnlockTable().FindUnlockByTeamLevel(level, opened);
                foreach (int unlock in opened)
                {
                    team.unlock.Add(unlock);
                    unlocks.Add(unlock);
                }
                team.level = reward.teamExp.newLevel;
                team.exp = reward.teamExp.newExp;
                if (reward.teamExp.isLevelUp && team.curEnergy < team.getMaxEnergy())
                    team.curEnergy = team.getMaxEnergy();
            }
            team.gold += reward.gold;
            team.crystal += reward.crystal;
            team.honorPoint += reward.honorPoint;
            foreach (Reward.ExpInfo exp in reward.monsterExps)
            {
                MonsterInfo monster = team.findMonster(exp.monsterUid);
                if (monster == null)
                    continue;
                monster.level = exp.newLevel;
                monster.exp = exp.newExp;
            }
            Keep(team.achievement, reward.updatedAchievements);
            Keep(team.dailyQuest, reward.updatedDailyQuests);

            JsonData monsterRewards = new JsonData(JsonType.Array);
            foreach (int raceType in reward.monsters)
            {
                MonsterInfo monster = Sandbox.generateMonster(seed, raceType, -1);
                state.AddMonster(team, monster);
                JsonData drop = new JsonData();
                drop["raceType"] = raceType;
                drop["uid"] = monster._id;
                monsterRewards.Add(drop);
            }

            List<ItemSchema> addedItems = new List<ItemSchema>();
            foreach (ItemSchema item in reward.items)
                addedItems.Add(AddItem(state, team, item.itemType, item.numItems, item.randSeed));

            res["rewardInfo"] = reward.toJson();
            res["monsterRewards"] = monsterRewards;
            res["addedItems"] = addedItems.toJson();
            res["unlocks"] = unlocks;
        }

        // The updated achievements (or daily quests) into the team's list, as the client's Session applies them.
        static void Keep(List<AchievementSchema> list, List<AchievementSchema> updates)
        {
            foreach (AchievementSchema updated in updates)
            {
                AchievementSchema kept = list.Find(a => a.achievementId == updated.achievementId);
                if (kept != null)
                    kept.result = updated.result;
                else
                    list.Add(new AchievementSchema { achievementId = updated.achievementId, result = updated.result });
            }
        }

        // The stack the items went to: a stackable type joins the team's stack of that type.
        public static ItemSchema AddItem(State state, MonsterTeamScheme team, int itemType, int count, int randSeed)
        {
            ItemSchema stack = ItemTypeUtil.isStackable(itemType) ? team.inventory.Find(i => i.itemType == itemType) : null;
            if (stack == null)
            {
                stack = new ItemSchema { itemUid = "i" + (++state.lastItemUid), itemType = itemType, randSeed = randSeed, numItems = 0 };
                team.inventory.Add(stack);
            }
            stack.numItems += count;
            return stack;
        }
    }
}
