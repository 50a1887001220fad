/*
 * Runs the post-battle result screen. On load it plays win or loss music. For an adventure battle
 * outside skip mode it first asks the server to leave the battle, and only then lays out the
 * screen. Move picks the result widget from the battle type in the BattleReportSceneParams scene
 * parameter, then either hides every action button until an animation reports back or shows them
 * at once. The score widget calls OnBattleScoreWidgetDone when its sequence ends; that and the
 * other Done callbacks reveal the buttons and set _animationDone, so later Move calls go straight
 * to the finished layout. Back, Replay, Retry and MoveToNextStage leave by loading another scene
 * or a new battle, built from the parameters the finished battle left behind.
 */
using UnityEngine;
using Core;

public class BattleReportScene : UnifiedSceneBase
{
	private static BattleReportScene _instance;

	public GameObject rewardBG;

	public BattleRewardWidget rewardWidget;

	public BattleDetailResultWidget detailResultWidget;
	public BattleReportScoreWidget battleScoreWidget;
	public RaidBattleResultWidget raidResultWidget;

	public GameObject buttonShowDetail;
	public GameObject buttonNext;
	public GameObject buttonNoNext;
	public GameObject buttonExit;
	public GameObject buttonReplay;
	public GameObject buttonRetry;
	public GameObject nothing;

	public AudioClip[] music;

	public BattleType testMode;

	bool _init = false;
	
	public override SceneType SceneType
	{
		get { return SceneType.BattleReport; }
	}

	/// <summary>
	/// Finds the scene object with FindObjectOfType on first use and caches it. Until one exists in
	/// the loaded scenes it returns null and searches again on the next call.
	/// </summary>
	public static BattleReportScene Instance
	{
		get
		{
			if (_instance != null) return _instance;
			else
			{
				_instance = (BattleReportScene)GameObject.FindObjectOfType(typeof(BattleReportScene));
				return _instance;
			}
		}
	}
	/// <summary>
	/// Becomes true when a result animation finishes or the scene loads a second time. Move reads
	/// it to decide whether the buttons wait for the animation.
	/// </summary>
	bool _animationDone;

	/// <summary>
	/// Only the first load invalidates the detail widget. A later load marks the animation as
	/// already played, so Move shows the buttons straight away.
	/// </summary>
	void Init()
	{
		if (_init)
		{
			_animationDone = true;
			return;
		}
		_init = true;
		detailResultWidget.Invalidate();
	}

    protected override void OnPreLoad()
    {
        Init();
        // Clip 0 is the win track and clip 1 the loss track, so music needs at least two entries.
        if (isWin())
        {
            SoundPlayer.Instance.PlayMusic(music[0], true);
        }
        else
        {
            SoundPlayer.Instance.PlayMusic(music[1], true);
            RoanSoundPack.Instance.PlayVoice(RoanSoundPack.VoiceType.Defeat);
        }
		// An adventure battle must be confirmed as left by the server before Move runs; if the
		// response is not OK, the callback returns false and the layout is not built. Skip mode,
		// which Replay sets, bypasses this request.
		BattleReportSceneParams parameter = SceneParam.Find<BattleReportSceneParams>();
        if(parameter.battleType == BattleType.Adventure && !parameter.skipMode)
		{
			GameClient.Instance.LeaveAdventureBattle(
				(ResponseType responseType, LitJson.JsonData data) =>
				{
                	if (responseType == ResponseType.OK)
					{
						Move();
						return true;
					}
					return false;
				});
		}
		else
		{
			Move();
    	}
    }

    protected override void OnPostLoad()
    {
        GameEventManager.Instance.CheckAndRun();
        GameEventManager.Instance.OnEnterScene(SceneType);
    }
	
	protected override void OnClose()
	{
	}

	/// <summary>
	/// Only adventure and colosseum battles can count as a win here, when winTeamFlag is 0. Every
	/// other battle type, including survival, raid and world boss, returns false.
	/// </summary>
	bool isWin()
	{
		bool flag = false;
		BattleReportSceneParams parameter = SceneParam.Instance<BattleReportSceneParams>();
		switch (parameter.battleType)
		{
		case BattleType.Adventure:
			flag = parameter.adventureReport.historyInfo.matchRecord.winTeamFlag == 0;
			break;
		case BattleType.Colosseum:
			flag = parameter.colosseumReport.historyInfo.matchRecord.winTeamFlag == 0;
			break;
		}
		return flag;
	}

	/// <summary>
	/// Switches to the detail view by hiding the result widgets and most buttons and relabelling
	/// Exit. While this widget is active, Back calls Move to restore the result layout instead of
	/// leaving.
	/// </summary>
	void ShowDetailResult()
	{
		raidResultWidget.Hide();
		battleScoreWidget.gameObject.SetActive(false);
		buttonReplay.SetActive(false);
		buttonExit.SetActive(true);
		buttonExit.GetComponentInChildren<UILabel>().text = Localizer.LT("code.battlereportscene.cs.3");
		nothing.SetActive(false);
		rewardBG.SetActive(false);
		buttonRetry.SetActive(false);
        buttonShowDetail.SetActive(false);
        rewardWidget.gameObject.SetActive(false);
        detailResultWidget.gameObject.SetActive(true);
        HideNextButton();
	}

	/// <summary>
	/// Adventure battles get a different Exit label key. A missing parameter falls through to the
	/// non-adventure label.
	/// </summary>
	void ShowExitButton()
	{
		buttonExit.SetActive(true);

		BattleReportSceneParams parameter = SceneParam.Find<BattleReportSceneParams>();
		if(parameter != null && parameter.battleType == BattleType.Adventure)
			buttonExit.GetComponentInChildren<UILabel>().text = Localizer.LT("code.battlereportscene.cs.4");
		else
			buttonExit.GetComponentInChildren<UILabel>().text = Localizer.LT("code.battlereportscene.cs.5");
	}

	/// <summary>
	/// Next appears only for a won adventure level that is not the stage's last level, with no
	/// newly reached achievement and no uncompleted stage event; in every other case the no-next
	/// placeholder shows instead. For example, in a stage whose last level index is 4, winning
	/// level 3 shows Next and winning level 4 does not. An achievement counts as newly reached when
	/// the team has no record of it or its result is anything but -99.
	/// </summary>
	void ShowNextButton()
	{
        AdventureBattleSceneParam parameter = SceneParam.Find<AdventureBattleSceneParam>();
        if (parameter != null)
        {
            bool newAchieved = false;
            AchievementInfo achievementInfo = BalanceManager.getAchievementTable().findClearLevel(parameter.StageId, parameter.LevelIdx);
            if (achievementInfo != null)
            {
                AchievementSchema achievement = Session.Instance.teamInfo.findAchievement(achievementInfo.id);
                if (achievement == null || achievement.result != -99)
                    newAchieved = true;
            }

			bool eventApplied = GameEventManager.Instance.HasUncompletedGameEventForStage(parameter.StageId, parameter.LevelIdx);

            StageInfo stageInfo = BalanceManager.getStageTable().findStage(parameter.StageId);
            if (stageInfo != null)
            {
                if (isWin() && !newAchieved && !eventApplied && parameter.LevelIdx < stageInfo.getLastLevelIdx())
                {
                    buttonNext.SetActive(true);
                    buttonNoNext.SetActive(false);
                    return;
                }
            }
        }
            
		buttonNext.SetActive(false);
		buttonNoNext.SetActive(true);
    }

	/// <summary>
	/// Unlike ShowNextButton, which always shows exactly one of the pair, this hides both.
	/// </summary>
	void HideNextButton()
	{
		buttonNext.SetActive(false);
		buttonNoNext.SetActive(false);
	}

	void ShowRetryButton()
	{
        BattleReportSceneParams parameter = SceneParam.Find<BattleReportSceneParams>();
        if (parameter != null && parameter.battleType == BattleType.Adventure)
        {
            buttonRetry.SetActive(true);
            buttonRetry.GetComponentInChildren<UILabel>().text = Localizer.LT("code.battlereportscene.cs.1");
        }
        else
        {
            buttonRetry.SetActive(false);
        }
    }

	/// <summary>
	/// Also resolves the Next/no-next pair. The score version below leaves them as Move set them,
	/// which is hidden.
	/// </summary>
	public void OnBattleRewardWidgetDone()
	{
		buttonReplay.SetActive(CanEnterReplayMode());
		buttonShowDetail.SetActive(true);
		ShowNextButton();
		ShowExitButton();
		ShowRetryButton();
		_animationDone = true;
	}
	
	public void OnBattleScoreWidgetDone()
	{
		buttonReplay.SetActive(CanEnterReplayMode());
		buttonShowDetail.SetActive(true);
		ShowExitButton();
		ShowRetryButton();
		_animationDone = true;
	}

	public void OnUseClearCardRewardWidgetDone()
	{
		ShowExitButton();
		_animationDone = true;
	}

	/// <summary>
	/// Each guard returns early and leaves the screen unchanged. The move itself runs inside the
	/// callback given to LevelSelectWidget.CheckSpace.
	/// </summary>
	public void MoveToNextStage()
	{
		AdventureBattleSceneParam parameter = SceneParam.Find<AdventureBattleSceneParam>();
		if (parameter == null)
			return;

		if (!LevelSelectWidget.CheckOverMaxStageBattleCount(parameter.StageId))
			return;

		if (!LevelSelectWidget.CheckOverMaxAreaBattleCount(parameter.AreaId, parameter.IsEventArea))
			return;

		LevelSelectWidget.CheckSpace(() =>
		{
			var nextParameter = SceneParam.NewInstance<AdventureBattleSceneParam>();
			nextParameter.IsEventArea = parameter.IsEventArea;
			nextParameter.AreaId = parameter.AreaId;
			nextParameter.StageId = parameter.StageId;
			// Same stage and area, next level index: finishing level 2 starts level 3.
			nextParameter.LevelIdx = parameter.LevelIdx + 1;
			nextParameter.StageEventId = parameter.StageEventId;

			GameClient.Instance.GetBattleRandSeedAndGoToBattleScene(nextParameter);
			DestroySceneWhenClosed = true;

			// Saves the new stage and level to the local world map cursor.
			WorldMapCursor cursor = LocalSaveData.WorldMapCursor;
			cursor.StageId = nextParameter.StageId;
			cursor.LevelIdx = nextParameter.LevelIdx;
			LocalSaveData.SaveWorldMapCursor();
		});
	}

	/// <summary>
	/// Lays out the result view for the current battle type. Back also calls it to leave the detail
	/// view, which is why the detail widget is hidden first.
	/// </summary>
	void Move()
	{
		BattleReportSceneParams parameter = SceneParam.Find<BattleReportSceneParams>();
		if (parameter == null)
			return;

		detailResultWidget.gameObject.SetActive(false);

		switch (parameter.battleType)
		{
		// Score-based battle types show the score widget. Its sequence calls
		// OnBattleScoreWidgetDone, which reveals the buttons.
		case BattleType.Survival:
		case BattleType.Colosseum:
		case BattleType.WorldBoss:
			rewardBG.SetActive(true);
			nothing.SetActive(false);
			rewardWidget.gameObject.SetActive(false);

			battleScoreWidget.gameObject.SetActive(true);
			battleScoreWidget.Show();

			// Before the animation ends, every action button stays hidden so the player cannot
			// leave mid-sequence.
			if (!_animationDone)
			{
				buttonReplay.SetActive(false);
				buttonShowDetail.SetActive(false);
				buttonExit.SetActive(false);
				buttonRetry.SetActive(false);
				HideNextButton();
			}
			else
			{
				buttonReplay.SetActive(CanEnterReplayMode());
				buttonShowDetail.SetActive(true);
				HideNextButton();
				ShowRetryButton();
				ShowExitButton();
			}
			break;
		// Raid uses its own result widget. Its Replay button stays hidden even after the animation
		// because CanEnterReplayMode refuses raids.
		case BattleType.Raid:
			rewardBG.SetActive(true);
			raidResultWidget.Show();

			if (!_animationDone)
			{
				buttonReplay.SetActive(false);
				buttonShowDetail.SetActive(false);
				buttonExit.SetActive(false);
				buttonRetry.SetActive(false);
				HideNextButton();
			}
			else
			{
				buttonReplay.SetActive(CanEnterReplayMode());
				buttonShowDetail.SetActive(true);
				HideNextButton();
				ShowRetryButton();
				ShowExitButton();
			}
			break;
		// Adventure and any other type land here. The reward widget is shown only with reward
		// info, history info and a winning flag; otherwise the nothing placeholder shows.
		default:
			rewardBG.SetActive(false);

			if (parameter.rewardInfo == null
				|| parameter.historyInfo == null
				|| parameter.historyInfo.matchRecord.winTeamFlag != 0)
			{
				nothing.SetActive(true);
				rewardWidget.gameObject.SetActive(false);
                battleScoreWidget.gameObject.SetActive(false);
            }
			else
			{
				nothing.SetActive(false);
				rewardWidget.gameObject.SetActive(true);
                battleScoreWidget.gameObject.SetActive(false);
            }

			detailResultWidget.gameObject.SetActive(false);

			// Buttons wait only on a win whose animation has not finished. A loss, or a pass after
			// the animation, shows them at once with the full Next/Exit/Retry set.
			if (isWin() && !_animationDone)
			{
				buttonReplay.SetActive(false);
				buttonShowDetail.SetActive(false);
				buttonExit.SetActive(false);
				buttonRetry.SetActive(false);
				HideNextButton();
			}
			else
			{
				buttonReplay.SetActive(CanEnterReplayMode());
				buttonShowDetail.SetActive(true);
				ShowNextButton();
				ShowExitButton();
				ShowRetryButton();
			}
			break;
		}
	}

	/// <summary>
	/// Outside the detail view, this disposes of the finished battle's parameter and reads the
	/// target scene from the report, using Camp if the report is missing. It destroys the report
	/// before loading the target scene.
	/// </summary>
	public void Back()
	{
		if (detailResultWidget.gameObject.activeSelf)
		{
			Move();
		}
		else
		{
			BattleSceneParam battleParameter = SceneParam.Find<BattleSceneParam>();
			if (battleParameter != null)
			{
				battleParameter.destroyHandle();
				SceneParam.Destroy(battleParameter);
			}
			BattleReportSceneParams reportParameter = SceneParam.Find<BattleReportSceneParams>();
			SceneType moveScene = SceneType.Camp;
			if (reportParameter != null)
			{
				moveScene = reportParameter.nextScene;
				// A lost adventure battle returning to the world map asks that scene to show the
				// victory guide, unless the local setting suppresses it for today.
				if (reportParameter.battleType == BattleType.Adventure &&
					 moveScene == SceneType.WorldMap &&
					 !isWin() &&
					 !LocalSaveData.DontShowGuideToTheVictoryToday)
				{
					var worldMapSceneParam = SceneParam.Find<WorldMapSceneParam>();
					if (worldMapSceneParam != null)
						worldMapSceneParam.ShowGuideToTheVictory = true;
				}
				SceneParam.Destroy(reportParameter);
			}
			DestroySceneWhenClosed = true;
			SceneLoader.Instance.Load(moveScene);
		}
	}

	/// <summary>
	/// skipMode makes OnPreLoad skip the leave-battle request and lets the score widget jump to
	/// final values. The same battle parameter is then flagged for replay and restarted.
	/// </summary>
	void Replay()
	{
        SceneParam.Find<BattleReportSceneParams>().skipMode = true;
        SceneParam.Find<BattleSceneParam>().replayMode = true;
        GameClient.Instance.GetBattleRandSeedAndGoToBattleScene(SceneParam.Find<BattleSceneParam>());
	}

	/// <summary>
	/// Adventure battles restart the same level with a fresh parameter. Colosseum battles restart
	/// only after a loss, flagged as a rechallenge. Any other case does nothing.
	/// </summary>
	void Retry()
    {
        BattleSceneParam prevBattleParam = SceneParam.Find<BattleSceneParam>();

		if (!prevBattleParam)
			return;

        if (SceneParam.Find<BattleReportSceneParams>().battleType == BattleType.Adventure)
        {
			LevelSelectWidget.CheckSpace(() =>
			{
				var parameter = prevBattleParam as AdventureBattleSceneParam;
				if (parameter != null)
				{
					bool eventAreaID = parameter.IsEventArea;
					int areaID = parameter.AreaId;
					int stageID = parameter.StageId;
					int levelID = parameter.LevelIdx;
					string stageEventID = parameter.StageEventId;

					if (!LevelSelectWidget.CheckOverMaxStageBattleCount(stageID))
						return;

					if (!LevelSelectWidget.CheckOverMaxAreaBattleCount(areaID, eventAreaID))
						return;

					var param = SceneParam.NewInstance<AdventureBattleSceneParam>();
					param.IsEventArea = eventAreaID;
					param.AreaId = areaID;
					param.StageId = stageID;
					param.LevelIdx = levelID;
					param.StageEventId = stageEventID;
					GameClient.Instance.GetBattleRandSeedAndGoToBattleScene(param);
					DestroySceneWhenClosed = true;
				}
        	});
        }
		else if(SceneParam.Find<BattleReportSceneParams>().battleType == BattleType.Colosseum && isWin() == false)
		{
			var parameter = prevBattleParam as ColosseumBattleSceneParam;
			if (parameter != null)
			{
				string uid = parameter.ColosseumUid;
				string targetName = parameter.TargetTeamName;
				MonsterTeamScheme scheme = parameter.blueScheme;
                
				var param = SceneParam.NewInstance<ColosseumBattleSceneParam>();
				param.ColosseumUid = uid;
				param.TargetTeamName = targetName;
				param.blueScheme = scheme;
                param.Rechallenge = true;
				GameClient.Instance.GetBattleRandSeedAndGoToBattleScene(param);
				DestroySceneWhenClosed = true;
			}
		}
	}

	/// <summary>
	/// Raid battles are never replayable. Any other type, or a missing parameter, allows replay.
	/// </summary>
	bool CanEnterReplayMode()
	{
		var parameter = SceneParam.Find<BattleReportSceneParams>();
		if (parameter != null && parameter.battleType == BattleType.Raid)
			return false;

		return true;
	}
}
