/*
 * Drives an explorer-mode battle from team setup to the server round trip. CreateTeam fills the
 * world first, with the player team and helper on side A and a mob team built from the stage table
 * preset on side B. StartBattle either asks the server to start a new battle or, when the scene
 * param marks the battle as started, resumes it locally. End waits, builds a score info from the
 * explorer report and sends it to the server. On a player win it folds the server's rewards,
 * monster HP, unlocks and node state back into the session and moves to the report scene. The
 * ExplorerBattleSceneParam instance is the state shared across these steps.
 */
using Core;
using static Core.Sandbox;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static Core.Reward;



public class ExplorerBattleWorldHandler : BattleWorldHandler
{

    public ExplorerBattleWorldHandler() {}

    public override void CreateTeam()
    {
        ExplorerBattleSceneParam param = SceneParam.Instance<ExplorerBattleSceneParam>();

        // The player's tactics team and its helper team go together onto side A as a list.
        List<MonsterTeamScheme> teams = BattleScene.Instance.world.createPlayerTeamWithHelper();

        BattleScene.Instance.world.AddTeamList(COMBATANT_FLAG.A, teams);


        // Hp 는 하나의 값으로 존재.
        BattleScene.Instance.world.setExplorerModeHp();
        
        // 몬스터 정보 + 스테이지 (World, Level) 로 몬스터팀 조합하기.
        MonsterTeamInfo scheme = Core.BalanceManager.getStageTable().createExplorerMobTeamInfo(param.presetId);
        // Side B is the mob team built from the param's presetId.
        BattleScene.Instance.world.AddTeam(COMBATANT_FLAG.B, scheme);
    }

    public override void StartBattle()
    {
        int leaderMonsterUid = Session.Instance.teamInfo.mainTacticsUid;
        // The main tactics team is built here only to check that it can fight, and is not added to
        // the world.
        MonsterTeamScheme myTeamScheme = Session.Instance.teamInfo.makeForBattle(leaderMonsterUid, true);

        // 싸울 수 없는 팀은 출발할 수 없다.
        if (myTeamScheme == null || myTeamScheme.monsters.Count == 0)
        {
            // A null or empty team cancels the start, and the message window's CHECK button opens
            // tactics editing so the player can fix the team.
            BattleScene.Instance.world.OnFailedStartingBattle();
            MessageWindow.Show(Localizer.LT("code.adventurebattleworldhandler.cs.2"),
                (MessageWindowResultType result) => {
                    if (result == MessageWindowResultType.CHECK)
                        BattlePlayer.Instance.EditTactics();
                });

            return;
        }

        ExplorerBattleSceneParam param = SceneParam.Instance<ExplorerBattleSceneParam>();
        // The continued flag is reset on every start attempt, whichever branch follows.
        param.isContinued = false;

        // A battle that has not started yet must be registered with the server first, and a
        // started one skips the request.
        if (param.isStarted == false)
        {
            // Helper Name.
            string helperTeamName = param.getHelperTeamName(0);

            GameClient.Instance.StartExplorerBattle(param.NodeId, Session.Instance.teamInfo.mainTacticsUid,
                delegate(ResponseType responseType, LitJson.JsonData response)
                {
                    if (responseType == ResponseType.OK)
                    {

                        // The server tick from the response is synced so battle timing follows
                        // server time.
                        long currentTick = (long)response["curTick"];

                        // 시작 시간 동기화
                        TimeManager.Instance.SyncTick(currentTick);


                        // lastHelpTime is updated only for a non-empty helper name that matches a
                        // known friend, and unknown names are ignored.
                        if (!string.IsNullOrEmpty(helperTeamName))
                        {
                            FriendSchema friend = Session.Instance.teamInfo.findFriend(helperTeamName);
                            if (friend != null)
                            {
                                friend.lastHelpTime = TimeUtil.GetCurrentServerTick();
                            }                            
                        }                        

                        bool canUseFastPlay = (bool)response["canUseFastPlay"];
                        // hasFastPlay is stored on the param before Run and UpdateFastMode are
                        // called.
                        param.hasFastPlay = canUseFastPlay;

                        this.Run(response);
                        BattleScene.Instance.UpdateFastMode();

                        // rewardInfo is optional in the start response, and when present it is
                        // turned back into JSON text, deserialized and applied to the session at
                        // once.
                        var rewardInfo = response.Contains("rewardInfo") ? Serialize.deserializeFromJson<RewardInfo>(response["rewardInfo"].ToJson(false, true)) : null;
                        if (rewardInfo != null) {
                            Session.Instance.applyBattleReward(rewardInfo);
                        }

                        return true;
                    }
                    // On any non-OK response the world is told the start failed, and false marks
                    // the response as unhandled.
                    BattleScene.Instance.world.OnFailedStartingBattle();
                    return false;
                }
            );
        }
        else
        {
            // 이어하기 한 전투는 바로 시작한다.
            Session.Instance.teamInfo.updateBattleMemberChangeInfo();
            // A continued battle refreshes member-change info and runs the world without
            // contacting the server.
            BattleScene.Instance.UpdateFastMode();
            BattleScene.Instance.world.Run(true);
        }
    }

    public override IEnumerator End(int winTeamFlag)
    {
        // 종료했으니 화면을 검게 하지 말자
        BattleCamera.Instance.FocusTarget(null);

        // The 1.5 second wait runs after camera focus is cleared and before any report is built.
        yield return new WaitForSeconds(1.5f);

        ExplorerBattleSceneParam param = SceneParam.Instance<ExplorerBattleSceneParam>();

        Core.ExplorerBattleReport report = param.worldProxy.getExplorerBattleReport();
        Core.Reward.ScoreInfo monsterScoreInfo = ExplorerBattleWorldHandler.CreateScoreInfo(report);
        BattleReportSceneParams sceneParam = SceneParam.Instance<BattleReportSceneParams>();
        sceneParam.explorerReport = report;
        // The report's rewardInfo is cleared here and filled from the end response only in the
        // player-win branch below.
        sceneParam.explorerReport.rewardInfo = null;

        // A nonzero winTeamFlag is an enemy win, and the acquired-reward caution is shown only if
        // items or monsters were acquired.
        if (winTeamFlag != 0) {
            if (param.acquiredItems.Count > 0 || param.acquiredMonsters.Count > 0) {
                BattleAcquiredRewardWidget.Instance.ToggleCaution(true);
            }
        }
        BattleReportForServer serverReport = BattleReportForServer.CreateFromHistory(report.historyInfo, COMBATANT_FLAG.A);

        // The end request carries the node, seed, stopwatch time, winning flag and the score info
        // as JSON.
        GameClient.Instance.EndExplorerBattle(param.NodeId, param.seed, param.stopWatch.getValue(),
            winTeamFlag, Serialize.serializeToJson(monsterScoreInfo),
            delegate(ResponseType responseType, LitJson.JsonData response) {
                if(responseType != ResponseType.OK)
                    return false;
                // OK
                var explorerMode = Session.Instance.teamInfo.explorerMode;
            
                // The defaults are an empty reward and empty lists with unlocks set to null, so
                // response keys that are absent leave these values in place.
                var rewardInfo = new RewardInfo();
                List<MonsterReward> monsterRewards = new List<MonsterReward>();
                List<ItemSchema> addedItems = new List<ItemSchema>();
                List<int> unlocks = null;
                if(response.Contains("rewardInfo"))
                {
                    rewardInfo = Serialize.deserializeFromJson<RewardInfo>(response["rewardInfo"]);
                }

                if(response.Contains("monsterRewards"))
                {
                    monsterRewards = MonsterReward.CreateList(response["monsterRewards"]);
                }

                if(response.Contains("addedItems"))
                {
                    addedItems = Serialize.deserializeListFromJson<ItemSchema>(response["addedItems"]);
                }

                if(response.Contains("unlocks"))
                {
                    unlocks = Serialize.deserializeListFromJson<int>(response["unlocks"]);
                }


                // On an enemy win only rewardInfo is applied, and the callback returns without
                // moving to the report scene.
                if(winTeamFlag != 0)
                {
                    if(rewardInfo != null)
                    {
                        Session.Instance.applyBattleReward(rewardInfo);
                    } 

                    return true;
                }
                else
                {
                    // Monster Hp 갱신
                    List<ExplorerModePersonalSchema> hpList = Serialize.deserializeListFromJson<ExplorerModePersonalSchema>(response["personal"]);

                    // Each returned HP entry overwrites the stored entry with the same monsterUid
                    // or is appended if none matches. For example, entries for uids 7 and 9 with
                    // only 7 stored update 7 and add 9.
                    foreach(var remainHp in hpList)
                    {
                        var personal = explorerMode.personal.Find(info => remainHp.monsterUid == info.monsterUid);
                        if(personal != null)
                        {
                            personal.remainHp = remainHp.remainHp;
                        }
                        else
                        {
                            explorerMode.personal.Add(remainHp);
                        }
                    }

                    if (unlocks != null) {
                        foreach (int unlock in unlocks) {
                            Session.Instance.teamInfo.unlock.Add(unlock);
                        }
                    }

                    // battleCount is read without a Contains check, while clearedNode is optional
                    // and, when present, marks that node Cleared.
                    explorerMode.battleCount = (int)response["battleCount"];
                    if(response.Contains("clearedNode"))
                    {
                        var clearedNodeId = (int)response["clearedNode"];
                        
                        Core.ExplorerModeMapNodeSchema clearedNode = explorerMode.getNode(clearedNodeId);
                        clearedNode.state = (int)Core.ExplorerModeMapNodeSchema.State.Cleared;
                    }

                   

                    // This is the report object stored at the start of End, and it now gets the
                    // server's rewardInfo, which is then applied to the session.
                    var battleReport = SceneParam.Instance<BattleReportSceneParams>().explorerReport;
                    battleReport.rewardInfo = rewardInfo;

                    Session.Instance.applyBattleReward(battleReport.rewardInfo);
                    // Monster rewards are applied with the battle seed and the report param's
                    // rewardMonsterIds.
                    Session.Instance.applyMonsterRewards(param.seed, monsterRewards, sceneParam.rewardMonsterIds);

                    // The item list returned by applyItemRewards replaces the report's reward
                    // items.
                    battleReport.rewardInfo.items = Session.Instance.applyItemRewards(addedItems);
                    // Battle power upload is checked against the reward's monster EXP before the
                    // scene moves.
                    TeamBattlePowerUploader.CheckAndUpload(rewardInfo.monsterExps);

                    MoveToReport();
                    return true;
                }
            });
    }

    /// <summary>
    /// CreateScoreInfo returns an empty ScoreInfo when the match record's winTeamFlag is nonzero.
    /// Otherwise it adds one entry per side-0 personal record, with isHelper set when the record's
    /// team name differs from the session's. For example, records for own team A, helper team B and
    /// enemy team C yield two entries, with B marked as helper.
    /// </summary>
    public static ScoreInfo CreateScoreInfo(ExplorerBattleReport report) {
        ScoreInfo scoreInfo = new ScoreInfo();

        // 전멸 (적팀 승리)
        if (report.historyInfo.matchRecord.winTeamFlag != 0) {
            return scoreInfo;
        }

        foreach (var record in report.historyInfo.personalRecords) {
            // 적
            if (record.teamFlag != 0) {
                continue;
            }

            bool isHelper = (Session.Instance.TeamName != record.teamName);

            MonsterScoreInfo monsterScore = new MonsterScoreInfo()
            {
                monsterUid = record.monsterUid,
                score = record.record.score,
                isDead = record.dead,
                isHelper = isHelper,
                hp = record.hp
            };
            scoreInfo.monsters.Add(monsterScore);
        }
        return scoreInfo;
    }
}
