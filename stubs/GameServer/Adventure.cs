// Stand-in for the game server's adventure requests: the battle's seed, starting a level (energy, the elite battle
// count), its end (the level's stars and clear, the reward by the game's own BattleHelper.getAdventureBattleReward),
// leaving, continuing after a defeat, the all-stars reward of an area (AreaRewards.json beside the server), a sweep
// with a clear card and an elite stage's battle count (its daily reset, or one bought with crystal).
using System.Collections.Generic;
using System.IO;
using Core;
using JsonFx.Json;
using LitJson;

namespace GameServer
{
    class Adventure
    {
        readonly Server server;
        readonly System.Random random = new System.Random();

        public Adventure(Server server)
        {
            this.server = server;
            server.Handle(RequestType.GetBattleRandSeed, GetBattleRandSeed);
            server.Handle(RequestType.StartAdventureBattle, StartAdventureBattle);
            server.Handle(RequestType.EndAdventureBattle, EndAdventureBattle);
            server.Handle(RequestType.LeaveAdventureBattle, LeaveAdventureBattle);
            server.Handle(RequestType.ContinueBattle, ContinueBattle);
            server.Handle(RequestType.CompleteStageReward, CompleteStageReward);
            server.Handle(RequestType.UseClearCard, UseClearCard);
            server.Handle(RequestType.RefreshBattleCount, RefreshBattleCount);
        }

        State state { get { return server.State; } }

        // The seed of the team's last started battle (BattleReportScene.Replay plays it again with it), or a first one.
        JsonData GetBattleRandSeed(Call call)
        {
            state.Team(call);
            Account account = state.Account(call);
            if (account.battleSeed == 0)
                state.NewBattleSeed(call);
            JsonData res = new JsonData();
            res["randSeed"] = account.battleSeed;
            return res;
        }

        // The level must be open to the team, an elite level have battles left, the team the level's energy.
        JsonData StartAdventureBattle(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            int stageId = call.Body.OptInt("stageId"), levelIdx = call.Body.OptInt("levelIdx");
            server.Balance.Use();
            LevelInfo level = BalanceManager.getStageTable().findLevel(stageId, levelIdx);
            if (level == null || !team.canEnterLevel(stageId, levelIdx))
                throw new ServerError("LockedLevel", stageId + "/" + levelIdx);
            int remain = team.getRemainBattleCount(stageId);
            if (remain == 0)
                throw new ServerError("Adventure_OverMaxBattleCount", stageId.ToString());
            long now = TimeUtil.GetCurrentTick();
            Teams.UseEnergy(team, level.decEnergyAmount, now);
            if (remain > 0)
                team.findStage(stageId).remainBattleCount = remain - 1;

            JsonData res = new JsonData();
            if (call.Body.OptBool("isEventArea"))
                res["eventArea"] = CountEventAreaBattle(team, call.Body.OptInt("areaId"), now).toJson();
            res["randSeed"] = state.NewBattleSeed(call);
            res["curEnergy"] = team.curEnergy;
            res["lastUseEnergyTime"] = team.lastUseEnergyTime;
            res["canUseFastPlay"] = true;
            res["curTick"] = now;
            return res;
        }

        // A won battle (winTeamFlag 0) clears the level with the stars its score gives (BattleHelper's rule) and pays
        // the level's reward; a lost one changes nothing.
        JsonData EndAdventureBattle(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            JsonData res = new JsonData();
            res["curTick"] = TimeUtil.GetCurrentTick();
            if (call.Body.OptInt("winTeamFlag") != 0)
                return res;

            int stageId = call.Body.OptInt("stageId"), levelIdx = call.Body.OptInt("levelIdx"), seed = call.Body.OptInt("randSeed");
            server.Balance.Use();
            Reward.ScoreInfo score = Serialize.deserializeFromJson<Reward.ScoreInfo>(call.Get("scoreInfo"));
            int rank = BattleHelper.calcAdventureBattleRank(score);
            StageSchema stage = team.findStage(stageId);
            if (rank > team.getLevelRank(stageId, levelIdx))
                team.setLevelRank(stageId, levelIdx, rank);
            if (levelIdx > stage.lastClearedLevelIdx)
                stage.lastClearedLevelIdx = levelIdx;
            Rewards.Apply(state, team, BattleReward(seed, stageId, levelIdx, rank, team, score), seed, res);
            return res;
        }

        // A won level's reward on a copy of the team (as Sandbox.getAdventureBattleReward), counted in the daily quests
        // once the team's unlock opens them.
        static Reward.RewardInfo BattleReward(int seed, int stageId, int levelIdx, int rank, MonsterTeamScheme team, Reward.ScoreInfo score)
        {
            return BattleHelper.getAdventureBattleReward(seed, stageId, levelIdx, rank, team.Clone() as MonsterTeamInfo, score, null,
                team.unlock.Contains((int)UnlockType.DailyQuest));
        }

        // A sweep of a stage cleared with full stars: a clear card and the energy of its last level, a battle of the
        // stage's count, and the reward of its last level won with full stars.
        JsonData UseClearCard(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            int stageId = call.Body.OptInt("stageId");
            server.Balance.Use();
            StageSchema stage = team.findStage(stageId);
            if (!team.isClearedStage(stageId) || stage.getAverageRank() < 3)
                throw new ServerError("NotEnoughStar", stageId.ToString());
            if (team.clearCard < 1)
                throw new ServerError("NotEnoughClearCard", team.clearCard.ToString());
            int remain = team.getRemainBattleCount(stageId);
            if (remain == 0)
                throw new ServerError("Adventure_OverMaxBattleCount", stageId.ToString());
            List<LevelInfo> levels = BalanceManager.getStageTable().findStage(stageId).levels;
            long now = TimeUtil.GetCurrentTick();
            Teams.UseEnergy(team, levels[levels.Count - 1].decEnergyAmount, now);
            team.clearCard--;
            if (remain > 0)
                stage.remainBattleCount = remain - 1;

            int seed = random.Next(1, int.MaxValue);
            JsonData res = new JsonData();
            Rewards.Apply(state, team, BattleReward(seed, stageId, levels.Count - 1, 3, team, null), seed, res);
            res["randSeed"] = seed;
            res["curTick"] = now;
            res["newRemainBattleCount"] = team.getRemainBattleCount(stageId);
            res["curEnergy"] = team.curEnergy;
            res["lastUseEnergyTime"] = team.lastUseEnergyTime;
            res["newClearCard"] = team.clearCard;
            return res;
        }

        // An elite stage's battle count: back to its most once its reset time (the midnight after the last) has come, or
        // at once for the stage table's crystal (useMoney).
        JsonData RefreshBattleCount(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            int stageId = call.Body.OptInt("stageId");
            server.Balance.Use();
            StageTable table = BalanceManager.getStageTable();
            long now = TimeUtil.GetCurrentTick(), next;
            long midnight = TimeUtil.ConvertDateTimeToTick(TimeUtil.ConvertToDateTime(now).Date.AddDays(1));
            string key = team._id + "/" + stageId;
            if (!state.battleCountResets.TryGetValue(key, out next))
                next = midnight;
            bool reset = now >= next;
            if (call.Body.OptBool("useMoney"))
            {
                if (team.crystal < table.eliteStageResetPrice)
                    throw new ServerError("NotEnoughCrystal", table.eliteStageResetPrice.ToString());
                team.crystal -= table.eliteStageResetPrice;
                reset = true;
            }
            StageSchema stage = team.findStage(stageId);
            if (reset && stage != null)
                stage.remainBattleCount = team.getMaxBattleCount(stageId);
            state.battleCountResets[key] = next = reset ? midnight : next;

            JsonData res = new JsonData();
            res["nextBattleCountResetTime"] = next;
            res["remainBattleCount"] = team.getRemainBattleCount(stageId);
            res["newCrystal"] = team.crystal;
            return res;
        }

        // A battle in an open event area counts against its event's battles (a new event starts the count again).
        static EventAreaSchema CountEventAreaBattle(MonsterTeamScheme team, int areaId, long now)
        {
            ServiceEventScheduleSchema open = Events.Running().Find(e => e.eventType == (int)ServiceEventType.EventArea
                && e.startDate <= now && e.data.matchEventAreaId(areaId));
            if (open == null)
                throw new ServerError("Adventure_EventIsOver", areaId.ToString());
            EventAreaSchema area = team.eventAreas.Find(a => a.areaId == areaId);
            if (area == null)
                team.eventAreas.Add(area = new EventAreaSchema { areaId = areaId });
            if (area.eventId != open._id)
            {
                area.eventId = open._id;
                area.battleCount = 0;
            }
            int max = open.data.eventAreaMaxBattleCount;
            if (max != -1 && area.battleCount >= max)
                throw new ServerError("Adventure_OverMaxBattleCount", areaId.ToString());
            area.battleCount++;
            area.lastEventDate = now;
            return area;
        }

        JsonData LeaveAdventureBattle(Call call)
        {
            state.Team(call);
            return new JsonData();
        }

        // Continuing costs the stage table's crystal (newCrystal).
        JsonData ContinueBattle(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            int price = BalanceManager.getStageTable().contineReqCrystal;
            if (team.crystal < price)
                throw new ServerError("NotEnoughCrystal", price.ToString());
            team.crystal -= price;
            JsonData res = new JsonData();
            res["newCrystal"] = team.crystal;
            return res;
        }

        // The area's reward (stageIdx: the area), once all its stars are earned: the stars of its stages' points.
        JsonData CompleteStageReward(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            int areaId = call.Body.OptInt("stageIdx");
            StageRewardSchema reward = team.GetStageReward(areaId);
            if (reward == null || reward.isReceived)
                throw new ServerError("AlreadyReceived", areaId.ToString());
            server.Balance.Use();
            int stars = 0;
            foreach (int stageId in AreaReward.All().Find(a => a.id == areaId).stageIds)
            {
                if (team.isClearedStage(stageId))
                    stars += team.findStage(stageId).getAverageRank();
            }
            if (stars < reward.starCount)
                throw new ServerError("NotEnoughStar", stars + "/" + reward.starCount);
            reward.isReceived = true;
            team.gold += reward.gold;
            team.crystal += reward.crystal;

            JsonData res = new JsonData();
            res["stageId"] = areaId;
            res["isReceived"] = true;
            res["newGold"] = team.gold;
            res["newCrystal"] = team.crystal;
            return res;
        }
    }

    // An area's all-stars reward: the stars of its stages that earn it, and what it pays.
    class AreaReward
    {
        public int id;
        public int starCount;
        public int crystal;
        public int gold;
        public List<int> stageIds;

        public static List<AreaReward> All()
        {
            return JsonReader.Deserialize<List<AreaReward>>(File.ReadAllText(Server.DataFile("AreaRewards.json")));
        }

        public StageRewardSchema ToSchema()
        {
            return new StageRewardSchema { id = id, starCount = starCount, crystal = crystal, gold = gold };
        }
    }
}
