// Stand-in for the game server's guild requests: guilds (kept in the State for the raid to come) made at
// TeamParameter.guildInfo's level and gold, found by name and listed by weekly score; a join request waits for the
// master (a private guild takes none), an invite goes as a guild invite mail; the master alone changes the notice, the
// join option, the mark (unlocked at guildInfo.markInfos' crystal) and roles and upgrades the skills (guildSkillMap's
// gold, from the gold box), the master or a deputy accepts, refuses, invites and expels; members deposit gold in the
// gold box; the rankings by weekly and total score (the week from Monday).
using System;
using System.Collections.Generic;
using System.Linq;
using Core;
using LitJson;

namespace GameServer
{
    class Guilds
    {
        const int PageSize = 5;     // the guild list's lines a page

        readonly Server server;

        public Guilds(Server server)
        {
            this.server = server;
            server.Handle(RequestType.GuildGetJoinGuildName, GuildGetJoinGuildName);
            server.Handle(RequestType.GuildCreate, GuildCreate);
            server.Handle(RequestType.GuildDestroy, GuildDestroy);
            server.Handle(RequestType.GuildGetBasicInfo, GuildGetBasicInfo);
            server.Handle(RequestType.GuildGetMemberInfos, GuildGetMemberInfos);
            server.Handle(RequestType.GuildGetList, GuildGetList);
            server.Handle(RequestType.GuildRequestJoin, GuildRequestJoin);
            server.Handle(RequestType.GuildCancelRequestJoin, GuildCancelRequestJoin);
            server.Handle(RequestType.GuildGetMemberRequesterInfos, GuildGetMemberRequesterInfos);
            server.Handle(RequestType.GuildAcceptJoin, GuildAcceptJoin);
            server.Handle(RequestType.GuildRefuseJoin, GuildRefuseJoin);
            server.Handle(RequestType.GuildInviteToGuild, GuildInviteToGuild);
            server.Handle(RequestType.GuildDropOut, GuildDropOut);
            server.Handle(RequestType.GuildLeave, GuildLeave);
            server.Handle(RequestType.GuildChangeMemberRoleType, GuildChangeMemberRoleType);
            server.Handle(RequestType.GuildChangeNotice, GuildChangeNotice);
            server.Handle(RequestType.GuildChangeJoinOption, GuildChangeJoinOption);
            server.Handle(RequestType.GuildChangeMark, GuildChangeMark);
            server.Handle(RequestType.GuildUnlockMark, GuildUnlockMark);
            server.Handle(RequestType.GuildDepositGold, GuildDepositGold);
            server.Handle(RequestType.GuildGetGoldBoxInfo, GuildGetGoldBoxInfo);
            server.Handle(RequestType.GuildUpgradeSkill, GuildUpgradeSkill);
            server.Handle(RequestType.GetMyGuildRankList, GetMyGuildRankList);
            server.Handle(RequestType.GetTopGuildRankList, GetTopGuildRankList);
        }

        State state { get { return server.State; } }

        GuildInfo Rules()
        {
            server.Balance.Use();
            return BalanceManager.getTeamParameter().guildInfo;
        }

        GuildRecord Find(string guildName)
        {
            GuildRecord guild = state.guilds.Find(g => g.info._id == guildName);
            if (guild == null)
                throw new ServerError("NotExistGuild", guildName);
            Week(guild);
            return guild;
        }

        // The team's guild and its role there; a role below the one asked (Master 1, SubMaster 2 ...) refused.
        GuildRecord Mine(MonsterTeamScheme team, GuildRoleType atLeast = GuildRoleType.Normal)
        {
            if (string.IsNullOrEmpty(team.joinGuildName))
                throw new ServerError("NotGuildMember", team._id);
            GuildRecord guild = Find(team.joinGuildName);
            if (guild.Member(team._id) == null)
                throw new ServerError("NotGuildMember", team._id);
            if (guild.Member(team._id).roleType > (int)atLeast)
                throw new ServerError("Guild_NoAuthority", team._id);
            return guild;
        }

        MonsterTeamScheme Target(Call call, string code)
        {
            MonsterTeamScheme target = state.teams.Find(t => t._id == call.Get("tarTeamName"));
            if (target == null)
                throw new ServerError(code, call.Get("tarTeamName"));
            return target;
        }

        // A new week (from Monday) starts the weekly score from nothing.
        internal static void Week(GuildRecord guild)
        {
            string week = Colosseum.Monday(TimeUtil.GetCurrentTick()).ToString("yyyyMMdd");
            if (guild.week != week)
            {
                guild.week = week;
                guild.info.weeklyScore = 0;
            }
        }

        static long WeeklyResetRemained()
        {
            long now = TimeUtil.GetCurrentTick();
            return TimeUtil.ConvertDateTimeToTick(Colosseum.Monday(now).AddDays(7)) - now;
        }

        // The team joins the guild (as a member of that role), its requests elsewhere withdrawn.
        internal static void Join(State state, GuildRecord guild, MonsterTeamScheme team, GuildRoleType role)
        {
            if (!string.IsNullOrEmpty(team.joinGuildName))
                throw new ServerError(team.joinGuildName == guild.info._id ? "Guild_AlreadyOurMember" : "Guild_AlreadyTheirMember", team._id);
            if (guild.members.Count >= BalanceManager.getTeamParameter().guildInfo.maxNumMembers)
                throw new ServerError("Guild_CantJoinGuild", guild.info._id);
            foreach (GuildRecord other in state.guilds)
                other.requesters.RemoveAll(r => r.teamName == team._id);
            guild.members.Add(new GuildMemberRecord { teamName = team._id, roleType = (int)role });
            team.joinGuildName = guild.info._id;
        }

        void Leave(GuildRecord guild, string teamName)
        {
            guild.members.RemoveAll(m => m.teamName == teamName);
            MonsterTeamScheme team = state.teams.Find(t => t._id == teamName);
            if (team != null)
                team.joinGuildName = string.Empty;
        }

        // A team as the member lists show it.
        GuildMemberInfo MemberInfo(string teamName, int roleType)
        {
            MonsterTeamScheme team = state.teams.Find(t => t._id == teamName);
            team.refresh();     // the monsters' stats, from which their battle power comes
            MonsterInfo avatar = team.findMonster(team.avatar.monsterUid);
            return new GuildMemberInfo
            {
                teamName = team._id, level = team.level, teamBattlePower = team.getBattlePower(team.getMainTactics()), avatar = team.avatar,
                avatarLevel = avatar.level, avatarBattlePower = avatar.getBattlePower(), roleType = roleType,
            };
        }

        // The guilds, the highest score (weekly or total) first.
        List<GuildRecord> Ranking(GameClient.GuildScoreType type)
        {
            state.guilds.ForEach(Week);
            return state.guilds.OrderByDescending(g => type == GameClient.GuildScoreType.Weekly ? g.info.weeklyScore : g.info.totalScore).ToList();
        }

        static JsonData RankList(IEnumerable<GuildRecord> guilds, GameClient.GuildScoreType type)
        {
            return guilds.Select(g => new GuildRankInfo
            {
                guildName = g.info._id, score = type == GameClient.GuildScoreType.Weekly ? g.info.weeklyScore : g.info.totalScore,
            }).ToList().toJson();
        }

        // The guild as the team sees it: its counts, the team's request, its ranks.
        JsonData Info(GuildRecord guild, MonsterTeamScheme team)
        {
            GuildSchema info = guild.info;
            info.numMembers = guild.members.Count;
            info.numMemberRequesters = guild.requesters.Count;
            info.joinRequested = guild.requesters.Exists(r => r.teamName == team._id);
            info.weeklyRank = Ranking(GameClient.GuildScoreType.Weekly).IndexOf(guild) + 1;
            info.totalRank = Ranking(GameClient.GuildScoreType.Total).IndexOf(guild) + 1;
            info.totalGuildNum = state.guilds.Count;
            return info.toJson();
        }

        JsonData GuildGetJoinGuildName(Call call)
        {
            JsonData res = new JsonData();
            res["joinGuildName"] = state.Team(call).joinGuildName ?? string.Empty;
            return res;
        }

        // The name as long as guildInfo allows and free; the team of guildInfo's level, not in a guild, paying its gold.
        JsonData GuildCreate(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            GuildInfo rules = Rules();
            string guildName = call.Get("guildName") ?? string.Empty;
            if (guildName.Trim().Length == 0 || guildName.Length < rules.minGuildNameLength || guildName.Length > rules.maxGuildNameLength)
                throw new ServerError("InvalidGuildName", guildName);
            if (state.guilds.Exists(g => g.info._id == guildName))
                throw new ServerError("DuplicatedGuildName", guildName);
            if (!string.IsNullOrEmpty(team.joinGuildName))
                throw new ServerError("Guild_AlreadyTheirMember", team.joinGuildName);
            if (team.level < rules.createReqTeamLevel)
                throw new ServerError("LowTeamLevel", rules.createReqTeamLevel.ToString());
            if (team.gold < rules.createReqGold)
                throw new ServerError("NotEnoughGold", rules.createReqGold.ToString());
            team.gold -= rules.createReqGold;
            GuildRecord guild = new GuildRecord();
            guild.info = new GuildSchema { _id = guildName, createDate = TimeUtil.GetCurrentTick(), joinType = (int)GuildJoinType.Public, joinReqLevel = 1 };
            guild.info.unlockGuildMarkTypes.Add(0);     // markInfos' free mark
            state.guilds.Add(guild);
            Week(guild);
            Join(state, guild, team, GuildRoleType.Master);

            JsonData res = new JsonData();
            res["newGold"] = team.gold;
            return res;
        }

        // The master's guild, none but the master left in it, is no more.
        JsonData GuildDestroy(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            GuildRecord guild = Mine(team, GuildRoleType.Master);
            if (guild.members.Count > 1)
                throw new ServerError("Guild_MembersRemain", guild.members.Count.ToString());
            Leave(guild, team._id);
            state.guilds.Remove(guild);
            return new JsonData();
        }

        JsonData GuildGetBasicInfo(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            JsonData res = new JsonData();
            res["guildInfo"] = Info(Find(call.Get("guildName")), team);
            return res;
        }

        JsonData GuildGetMemberInfos(Call call)
        {
            state.Team(call);
            server.Balance.Use();
            JsonData res = new JsonData();
            res["memberInfos"] = Find(call.Get("guildName")).members.Select(m => MemberInfo(m.teamName, m.roleType)).ToList().toJson();
            return res;
        }

        // A page of the guilds (those whose name holds the searched one), the highest weekly score first.
        JsonData GuildGetList(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            string search = call.Get("searchGuildName") ?? string.Empty;
            List<GuildRecord> found = Ranking(GameClient.GuildScoreType.Weekly).FindAll(g => g.info._id.Contains(search));
            int pageNo = Math.Max(1, call.Body.OptInt("pageNo", 1));
            JsonData list = new JsonData(JsonType.Array);
            foreach (GuildRecord guild in found.Skip((pageNo - 1) * PageSize).Take(PageSize))
                list.Add(Info(guild, team));
            JsonData res = new JsonData();
            res["guildList"] = list;
            res["remainedWeeklyScoreResetTime"] = WeeklyResetRemained();
            return res;
        }

        // A request to a public guild whose level the team has, kept until the master answers it.
        JsonData GuildRequestJoin(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            GuildInfo rules = Rules();
            GuildRecord guild = Find(call.Get("guildName"));
            if (!string.IsNullOrEmpty(team.joinGuildName))
                throw new ServerError("Guild_AlreadyTheirMember", team.joinGuildName);
            if (guild.info.joinType != (int)GuildJoinType.Public || guild.members.Count >= rules.maxNumMembers
                || guild.requesters.Count >= rules.maxNumMemberRequesters)
                throw new ServerError("Guild_CantJoinGuild", guild.info._id);
            if (team.level < guild.info.joinReqLevel)
                throw new ServerError("LowTeamLevel", guild.info.joinReqLevel.ToString());
            if (!guild.requesters.Exists(r => r.teamName == team._id))
                guild.requesters.Add(new GuildMemberRequesterSchema { teamName = team._id, reqDate = TimeUtil.GetCurrentTick() });
            return new JsonData();
        }

        JsonData GuildCancelRequestJoin(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            Find(call.Get("guildName")).requesters.RemoveAll(r => r.teamName == team._id);
            return new JsonData();
        }

        JsonData GuildGetMemberRequesterInfos(Call call)
        {
            GuildRecord guild = Mine(state.Team(call), GuildRoleType.SubMaster);
            JsonData res = new JsonData();
            res["memberRequesterInfos"] = guild.requesters.Select(r => MemberInfo(r.teamName, (int)GuildRoleType.None)).ToList().toJson();
            return res;
        }

        // The requester joins; one that has joined another guild meanwhile is refused and its request dropped.
        JsonData GuildAcceptJoin(Call call)
        {
            GuildRecord guild = Mine(state.Team(call), GuildRoleType.SubMaster);
            MonsterTeamScheme target = Target(call, "NotExistTeam");
            if (!guild.requesters.Exists(r => r.teamName == target._id))
                throw new ServerError("Guild_CantJoinGuild", target._id);
            guild.requesters.RemoveAll(r => r.teamName == target._id);
            Join(state, guild, target, GuildRoleType.Normal);
            return new JsonData();
        }

        JsonData GuildRefuseJoin(Call call)
        {
            GuildRecord guild = Mine(state.Team(call), GuildRoleType.SubMaster);
            guild.requesters.RemoveAll(r => r.teamName == call.Get("tarTeamName"));
            return new JsonData();
        }

        // A guild invite mail (MailType.InviteToGuild) in the other team's mailbox; accepted, the team joins.
        JsonData GuildInviteToGuild(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            GuildRecord guild = Mine(team, GuildRoleType.SubMaster);
            MonsterTeamScheme target = Target(call, "NotExistTeam");
            if (!string.IsNullOrEmpty(target.joinGuildName))
                throw new ServerError(target.joinGuildName == guild.info._id ? "Guild_AlreadyOurMember" : "Guild_AlreadyTheirMember", target._id);
            target.mailList.Add(new MailSchema
            {
                mailUid = state.NewMailUid(), sender = team._id, mailType = (int)MailType.InviteToGuild, title = guild.info._id,
                guildName = guild.info._id, guildMark = guild.info.markType,
            });
            return new JsonData();
        }

        // A member (not the master) expelled by the master or a deputy.
        JsonData GuildDropOut(Call call)
        {
            GuildRecord guild = Mine(state.Team(call), GuildRoleType.SubMaster);
            GuildMemberRecord member = guild.Member(call.Get("tarTeamName"));
            if (member == null || member.roleType == (int)GuildRoleType.Master)
                throw new ServerError("Guild_CantDropOut", call.Get("tarTeamName"));
            Leave(guild, member.teamName);
            return new JsonData();
        }

        // A member leaves; the master can only disband the guild.
        JsonData GuildLeave(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            GuildRecord guild = Mine(team);
            if (guild.Member(team._id).roleType == (int)GuildRoleType.Master)
                throw new ServerError("Guild_MasterCantLeave", team._id);
            Leave(guild, team._id);
            return new JsonData();
        }

        // The master gives another member a role, as many deputies and captains as guildInfo allows.
        JsonData GuildChangeMemberRoleType(Call call)
        {
            GuildInfo rules = Rules();
            GuildRecord guild = Mine(state.Team(call), GuildRoleType.Master);
            GuildMemberRecord member = guild.Member(call.Get("tarTeamName"));
            int role = call.Body.OptInt("tarRoleType");
            if (member == null || member.roleType == (int)GuildRoleType.Master
                || (role != (int)GuildRoleType.SubMaster && role != (int)GuildRoleType.Captain && role != (int)GuildRoleType.Normal))
                throw new ServerError("BadRequest", call.Get("tarTeamName"));
            int most = role == (int)GuildRoleType.SubMaster ? rules.maxNumSubMaster : role == (int)GuildRoleType.Captain ? rules.maxNumCaptain : int.MaxValue;
            if (guild.members.Count(m => m.roleType == role) >= most)
                throw new ServerError("Guild_RoleFull", role.ToString());
            member.roleType = role;
            return new JsonData();
        }

        JsonData GuildChangeNotice(Call call)
        {
            GuildInfo rules = Rules();
            GuildRecord guild = Mine(state.Team(call), GuildRoleType.Master);
            string notice = call.Get("notice") ?? string.Empty;
            if (notice.Length > rules.maxNoticeLength)
                throw new ServerError("BadRequest", notice.Length.ToString());
            guild.info.notice = notice;
            return new JsonData();
        }

        JsonData GuildChangeJoinOption(Call call)
        {
            GuildRecord guild = Mine(state.Team(call), GuildRoleType.Master);
            int joinType = call.Body.OptInt("joinType");
            if (joinType != (int)GuildJoinType.Public && joinType != (int)GuildJoinType.Private)
                throw new ServerError("BadRequest", joinType.ToString());
            guild.info.joinType = joinType;
            guild.info.joinReqLevel = call.Body.OptInt("joinReqLevel", 1);
            return new JsonData();
        }

        JsonData GuildChangeMark(Call call)
        {
            GuildRecord guild = Mine(state.Team(call), GuildRoleType.Master);
            int markType = call.Body.OptInt("markType");
            if (!guild.info.unlockGuildMarkTypes.Contains(markType))
                throw new ServerError("Guild_LockedMark", markType.ToString());
            guild.info.markType = markType;
            return new JsonData();
        }

        // The master pays the mark's crystal (guildInfo.markInfos).
        JsonData GuildUnlockMark(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            Rules();
            GuildRecord guild = Mine(team, GuildRoleType.Master);
            int markType = call.Body.OptInt("markType");
            if (!guild.info.unlockGuildMarkTypes.Contains(markType))
            {
                int price = BalanceManager.getTeamParameter().getGuildMarkUnlockCrystal(markType);
                if (team.crystal < price)
                    throw new ServerError("NotEnoughCrystal", price.ToString());
                team.crystal -= price;
                guild.info.unlockGuildMarkTypes.Add(markType);
            }
            JsonData res = new JsonData();
            res["newCrystal"] = team.crystal;
            return res;
        }

        // A member's gold into the gold box, as much at once as guildInfo allows; a record of it (the latest kept).
        JsonData GuildDepositGold(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            GuildInfo rules = Rules();
            GuildRecord guild = Mine(team);
            int gold = call.Body.OptInt("gold");
            if (gold < rules.minDespositGoldPerOnce || gold > rules.maxDespositGoldPerOnce)
                throw new ServerError("Guild_InvalidDepositGold", gold.ToString());
            if (team.gold < gold)
                throw new ServerError("NotEnoughGold", gold.ToString());
            team.gold -= gold;
            GuildGoldBoxSchema box = guild.info.goldBox;
            box.gold += gold;
            box.recordList.Add(new GuildGoldBoxRecordSchema { recDate = TimeUtil.GetCurrentTick(), teamName = team._id, change = gold });
            box.sort();
            if (box.recordList.Count > rules.maxNumGoldBoxRecords)
                box.recordList.RemoveRange(rules.maxNumGoldBoxRecords, box.recordList.Count - rules.maxNumGoldBoxRecords);
            JsonData res = new JsonData();
            res["newGold"] = team.gold;
            return res;
        }

        JsonData GuildGetGoldBoxInfo(Call call)
        {
            JsonData res = new JsonData();
            res["goldBox"] = Mine(state.Team(call)).info.goldBox.toJson();
            return res;
        }

        // The skill's next level, paid from the gold box (guildSkillMap's getUpgradeGold); newGold: the gold box's.
        JsonData GuildUpgradeSkill(Call call)
        {
            Rules();
            GuildRecord guild = Mine(state.Team(call), GuildRoleType.Master);
            GuildSkillInfo rules = BalanceManager.getTeamParameter().findGuildSkill(call.Body.OptInt("skillType"));
            if (rules == null)
                throw new ServerError("BadRequest", call.Get("skillType"));
            GuildSkillSchema skill = guild.info.findSkill(rules.skillType);
            if (skill.level >= rules.maxLevel)
                throw new ServerError("MaxLevel", skill.level.ToString());
            int price = rules.getUpgradeGold(skill.level + 1);
            if (guild.info.goldBox.gold < price)
                throw new ServerError("NotEnoughGold", price.ToString());
            guild.info.goldBox.gold -= price;
            skill.level++;
            JsonData res = new JsonData();
            res["newGold"] = guild.info.goldBox.gold;
            return res;
        }

        // The guilds around the team's (as many as limitCount, its own among them); myRankNo 0 without a guild.
        JsonData GetMyGuildRankList(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            GameClient.GuildScoreType type = (GameClient.GuildScoreType)call.Body.OptInt("scoreType");
            List<GuildRecord> ranking = Ranking(type);
            int mine = ranking.FindIndex(g => g.info._id == team.joinGuildName);
            int limit = call.Body.OptInt("limitCount", 7);
            int first = Math.Max(0, Math.Min(mine - limit / 2, ranking.Count - limit));
            JsonData res = new JsonData();
            res["myRankNo"] = mine + 1;
            res["rankList"] = RankList(ranking.Skip(first).Take(limit), type);
            res["totalCount"] = ranking.Count;
            res["remainedWeeklyScoreResetTime"] = WeeklyResetRemained();
            return res;
        }

        JsonData GetTopGuildRankList(Call call)
        {
            state.Team(call);
            GameClient.GuildScoreType type = (GameClient.GuildScoreType)call.Body.OptInt("scoreType");
            List<GuildRecord> ranking = Ranking(type);
            int limit = call.Body.OptInt("limitCount", 30);
            JsonData res = new JsonData();
            res["rankList"] = RankList(ranking.Skip((Math.Max(1, call.Body.OptInt("pageNo", 1)) - 1) * limit).Take(limit), type);
            res["totalCount"] = ranking.Count;
            res["remainedWeeklyScoreResetTime"] = WeeklyResetRemained();
            return res;
        }
    }

    // A guild: what the client reads of it, its members with their roles, the teams asking to join, and the week of its
    // weekly score.
    class GuildRecord
    {
        public GuildSchema info;
        public List<GuildMemberRecord> members = new List<GuildMemberRecord>();
        public List<GuildMemberRequesterSchema> requesters = new List<GuildMemberRequesterSchema>();
        public string week;

        public GuildMemberRecord Member(string teamName)
        {
            return members.Find(m => m.teamName == teamName);
        }
    }

    class GuildMemberRecord
    {
        public string teamName;
        public int roleType;
    }
}
