/*
 * Drives the remodel menu for the monster selected as main monster in the training center scene.
 * Invalidate runs on each enable; it reads that monster from the scene params and fills the
 * overview and result widgets. SetMonsterRemodelMenu then picks the action or no-action button and
 * fills the cost labels. DoRemodel asks for confirmation and sends the request. On success it
 * copies the server's gold and remodel point values into the session, then raises the level
 * locally and redraws. _maxRemodelLevel is written by SetMonsterRemodelMenu and read by DoRemodel,
 * so the menu must be set up before a remodel completes.
 */
using UnityEngine;
using Core;
using System;
using LitJson;

public class MonsterRemodelWidget : TrainingCenterMenuContextBase
{
	public MonsterOverviewWidget monsterInfo;

	public UILabel labelRemodelGoldPrice;
	public UILabel labelRemodelAgainGoldPrice;
	public UILabel labelRemodelPoint;
	public GameObject buttonAction;
	public GameObject buttonNoAction;
    public MonsterRemodelResultWidget resultWidget;
    public UILabel labelRemodelLevelBonus;

	MonsterInfo	_monsterInfo;
	int			_maxRemodelLevel;

	void OnEnable()
	{
		Invalidate();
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

            if (resultWidget != null)
            {
                // The JSON round trip yields a separate MonsterInfo, so recalculating it below
                // leaves the selected monster itself untouched.
                var prevState = Serialize.serializeToJson(_monsterInfo);
                var remodelInfo = Serialize.deserializeFromJson<MonsterInfo>(prevState);
                remodelInfo.applyAndCalcAll(MonsterInfoApplyAndCalcType.All);
                resultWidget.Set(remodelInfo);
				SetMonsterRemodelMenu(_monsterInfo);
            }
        }
		else
		{
			if( monsterInfo != null )
			{
				monsterInfo.Set(null);
			}
            if (resultWidget != null)
            {
                resultWidget.Set(null);
            }
        }
	}

	void SetMonsterRemodelMenu(MonsterInfo info)
	{
		// The cap depends on promotion grade, and the same stored value later clamps the level
		// raise in DoRemodel.
		_maxRemodelLevel = BalanceManager.getMonsterParameter().getMaxRemodelLevel(info.promotionGrade);
		if( labelRemodelLevelBonus != null )
		{
			labelRemodelLevelBonus.text = string.Format(Localizer.LT("code.monsterremodelwidget.cs.7"), BalanceManager.getMonsterParameter().remodelInfo.remodelAbilityVal);
		}
		// At the cap only the no-action button shows, and the cost labels keep whatever text they
		// had.
		if( info.remodelLevel < _maxRemodelLevel )
		{
			buttonAction.SetActive(true);
			buttonNoAction.SetActive(false);
			
			// Costs are written only when all three labels are assigned. Each uses the current
			// level: at level 3 the gold label shows a minus sign followed by
			// calcRemodelGoldPrice(3).
			if( labelRemodelGoldPrice != null && labelRemodelAgainGoldPrice != null && labelRemodelPoint != null )
			{
				labelRemodelGoldPrice.text = string.Format("-{0}", BalanceManager.getMonsterParameter().calcRemodelGoldPrice(info.remodelLevel));
				labelRemodelAgainGoldPrice.text = string.Format("-{0}", BalanceManager.getMonsterParameter().calcRemodelGoldPrice(info.remodelLevel));
				labelRemodelPoint.text = string.Format("-{0}", BalanceManager.getMonsterParameter().calcRemodelPoint(info.remodelLevel));
			}
		}
		else
		{
			buttonAction.SetActive(false);
			buttonNoAction.SetActive(true);
		}
	}

	void DoRemodel()
	{
		GameRequestCallback gameCB = (responseType, response) =>
		{
			if( responseType == ResponseType.OK )
			{
				//	서버에서 받은 금액으로 갱신한다.
				int newGold				= (int)response["newGold"];
				int newRemodelPoint		= (int)response["newRemodelPoint"];
				long newLastUseRemodelPointTime = (long)response["newLastUseRemodelPointTime"];

				// Each log line is the old session value minus the new server value, so both must
				// run before the session fields are overwritten.
				Logger.Log("cost: " + (Session.Instance.teamInfo.gold - newGold));
				Logger.Log("cost: " + (Session.Instance.teamInfo.curRemodelPoint - newRemodelPoint));

				Session.Instance.teamInfo.gold					= newGold;
				Session.Instance.teamInfo.curRemodelPoint		= newRemodelPoint;
				Session.Instance.teamInfo.lastUseRemodelPointTime = newLastUseRemodelPointTime;
				InfoBar.Refresh();

				// Before receives the monster ahead of the local changes, and After is called once
				// they have been applied.
				TrainingCenterScene.Instance.BattlePowerUpWidget.Before(_monsterInfo);
				{
					_monsterInfo.randSeed			= -1;
					// Raises the level by one but never past the cap: level 2 with cap 5 becomes
					// 3, while level 5 stays 5.
					_monsterInfo.remodelLevel		= _monsterInfo.remodelLevel < _maxRemodelLevel ? _monsterInfo.remodelLevel + 1 : _maxRemodelLevel;
					_monsterInfo.applyAndCalcAll(MonsterInfoApplyAndCalcType.All);

					UISoundPack.Instance.PlaySound(UISoundType.TrainingSuccess);
					// Music volume rate drops to 0.1 for the length of the success sound.
					SoundPlayer.Instance.SetMusicVolumeRate(0.1f, UISoundPack.Instance.GetLength(UISoundType.TrainingSuccess));

					resultWidget.Set(_monsterInfo);
					SetMonsterRemodelMenu(_monsterInfo);

					resultWidget.OnConfirm();
					monsterInfo.Invalidate();
				}
				TrainingCenterScene.Instance.BattlePowerUpWidget.After(false);

                // The reward is optional and is applied only when the response carries rewardInfo.
                Reward.RewardInfo reward = response.Contains("rewardInfo") ? Serialize.deserializeFromJson<Reward.RewardInfo>(response["rewardInfo"].ToJson()) : null;
                if (reward != null)
                    Session.Instance.applyBattleReward(reward);

				TeamBattlePowerUploader.CheckAndUpload(_monsterInfo._id);

				return true;
			}
			
			return false;
		};

		MessageWindowCallback callback = result =>
		{
			if( result == MessageWindowResultType.Yes )
			{
                // With no remodel points left, an error notice is shown and no request is sent.
                if (Session.Instance.teamInfo.curRemodelPoint <= 0)
                {
                    NoticeWindow.Show(Localizer.LT("code.monsterremodelwidget.cs.6"), NoticeWindow.NoticeType.Error);
                    return;
                }

                // Sends the monster id with its current level, which is only raised after the
                // server answers OK.
                GameClient.Instance.RemodelMonster(_monsterInfo._id, _monsterInfo.remodelLevel, gameCB);
            }
		};
		
		MessageWindow.Show(Localizer.LT("code.monsterremodelwidget.cs.1"), callback);
	}
}
