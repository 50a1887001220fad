using Core;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class WorldBossBattleWorldHandler : BattleWorldHandler
{
    public WorldBossBattleWorldHandler() {}

    public override void CreateTeam() { }

    public override void StartBattle()
    {
        WorldBossBattleSceneParam param = SceneParam.Find<WorldBossBattleSceneParam>();

        //시작 통신
        GameRequestCallback callback = delegate(ResponseType responseType, LitJson.JsonData response) {
            if (responseType == ResponseType.OK) {
                int randSeed = (int)response["randSeed"];

                param.seed = randSeed;
                int curEnergy = (int)response["curEnergy"];
                long lastUseEnergyTime = (long)response["lastUseEnergyTime"];
                
                Session.Instance.teamInfo.curEnergy = curEnergy;
                Session.Instance.teamInfo.lastUseEnergyTime = lastUseEnergyTime;
                
                Core.WorldBossInfo worldBoss = Core.BalanceManager.getStageTable().findWorldBoss(param.WorldBossType);
                StartCoroutine(BattlePlayer.Instance.UseEnergy(worldBoss.decEnergyAmount));

                BattleScene.Instance.world.Run(true);
                
                return true;
            } 
            
            BattleScene.Instance.world.OnFailedStartingBattle();
            return false;
        };

        GameClient.Instance.StartWorldBossBattle(param.WorldBossUid, callback);
    }

    public override IEnumerator MoveNextWave() { yield break; }

    public override IEnumerator End(int winTeamFlag) { yield break; }
}
