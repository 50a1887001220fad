// Stand-in for the game server's guild raid requests: one running raid (StageTable's raid of raidTypeOrder in turn), open
// for raidCommonInfo's openKeepTime, then completing (its rewards) and waiting, and the next one; each guild fights its
// own boss in it (its damage, points and shields), each member its raid's battleLimitCount battles a day (again after
// resetBattleCountDelay); a battle's points add to the member's, the guild's and the guild's weekly and total scores;
// the rankings of the guild's members and of the guilds; once completing, a member's reward (memberRewards of its rank
// in the guild) and the guild's (guildRewardCoins in guild coin and guildScoreRewardScores of the guild's rank), once each.
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using LitJson;

namespace GameServer
{
    class Raid
    {
        const int Waiting = 1, Open = 2, Completing = 3;

        readonly Server server;

        public Raid(Server server)
        {
            this.server = server;
            server.Handle(RequestType.GetRaidInfo, GetRaidInfo);
            server.Handle(RequestType.GetRaidParticipantsRankList, GetRaidParticipantsRankList);
            server.Handle(RequestType.GetMyRaidGuildRankList, GetMyRaidGuildRankList);
            server.Handle(RequestType.GetTopRaidGuildRankList, GetTopRaidGuildRankList);
            server.Handle(RequestType.GetRaidHelperList, GetRaidHelperList);
            server.Handle(RequestType.StartRaidBattle, StartRaidBattle);
            server.Handle(RequestType.EndRaidBattle, EndRaidBattle);
            server.Handle(RequestType.GetRaidMemberReward, GetRaidMemberReward);
            server.Handle(RequestType.GetRaidGuildReward, GetRaidGuildReward);
        }

        State state { get { return server.State; } }

        static RaidCommonnInfo Common { get { return BalanceManager.getStageTable().raidCommonInfo; } }

        // The running raid: after its open, completing and waiting times the next raid type's starts.
        RaidRecord Current(long now)
        {
            RaidCommonnInfo common = Common;
            long cycle = (long)common.openKeepTime + common.completingKeepTime + common.waitingKeepTime;
            RaidRecord raid = state.raid;
            if (raid == null || now >= raid.startTime + cycle)
            {
                int next = raid == null ? 0 : (common.raidTypeOrder.IndexOf(raid.raidType) + 1) % common.raidTypeOrder.Count;
                state.raid = raid = new RaidRecord { uid = now.ToString(), raidType = common.raidTypeOrder[next], startTime = now };
            }
            return raid;
        }

        static int Phase(RaidRecord raid, long now, out long since)
        {
            return new[] { Open, Completing, Waiting }[Round.Phase(raid.startTime, now, out since, Common.openKeepTime, Common.completingKeepTime)];
        }

        // The request's raid, which must be the running one.
        RaidRecord Requested(Call call, long now)
        {
            RaidRecord raid = Current(now);
            if (call.Get("raidUid") != raid.uid)
                throw new ServerError("Raid_RaidIsOver", call.Get("raidUid"));
            return raid;
        }

        // The team's guild's part of the raid, with the boss's shields full at first. (The codes the client compares come
        // without a hint.)
        static RaidGuildRecord GuildOf(RaidRecord raid, MonsterTeamScheme team)
        {
            if (string.IsNullOrEmpty(team.joinGuildName))
                throw new ServerError("Raid_NoGuildJoined", null);
            RaidGuildRecord guild = raid.guilds.Find(g => g.guildName == team.joinGuildName);
            if (guild == null)
            {
                guild = new RaidGuildRecord { guildName = team.joinGuildName };
                guild.shields = BalanceManager.getStageTable().findRaid(raid.raidType).shields.Select(s => s.hp).ToList();
                guild.shieldDestroyedTimes = guild.shields.Select(s => 0L).ToList();
                raid.guilds.Add(guild);
            }
            return guild;
        }

        static RaidMemberRecord Member(RaidGuildRecord guild, string teamName)
        {
            RaidMemberRecord member = guild.members.Find(m => m.teamName == teamName);
            if (member == null)
                guild.members.Add(member = new RaidMemberRecord { teamName = teamName });
            return member;
        }

        // The member's battles of the period (resetBattleCountDelay from the raid's start) and when they come back.
        static int BattleRemainCount(RaidRecord raid, RaidMemberRecord member, long now, out long nextReset)
        {
            long delay = Common.resetBattleCountDelay, period = (now - raid.startTime) / delay;
            nextReset = raid.startTime + (period + 1) * delay;
            if (member.battlePeriod != period)
            {
                member.battlePeriod = period;
                member.battleUsed = 0;
            }
            return BalanceManager.getStageTable().findRaid(raid.raidType).battleLimitCount - member.battleUsed;
        }

        // The guilds of the raid, the most points first; the members of a guild the same.
        static List<RaidGuildRecord> GuildRanking(RaidRecord raid)
        {
            return raid.guilds.Where(g => g.members.Count > 0).OrderByDescending(g => g.totalPoint).ToList();
        }

        static List<RaidMemberRecord> MemberRanking(RaidGuildRecord guild)
        {
            return guild.members.OrderByDescending(m => m.point).ToList();
        }

        // The first of the ranges (x: the last rank, y: a rank or a percentage, WorldBossCommonInfo.RewardRankType)
        // that holds the rank; -1 for none.
        static int RangeOf(List<Tuple2> ranges, int rank, int count)
        {
            return ranges.FindIndex(r => r.y == (int)WorldBossCommonInfo.RewardRankType.Percentage ? rank * 100 <= r.x * count : rank <= r.x);
        }

        static JsonData GuildRankList(IEnumerable<RaidGuildRecord> guilds)
        {
            return guilds.Select(g => new RaidGuildRankInfo { guildName = g.guildName, totalPoint = g.totalPoint, totalDamage = g.totalDamage })
                .ToList().toJson();
        }

        // The whole body, a RaidStateInfo: the raid's state, the team's guild's boss and the team's points and battles.
        JsonData GetRaidInfo(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick(), since, nextReset = 0;
            RaidRecord raid = Current(now);
            RaidStateInfo info = new RaidStateInfo
            {
                state = Phase(raid, now, out since), lastStateUpdateTime = since, raidUid = raid.uid, raidType = raid.raidType,
            };
            if (!string.IsNullOrEmpty(team.joinGuildName))
            {
                RaidGuildRecord guild = GuildOf(raid, team);
                RaidMemberRecord member = guild.members.Find(m => m.teamName == team._id) ?? new RaidMemberRecord();
                info.point = member.point;
                info.battleRemainCount = BattleRemainCount(raid, member, now, out nextReset);
                info.totalPoint = guild.totalPoint;
                info.totalDamage = guild.totalDamage;
                for (int i = 0; i < guild.shields.Count; i++)
                    Shield(info, i, guild.shields[i], guild.shieldDestroyedTimes[i]);
            }
            info.nextBattleCountResetTime = nextReset;
            return info.toJson();
        }

        static void Shield(RaidStateInfo info, int i, int hp, long destroyedTime)
        {
            switch (i)
            {
                case 0: info.shield1 = hp; info.shield1DestroyedTime = destroyedTime; break;
                case 1: info.shield2 = hp; info.shield2DestroyedTime = destroyedTime; break;
                case 2: info.shield3 = hp; info.shield3DestroyedTime = destroyedTime; break;
                case 3: info.shield4 = hp; info.shield4DestroyedTime = destroyedTime; break;
                case 4: info.shield5 = hp; info.shield5DestroyedTime = destroyedTime; break;
            }
        }

        // rankList: the team's guild's members who fought, the most points first.
        JsonData GetRaidParticipantsRankList(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            RaidGuildRecord guild = GuildOf(Requested(call, TimeUtil.GetCurrentTick()), team);
            JsonData res = new JsonData();
            res["rankList"] = MemberRanking(guild).Select(m => new RaidMemberRankInfo { teamName = m.teamName, point = m.point, battleCount = m.battleCount })
                .ToList().toJson();
            return res;
        }

        // The guilds around the team's (limitCount of them), its guild's rank and its own among the members (0: none yet).
        JsonData GetMyRaidGuildRankList(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            RaidRecord raid = Requested(call, TimeUtil.GetCurrentTick());
            RaidGuildRecord guild = GuildOf(raid, team);
            List<RaidGuildRecord> ranking = GuildRanking(raid);
            int index = ranking.IndexOf(guild), limit = call.Body.OptInt("limitCount");
            int first = Math.Max(0, Math.Min(index - limit / 2, ranking.Count - limit));
            JsonData res = new JsonData();
            res["myGuildRankNo"] = index + 1;
            res["myMemberRankNo"] = MemberRanking(guild).FindIndex(m => m.teamName == team._id) + 1;
            res["rankList"] = GuildRankList(ranking.Skip(first).Take(limit));
            res["totalCount"] = ranking.Count;
            return res;
        }

        JsonData GetTopRaidGuildRankList(Call call)
        {
            state.Team(call);
            server.Balance.Use();
            List<RaidGuildRecord> ranking = GuildRanking(Requested(call, TimeUtil.GetCurrentTick()));
            int limit = call.Body.OptInt("limitCount");
            JsonData res = new JsonData();
            res["rankList"] = GuildRankList(ranking.Skip((call.Body.OptInt("pageNo") - 1) * limit).Take(limit));
            res["totalCount"] = ranking.Count;
            return res;
        }

        // helperInfoList: the other members of the team's guild.
        JsonData GetRaidHelperList(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            List<HelperInfo> helpers = new List<HelperInfo>();
            foreach (MonsterTeamScheme other in state.teams.FindAll(t => t._id != team._id && !string.IsNullOrEmpty(t.joinGuildName)
                && t.joinGuildName == team.joinGuildName))
            {
                other.refresh();        // the monsters' stats, from which their battle power comes
                MonsterInfo avatar = other.findMonster(other.avatar.monsterUid);
                helpers.Add(new HelperInfo
                {
                    teamName = other._id, teamLevel = other.level, teamBattlePower = other.getBattlePower(other.getMainTactics()),
                    avatar = other.avatar, avatarLevel = avatar.level, avatarBattlePower = avatar.getBattlePower(),
                });
            }
            JsonData res = new JsonData();
            res["helperInfoList"] = helpers.toJson();
            return res;
        }

        // A battle of the member's, while the raid is open.
        JsonData StartRaidBattle(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick(), since, nextReset;
            RaidRecord raid = Requested(call, now);
            RaidGuildRecord guild = GuildOf(raid, team);
            if (Phase(raid, now, out since) != Open)
                throw new ServerError("Raid_NotOpened", raid.uid);
            RaidMemberRecord member = Member(guild, team._id);
            if (BattleRemainCount(raid, member, now, out nextReset) <= 0)
                throw new ServerError("Raid_NoBattleCount", nextReset.ToString());
            member.battleUsed++;
            JsonData res = new JsonData();
            res["randSeed"] = state.NewBattleSeed(call);
            res["curTick"] = now;
            res["canUseFastPlay"] = true;
            return res;
        }

        // The battle's damage and points to the member, its guild and the guild's scores, the shields it broke; the
        // totals and ranks after it.
        JsonData EndRaidBattle(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick();
            RaidRecord raid = Requested(call, now);
            RaidGuildRecord guild = GuildOf(raid, team);
            RaidMemberRecord member = Member(guild, team._id);
            int addPoint = call.Body.OptInt("addPoint"), addDamage = call.Body.OptInt("addDamage");
            member.point += addPoint;
            member.battleCount++;
            guild.totalPoint += addPoint;
            guild.totalDamage += addDamage;
            for (int i = 0; i < guild.shields.Count; i++)
            {
                int left = Math.Max(0, guild.shields[i] - call.Body.OptInt("decShield" + (i + 1)));
                if (left == 0 && guild.shields[i] > 0)
                    guild.shieldDestroyedTimes[i] = now;
                guild.shields[i] = left;
            }
            GuildRecord kept = state.guilds.Find(g => g.info._id == guild.guildName);
            if (kept != null)
            {
                Guilds.Week(kept);
                kept.info.weeklyScore += addPoint;
                kept.info.totalScore += addPoint;
            }

            List<RaidMemberRecord> members = MemberRanking(guild);
            List<RaidGuildRecord> guilds = GuildRanking(raid);
            int memberRank = members.IndexOf(member) + 1, guildRank = guilds.IndexOf(guild) + 1;
            JsonData res = new JsonData();
            res["totalDamage"] = guild.totalDamage;
            res["memberRank"] = memberRank;
            res["memberRankPercentile"] = (double)memberRank / members.Count;
            res["memberPoint"] = member.point;
            res["guildRank"] = guildRank;
            res["guildRankPercentile"] = (double)guildRank / guilds.Count;
            res["guildTotalPoint"] = guild.totalPoint;
            for (int i = 0; i < 5; i++)
                res["shield" + (i + 1)] = i < guild.shields.Count ? guild.shields[i] : 0;
            return res;
        }

        // The raid completing, the team's guild's part of it: a member or the guild that fought and has no reward yet.
        RaidGuildRecord Rewarded(Call call, MonsterTeamScheme team, long now)
        {
            long since;
            RaidRecord raid = Requested(call, now);
            RaidGuildRecord guild = GuildOf(raid, team);
            if (Phase(raid, now, out since) != Completing || guild.members.Count == 0)
                throw new ServerError("Raid_NoReward", null);
            return guild;
        }

        // The member's reward by its rank among the guild's members: its preset's gold and crystal.
        JsonData GetRaidMemberReward(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick();
            RaidGuildRecord guild = Rewarded(call, team, now);
            RaidMemberRecord member = guild.members.Find(m => m.teamName == team._id);
            if (member == null)
                throw new ServerError("Raid_NoReward", null);
            if (member.rewarded)
                throw new ServerError("Raid_AlreadyRewardCompleted", null);
            RaidInfo raidInfo = BalanceManager.getStageTable().findRaid(state.raid.raidType);
            List<RaidMemberRecord> members = MemberRanking(guild);
            int range = RangeOf(raidInfo.memberRewardRankRange, members.IndexOf(member) + 1, members.Count);
            if (range < 0)
                throw new ServerError("Raid_NoReward", null);
            member.rewarded = true;
            RewardPresetInfo reward = raidInfo.memberRewards[range];
            team.gold += reward.gold;
            team.crystal += reward.crystal;
            JsonData res = new JsonData();
            res["newGold"] = team.gold;
            res["newCrystal"] = team.crystal;
            res["monsterRewards"] = new JsonData(JsonType.Array);
            res["addedItems"] = new JsonData(JsonType.Array);
            res["seed"] = 0;
            return res;
        }

        // The guild's reward by its rank among the guilds, taken once by one of its members: guild coin and score.
        JsonData GetRaidGuildReward(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            long now = TimeUtil.GetCurrentTick();
            RaidGuildRecord guild = Rewarded(call, team, now);
            if (guild.rewarded)
                throw new ServerError("Raid_AlreadyRewardCompleted", null);
            RaidInfo raidInfo = BalanceManager.getStageTable().findRaid(state.raid.raidType);
            List<RaidGuildRecord> guilds = GuildRanking(state.raid);
            int rank = guilds.IndexOf(guild) + 1;
            int coinRange = RangeOf(raidInfo.guildRewardRankRange, rank, guilds.Count);
            int scoreRange = RangeOf(raidInfo.guildScoreRewardRankRange, rank, guilds.Count);
            if (coinRange < 0 && scoreRange < 0)
                throw new ServerError("Raid_NoReward", null);
            guild.rewarded = true;
            int coin = coinRange < 0 ? 0 : raidInfo.guildRewardCoins[coinRange];
            int score = scoreRange < 0 ? 0 : raidInfo.guildScoreRewardScores[scoreRange];
            GuildRecord kept = state.guilds.Find(g => g.info._id == guild.guildName);
            if (kept != null)
            {
                Guilds.Week(kept);
                kept.info.guildCoin += coin;
                kept.info.weeklyScore += score;
                kept.info.totalScore += score;
            }
            JsonData res = new JsonData();
            res["newGuildCoin"] = kept != null ? kept.info.guildCoin : coin;
            res["incGuildCoin"] = coin;
            res["guildScoreEarned"] = score;
            return res;
        }
    }

    // What the server keeps of the running raid.
    class RaidRecord
    {
        public string uid;
        public int raidType;
        public long startTime;
        public List<RaidGuildRecord> guilds = new List<RaidGuildRecord>();
    }

    class RaidGuildRecord
    {
        public string guildName;
        public int totalPoint;
        public int totalDamage;
        public List<int> shields = new List<int>();
        public List<long> shieldDestroyedTimes = new List<long>();
        public List<RaidMemberRecord> members = new List<RaidMemberRecord>();
        public bool rewarded;
    }

    class RaidMemberRecord
    {
        public string teamName;
        public int point;
        public int battleCount;
        public long battlePeriod = -1;
        public int battleUsed;
        public bool rewarded;
    }
}
