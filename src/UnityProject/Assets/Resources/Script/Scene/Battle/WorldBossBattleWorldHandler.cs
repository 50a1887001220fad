/*
 * Runs a world boss battle. CreateTeam adds the main tactics team and the boss team for the
 * param's WorldBossType. StartBattle asks the server to start, takes the random seed and energy
 * state from the response, spends the boss's energy cost and runs the world. End sends the score
 * with that seed, updates honor points and hands the report to the report scene.
 */
using Core;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class WorldBossBattleWorldHandler : BattleWorldHandler
{
    public WorldBossBattleWorldHandler() {}

    public override void CreateTeam()
    {
        WorldBossBattleSceneParam param = SceneParam.Find<WorldBossBattleSceneParam>();

        // 내 주 전술 팀과 월드 보스
        BattleScene.Instance.world.AddTeam(COMBATANT_FLAG.A, Session.Instance.teamInfo.makeForBattle(Session.Instance.teamInfo.mainTacticsUid, false), false);
        BattleScene.Instance.world.AddTeam(COMBATANT_FLAG.B, BalanceManager.getStageTable().createWorldBossTeamInfo(param.WorldBossType), false);

        // 보스 표시는 팀 정보의 직렬화에 실리지 않으니 전투 월드의 보스에 다시 단다.
        List<Core.Sandbox.TeamProxy> teams = BattleScene.Instance.world.teamProxies;
        // The boss is the first monster of the last team proxy, which is side B because it was
        // added last.
        teams[teams.Count - 1].getMonster(0).getMonsterInfo().setBoss(true);
    }

    public override void StartBattle()
    {
        WorldBossBattleSceneParam param = SceneParam.Find<WorldBossBattleSceneParam>();

        //시작 통신
        GameRequestCallback callback = delegate(ResponseType responseType, LitJson.JsonData response) {
            if (responseType == ResponseType.OK) {
                int randSeed = (int)response["randSeed"];

                // The server's randSeed replaces param.seed, and End sends that value back.
                param.seed = randSeed;
                int curEnergy = (int)response["curEnergy"];
                long lastUseEnergyTime = (long)response["lastUseEnergyTime"];
                
                Session.Instance.teamInfo.curEnergy = curEnergy;
                Session.Instance.teamInfo.lastUseEnergyTime = lastUseEnergyTime;
                
                Core.WorldBossInfo worldBoss = Core.BalanceManager.getStageTable().findWorldBoss(param.WorldBossType);
                // The energy cost comes from the boss's table entry and is spent in a coroutine.
                StartCoroutine(BattlePlayer.Instance.UseEnergy(worldBoss.decEnergyAmount));

                BattleScene.Instance.world.Run(true);
                
                return true;
            } 
            
            // On a non-OK response the start is marked failed and false is returned.
            BattleScene.Instance.world.OnFailedStartingBattle();
            return false;
        };

        GameClient.Instance.StartWorldBossBattle(param.WorldBossUid, callback);
    }

    public override IEnumerator MoveNextWave() { yield break; }

    public override IEnumerator End(int winTeamFlag)
    {
        // 종료했으니 화면을 검게 하지 말자
        BattleCamera.Instance.FocusTarget(null);

        WorldBossBattleSceneParam param = SceneParam.Find<WorldBossBattleSceneParam>();
        Core.WorldBossBattleReport report = param.worldProxy.getWorldBossBattleReport();

        GameClient.Instance.EndWorldBossBattle(param.WorldBossUid, report.resultInfo.score, param.seed,
            delegate(ResponseType responseType, LitJson.JsonData response) {
                if (responseType != ResponseType.OK)
                    return false;

                // OK
                int incHonorPoint = (int)response["incHonorPoint"];
                // newHonorPoint is optional, and when it is absent the current total is raised by
                // incHonorPoint.
                Session.Instance.teamInfo.honorPoint = response.OptInt("newHonorPoint", Session.Instance.teamInfo.honorPoint + incHonorPoint);

                // The report's reward shows only the honor point increase.
                report.rewardInfo = new Core.Reward.RewardInfo { honorPoint = incHonorPoint };
                SceneParam.Instance<BattleReportSceneParams>().worldBossReport = report;

                MoveToReport();
                return true;
            }
        );
        yield break;
    }
}
