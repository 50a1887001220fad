// Stand-in for the game server's monster requests: lock, sell (MonsterParameter's sell price; the avatar, a locked
// monster and one in a tactics refused), the team's avatar, a tactics changed (the client's copy mirrored) and the
// collection achievements (CollectMonster: the races the team has met).
using System.Collections.Generic;
using Core;
using LitJson;

namespace GameServer
{
    class Monsters
    {
        readonly Server server;

        public Monsters(Server server)
        {
            this.server = server;
            server.Handle(RequestType.LockMonster, LockMonster);
            server.Handle(RequestType.SellMonster, SellMonster);
            server.Handle(RequestType.SetAvatar, SetAvatar);
            server.Handle(RequestType.ChangeTeamTactics, ChangeTeamTactics);
            server.Handle(RequestType.UpdateMonsterCollectionsAchievements, UpdateMonsterCollectionsAchievements);
        }

        State state { get { return server.State; } }

        static MonsterInfo Monster(MonsterTeamScheme team, Call call)
        {
            MonsterInfo monster = team.findMonster(call.Get("monsterUid"));
            if (monster == null)
                throw new ServerError("NoSuchMonster", call.Get("monsterUid"));
            return monster;
        }

        JsonData LockMonster(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            Monster(team, call).isLocked = call.Body.OptBool("isLock");
            return new JsonData();
        }

        JsonData SellMonster(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo monster = Monster(team, call);
            if (monster._id == team.avatar.monsterUid)
                throw new ServerError("AvatarMonster", monster._id);
            if (monster.isLocked)
                throw new ServerError("LockedMonster", monster._id);
            if (team.isInTactics(monster._id))
                throw new ServerError("MonsterInTactics", monster._id);
            server.Balance.Use();
            team.gold += BalanceManager.getMonsterParameter().calcSellGoldPrice(monster.grade, monster.level);
            team.removeMonster(monster._id);
            JsonData res = new JsonData();
            res["newGold"] = team.gold;
            return res;
        }

        JsonData SetAvatar(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            MonsterInfo monster = Monster(team, call);
            team.avatar.monsterUid = monster._id;
            team.avatar.raceType = monster.raceType;
            team.avatar.roleType = monster.roleType;
            team.avatar.grade = monster.grade;
            JsonData res = new JsonData();
            res["avatar"] = JsonMapper.ToObject(Serialize.serializeToJson(team.avatar));
            return res;
        }

        // The tactics of that uid as the client now holds it: the team's own monsters only.
        JsonData ChangeTeamTactics(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            TeamTacticsInfo tactics = Serialize.deserializeFromJson<TeamTacticsInfo>(call.Get("tactics"));
            foreach (MonsterTacticsInfo personal in tactics.personal)
                if (team.findMonster(personal.monsterUid) == null)
                    throw new ServerError("NoSuchMonster", personal.monsterUid);
            team.tacticsList.RemoveAll(t => t.tacticsUid == tactics.tacticsUid);
            team.tacticsList.Add(tactics);
            if (team.tactics != null && team.tactics.tacticsUid == tactics.tacticsUid)
                team.tactics = tactics;
            return new JsonData();
        }

        // Each CollectMonster achievement open to the team counts the races it has met, complete at its goal.
        JsonData UpdateMonsterCollectionsAchievements(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            List<AchievementSchema> updated = new List<AchievementSchema>();
            foreach (AchievementInfo info in BalanceManager.getAchievementTable().infoMap.Values)
            {
                if (info.taskType != (int)AchievementTaskType.CollectMonster || info.requireTeamLevel > team.level)
                    continue;
                AchievementSchema kept = team.achievement.Find(a => a.achievementId == info.id);
                if (kept == null)
                    team.achievement.Add(kept = new AchievementSchema { achievementId = info.id });
                if (kept.result < 0)
                    continue;
                int result = team.monsterCollectionList.Count >= info.condition[0].y ? AchievementSchema.RESULT_COMPLETE : team.monsterCollectionList.Count;
                if (result == kept.result)
                    continue;
                kept.result = result;
                updated.Add(kept);
            }
            JsonData res = new JsonData();
            res["updateAchievement"] = updated.toJson();
            return res;
        }
    }
}
