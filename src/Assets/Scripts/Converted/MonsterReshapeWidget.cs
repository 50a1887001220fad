/*
 * Runs the two-step reshape flow for the main monster selected in the training center. DoReshape
 * asks the server for a roll and stores the returned seed in _curReshapeRandSeed. InvalidateState
 * uses that seed to swap the action button for the confirm button and to drive the preview in
 * resultWidget. DoConfirm applies the stored seed to the monster and DoCancel discards it, and
 * both end with the seed back at -1. A reshape can be free when no point time has been recorded
 * yet or points remain; otherwise the cost label shows a gold price. A coroutine counts down to
 * the next point refresh and asks the server to update the points once it runs out.
 */
using System.Collections;
using UnityEngine;
using Core;
using LitJson;
using System.Collections.Generic;

public class MonsterReshapeWidget : TrainingCenterMenuContextBase
{
	public MonsterOverviewWidget monsterInfo;
	public MonsterReshapeResultWidget resultWidget;
	public UILabel labelCost;
	public UILabel labelRemainTime;
	public GameObject buttonAction;
	public GameObject buttonNoAction;
	public GameObject buttonConfirm;

	MonsterInfo	_monsterInfo;
	/// <summary>
	/// -1 means no rolled reshape is waiting for confirm or cancel.
	/// </summary>
	int			_curReshapeRandSeed = -1;
	
	void OnEnable()
	{
		Invalidate();
		// Asks the server for a point refresh only if the refresh moment has already passed.
		RequestUpdateReshapePoint();
	}

	public override void Invalidate()
	{
		TrainingCenterSceneParams tcParam = SceneParam.Instance<TrainingCenterSceneParams>();
		_monsterInfo = tcParam.GetSelectedMonster(SelectTrainingMonsterType.MainMonster);
		OnSelectMonster(_monsterInfo);
	}

	void OnSelectMonster(MonsterInfo info)
	{		
		if( _monsterInfo != null )
		{
			if( monsterInfo != null )
			{
				monsterInfo.Set(info);
			}

			if( resultWidget != null )
			{
				//	자신을 서버로부터 받은 정보로 초기화한다.
				var prevState = Serialize.serializeToJson(_monsterInfo);
				MonsterInfo curInfo	= Serialize.deserializeFromJson<MonsterInfo>(prevState);
				curInfo.applyAndCalcAll( MonsterInfoApplyAndCalcType.All );
				// Selecting or reloading a monster drops any pending roll.
				_curReshapeRandSeed		= -1;
				
				InvalidateState();
			}
		}
		else
		{
			if( monsterInfo != null )
			{
				monsterInfo.Set(null);
			}
			if( resultWidget != null )
			{
				_curReshapeRandSeed = -1;
                InvalidateState();
			}
		}
	}
	
	void DoReshape()
	{
		GameRequestCallback gameCB = (responseType, response) =>
		{
			if( responseType == ResponseType.OK )
			{
				long	curTick				= (long)response["curTick"];
				// Syncs the local clock to the server tick before the timing values below are
				// stored.
				TimeManager.Instance.SyncTick(curTick);

				int		reshapeRandSeed			= (int)response["reshapeRandSeed"];
				// Fields missing from the response keep the current session values.
				int		newReshapePoint			= response.OptInt("newReshapePoint", Session.Instance.teamInfo.reshapePoint);
				long	newLastReshapePointTime	= response.OptLong("newLastReshapePointTime", Session.Instance.teamInfo.lastReshapePointTime);
				int		newGold					= response.OptInt("newGold", Session.Instance.teamInfo.gold);

				Session.Instance.teamInfo.gold					= newGold;
				Session.Instance.teamInfo.reshapePoint			= newReshapePoint;
				Session.Instance.teamInfo.lastReshapePointTime	= newLastReshapePointTime;
				InfoBar.Refresh();

				// Storing the seed switches the view to the confirm state and previews the roll.
				_curReshapeRandSeed = reshapeRandSeed;
				InvalidateState();

                UISoundPack.Instance.PlaySound(UISoundType.Remodel);

                return true;
			}

			return false;
		};

		MessageWindowCallback callback = result =>
		{
			if (result == MessageWindowResultType.Yes)
			{
				bool hasFreeChance = false;
				// Uses the same free-chance rule as the cost label in InvalidateState: either no
				// point time has been recorded or points remain.
				if (Session.Instance.teamInfo.lastReshapePointTime == 0 || Session.Instance.teamInfo.reshapePoint > 0)
				{
					hasFreeChance = true;
				}

				GameClient.Instance.ReshapeMonster(_monsterInfo._id, hasFreeChance, gameCB);
            }
		};
		
		MessageWindow.Show(Localizer.LT("code.monsterreshapewidget.cs.1"), callback);
	}

	void DoConfirm()
	{
		MessageWindow.Show(Localizer.LT("code.monsterreshapewidget.cs.2"), delegate(MessageWindowResultType result) {
			if( result == MessageWindowResultType.Yes )
			{
				GameClient.Instance.ConfirmReshapeMonster(_monsterInfo._id, _curReshapeRandSeed, (responseType2, response2) => {
					if( responseType2 == ResponseType.OK )
					{
						TrainingCenterScene.Instance.BattlePowerUpWidget.Before(_monsterInfo);
						{
							// Only on confirm does the rolled seed become the monster's own
							// randSeed; Before and After bracket this change.
							_monsterInfo.randSeed = _curReshapeRandSeed;
							_monsterInfo.applyAndCalcAll( MonsterInfoApplyAndCalcType.All );

							UISoundPack.Instance.PlaySound(UISoundType.TrainingSuccess);
							SoundPlayer.Instance.SetMusicVolumeRate(0.1f, UISoundPack.Instance.GetLength(UISoundType.TrainingSuccess));

							resultWidget.OnConfirm();
							monsterInfo.Invalidate();
						}
						TrainingCenterScene.Instance.BattlePowerUpWidget.After(false);

						TeamBattlePowerUploader.CheckAndUpload(_monsterInfo._id);

						// Resetting the seed after confirm returns the buttons to the action
						// state.
						_curReshapeRandSeed = -1;
						InvalidateState();

						return true;
					}
						
					return false;
				});
			}
		});
	}

	void DoCancel()
	{
		GameClient.Instance.CancelReshapeMonster(_monsterInfo._id, (responseType, data) => {
			if( responseType == ResponseType.OK )
			{
				// Cancel changes no stats locally, because the seed was only ever applied to the
				// preview clone.
				_curReshapeRandSeed = -1;
				InvalidateState();

				return true;
			}

			return false;
		});
	}

	void InvalidateState()
	{
		if( _curReshapeRandSeed != -1 )
		{
			buttonAction.SetActive(false);
			buttonNoAction.SetActive(false);
			buttonConfirm.SetActive(true);
		}
		else
		{
			buttonAction.SetActive(true);
			buttonNoAction.SetActive(false);
			buttonConfirm.SetActive(false);
		}

		if (Session.Instance.teamInfo.lastReshapePointTime == 0 || Session.Instance.teamInfo.reshapePoint > 0)
		{
			int		teamVipLevel	= Session.Instance.teamInfo.vipLevel;
			int		reshapePoint	= Session.Instance.teamInfo.reshapePoint;
			// On the first reshape the stored count is replaced by the maximum for the team's VIP
			// level, so the label shows calcMaxReshapePoint(vipLevel) instead of reshapePoint.
			if (Session.Instance.teamInfo.lastReshapePointTime == 0) //최초 리셰이프
			{
				reshapePoint = BalanceManager.getMonsterParameter().calcMaxReshapePoint(teamVipLevel);
			}
			
			labelCost.text = string.Format(Localizer.LT("code.monsterreshapewidget.cs.3"), reshapePoint);
		}
		else
		{
			labelCost.text = string.Format("-{0}", BalanceManager.getMonsterParameter().reshapeInfo.priceGoldToReshape);
		}

        // Stopping by name first keeps repeated InvalidateState calls from stacking timer
        // coroutines.
        StopCoroutine("UpdateReshapeTimer");
        if (Session.Instance.teamInfo.lastReshapePointTime == 0)  //최초 리셰이프
        {
            // With no recorded point time there is nothing to count down.
            labelRemainTime.text = "-";
        }
        else
        {
            InvalidateReshapeTimer();
            StartCoroutine("UpdateReshapeTimer");
        }

		resultWidget.Set(_monsterInfo, _curReshapeRandSeed);
	}

    bool InvalidateReshapeTimer()
    {
        // The refresh moment is the last point time plus 86400000 ticks. The label shows that
        // moment, and the method returns whether it is still ahead of the current server tick.
        var reshapeCompareTime = Session.Instance.teamInfo.lastReshapePointTime + 86400000L;
        var reshapeTime = reshapeCompareTime - TimeUtil.GetCurrentServerTick();
        labelRemainTime.text = TimeUtil.GetSpecifiedTimeString(reshapeCompareTime);

        return reshapeTime > 0;
    }

    IEnumerator UpdateReshapeTimer()
    {
        while (true)
        {
            if (!InvalidateReshapeTimer())
            {
                // Once the moment passes, the loop requests a refresh and ends. The success
                // callback runs InvalidateState, which starts a new timer from the updated point
                // time.
                RequestUpdateReshapePoint();
                break;
            }
            yield return new WaitForSeconds(1.0f);
        }
    }

    void RequestUpdateReshapePoint()
    {
        var reshapeComapreTime = Session.Instance.teamInfo.lastReshapePointTime + 86400000L;
        // Checks the refresh moment again, so calls made before it arrives send nothing.
        if (TimeUtil.GetCurrentServerTick() >= reshapeComapreTime)
        {
			GameClient.Instance.UpdateReshapePoint((responseType, data) =>
			{
                if( responseType == ResponseType.OK )
                {
                    long curTick = (long)data["curTick"];
                    TimeManager.Instance.SyncTick(curTick);

                    int newReshapePoint = (int)data["newReshapePoint"];
                    long newLastReshapePointTime = (long)data["newLastReshapePointTime"];
                    Session.Instance.teamInfo.reshapePoint = newReshapePoint;
                    Session.Instance.teamInfo.lastReshapePointTime = newLastReshapePointTime;
                    InvalidateState();
                    return true;
                }
                return false;
            });
        }
    }
}
