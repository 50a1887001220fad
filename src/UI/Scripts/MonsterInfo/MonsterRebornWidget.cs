/*
 * Drives the reborn panel for the main monster selected in the training center scene parameters.
 * Invalidate loads that monster into the info widgets, works out one State, activates only the
 * matching object in States, and enables the action button only when the state is Ready.
 * StartReborn checks the blocking conditions and asks for confirmation. DoReborn, on success,
 * replaces the old monster with the one the server returns, updates crystals, clears the selection
 * and shows the result.
 */
using System.Collections.Generic;
using Core;
using LitJson;
using UnityEngine;

public class MonsterRebornWidget : TrainingCenterMenuContextBase 
{
	public MonsterInfoWidget MonsterInfo;
	public UILabel LabelPrice;
	public UILabel LabelGrade;
	public GameObject[] States;
	public GameObject GradeStars;
	public GameObject ButtonAction;
	public GameObject ButtonNoAction;
	public MonsterRebornReqLevelInfoWidget ReqLevel;

	/// <summary>
	/// Each value indexes the States array, so States needs at least five objects in this order.
	/// </summary>
	enum State
	{
		Ready,
		NotReady,
		IsAvatar,
		IsWildMonster,
		IsInColosseum,

		Max
	}

	MonsterInfo _monsterInfo;

	void OnEnable()
	{
		Invalidate();
	}
	
	public override void Invalidate()
	{
		TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
		OnSelectMonster(param.GetSelectedMonster(SelectTrainingMonsterType.MainMonster));

		State state = GetState();
		for(int i = 0; i < (int)State.Max; i++)
		{
			bool onoff = (i == (int)state) ? true : false;
			// Only objects whose active flag differs from the wanted one are touched.
			if(onoff != States[i].activeSelf)
			{
				States[i].SetActive(onoff);
			}
		}

		if(state == State.Ready)
		{
			ButtonAction.SetActive(true);
			ButtonNoAction.SetActive(false);
		}
		else
		{
			ButtonAction.SetActive(false);
			ButtonNoAction.SetActive(true);
		}
	}

	void OnSelectMonster(MonsterInfo info)
	{
		_monsterInfo = info;

		MonsterInfo.Set(_monsterInfo, false);
		if(_monsterInfo != null)
		{
			LabelPrice.text = string.Format("-{0}", BalanceManager.getMonsterParameter().rebornInfo.crystalPrice);
			ReqLevel.Invalidate(_monsterInfo);

			MonsterDescTool.SetGrade(info.grade, GradeStars);
			LabelGrade.text = string.Format(Localizer.LT("code.monsterrebornwidget.cs.1"), info.grade + 1);
		}
		else
		{
			ReqLevel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Checks run in order and the first match wins: no monster, avatar, colosseum tactics, wild
	/// race, then grade and strengthen level below the requirement. For example, an under-levelled
	/// avatar reports IsAvatar.
	/// </summary>
	State GetState()
	{
		if(_monsterInfo == null)
		{
			return State.NotReady;
		}
		else
		{
			if(Session.Instance.teamInfo.avatar.monsterUid == _monsterInfo._id)
			{
				return State.IsAvatar;
			}

			if(Session.Instance.teamInfo.isInColosseumTactics(_monsterInfo._id))
			{
				return State.IsInColosseum;
			}

			if(MonsterRaceTypeUtil.IsWildMob(_monsterInfo.raceType))
			{
				return State.IsWildMonster;
			}

			int reqLevel = BalanceManager.getMonsterParameter().rebornInfo.reqGrade;
			int reqStrengthenLevel = BalanceManager.getMonsterParameter().rebornInfo.reqStrengthenLevel;
			if(reqLevel > _monsterInfo.grade)
			{
				return State.NotReady;
			}

			if(reqStrengthenLevel > _monsterInfo.strengthenLevel)
			{
				return State.NotReady;
			}

			return State.Ready;
		}
	}

	/// <summary>
	/// Returns true after showing an error notice when the reborn must stop: no monster, a monster
	/// in colosseum tactics, or a wild race.
	/// </summary>
	bool ShowWarning()
	{
		bool isError = false;
		if(_monsterInfo == null)
		{
			isError = true;
		}

		if(isError)
		{
			NoticeWindow.Show(Localizer.LT("code.monsterrebornwidget.cs.2"), NoticeWindow.NoticeType.Error);
			return true;
		}

		if(Session.Instance.teamInfo.isInColosseumTactics(_monsterInfo._id))
		{
			NoticeWindow.Show(Localizer.LT("code.monsterrebornwidget.cs.3"), NoticeWindow.NoticeType.Error);
			return true;
		}

		if(MonsterRaceTypeUtil.IsWildMob(_monsterInfo.raceType))
		{
			NoticeWindow.Show(Localizer.LT("code.monsterrebornwidget.cs.4"), NoticeWindow.NoticeType.Error);
			return true;
		}

		return false;
	}

	void StartReborn()
	{
		if(ShowWarning())
			return;

		// For a monster in regular tactics, the tactics entries holding it are collected before
		// the window opens, and on Yes it is removed from each of them.
		if(Session.Instance.teamInfo.isInTactics(_monsterInfo._id))
		{
			List<TeamTacticsInfo> changeTacticsList = new List<TeamTacticsInfo>();
			foreach(TeamTacticsInfo item in Session.Instance.teamInfo.tacticsList)
			{
				if(item.find(_monsterInfo._id) != null)
					changeTacticsList.Add(item);
			}
			
			string text = Localizer.LT("code.monsterrebornwidget.cs.6");
			MessageWindow.Show(text, result =>
			{
				if(result != MessageWindowResultType.Yes)
					return;

				for(int i = 0; i < changeTacticsList.Count; i++)
				{
					TeamTacticsInfo current = changeTacticsList[i];
					current.remove(_monsterInfo._id);
				}
			}, false);
		}
		else
		{
			// Otherwise the confirmation names the monster and reborns it on Yes.
			string text = string.Format(Localizer.LT("code.monsterrebornwidget.cs.7"), MonsterDescTool.getName(_monsterInfo));
			MessageWindow.Show(text, result =>
			{
				if(result != MessageWindowResultType.Yes)
					return;
				
				DoReborn();
			}, false);
		}
	}

	void DoReborn()
	{
		GameClient.Instance.RebornMonster(_monsterInfo._id, (ResponseType responseType, JsonData response) => 
		{
			if(responseType == ResponseType.OK)
			{
				int newCrystal = (int)response["newCrystal"];
				// The logged cost is the old crystal count minus the new one, so it has to be read
				// before the session value is overwritten.
				Logger.Log("cost: " + (Session.Instance.teamInfo.crystal - newCrystal));
				Session.Instance.teamInfo.crystal = newCrystal;

				InfoBar.Refresh();

				// The old monster is removed and the field cleared, and the main selection is
				// dropped further down, so the panel no longer refers to the removed monster.
				Session.Instance.teamInfo.removeMonster(_monsterInfo._id);
				_monsterInfo = null;

				// The returned monster is flagged new, added, refreshed and made the iterator's
				// current entry.
				MonsterInfo newMonster = Serialize.deserializeFromJson<MonsterInfo>(response["newMonster"].ToJson(false, true));
				newMonster.isNew = true;

				Session.Instance.teamInfo.addMonster(newMonster, true);
				Session.Instance.teamInfo.refreshMonster(newMonster._id);
				TrainingCenterScene.Instance.TeamIterator.Seek(newMonster);

				SceneParam.Instance<TrainingCenterSceneParams>().UnselectMonster(SelectTrainingMonsterType.MainMonster);

				GameObject resultWidgetPrefab = ResourceManager.LoadByPath("Ui/_Prefab/_TrainingCenter/MonsterTrainingResultWidget");
				MonsterTrainingResultWidget resultWidget = resultWidgetPrefab.GetComponent<MonsterTrainingResultWidget>();
				resultWidget.Load(newMonster);
				TrainingCenterScene.Instance.ShowResult(resultWidget);

				// Announces the result in chat with the team id, the new monster's one-based grade
				// and its name.
				ChatClient.Instance.Brag(string.Format(Localizer.LT("code.monsterrebornwidget.cs.8"), Session.Instance.teamInfo._id, newMonster.grade + 1, MonsterDescTool.getName(newMonster)));

				return true;
			}

			return false;
		});
	}

	/// <summary>
	/// Confirmation handler that reborns only on a Yes result.
	/// </summary>
	void OnReborn(MessageWindowResultType result)
	{
		if(result != MessageWindowResultType.Yes)
			return;
		
		DoReborn();
	}
}
