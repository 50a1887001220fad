/*
 * Runs a survival battle over successive waves. CreateTeam seeds the survival randomness from
 * BaseRandSeed plus Round and adds the survival tactics team and the current wave's mob.
 * StartBattle checks the team, then starts through the server or resumes a battle already started.
 * MoveNextWave clears the finished wave, drops the leader mark from dead leaders, and behind a
 * curtain spawns the next wave's mob and respawns the survivors. End sends the score and server
 * report and records rank and honor points before the report scene.
 */
using Core;
using static Core.Sandbox;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class SurvivalBattleWorldHandler : BattleWorldHandler
{
    public SurvivalBattleWorldHandler() {}

    public override void CreateTeam()
    {
        SurvivalBattleSceneParam param = SceneParam.Find<SurvivalBattleSceneParam>();

        // For example, BaseRandSeed 1000 in round 3 gives seed 1003, so each round gets a
        // different but repeatable seed.
        param.worldProxy.setSurvivalRandSeed(param.BaseRandSeed + param.Round);
        // Team flag 0 is the player side.
        BattleScene.Instance.world.AddTeam(0, Session.Instance.teamInfo.makeForBattle(TacticsType.SURVIVAL, false), false);
        // The mob depends on the param's magic attribute type and wave index.
        BattleScene.Instance.world.addSurvivalMob(param.MagicAttrType, param.WaveIdx);
    }

    public override void StartBattle()
    {
        MonsterTeamScheme myTeamScheme = Session.Instance.teamInfo.makeForBattle(TacticsType.SURVIVAL, true);

        // 싸울 수 없는 팀은 출발할 수 없다.
        if (myTeamScheme.monsters.Count == 0) {
            BattleScene.Instance.world.OnFailedStartingBattle();
            MessageWindow.Show(Localizer.LT("code.survivalbattleworldhandler.cs.1"), (result) => {
                if (result == MessageWindowResultType.CHECK) {
                    BattlePlayer.Instance.EditTactics();
                }
            });
            return;
        }

        SurvivalBattleSceneParam param = SceneParam.Find<SurvivalBattleSceneParam>();

        if (param.isStarted == false) {
            // The helper team name at index 0 is sent with the start request.
            GameClient.Instance.StartSurvivalBattle(param.SurvivalUid, param.getHelperTeamName(0),
                delegate (ResponseType responseType, LitJson.JsonData response) {
                    if (responseType == ResponseType.OK) {
                        // 다음번 전투 녀석들 세팅
                        Session.Instance.teamInfo.tactics = Session.Instance.teamInfo.getTactics(TacticsType.SURVIVAL);
                        // Member changes are capped by the stage table's
                        // survivalInfo.maxMemberChangeNum.
                        Session.Instance.teamInfo.initBattleMemberChangeInfo(BalanceManager.getStageTable().survivalInfo.maxMemberChangeNum);

                        long currentTick = (long)response["curTick"];

                        // 시작 시간 동기화
                        TimeManager.Instance.SyncTick(currentTick);

                        bool canUseFastPlay = (bool)response["canUseFastPlay"];
                        param.hasFastPlay = canUseFastPlay;

                        // Here UpdateFastMode runs before Run, the reverse of the explorer and
                        // raid handlers.
                        BattleScene.Instance.UpdateFastMode();
                        this.Run(response);

                        return true;
                    }
                    BattleScene.Instance.world.OnFailedStartingBattle();
                    return false;
                }
            );
        } else {
            // 이어하기 한 전투는 바로 시작한다.
            Session.Instance.teamInfo.updateBattleMemberChangeInfo();
            // A continued battle refreshes member-change info and runs without a server call.
            BattleScene.Instance.UpdateFastMode();
            BattleScene.Instance.world.Run(true);
        }
    }

    public override IEnumerator End(int winTeamFlag)
    {        
        SurvivalBattleSceneParam param = SceneParam.Instance<SurvivalBattleSceneParam>();

        // A missing param ends the coroutine with nothing sent.
        if (param == null)
            yield break;

        Core.SurvivalBattleReport report = param.worldProxy.getSurvivalBattleReport();
        // The server report is built from side A's history and sent as JSON.
        BattleReportForServer serverReport = BattleReportForServer.CreateFromHistory(report.historyInfo, COMBATANT_FLAG.A);

        GameClient.Instance.EndSurvivalBattle(param.SurvivalUid, param.seed, param.stopWatch.getValue(),
            report.resultInfo.score, param.getHelperTeamName(COMBATANT_FLAG.B), Serialize.serializeToJson(serverReport),
            delegate (ResponseType responseType, LitJson.JsonData response) {
                if(responseType != ResponseType.OK)
                    return false;

                // OK
                int rank = (int)response["rank"];
                float rankPercentile = (float)response["rankPercentile"];
                int totalScore = (int)response["totalScore"];
                int incHonorPoint = (int)response["incHonorPoint"];
                // newHonorPoint is optional, and when it is missing the local total plus the
                // increase is used. For example, 500 held and 30 gained gives 530.
                int newHonorPoint = response.OptInt("newHonorPoint", Session.Instance.teamInfo.honorPoint + incHonorPoint);
                Session.Instance.teamInfo.honorPoint = newHonorPoint;

                // response 로 날아올 정보
                BattleReportSceneParams sceneParam = SceneParam.Instance<BattleReportSceneParams>();
                sceneParam.survivalReport = report;
                // The report's reward shows only the honor point increase.
                sceneParam.survivalReport.rewardInfo = new Core.Reward.RewardInfo { honorPoint = incHonorPoint };
                sceneParam.survivalReport.rank = rank;
                sceneParam.survivalReport.rankPercentile = rankPercentile;
                sceneParam.survivalReport.totalScore = totalScore;

                if (sceneParam.survivalReport != null && sceneParam.survivalReport.rewardInfo != null) {
                    Session.Instance.applyBattleReward(sceneParam.survivalReport.rewardInfo);
                }

                // Any separate rewardInfo in the response is applied after the honor reward.
                var rewardInfo = response.Contains("rewardInfo") ? Serialize.deserializeFromJson<Core.Reward.RewardInfo>(response["rewardInfo"].ToJson(false, true)) : null;
                if (rewardInfo != null) {
                    Session.Instance.applyBattleReward(rewardInfo);
                }

                MoveToReport();
                return true;
            }
        );
    }

    public override IEnumerator MoveNextWave()
    {
        SurvivalBattleSceneParam param = SceneParam.Find<SurvivalBattleSceneParam>();

        // A missing param ends the wave change without touching the world.
        if (param == null)
            yield break;
        
        BattleScene.Instance.param.skipGuideEnemy = false;

        // 종료했으니 화면을 검게 하지 말자
        BattleCamera.Instance.FocusTarget(null);

        // 턴게임으로 바뀌었기 때문에 WaitForWaveDead 를 체크하지 못한다.
        yield return StartCoroutine(param.waitForSeconds(3.0f));

        // NextWave 후 다음 스폰을 위해서 지운다.
        BattleCamera.Instance.EnableFollow = false;
        // Camera follow is turned off so the camera does not chase combatants while they are being
        // cleared.
        BattleCamera.Instance.FocusTarget(null);

        // Enemy combatants (teamFlag 1) are destroyed and collected so they can be removed after
        // the loop, because the dictionary cannot be changed while it is being enumerated. Player
        // combatants lose their state effects and despawn but stay in the world.
        List<Combatant> despawnList = new List<Combatant>();

        foreach(var combatant in BattleScene.Instance.world.combatants.Values)
        {
            if (combatant.teamFlag == 1)
            {
                combatant.destroy();
                despawnList.Add(combatant);
            }else
            {
                combatant.removeAllStateEffects();
                combatant.despawn();
            }
        }

        foreach(var combatant in despawnList)
        {
            BattleScene.Instance.world.combatants.Remove(combatant.proxy.uid);
        }

        // The side 1 teams are destroyed after their combatants are removed.
        BattleScene.Instance.world.destroyAllTeamByTeamFlag(1);

        // 리더 바꾸기. ///////////////////////////////////////////////////////////////////////////

        bool changed = false;
        
        TeamTacticsInfo tactics = Session.Instance.teamInfo.tactics;

        // For each tactics leader, any combatant with that monster id that is dead loses the
        // leader mark.
        foreach (var personalTactics in tactics.personal)
        {
            if (personalTactics.isLeader == false)
                continue;

            // 전투에 참전한 아이들 중에 리더 녀석을 찾아서 죽었는지 체크한다.
            foreach (var combatant in BattleScene.Instance.world.combatants.Values)
            {
                // 리더!
                if (combatant.monsterInfo._id == personalTactics.monsterUid) {
                    // 죽었다.
                    if (combatant.proxy.isDead()) {
                        personalTactics.isLeader = false;
                        changed = true;
                    }
                }
            }
        }

        // 변경 사항이 있으면.
        if (changed)
        {
            // Members are shifted only when some leader was dropped.
            param.shiftMembers(Session.Instance.teamInfo._id, tactics);
        }


        // Inside the curtain callback the wave index advances and 2 seconds are added to the
        // stopwatch before the next wave's mob is added and the world restarts.
        Curtain.Create().CloseAndOpen(delegate
        {
            param.WaveIdx++;
            param.stopWatch.addTime(2.0f);

            Core.Sandbox.TeamProxy enemy = BattleScene.Instance.world.addSurvivalMob(param.MagicAttrType, param.WaveIdx);
            BattleScene.Instance.world.startWorld();
            BattleScene.Instance.world.EnterTeam(enemy);

            // Combatants that are alive and not reserved to die spawn staggered by 0.1 seconds
            // each, at 0, 0.1, 0.2 and so on.
            float delay = 0.0f;
            foreach (var combatant in BattleScene.Instance.world.combatants.Values) {
                if (combatant.didDead == false &&
                    combatant.reserveDead == false) {
                    combatant.spawn(delay);
                    delay += 0.1f;
                }
            }

            //적 스폰 후, 카메라를 다시 세팅. 뱅글뱅글을 돌기 때문에 매번 리셋해준다.
            BattleCamera.Instance.EnableCinematicRotate = false;
            BattleCamera.Instance.EnableCinematicWobble = false;
            BattleCamera.Instance.Reset();

            // 버튼도 기본값으로 Reset 해준다.
            BattlePlayer.Instance.Reset(null, 1.5f);
            // Wave listeners get the new index only after spawning and the camera and button
            // reset.
            GameEventManager.Instance.OnStartWave(param.WaveIdx);

            SoundPlayer.Instance.PlaySfx("Sound/Music/Fx/Wave_alert");
        }, 2.0f);
    }

    /// <summary>
    /// Continue does nothing for survival.
    /// </summary>
    public override void Continue() { }
}
