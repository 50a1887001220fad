using Core;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static Core.Reward;


public class AdventureBattleWorldHandler : BattleWorldHandler
{
    // 웨이브 이동 대화(튜토리얼) 중인가. 대화가 끝나면 GameEvent 가 내려준다.
    public static bool isDialog = false;

    // 첫 게임(계정 생성 전 튜토리얼 전투) 스테이지
    const int FirstGameStageId = 990;

    public AdventureBattleWorldHandler() {}

    public override void CreateTeam()
    {
        AdventureBattleSceneParam param = SceneParam.Instance<AdventureBattleSceneParam>();

        List<MonsterTeamScheme> teams = BattleScene.Instance.world.createPlayerTeamWithHelper();
        BattleScene.Instance.world.AddTeamList(COMBATANT_FLAG.A, teams);

        // 몬스터 정보 + 스테이지 (World, Level) 로 몬스터팀 조합하기.
        BattleScene.Instance.world.addStageMob(COMBATANT_FLAG.B, param.StageId, param.LevelIdx, param.WaveIdx);
    }

    public override void StartBattle()
    {
        MonsterTeamScheme myTeamScheme = Session.Instance.teamInfo.makeForBattle(Session.Instance.teamInfo.mainTacticsUid, true);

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

        AdventureBattleSceneParam param = SceneParam.Instance<AdventureBattleSceneParam>();
        param.isContinued = false;

        if (param.isStarted == false)
        {
            string helperTeamName = param.getHelperTeamName(COMBATANT_FLAG.A);

            GameClient.Instance.StartAdventureBattle(param.IsEventArea, param.AreaId, param.StageId, param.LevelIdx,
                Session.Instance.teamInfo.mainTacticsUid, helperTeamName,
                delegate(ResponseType responseType, LitJson.JsonData response)
                {
                    if (responseType == ResponseType.OK)
                    {
                        // 시작 시간 동기화
                        TimeManager.Instance.SyncTick((long)response["curTick"]);

                        // 이벤트 지역의 전투 횟수
                        if (response.Contains("eventArea"))
                            Session.Instance.teamInfo.UpdateEventAreaInfo(Serialize.deserializeFromJson<EventAreaSchema>(response["eventArea"]));

                        // 정예 스테이지는 남은 전투 횟수가 하나 준다.
                        int remain = Session.Instance.teamInfo.getRemainBattleCount(param.StageId);
                        if (remain > 0)
                            Session.Instance.teamInfo.findStage(param.StageId).remainBattleCount = remain - 1;

                        if (!string.IsNullOrEmpty(helperTeamName))
                        {
                            FriendSchema friend = Session.Instance.teamInfo.findFriend(helperTeamName);
                            if (friend != null)
                            {
                                friend.lastHelpTime = TimeUtil.GetCurrentServerTick();
                            }
                        }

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
            // 다음 웨이브나 이어하기 한 전투는 바로 시작한다.
            BattleScene.Instance.UpdateFastMode();
            BattleScene.Instance.world.Run(true);
        }
    }

    public override IEnumerator End(int winTeamFlag)
    {
        // 종료했으니 화면을 검게 하지 말자
        BattleCamera.Instance.FocusTarget(null);

        AdventureBattleSceneParam param = SceneParam.Instance<AdventureBattleSceneParam>();

        // 첫 게임은 서버에 팀이 없으니 결과를 보내지 않고 인트로(팀 만들기)로 간다.
        if (param.StageId == FirstGameStageId)
        {
            yield return new WaitForSeconds(2.0f);

            BattleScene.Instance.DestroySceneWhenClosed = true;
            SceneLoader.Instance.Load(SceneType.Intro, () => {
                BattleScene.Instance.world.Destroy();
                CombatantHudPool.Destroy();
            });
            yield break;
        }

        Core.AdventureBattleReport report = param.worldProxy.getAdventureBattleReport(
            param.seed, param.StageId, param.LevelIdx, param.WaveIdx);

        ScoreInfo scoreInfo = CreateScoreInfo(report);
        if (winTeamFlag == COMBATANT_FLAG.A)
        {
            report.rank = BattleHelper.calcAdventureBattleRank(scoreInfo);
        }

        BattleReportSceneParams sceneParam = SceneParam.Instance<BattleReportSceneParams>();
        sceneParam.adventureReport = report;

        BattleReportForServer serverReport = BattleReportForServer.CreateFromHistory(report.historyInfo, COMBATANT_FLAG.A);

        GameClient.Instance.EndAdventureBattle(param.StageId, param.LevelIdx, param.seed, param.stopWatch.getValue(),
            winTeamFlag, Serialize.serializeToJson(scoreInfo), param.StageEventId, param.getHelperTeamName(COMBATANT_FLAG.A),
            Serialize.serializeToJson(serverReport),
            delegate(ResponseType responseType, LitJson.JsonData response) {
                if (responseType != ResponseType.OK)
                    return false;

                var rewardInfo = new RewardInfo();
                List<MonsterReward> monsterRewards = new List<MonsterReward>();
                List<ItemSchema> addedItems = new List<ItemSchema>();

                if (response.Contains("rewardInfo"))
                {
                    rewardInfo = Serialize.deserializeFromJson<RewardInfo>(response["rewardInfo"]);
                }

                if (response.Contains("monsterRewards"))
                {
                    monsterRewards = MonsterReward.CreateList(response["monsterRewards"]);
                }

                if (response.Contains("addedItems"))
                {
                    addedItems = Serialize.deserializeListFromJson<ItemSchema>(response["addedItems"]);
                }

                if (response.Contains("unlocks"))
                {
                    foreach (int unlock in Serialize.deserializeListFromJson<int>(response["unlocks"]))
                    {
                        Session.Instance.teamInfo.unlock.Add(unlock);
                    }
                }

                if (winTeamFlag == COMBATANT_FLAG.A)
                {
                    ApplyClear(param.StageId, param.LevelIdx, report.rank);
                }

                report.rewardInfo = rewardInfo;
                Session.Instance.applyBattleReward(rewardInfo);
                Session.Instance.applyMonsterRewards(param.seed, monsterRewards, sceneParam.rewardMonsterIds);
                rewardInfo.items = Session.Instance.applyItemRewards(addedItems);
                TeamBattlePowerUploader.CheckAndUpload(rewardInfo.monsterExps);

                // 패배하면 이어하기 메뉴에서 결과 화면으로 간다.
                // 친구가 아닌 도우미와 이겼으면 친구 신청을 물어본 뒤에 간다.
                if (winTeamFlag == COMBATANT_FLAG.A)
                {
                    HelperInfo helper = BattleScene.Instance.param.helperInfo;
                    if (helper != null && !string.IsNullOrEmpty(helper.teamName) && Session.Instance.teamInfo.findFriend(helper.teamName) == null)
                        HelperAddWindow.Show(delegate() { MoveToReport(); });
                    else
                        MoveToReport();
                }
                return true;
            });

        yield break;
    }

    public override IEnumerator MoveNextWave()
    {
        AdventureBattleSceneParam param = SceneParam.Find<AdventureBattleSceneParam>();

        if (param == null)
            yield break;

        BattleScene.Instance.param.skipGuideEnemy = false;

        // 종료했으니 화면을 검게 하지 말자
        BattleCamera.Instance.FocusTarget(null);

        yield return StartCoroutine(param.waitForSeconds(2.0f));

        // NextWave 후 다음 스폰을 위해서 적은 지우고, 아군은 잠시 내린다.
        BattleCamera.Instance.EnableFollow = false;

        List<Combatant> despawnList = new List<Combatant>();

        foreach (var combatant in BattleScene.Instance.world.combatants.Values)
        {
            if (combatant.teamFlag == COMBATANT_FLAG.B)
            {
                combatant.destroy();
                despawnList.Add(combatant);
            }
            else
            {
                combatant.removeAllStateEffects();
                combatant.despawn();
            }
        }

        foreach (var combatant in despawnList)
        {
            BattleScene.Instance.world.combatants.Remove(combatant.proxy.uid);
        }

        BattleScene.Instance.world.destroyAllTeamByTeamFlag(COMBATANT_FLAG.B);

        bool opened = false;
        Curtain.Create().CloseAndOpen(delegate
        {
            param.WaveIdx++;
            param.stopWatch.addTime(2.0f);

            Core.Sandbox.TeamProxy enemy = BattleScene.Instance.world.addStageMob(COMBATANT_FLAG.B, param.StageId, param.LevelIdx, param.WaveIdx);
            BattleScene.Instance.world.startWorld();
            BattleScene.Instance.world.EnterTeam(enemy);

            float delay = 0.0f;
            foreach (var combatant in BattleScene.Instance.world.combatants.Values)
            {
                if (combatant.didDead == false &&
                    combatant.reserveDead == false)
                {
                    combatant.spawn(delay);
                    delay += 0.1f;
                }
            }

            // 적 스폰 후, 카메라를 다시 세팅.
            BattleCamera.Instance.EnableCinematicRotate = false;
            BattleCamera.Instance.EnableCinematicWobble = false;
            BattleCamera.Instance.Reset();

            isDialog = true;
            GameEventManager.Instance.OnStartWave(param.WaveIdx);

            SoundPlayer.Instance.PlaySfx("Sound/Music/Fx/Wave_alert", false, 1);
            opened = true;
        }, 2.0f);

        while (opened == false)
            yield return null;

        // 웨이브 이동 대화가 끝나면 버튼을 기본값으로 되돌린다.
        while (isDialog && GameEventManager.Instance.IsRunning)
            yield return null;
        isDialog = false;

        BattlePlayer.Instance.Reset(null, 1.5f);
    }

    public override void Continue()
    {
        AdventureBattleSceneParam param = SceneParam.Find<AdventureBattleSceneParam>();

        GameClient.Instance.ContinueBattle(param.StageId, param.LevelIdx, param.seed,
            delegate(ResponseType responseType, LitJson.JsonData response) {
                if (responseType != ResponseType.OK)
                    return false;

                // 이어하기 비용(크리스탈) 반영
                Session.Instance.ApplyGiftRewardFromJson(response);

                param.ContinuedNum++;
                param.isContinued = true;

                // 내 팀 체력을 채워서 같은 웨이브를 다시 시작한다.
                param.worldProxy.continueWorld();
                BattleScene.Instance.world.startWorld();
                BattleScene.Instance.world.loadFromProxy();

                BattleCamera.Instance.ToggleGrayscale(false, 0.5f, 0);
                BattlePlayer.Instance.Reset(null);
                return true;
            });
    }

    // 이긴 레벨의 별과 클리어를 내 팀에 반영하고, 월드맵에서 보여줄 클리어/해금 연출을 예약한다.
    static void ApplyClear(int stageId, int levelIdx, int rank)
    {
        MonsterTeamScheme team = Session.Instance.teamInfo;
        bool stageWasCleared = team.isClearedStage(stageId);
        StageSchema stage = team.findStage(stageId);
        if (rank > team.getLevelRank(stageId, levelIdx))
            team.setLevelRank(stageId, levelIdx, rank);
        if (levelIdx <= stage.lastClearedLevelIdx)
            return;
        stage.lastClearedLevelIdx = levelIdx;

        WorldMapSceneParam mapParam = SceneParam.Instance<WorldMapSceneParam>();
        if (!stageWasCleared && team.isClearedStage(stageId))
            mapParam.AddStageClearEvent(stageId);
        else
            mapParam.AddLevelUnlockEvent(stageId, levelIdx + 1);
        foreach (int unlocked in team.getUnlockableStageIds(stageId, levelIdx))
            mapParam.AddStageUnlockEvent(unlocked);
    }

    static ScoreInfo CreateScoreInfo(AdventureBattleReport report) {
        ScoreInfo scoreInfo = new ScoreInfo();

        // 전멸 (적팀 승리)
        if (report.historyInfo.matchRecord.winTeamFlag != COMBATANT_FLAG.A) {
            return scoreInfo;
        }

        foreach (var record in report.historyInfo.personalRecords) {
            // 적
            if (record.teamFlag != COMBATANT_FLAG.A) {
                continue;
            }

            MonsterScoreInfo monsterScore = new MonsterScoreInfo()
            {
                monsterUid = record.monsterUid,
                score = record.record.score,
                isDead = record.dead,
                isHelper = (Session.Instance.TeamName != record.teamName),
                hp = record.hp
            };
            scoreInfo.monsters.Add(monsterScore);
        }
        return scoreInfo;
    }
}
