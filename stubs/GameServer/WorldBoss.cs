// Stand-in for the game server's world boss requests: the running boss (emerging for StageTable's
// worldBossCommonInfo.emergingKeepTime, then completed for its completingKeepTime, when its rewards are claimed, then
// waiting for its waitingKeepTime before the next of bossTypeOrder, StageTable.getNextWorldBossType), a team's battles
// against it (its WorldBossInfo's battleLimitCount, each for its decEnergyAmount of energy) and score (the damage each
// battle did, as the client's battle counted it), the ranking, the honor point of a battle (StageTable's
// worldBossHonorPoint) and the reward of the team's rank, claimed once (StageTable.createWorldBossRewardInfo).
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using LitJson;

namespace GameServer
{
    class WorldBoss
    {
        const int TopRankCount = 30;

        readonly Server server;

        public WorldBoss(Server server)
        {
            this.server = server;
            server.Handle(RequestType.GetWorldBossInfo, GetWorldBossInfo);
            server.Handle(RequestType.GetMyWorldBossRankList, GetMyWorldBossRankList);
            server.Handle(RequestType.GetTopWorldBossRankList, GetTopWorldBossRankList);
            server.Handle(RequestType.StartWorldBossBattle, StartWorldBossBattle);
            server.Handle(RequestType.EndWorldBossBattle, EndWorldBossBattle);
            server.Handle(RequestType.GetWorldBossReward, GetWorldBossReward);
        }

        State state { get { return server.State; } }

        static WorldBossCommonInfo Common { get { return BalanceManager.getStageTable().worldBossCommonInfo; } }

        // The running boss; the next one emerges when the last one's waiting time is over.
        WorldBossRound Boss(long now)
        {
            WorldBossRound boss = state.worldBoss;
            if (boss == null || now >= boss.emergeTime + (long)Common.emergingKeepTime + Common.completingKeepTime + Common.waitingKeepTime)
            {
                state.worldBoss = boss = new WorldBossRound
                {
                    uid = now.ToString(), emergeTime = now,
                    bossType = BalanceManager.getStageTable().getNextWorldBossType(boss == null ? -1 : boss.bossType),
                };
            }
            return boss;
        }

        // The boss's state (WorldBossStateInfo.BossState) and when it began.
        static int Phase(WorldBossRound boss, long now, out long since)
        {
            return (int)new[] { WorldBossStateInfo.BossState.ACTIVE, WorldBossStateInfo.BossState.COMPLETED, WorldBossStateInfo.BossState.WAITING }
                [Round.Phase(boss.emergeTime, now, out since, Common.emergingKeepTime, Common.completingKeepTime)];
        }

        // The request's boss, which must be the running one.
        WorldBossRound Requested(Call call, long now)
        {
            WorldBossRound boss = Boss(now);
            if (call.Get("bossUid") != boss.uid)
                throw new ServerError("WorldBoss_IsGone", call.Get("bossUid"));
            return boss;
        }

        static JsonData RankList(WorldBossRound boss, IEnumerable<string> teamNames)
        {
            int limit = BalanceManager.getStageTable().findWorldBoss(boss.bossType).battleLimitCount;
            return teamNames.Select(n => new WorldBossRankInfo
                { teamName = n, score = boss.teams[n].score, battleRemainCount = limit - boss.teams[n].battleCount }).ToList().toJson();
        }

        JsonData GetWorldBossInfo(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick(), since;
            WorldBossRound boss = Boss(now);
            WorldBossRecord record = boss.Record(team._id);
            int limit = BalanceManager.getStageTable().findWorldBoss(boss.bossType).battleLimitCount;
            return new WorldBossStateInfo
            {
                state = Phase(boss, now, out since), lastStateUpdateTime = since, bossUid = boss.uid, bossType = boss.bossType,
                score = record.score, battleRemainCount = limit - record.battleCount, battleLimitCount = limit,
            }.toJson();
        }

        // rankList: the team and as many teams as limitCount above and below it (none before its first battle),
        // myScore, myRankNo (0 then), totalCount.
        JsonData GetMyWorldBossRankList(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            WorldBossRound boss = Requested(call, TimeUtil.GetCurrentTick());
            List<string> ranking = boss.Ranking();
            int limit = call.Body.OptInt("limitCount"), rank = ranking.IndexOf(team._id) + 1;
            JsonData res = new JsonData();
            res["rankList"] = RankList(boss, rank == 0 ? new string[0] : ranking.Skip(Math.Max(0, rank - 1 - limit)).Take(rank + limit - Math.Max(1, rank - limit)));
            res["myScore"] = boss.Record(team._id).score;
            res["myRankNo"] = rank;
            res["totalCount"] = ranking.Count;
            return res;
        }

        // rankList: the first teams of the ranking.
        JsonData GetTopWorldBossRankList(Call call)
        {
            state.Team(call);
            server.Balance.Use();
            WorldBossRound boss = Requested(call, TimeUtil.GetCurrentTick());
            JsonData res = new JsonData();
            res["rankList"] = RankList(boss, boss.Ranking().Take(TopRankCount));
            return res;
        }

        // A battle against the emerging boss, while the team has battles left and the boss's energy.
        JsonData StartWorldBossBattle(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick(), since;
            WorldBossRound boss = Requested(call, now);
            WorldBossInfo info = BalanceManager.getStageTable().findWorldBoss(boss.bossType);
            WorldBossRecord record = boss.Record(team._id);
            if (Phase(boss, now, out since) != (int)WorldBossStateInfo.BossState.ACTIVE)
                throw new ServerError("WorldBoss_NotEmerging", boss.uid);
            if (record.battleCount >= info.battleLimitCount)
                throw new ServerError("WorldBoss_NoBattleLeft", info.battleLimitCount.ToString());
            Teams.UseEnergy(team, info.decEnergyAmount, now);
            record.battleCount++;
            JsonData res = new JsonData();
            res["randSeed"] = state.NewBattleSeed(call);
            res["curEnergy"] = team.curEnergy;
            res["lastUseEnergyTime"] = team.lastUseEnergyTime;
            return res;
        }

        // The battle's damage added to the team's score; its honor point.
        JsonData EndWorldBossBattle(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            WorldBossRound boss = Requested(call, TimeUtil.GetCurrentTick());
            boss.Record(team._id).score += call.Body.OptInt("addScore");
            int honorPoint = BalanceManager.getStageTable().worldBossHonorPoint;
            team.honorPoint += honorPoint;
            JsonData res = new JsonData();
            res["incHonorPoint"] = honorPoint;
            res["newHonorPoint"] = team.honorPoint;
            return res;
        }

        // The completed boss's reward of the team's rank, once (WorldBoss_NoReward for a team without one).
        JsonData GetWorldBossReward(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick(), since;
            WorldBossRound boss = Requested(call, now);
            WorldBossRecord record = boss.Record(team._id);
            List<string> ranking = boss.Ranking();
            int rank = ranking.IndexOf(team._id) + 1;
            if (Phase(boss, now, out since) != (int)WorldBossStateInfo.BossState.COMPLETED || record.rewarded || rank == 0)
                throw new ServerError("WorldBoss_NoReward", null);
            int seed = new Random().Next(1, int.MaxValue);
            Reward.RewardInfo reward = BalanceManager.getStageTable().createWorldBossRewardInfo(boss.bossType, seed, rank, ranking.Count);
            if (reward == null)
                throw new ServerError("WorldBoss_NoReward", null);
            record.rewarded = true;
            return Survival.Paid(state, team, reward, seed);
        }
    }

    // The running world boss and what the teams did against it.
    class WorldBossRound : Round<WorldBossRecord>
    {
        public long emergeTime;
        public int bossType;
    }

    class WorldBossRecord : RoundRecord
    {
        public int battleCount;

        public override bool Fought() { return battleCount > 0; }
    }
}
