// Stand-in for the game server's requests of the team's tactics and skills: the main tactics chosen (the client's copy
// mirrored) and a team skill upgraded (TeamParameter's gold and crystal for its next level, up to its most).
using Core;
using LitJson;

namespace GameServer
{
    class Tactics
    {
        readonly Server server;

        public Tactics(Server server)
        {
            this.server = server;
            server.Handle(RequestType.SelectMainTactics, SelectMainTactics);
            server.Handle(RequestType.UpgradeTeamSkill, UpgradeTeamSkill);
        }

        State state { get { return server.State; } }

        // One of the team's tactics becomes its main one, as MonsterTeamInfo.setMainTacticsUid makes it.
        JsonData SelectMainTactics(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            int uid = call.Body.OptInt("tacticsUid");
            if (!team.tacticsList.Exists(t => t.tacticsUid == uid))
                throw new ServerError("BadRequest", uid.ToString());
            team.setMainTacticsUid(uid);
            return new JsonData();
        }

        JsonData UpgradeTeamSkill(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            TeamSkillInfo info = BalanceManager.getTeamParameter().findTeamSkill(call.Body.OptInt("skillType"));
            if (info == null)
                throw new ServerError("BadRequest", call.Get("skillType"));
            TeamSkillSchema skill = team.findSkill(info.skillType);
            if (skill.level >= info.maxLevel)
                throw new ServerError("BadRequest", skill.level.ToString());
            int gold = info.getUpgradeGold(skill.level + 1), crystal = info.getUpgradeCrystal(skill.level + 1);
            if (team.gold < gold)
                throw new ServerError("NotEnoughGold", gold.ToString());
            if (team.crystal < crystal)
                throw new ServerError("NotEnoughCrystal", crystal.ToString());
            team.gold -= gold;
            team.crystal -= crystal;
            skill.level++;
            JsonData res = new JsonData();
            res["newGold"] = team.gold;
            res["newCrystal"] = team.crystal;
            return res;
        }
    }
}
