// Stand-in for the game server's team requests: a new team with its starter monsters (made by the game's own
// TeamGenerator, as the client's intro shows them), entering and leaving a team, the scene the player is in, the
// phone number a team registers and its battle power.
using System.Collections.Generic;
using Core;
using LitJson;

namespace GameServer
{
    class Teams
    {
        readonly Server server;

        public Teams(Server server)
        {
            this.server = server;
            server.Handle(RequestType.CreateTeam, CreateTeam);
            server.Handle(RequestType.EnterTeam, EnterTeam);
            server.Handle(RequestType.LeaveTeam, LeaveTeam);
            server.Handle(RequestType.ChangeScene, ChangeScene);
            server.Handle(RequestType.SetPhoneNumber, SetPhoneNumber);
            server.Handle(RequestType.UpdateBattlePower, UpdateBattlePower);
        }

        State state { get { return server.State; } }

        // teamType picks the starter monsters (TeamParameter.initialMonsterRaces1/2); the name must be free and
        // as long as TeamParameter allows.
        JsonData CreateTeam(Call call)
        {
            Account account = state.Account(call);
            string teamName = call.Get("teamName") ?? string.Empty;
            server.Balance.Use();
            TeamParameter parameter = BalanceManager.getTeamParameter();
            if (teamName.Trim().Length == 0 || teamName.Length < parameter.minTeamNameLength || teamName.Length > parameter.maxTeamNameLength)
                throw new ServerError("InvalidTeamName", teamName);
            if (state.teams.Exists(t => t._id == teamName))
                throw new ServerError("DuplicatedTeamName", teamName);
            MonsterTeamInfo initialTeam = Sandbox.generateInitialTeam(call.Body.OptInt("teamType", 1));
            if (initialTeam == null)
                throw new ServerError("InvalidTeamType", call.Get("teamType"));

            // Monster uids are the server's, unique over all its teams.
            foreach (MonsterTacticsInfo personal in initialTeam.tactics.personal)
                initialTeam.findMonster(personal.monsterUid)._id = personal.monsterUid = state.NewMonsterUid();

            MonsterTeamScheme team = new MonsterTeamScheme();
            team._id = teamName;
            foreach (MonsterInfo monster in initialTeam.monsters)
                team.addMonster(monster);
            team.tactics = initialTeam.tactics;
            team.tactics.tacticsUid = TeamTacticsInfo.Main1Uid;
            team.tacticsList.Add(team.tactics);
            TeamTacticsInfo second = (TeamTacticsInfo)team.tactics.Clone();     // the second main slot starts as the first
            second.tacticsUid = TeamTacticsInfo.Main2Uid;
            team.tacticsList.Add(second);
            team.mainTacticsUid = TeamTacticsInfo.Main1Uid;

            MonsterInfo leader = team.findMonster(team.tactics.personal[0].monsterUid);
            team.avatar.monsterUid = leader._id;
            team.avatar.raceType = leader.raceType;
            team.avatar.roleType = leader.roleType;
            team.explorerMode = Explorer.NewMap(1);
            team.avatar.grade = leader.grade;

            long now = TimeUtil.GetCurrentTick();
            team.level = 1;
            team.gold = parameter.initialGold;
            team.crystal = parameter.initialCrystal;
            team.curEnergy = parameter.calcMaxEnergy(team.level);
            team.lastUseEnergyTime = now;
            team.curRemodelPoint = parameter.maxRemodelPoint;
            team.lastUseRemodelPointTime = now;
            team.matShopSlotNum = parameter.matShopInitSlotNum;
            team.joinGuildName = string.Empty;     // no guild (a null one makes ChatClient leave the guild channel every second)
            BalanceManager.getUnlockTable().FindUnlockByTeamLevel(team.level, team.unlock);
            foreach (AreaReward reward in AreaReward.All())
                team.stageRewardInfo.Add(reward.ToSchema());

            state.teams.Add(team);
            account.teamNames.Add(teamName);
            return new JsonData();
        }

        // teamInfo: the whole team as the client's MonsterTeamScheme reads it; curTick: the server's time (ms).
        JsonData EnterTeam(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            state.Account(call).enteredTeam = team._id;

            JsonData res = new JsonData();
            res["teamInfo"] = JsonMapper.ToObject(Serialize.serializeToJson(team));
            res["curTick"] = TimeUtil.GetCurrentTick();
            return res;
        }

        JsonData LeaveTeam(Call call)
        {
            state.Team(call);
            state.Account(call).enteredTeam = null;
            return new JsonData();
        }

        JsonData ChangeScene(Call call)
        {
            state.Team(call);
            state.Account(call).scene = call.Get("scene");
            return new JsonData();
        }

        JsonData SetPhoneNumber(Call call)
        {
            state.Team(call).phoneNumber = call.Get("phoneNumber");
            return new JsonData();
        }

        // The battle power of each of the team's tactics (by tacticsUid), as the client computed it.
        JsonData UpdateBattlePower(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            state.battlePowers[team._id] = Serialize.deserializeFromJson<Dictionary<string, int>>(call.Body["battlePowers"]);
            return new JsonData();
        }

        // The energy that came back since it was last used (TeamParameter.rechargeEnergyTime a point), up to the most.
        public static void UpdateEnergy(MonsterTeamScheme team, long now)
        {
            long interval = BalanceManager.getTeamParameter().rechargeEnergyTime;
            int max = team.getMaxEnergy();
            if (team.curEnergy >= max)
                return;
            long gains = (now - team.lastUseEnergyTime) / interval;
            team.curEnergy = (int)System.Math.Min(max, team.curEnergy + gains);
            team.lastUseEnergyTime += gains * interval;
        }

        // The energy a battle or a sweep takes, refused (NotEnoughEnergy) when the team has less; a full team's
        // recharge starts now.
        public static void UseEnergy(MonsterTeamScheme team, int amount, long now)
        {
            UpdateEnergy(team, now);
            if (team.curEnergy < amount)
                throw new ServerError("NotEnoughEnergy", team.curEnergy.ToString());
            if (team.isFullEnergy())
                team.lastUseEnergyTime = now;
            team.curEnergy -= amount;
        }
    }
}
