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
