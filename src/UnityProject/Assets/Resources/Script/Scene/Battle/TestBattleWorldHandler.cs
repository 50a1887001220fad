/*
 * Runs a local test battle between the param's red scheme on side A and blue scheme on side B,
 * with no server call. End stores a colosseum report built with the arguments 0, 0 and false, and
 * moves to the report scene.
 */
using Core;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class TestBattleWorldHandler : BattleWorldHandler
{
    public TestBattleWorldHandler() {}

    public override void CreateTeam()
    {
        TestBattleSceneParam param = SceneParam.Instance<TestBattleSceneParam>();
        
        BattleScene.Instance.world.AddTeam(COMBATANT_FLAG.A, param.redScheme.makeForBattle(0, false), true);
        BattleScene.Instance.world.AddTeam(COMBATANT_FLAG.B, param.blueScheme.makeForBattle(0, false), true);
    }

    public override void StartBattle()
    {
        BattleScene.Instance.world.Run(true);
    }

    /// <summary>
    /// MoveNextWave yields one frame and does nothing else.
    /// </summary>
    public override IEnumerator MoveNextWave() { yield return null; }

    public override IEnumerator End(int winTeamFlag)
    {
        TestBattleSceneParam param = SceneParam.Instance<TestBattleSceneParam>();

        Core.ColosseumBattleReport report = param.worldProxy.getColosseumBattleReport(0,0,false);
        SceneParam.Instance<BattleReportSceneParams>().colosseumReport = report;

        MoveToReport();

        yield break;
    }
}
