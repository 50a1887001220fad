/*
 * Runs a guild raid battle. CreateTeam puts the raid tactics team and its helper on side A and the
 * raid mob from param.StartInfo on side B. StartBattle refuses an empty raid team, resumes a
 * started battle locally, or asks the server to start and then switches to raid tactics with a
 * member-change limit. End builds the raid report and sends its point, damage and five shield
 * decreases with the seed. It then copies the server's rank, point and shield values into the
 * report scene params before moving there. RaidBattleSceneParam is the state shared across these
 * steps.
 */
using Core;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Core.Sandbox;



public class RaidBattleWorldHandler : BattleWorldHandler
{
    public RaidBattleWorldHandler() {}


    public override void CreateTeam()
    {
        RaidBattleSceneParam param = SceneParam.Instance<RaidBattleSceneParam>();

        List<MonsterTeamScheme> scheme = BattleScene.Instance.world.createPlayerTeamWithHelper(TacticsType.RAID, false);
        BattleScene.Instance.world.AddTeamList(COMBATANT_FLAG.A, scheme);

        BattleScene.Instance.world.addRaidMob(COMBATANT_FLAG.B, param.StartInfo);
    }

    
    public override void StartBattle()
    {
        // The raid team is built only to check that it has monsters, and it is not added to the
        // world here.
        MonsterTeamScheme myTeamScheme = Session.Instance.teamInfo.makeForBattle(TacticsType.RAID, true);

        // 내 몬스터가 없으면 시작하지 않는다.
        if (myTeamScheme.monsters.Count == 0) {
            // With no monsters the start is marked failed, and CHECK in the message window opens
            // tactics editing.
            BattleScene.Instance.world.OnFailedStartingBattle();
            MessageWindow.Show(Localizer.LT("code.raidbattleworldhandler.cs.1"), (MessageWindowResultType result) => {
                if (result == MessageWindowResultType.CHECK)
                    BattlePlayer.Instance.EditTactics();
            });

            return;
        }

        RaidBattleSceneParam param = SceneParam.Instance<RaidBattleSceneParam>();

        // backRun 으로 들어와도 정보가 갱신되지 않으니 바로 넘어가자.
        if (param.isStarted) {
            // A battle that has already started resumes without the server by refreshing
            // member-change info, updating fast mode and running the world.
            Session.Instance.teamInfo.updateBattleMemberChangeInfo();
            BattleScene.Instance.UpdateFastMode();
            BattleScene.Instance.world.Run(true);
        } else {
            GameClient.Instance.StartRaidBattle(param.RaidUid,
                delegate(ResponseType responseType, LitJson.JsonData response) {
                    if (responseType == ResponseType.OK) {
                        long currentTick = (long)response["curTick"];

                        // 시작 시간 동기화
                        TimeManager.Instance.SyncTick(currentTick);

                        bool canUseFastPlay = (bool)response["canUseFastPlay"];
                        param.hasFastPlay = canUseFastPlay;
                        
                        // 다음번 전투 녀석들 세팅
                        Session.Instance.teamInfo.tactics = Session.Instance.teamInfo.getTactics(TacticsType.RAID);
                        // Member changes are capped by the raid's maxMemberChangeNum, which is set
                        // after tactics switch to the raid set.
                        Session.Instance.teamInfo.initBattleMemberChangeInfo(param.RaidInfo.maxMemberChangeNum);
                        // Run receives the start response once the tick, fast-play flag and
                        // tactics are in place.
                        this.Run(response);

                        BattleScene.Instance.UpdateFastMode();

                        return true;
                    }
                    BattleScene.Instance.world.OnFailedStartingBattle();
                    return false;
                }
            );
        }
    }

    public override IEnumerator End(int winTeamFlag)
    {
        RaidBattleSceneParam param = SceneParam.Instance<RaidBattleSceneParam>();
        // The raid report is built from the world with StartInfo serialized to JSON.
        Core.RaidBattleReport report = param.worldProxy.getRaidBattleReport(Serialize.serializeToJson(param.StartInfo));

        GameClient.Instance.EndRaidBattle(param.RaidUid,
            report.resultInfo.addPoint,
            report.resultInfo.addDamage,
            report.resultInfo.decShield1,
            report.resultInfo.decShield2,
            report.resultInfo.decShield3,
            report.resultInfo.decShield4,
            report.resultInfo.decShield5,
            param.seed,
            delegate(ResponseType responseType, LitJson.JsonData response) {
                if(responseType != ResponseType.OK) {
                    // A Raid_NoGuildJoined error is handled here. Its notice clears joinGuildName
                    // and loads the camp scene on close, and true marks it handled, while every
                    // other error returns false.
                    string errMsg = GameClient.GetSpecifiedErrorMsg(responseType, response);
                    if (errMsg == "Raid_NoGuildJoined") {
                        NoticeWindow.Show(Localizer.LT("Error_Raid_NoGuildJoined"), () => {
                            Session.Instance.teamInfo.joinGuildName = string.Empty;

                            SceneLoader.Instance.Load(SceneType.Camp);
                        }, NoticeWindow.NoticeType.Error);

                        return true;
                    }
                    return false;
                }

                // OK
                int totalDamage = (int)response["totalDamage"];

                // The rank, point and shield values are read as required keys without Contains
                // checks.
                int memberRank = (int)response["memberRank"];
                float memberRankPercentile = (float)response["memberRankPercentile"];
                int memberPoint = (int)response["memberPoint"];

                int guildRank = (int)response["guildRank"];
                float guildRankPercentile = (float)response["guildRankPercentile"];
                int guildTotalPoint = (int)response["guildTotalPoint"];

                int shield1 = (int)response["shield1"];
                int shield2 = (int)response["shield2"];
                int shield3 = (int)response["shield3"];
                int shield4 = (int)response["shield4"];
                int shield5 = (int)response["shield5"];

                BattleReportSceneParams sceneParam = SceneParam.Instance<BattleReportSceneParams>();
                // The same report object that was sent is stored, and the server's values
                // overwrite its fields.
                sceneParam.raidReport = report;
                sceneParam.raidReport.raidType = param.StartInfo.raidType;
                sceneParam.raidReport.totalDamage = totalDamage;
                sceneParam.raidReport.memberRank = memberRank;
                sceneParam.raidReport.memberRankPercentile = memberRankPercentile;
                sceneParam.raidReport.memberPoint = memberPoint;
                sceneParam.raidReport.guildRank = guildRank;
                sceneParam.raidReport.guildRankPercentile = guildRankPercentile;
                sceneParam.raidReport.guildTotalPoint = guildTotalPoint;
                sceneParam.raidReport.shield1 = shield1;
                sceneParam.raidReport.shield2 = shield2;
                sceneParam.raidReport.shield3 = shield3;
                sceneParam.raidReport.shield4 = shield4;
                sceneParam.raidReport.shield5 = shield5;

                MoveToReport();

                return true;
            }
        );
        // The coroutine ends right after the request is issued, and MoveToReport happens only in
        // the OK callback.
        yield break;
    }
}
