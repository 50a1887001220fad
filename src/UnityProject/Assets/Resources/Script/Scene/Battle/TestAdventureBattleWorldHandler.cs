/*
 * Runs a test adventure battle with no server. The param's red scheme faces the stage mob for
 * StageId, LevelIdx and WaveIdx, and the world runs at once. End builds the adventure report from
 * the same values and moves to the report scene.
 */
using Core;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TestAdventureBattleWorldHandler : AdventureBattleWorldHandler
{
    public TestAdventureBattleWorldHandler() {}

    public override void CreateTeam()
    {
        AdventureBattleSceneParam param = SceneParam.Instance<AdventureBattleSceneParam>();

        // 몬스터 정보 + 스테이지 (World, Level) 로 몬스터팀 조합하기.
        BattleScene.Instance.world.AddTeam(COMBATANT_FLAG.A, param.redScheme.makeForBattle(0, false), true);
        BattleScene.Instance.world.addStageMob(COMBATANT_FLAG.B, param.StageId, param.LevelIdx, param.WaveIdx);
    }

    public override void StartBattle()
    {
        BattleScene.Instance.world.Run(true);
    }

    public override IEnumerator End(int winTeamFlag)
    {
        AdventureBattleSceneParam param = SceneParam.Instance<AdventureBattleSceneParam>();

        // The report uses the same seed and stage position that produced the mob.
        Core.AdventureBattleReport report = param.worldProxy.getAdventureBattleReport(
            param.seed, param.StageId, param.LevelIdx, param.WaveIdx);

        BattleReportSceneParams sceneParam = SceneParam.Instance<BattleReportSceneParams>();
        sceneParam.adventureReport = report;

        MoveToReport();
        yield break;
    }
}
