using Core;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


// 전투 종류별 핸들러의 바탕. 팀 구성, 시작/종료 통신, 웨이브 이동, 결과 화면 이동을 맡는다.
public abstract class BattleWorldHandler : MonoBehaviour
{
    // 전투 종류별 전술 UID
    protected static class TacticsType
    {
        public const int RAID = TeamTacticsInfo.RaidUid;
        public const int SURVIVAL = TeamTacticsInfo.SurvivalUid;
    }

    public abstract void CreateTeam();

    public abstract void StartBattle();

    public abstract IEnumerator End(int winTeamFlag);

    public virtual IEnumerator MoveNextWave() { yield break; }

    // 패배 후 이어하기
    public virtual void Continue() { }

    public virtual void OnEnterScene() { }

    // 시작 통신의 응답으로 전투를 돌린다.
    protected void Run(LitJson.JsonData response)
    {
        BattleSceneParam param = BattleScene.Instance.param;

        if (response.Contains("randSeed"))
        {
            param.seed = (int)response["randSeed"];
        }

        // 에너지 소모
        if (response.Contains("curEnergy"))
        {
            Session.Instance.teamInfo.curEnergy = (int)response["curEnergy"];
            Session.Instance.teamInfo.lastUseEnergyTime = (long)response["lastUseEnergyTime"];
            StartCoroutine(BattlePlayer.Instance.UseEnergy(param.decEnergyAmount));
        }

        BattleScene.Instance.world.Run(true);
    }

    public void MoveToReport(float delay = 2.0f)
    {
        StartCoroutine(MoveToReportAfter(delay));
    }

    IEnumerator MoveToReportAfter(float delay)
    {
        // 승리/패배 연출을 보여준 다음에 넘어간다.
        if (delay > 0.0f)
            yield return new WaitForSeconds(delay);

        BattleSceneParam param = BattleScene.Instance.param;
        BattleReportSceneParams reportParam = SceneParam.Instance<BattleReportSceneParams>();
        reportParam.battleType = param.battleType;
        reportParam.nextScene = param.nextScene;
        reportParam.teams = new List<Core.Sandbox.TeamProxy>(BattleScene.Instance.world.teamProxies);

        BattleScene.Instance.DestroySceneWhenClosed = true;
        SceneLoader.Instance.Load(SceneType.BattleReport, () => {
            BattleScene.Instance.world.Destroy();
            CombatantHudPool.Destroy();
        });
    }
}
