using Core;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ColosseumBattleWorldHandler : BattleWorldHandler
{
    public ColosseumBattleWorldHandler() {}

    public override void CreateTeam()
    {
        ColosseumBattleSceneParam param = SceneParam.Instance<ColosseumBattleSceneParam>();

        // 내 공격 전술 팀과 상대 팀(방어 전술 또는 AI 팀)
        BattleScene.Instance.world.AddTeam(COMBATANT_FLAG.A, Session.Instance.teamInfo.makeForBattle(TeamTacticsInfo.ColosseumAtkUid, false), false);
        BattleScene.Instance.world.AddTeam(COMBATANT_FLAG.B, param.blueScheme.makeForBattle(0, false), false);
    }

    public override void StartBattle()
    {
        MonsterTeamScheme myTeamScheme = Session.Instance.teamInfo.makeForBattle(TeamTacticsInfo.ColosseumAtkUid, true);

        // 싸울 수 없는 팀은 출발할 수 없다.
        if (myTeamScheme.monsters.Count == 0)
        {
            BattleScene.Instance.world.OnFailedStartingBattle();
            MessageWindow.Show(Localizer.LT("code.adventurebattleworldhandler.cs.2"),
                (MessageWindowResultType result) => {
                    if (result == MessageWindowResultType.Yes)
                        BattlePlayer.Instance.EditTactics();
                });

            return;
        }

        ColosseumBattleSceneParam param = SceneParam.Instance<ColosseumBattleSceneParam>();

        if (param.isStarted == false)
        {
            GameClient.Instance.StartColosseumBattle(param.ColosseumUid, param.TargetTeamName,
                delegate(ResponseType responseType, LitJson.JsonData response)
                {
                    if (responseType == ResponseType.OK)
                    {
                        // 시작 시간 동기화
                        TimeManager.Instance.SyncTick((long)response["curTick"]);

                        this.Run(response);
                        BattleScene.Instance.UpdateFastMode();
                        return true;
                    }
                    BattleScene.Instance.world.OnFailedStartingBattle();
                    return false;
                }
            );
        }
        else
        {
            BattleScene.Instance.UpdateFastMode();
            BattleScene.Instance.world.Run(true);
        }
    }

    public override IEnumerator End(int winTeamFlag)
    {
        // 종료했으니 화면을 검게 하지 말자
        BattleCamera.Instance.FocusTarget(null);

        ColosseumBattleSceneParam param = SceneParam.Instance<ColosseumBattleSceneParam>();

        Core.ColosseumBattleReport report = param.worldProxy.getColosseumBattleReport(
            param.ColosseumGrade, param.TargetColosseumGrade, param.Rechallenge);
        BattleReportForServer serverReport = BattleReportForServer.CreateFromHistory(report.historyInfo, COMBATANT_FLAG.A);

        GameClient.Instance.EndColosseumBattle(param.ColosseumUid, report.resultInfo.atkScore, winTeamFlag == COMBATANT_FLAG.A, param.seed,
            param.stopWatch.getValue(), Serialize.serializeToJson(serverReport), param.TargetTeamName, report.resultInfo.defScore,
            delegate(ResponseType responseType, LitJson.JsonData response) {
                if (responseType != ResponseType.OK)
                    return false;

                // OK
                int incHonorPoint = (int)response["incHonorPoint"];

                // 명예 포인트, 투기장 코인 갱신
                Session.Instance.ApplyGiftRewardFromJson(response);

                report.rewardInfo = new Core.Reward.RewardInfo { honorPoint = incHonorPoint };
                report.rank = (int)response["rank"];
                report.rankPercentile = (float)response["rankPercentile"];
                report.totalScore = (int)response["totalScore"];
                report.incColoCoin = (int)response["incColoCoin"];

                SceneParam.Instance<BattleReportSceneParams>().colosseumReport = report;

                MoveToReport();
                return true;
            }
        );
        yield break;
    }
}
