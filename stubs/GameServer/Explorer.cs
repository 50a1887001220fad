// Stand-in for the game server's explorer requests: the team's explorer map (made by the game's own
// ExplorerScene.createTestExplorerModeData and ExplorerMapCreator), kept with the team; the turns (StageTable's most
// turns and battles a turn), a reset, and a battle at a node (its preset's reward by the game's own
// Sandbox.getExplorerBattleReward, the node cleared, the team's HP carried over).
using System.Collections.Generic;
using Core;
using LitJson;

namespace GameServer
{
    class Explorer
    {
        readonly Server server;

        public Explorer(Server server)
        {
            this.server = server;
            server.Handle(RequestType.NextExplorerTurn, NextExplorerTurn);
            server.Handle(RequestType.ResetExplorerMode, ResetExplorerMode);
            server.Handle(RequestType.StartExplorerBattle, StartExplorerBattle);
            server.Handle(RequestType.EndExplorerBattle, EndExplorerBattle);
        }

        State state { get { return server.State; } }

        // A new map, with the resets the team has left.
        public static ExplorerModeSchema NewMap(int resetCount)
        {
            ExplorerModeSchema map = ExplorerScene.createTestExplorerModeData();
            map.resetCount = resetCount;
            return map;
        }

        JsonData NextExplorerTurn(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            server.Balance.Use();
            StageTable table = BalanceManager.getStageTable();
            if (team.explorerMode.turnCount >= table.maxExplorerTurn)
                throw new ServerError("Explorer_OverMaxTurn", team.explorerMode.turnCount.ToString());
            team.explorerMode.turnCount++;
            team.explorerMode.battleCount = table.maxBattleCountPerTurn;
            JsonData res = new JsonData();
            res["battleCount"] = team.explorerMode.battleCount;
            res["turnCount"] = team.explorerMode.turnCount;
            res["nodes"] = new List<ExplorerModeMapNodeSchema>().toJson();
            return res;
        }

        // explorerMode: the new map as a JSON string.
        JsonData ResetExplorerMode(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            if (team.explorerMode.resetCount <= 0)
                throw new ServerError("Explorer_NoResetLeft", "0");
            team.explorerMode = NewMap(team.explorerMode.resetCount - 1);
            JsonData res = new JsonData();
            res["explorerMode"] = Serialize.serializeToJson(team.explorerMode);
            return res;
        }

        // A node open to the team (a cleared node beside it) and a battle of the turn left.
        JsonData StartExplorerBattle(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            int nodeId = call.Body.OptInt("nodeId");
            if (!team.explorerMode.canBattle(nodeId))
                throw new ServerError("LockedLevel", nodeId.ToString());
            if (team.explorerMode.battleCount <= 0)
                throw new ServerError("Adventure_OverMaxBattleCount", nodeId.ToString());
            team.explorerMode.battleCount--;
            JsonData res = new JsonData();
            res["randSeed"] = state.NewBattleSeed(call);
            res["curTick"] = TimeUtil.GetCurrentTick();
            res["canUseFastPlay"] = true;
            return res;
        }

        // A won battle (winTeamFlag 0) clears the node and pays its preset's reward; the team's monsters keep the HP
        // they ended with (personal).
        JsonData EndExplorerBattle(Call call)
        {
            MonsterTeamScheme team = state.Team(call);
            ExplorerModeMapNodeSchema node = team.explorerMode.getNode(call.Body.OptInt("nodeId"));
            Reward.ScoreInfo score = Serialize.deserializeFromJson<Reward.ScoreInfo>(call.Get("scoreInfo"));
            JsonData res = new JsonData();
            if (call.Body.OptInt("winTeamFlag") == 0)
            {
                int seed = call.Body.OptInt("randSeed");
                server.Balance.Use();
                node.state = (int)ExplorerModeMapNodeSchema.State.Cleared;
                Rewards.Apply(state, team, Sandbox.getExplorerBattleReward(seed, node.presetId, team), seed, res);
                res["clearedNode"] = node.nodeId;
            }
            foreach (Reward.MonsterScoreInfo monster in score.monsters)
            {
                if (monster.isHelper)
                    continue;
                ExplorerModePersonalSchema kept = team.explorerMode.personal.Find(p => p.monsterUid == monster.monsterUid);
                if (kept == null)
                    team.explorerMode.personal.Add(kept = new ExplorerModePersonalSchema { monsterUid = monster.monsterUid });
                kept.remainHp = monster.hp;
            }
            res["personal"] = team.explorerMode.personal.toJson();
            res["battleCount"] = team.explorerMode.battleCount;
            return res;
        }
    }
}
