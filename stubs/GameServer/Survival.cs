// Stand-in for the game server's survival requests: the running season (open for StageTable's survivalInfo.openKeepTime,
// then finished for its completingKeepTime, when its rewards are claimed, then closed for its waitingKeepTime; the next
// season's magic attribute the one after the last by StageTable.getNextSurvivalMagicAttrType), a team's rounds in it
// (at most maxRound battles, each battle's score as the client's survival battle counted it), the season's ranking,
// the honor point of a battle (StageTable's survivalHonorPoint) and the reward of the team's rank, claimed once (by
// survivalInfo's rewardRankRange and rewards, as StageTable.createWorldBossRewardInfo reads its boss's).
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using LitJson;

namespace GameServer
{
    class Survival
    {
        readonly Server server;
        readonly Random random = new Random();

        public Survival(Server server)
        {
            this.server = server;
            server.Handle(RequestType.GetSurvivalInfo, GetSurvivalInfo);
            server.Handle(RequestType.GetMySurvivalRankList, GetMySurvivalRankList);
            server.Handle(RequestType.GetTopSurvivalRankList, GetTopSurvivalRankList);
            server.Handle(RequestType.StartSurvivalBattle, StartSurvivalBattle);
            server.Handle(RequestType.EndSurvivalBattle, EndSurvivalBattle);
            server.Handle(RequestType.GetSurvivalReward, GetSurvivalReward);
        }

        State state { get { return server.State; } }

        static SurvivalInfo Info { get { return BalanceManager.getStageTable().survivalInfo; } }

        // The running season; a new one opens when the last one's waiting time is over.
        SurvivalSeason Season(long now)
        {
            SurvivalSeason season = state.survival;
            if (season == null || now >= season.openTime + (long)Info.openKeepTime + Info.completingKeepTime + Info.waitingKeepTime)
            {
                state.survival = season = new SurvivalSeason
                {
                    uid = now.ToString(), openTime = now, randSeed = random.Next(1, int.MaxValue),
                    magicAttrType = BalanceManager.getStageTable().getNextSurvivalMagicAttrType(season == null ? 0 : season.magicAttrType),
                };
            }
            return season;
        }

        // The season's state (SurvivalStateInfo.State) and when it began.
        static int Phase(SurvivalSeason season, long now, out long since)
        {
            return new[] { SurvivalStateInfo.State.Open, SurvivalStateInfo.State.Finished, SurvivalStateInfo.State.Close }
                [Round.Phase(season.openTime, now, out since, Info.openKeepTime, Info.completingKeepTime)];
        }

        // The request's season, which must be the running one.
        SurvivalSeason Requested(Call call, long now)
        {
            SurvivalSeason season = Season(now);
            if (call.Get("survivalUid") != season.uid)
                throw new ServerError("Survival_SeasonIsOver", call.Get("survivalUid"));
            return season;
        }

        static JsonData RankList(SurvivalSeason season, IEnumerable<string> teamNames)
        {
            return teamNames.Select(n => new SurvivalRankInfo { teamName = n, round = season.teams[n].records.Count, score = season.teams[n].score })
                .ToList().toJson();
        }

        JsonData GetSurvivalInfo(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick(), since;
            SurvivalSeason season = Season(now);
            SurvivalRecord record = season.Record(team._id);
            JsonData res = new SurvivalStateInfo
            {
                survivalUid = season.uid, magicAttrType = season.magicAttrType, randSeed = season.randSeed, state = Phase(season, now, out since),
                lastStateUpdateTime = since, score = record.score, records = record.records, round = record.records.Count,
            }.toJson();
            res["curTick"] = now;
            return res;
        }

        // rankList: the teams around the team's rank (none before its first battle), myRankNo (0 then), totalCount.
        JsonData GetMySurvivalRankList(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            SurvivalSeason season = Requested(call, TimeUtil.GetCurrentTick());
            List<string> ranking = season.Ranking();
            int limit = call.Body.OptInt("limitCount"), rank = ranking.IndexOf(team._id) + 1;
            JsonData res = new JsonData();
            res["rankList"] = RankList(season, rank == 0 ? new string[0] : ranking.Skip(Math.Max(0, rank - 1 - limit / 2)).Take(limit));
            res["myRankNo"] = rank;
            res["totalCount"] = ranking.Count;
            return res;
        }

        // rankList: a page of the season's ranking.
        JsonData GetTopSurvivalRankList(Call call)
        {
            state.Team(call);
            server.Balance.Use();
            SurvivalSeason season = Requested(call, TimeUtil.GetCurrentTick());
            int limit = call.Body.OptInt("limitCount");
            JsonData res = new JsonData();
            res["rankList"] = RankList(season, season.Ranking().Skip((call.Body.OptInt("pageNo") - 1) * limit).Take(limit));
            return res;
        }

        // A round of the open season, while the team has rounds left.
        JsonData StartSurvivalBattle(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick(), since;
            SurvivalSeason season = Requested(call, now);
            if (Phase(season, now, out since) != SurvivalStateInfo.State.Open)
                throw new ServerError("Survival_NotOpen", season.uid);
            if (season.Record(team._id).records.Count >= Info.maxRound)
                throw new ServerError("Survival_NoMoreRound", Info.maxRound.ToString());
            JsonData res = new JsonData();
            res["curTick"] = now;
            res["canUseFastPlay"] = true;
            return res;
        }

        // The round's score kept; the team's rank, total score and honor point.
        JsonData EndSurvivalBattle(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            SurvivalSeason season = Requested(call, TimeUtil.GetCurrentTick());
            SurvivalRecord record = season.Record(team._id);
            int addScore = call.Body.OptInt("addScore");
            record.records.Insert(0, addScore);     // the last round first
            record.score += addScore;
            int honorPoint = BalanceManager.getStageTable().survivalHonorPoint;
            team.honorPoint += honorPoint;

            List<string> ranking = season.Ranking();
            int rank = ranking.IndexOf(team._id) + 1;
            JsonData res = new JsonData();
            res["rank"] = rank;
            res["rankPercentile"] = (double)rank / ranking.Count;
            res["totalScore"] = record.score;
            res["incHonorPoint"] = honorPoint;
            res["newHonorPoint"] = team.honorPoint;
            return res;
        }

        // The finished season's reward of the team's rank, once (Survival_NoReward for a team without one).
        JsonData GetSurvivalReward(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick(), since;
            SurvivalSeason season = Requested(call, now);
            SurvivalRecord record = season.Record(team._id);
            List<string> ranking = season.Ranking();
            RewardPresetInfo preset = Phase(season, now, out since) == SurvivalStateInfo.State.Finished && !record.rewarded
                ? RankReward(Info.rewardRankRange, Info.rewards, ranking.IndexOf(team._id) + 1, ranking.Count) : null;
            if (preset == null)
                throw new ServerError("Survival_NoReward", null);
            record.rewarded = true;
            int seed = new Random().Next(1, int.MaxValue);
            return Paid(state, team, Reward.createRewardInfo(seed, -1, -1, -1, null, null, null, preset, true), seed);
        }

        // The reward of a rank by a table's ranges (x: the last rank, or percentage when y is 1), as the game's
        // StageTable.createWorldBossRewardInfo picks it; none for a team without a rank.
        static RewardPresetInfo RankReward(List<Tuple2> ranges, List<RewardPresetInfo> rewards, int rankNo, int totalCount)
        {
            if (rankNo == 0)
                return null;
            int rankPercent = (int)((float)rankNo / totalCount * 100);
            for (int i = 0; i < ranges.Count && i < rewards.Count; ++i)
                if ((ranges[i].y == (int)WorldBossCommonInfo.RewardRankType.Percentage ? rankPercent : rankNo) <= ranges[i].x)
                    return rewards[i];
            return null;
        }

        // A rank's reward paid: newGold, newCrystal, monsterRewards, addedItems and seed, as the reward windows read them.
        public static JsonData Paid(State state, MonsterTeamScheme team, Reward.RewardInfo reward, int seed)
        {
            JsonData res = new JsonData();
            Rewards.Apply(state, team, reward, seed, res);
            res["newGold"] = team.gold;
            res["newCrystal"] = team.crystal;
            res["seed"] = seed;
            return res;
        }
    }

    // The running survival season and what its teams did in it.
    class SurvivalSeason : Round<SurvivalRecord>
    {
        public long openTime;
        public int magicAttrType;
        public int randSeed;
    }

    class SurvivalRecord : RoundRecord
    {
        public List<int> records = new List<int>();     // each round's score, the last first

        public override bool Fought() { return records.Count > 0; }
    }
}
