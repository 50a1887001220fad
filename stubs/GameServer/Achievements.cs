// Stand-in for the game server's achievement requests: an achievement's or a daily quest's reward once it is complete
// (AchievementTable's reward by its own createRewardInfo; the achievements a completed one opens), and the day's daily
// quests (AchievementTable.PickRandomDailyQuest), kept until midnight.
using System;
using System.Collections.Generic;
using Core;
using LitJson;

namespace GameServer
{
    class Achievements
    {
        readonly Server server;
        readonly Random random = new Random();

        public Achievements(Server server)
        {
            this.server = server;
            server.Handle(RequestType.CompleteAchievement, CompleteAchievement);
            server.Handle(RequestType.CompleteDailyQuest, CompleteDailyQuest);
            server.Handle(RequestType.RefreshDailyQuest, RefreshDailyQuest);
        }

        State state { get { return server.State; } }

        JsonData CompleteAchievement(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            JsonData res = Complete(team, team.achievement, call.Body.OptInt("achievementId"));
            AchievementHelper.CombineWithNewAchievement(team, team.level);
            return res;
        }

        JsonData CompleteDailyQuest(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            return Complete(team, team.dailyQuest, call.Body.OptInt("dailyQuestId"));
        }

        // A complete one (waiting for its reward) pays it, as the gift keys and the added item or monster answer it.
        JsonData Complete(MonsterTeamScheme team, List<AchievementSchema> list, int id)
        {
            AchievementSchema kept = list.Find(a => a.achievementId == id);
            if (kept == null || kept.result != AchievementSchema.RESULT_COMPLETE)
                throw new ServerError("NotCompletedAchievement", id.ToString());
            server.Balance.Use();
            int seed = random.Next();
            Reward.RewardInfo reward = BalanceManager.getAchievementTable().createRewardInfo(team, id, seed);
            kept.result = AchievementSchema.RESULT_GOT_REWARD;
            JsonData applied = new JsonData();
            Rewards.Apply(state, team, reward, seed, applied);
            JsonData res = new JsonData();
            res["newGold"] = team.gold;
            res["newCrystal"] = team.crystal;
            res["newHonorPoint"] = team.honorPoint;
            res["newEnergy"] = team.curEnergy;
            res["newLastUseEnergyTime"] = team.lastUseEnergyTime;
            if (applied["addedItems"].Count > 0)
                res["addedItem"] = applied["addedItems"][0];
            if (reward.monsters.Count > 0)
                res["addedMonster"] = team.monsters[team.monsters.Count - 1].toJson();
            return res;
        }

        // The day's quests, picked again once the kept ones expire at midnight.
        JsonData RefreshDailyQuest(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            long now = TimeUtil.GetCurrentTick(), expiration;
            if (!state.dailyQuestExpirations.TryGetValue(team._id, out expiration) || now >= expiration)
            {
                server.Balance.Use();
                List<int> ids = new List<int>();
                BalanceManager.getAchievementTable().PickRandomDailyQuest(ref ids);
                team.dailyQuest.Clear();
                foreach (int id in ids)
                    team.dailyQuest.Add(new AchievementSchema { achievementId = id });
                state.dailyQuestExpirations[team._id] = expiration = TimeUtil.ConvertDateTimeToTick(TimeUtil.ConvertToDateTime(now).Date.AddDays(1));
            }
            JsonData res = new JsonData();
            res["dailyQuest"] = team.dailyQuest.toJson();
            res["expiration"] = expiration;
            return res;
        }
    }
}
