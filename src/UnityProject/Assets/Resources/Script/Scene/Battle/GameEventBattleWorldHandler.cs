/*
 * Runs a game event battle with no server call. The player team and its helper sit on side A, and
 * the stage table preset team named by the param's PresetName sits on side B. The battle starts at
 * once, and End loads the world map.
 */
using Core;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class GameEventBattleWordHandler : BattleWorldHandler
{
    public GameEventBattleWordHandler() {}

    public override void CreateTeam()
    {
        GameEventBattleSceneParam param = SceneParam.Instance<GameEventBattleSceneParam>();

        List<MonsterTeamScheme> teams = BattleScene.Instance.world.createPlayerTeamWithHelper();

        BattleScene.Instance.world.AddTeamList(COMBATANT_FLAG.A, teams);

        // 이벤트 전투의 상대: 스테이지 테이블의 프리셋 팀
        MonsterTeamInfo enemy = new MonsterTeamInfo();
        // createPresetTeamInfo fills enemy through ref.
        BalanceManager.getStageTable().createPresetTeamInfo(param.PresetName, ref enemy);
        BattleScene.Instance.world.AddTeam(COMBATANT_FLAG.B, enemy);
    }

    public override void StartBattle()
    {
        BattleScene.Instance.world.Run(true);
    }

    public override IEnumerator End(int winTeamFlag)
    {
        SceneLoader.Instance.Load(SceneType.WorldMap);
        yield break;
    }
}
