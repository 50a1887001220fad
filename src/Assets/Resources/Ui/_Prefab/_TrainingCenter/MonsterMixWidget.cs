/*
 * Drives the mix screen, which combines two monsters of equal grade into one monster with the
 * grade shown as one higher. The first monster is the shared MainMonster from
 * TrainingCenterSceneParams. The second is chosen on a separate selection scene using the nested
 * Filter, or stepped through with a filtered team iterator. Each selection change runs
 * OnChangeMonster, which sets the action buttons and picks the status panels. StartMix checks the
 * inputs and confirms with the player, then DoMix sends the request and replaces both monsters
 * with the server's result.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterMixWidget : TrainingCenterMenuContextBase {
	/// <summary>
	/// Bundles the card and requirement panel for one input slot. Both references are optional, and
	/// the requirement panel is hidden for wild mobs and for an empty slot.
	/// </summary>
	[System.Serializable]
	public class MixMonsterWidget {
        public MonsterInfoWidget MonsterInfo;
		public MonsterMixReqLevelInfoWidget ReqInfo;
		
		public void Invalidate(Core.MonsterInfo info) {
			if(info != null) {
                if (MonsterInfo != null)
                {
                    MonsterInfo.Set(info);
                }
                if (ReqInfo != null)
                {
                    if (!Core.MonsterRaceTypeUtil.IsWildMob(info.raceType))
                    {
                        ReqInfo.gameObject.SetActive(true);
                        ReqInfo.Invalidate(info);
                    }
                    else
                    {
                        ReqInfo.gameObject.SetActive(false);
                    }
                }
			} else {
				if(MonsterInfo != null) {
					MonsterInfo.Set(null);
				}
                if (ReqInfo != null)
                {
                    ReqInfo.gameObject.SetActive(false);
                }
			}
		}
	}

	public MixMonsterWidget FirstMonsterInfo;
	public MixMonsterWidget SecondMonsterInfo;

    public GameObject FirstNoRequirement;
    public GameObject FirstIsTeamLeader;
    public GameObject FirstIsWildMob;
    public GameObject FirstIsMaxGrade;

	public GameObject SecondExist;
	public GameObject SecondNotSelected;
	public GameObject SecondNotExist;

	public GameObject ResultExist;
	public GameObject ResultNotExist;
	public GameObject ResultGrade;
	
	public GameObject SubButtonAction;
	public GameObject SubButtonNoAction;

	public UILabel LabelPrice;
	public GameObject ButtonAction;
	public GameObject ButtonNoAction;

	/// <summary>
	/// The two chosen inputs and an iterator over the team. The iterator's filter reads
	/// _firstMonsterInfo, so it is rebuilt whenever either selection changes.
	/// </summary>
	Core.MonsterInfo _firstMonsterInfo;
	Core.MonsterInfo _secondMonsterInfo;
	mgMonsterTeamIterator _teamIterator;

	#region menu_context_base interface
	void OnEnable() {
		Invalidate ();
	}
	/// <summary>
	/// Reads both selections from the scene parameters. The second is discarded if it is the same
	/// object as the first, or if the first differs from the one this widget last held, so a stale
	/// partner never survives a change of main monster.
	/// </summary>
	public override void Invalidate ()
	{
		var param = SceneParam.Instance<TrainingCenterSceneParams>();
		var firstMonsterInfo = param.GetSelectedMonster (SelectTrainingMonsterType.MainMonster);
		var secondMonsterInfo = param.GetSelectedMonster (SelectTrainingMonsterType.MixSecondMonster);
		// clear second monster info when it is the same as the first monster info
		if(param != null && secondMonsterInfo != null) {
			if (firstMonsterInfo == secondMonsterInfo) {
				secondMonsterInfo = null;
			}
		}
        if (_firstMonsterInfo != firstMonsterInfo)
        {
            secondMonsterInfo = null;
        }

		OnSelectFirstMonster (firstMonsterInfo);
		OnSelectSecondMonster (secondMonsterInfo);
	}
	#endregion

	/// <summary>
	/// The filter returns true for the main monster itself, wild mobs, monsters of a different
	/// grade, and monsters below the required level or strengthen level. It returns false for valid
	/// materials, which is the inverse of Filter.Check. With no main monster, every monster returns
	/// true.
	/// </summary>
	void InvalidateTeamIterator()
    {
        _teamIterator = Session.Instance.teamInfo.getIterator();
        _teamIterator.Filter = delegate(Core.MonsterInfo monster)
        {
            if (_firstMonsterInfo == null)
            {
                return true;
            }
            else if (_firstMonsterInfo == monster)
            {
                return true;
            }
            // 야생 몬스터는 재료로 쓰지못한다.
            else if (Core.MonsterRaceTypeUtil.IsWildMob(monster.raceType))
            {
                return true;
            }            
            else if (_firstMonsterInfo.grade != monster.grade)
            {
                return true;
            }
            else if (monster.level < Core.BalanceManager.getMonsterParameter().mixInfo.reqLevel
				|| monster.strengthenLevel < Core.BalanceManager.getMonsterParameter().mixInfo.reqStrengthenLevel)
            {
                return true;
            }

            return false;
        };
    }
    /// <summary>
    /// Hands selection of the second monster to the SelectTrainingMonster scene. Its choice is
    /// expected back as MixSecondMonster in the training center parameters, where Invalidate reads
    /// it.
    /// </summary>
    void SelectSecondMonster()
    {
        var param = SceneParam.Instance<SelectTrainingMonsterSceneParams>();
        param.SelectType = SelectTrainingMonsterType.MixSecondMonster;
        param.Filter = new Filter(_firstMonsterInfo);
        SceneLoader.Instance.Load(SceneType.SelectTrainingMonster);
    }

	/// <summary>
	/// Records the first monster in the scene parameters, or clears it when null. It refreshes the
	/// slot and the status panels, then rebuilds the iterator so its grade filter follows the new
	/// main monster.
	/// </summary>
	void OnSelectFirstMonster(Core.MonsterInfo info) {
		_firstMonsterInfo = info;

		var param = SceneParam.Instance<TrainingCenterSceneParams>();
		if(_firstMonsterInfo != null) {
			param.SelectMonster (SelectTrainingMonsterType.MainMonster, _firstMonsterInfo);
		} else {
			param.UnselectMonster (SelectTrainingMonsterType.MainMonster);
		}

		FirstMonsterInfo.Invalidate (_firstMonsterInfo);
		OnChangeMonster ();

        // The iterator is rebuilt after OnChangeMonster has run, so the Count check there still
        // uses the previous iterator.
        InvalidateTeamIterator();
	}
	
	void OnSelectSecondMonster(Core.MonsterInfo info) {
		_secondMonsterInfo = info;

		var param = SceneParam.Instance<TrainingCenterSceneParams>();
		if(_secondMonsterInfo != null) {
			param.SelectMonster (SelectTrainingMonsterType.MixSecondMonster, _secondMonsterInfo);
		} else {
			param.UnselectMonster (SelectTrainingMonsterType.MixSecondMonster);
		}

		SecondMonsterInfo.Invalidate (_secondMonsterInfo);
		OnChangeMonster ();

        InvalidateTeamIterator();
	}

	/// <summary>
	/// The flag is set when mixing is blocked: a missing input, either monster below the required
	/// level or strengthen level, unequal grades, or the first monster being the team avatar's
	/// monster. When it is clear, ButtonAction is shown along with the price label.
	/// </summary>
	void OnChangeMonster() {
		bool isActionable = false;
		if(_firstMonsterInfo == null || _secondMonsterInfo == null) {
			isActionable = true;
		} else if (_firstMonsterInfo.level < Core.BalanceManager.getMonsterParameter().mixInfo.reqLevel)
        {
			isActionable = true;
		} else if (_secondMonsterInfo.level < Core.BalanceManager.getMonsterParameter().mixInfo.reqLevel)
        {
			isActionable = true;
		} else if (_firstMonsterInfo.strengthenLevel < Core.BalanceManager.getMonsterParameter().mixInfo.reqStrengthenLevel)
        {
			isActionable = true;
		} else if (_secondMonsterInfo.strengthenLevel < Core.BalanceManager.getMonsterParameter().mixInfo.reqStrengthenLevel)
        {
			isActionable = true;
		} else if (_secondMonsterInfo.grade != _firstMonsterInfo.grade) {
			isActionable = true;
		} else if (_firstMonsterInfo._id == Session.Instance.teamInfo.avatar.monsterUid) {
			isActionable = true;
		}

        // The price is looked up for the next grade, first grade + 1. A price of 0 is later
        // treated as the first monster being at max grade.
        int price = 0;
        if (_firstMonsterInfo != null)
        {
            price = Core.BalanceManager.getMonsterParameter().mixInfo.getGoldPrice(_firstMonsterInfo.grade + 1);
        }
		if(isActionable) {
			ButtonAction.SetActive(false);
			ButtonNoAction.SetActive(true);			
		} else {
			LabelPrice.text = string.Format(Localizer.LT("code.monstermixwidget.cs.1"), price);
            ButtonAction.SetActive(true);
            ButtonNoAction.SetActive(false);
		}

		// With no second monster, exactly one reason panel is chosen, in this order: wild mob, max
		// grade, team leader, requirements not met, no eligible partner, or prompt to select. Only
		// the last branch enables the select sub-button.
		if(_secondMonsterInfo == null) {			
			SecondExist.SetActive(false);

            if (_firstMonsterInfo != null && Core.MonsterRaceTypeUtil.IsWildMob(_firstMonsterInfo.raceType))
            {
                FirstNoRequirement.SetActive(false);
                FirstIsTeamLeader.SetActive(false);
                FirstIsWildMob.SetActive(true);
                FirstIsMaxGrade.SetActive(false);
                SecondNotExist.SetActive(false);
                SecondNotSelected.SetActive(false);
                SubButtonAction.SetActive(false);
                SubButtonNoAction.SetActive(true);
            }
            else if (_firstMonsterInfo != null && price == 0)
            {
                FirstNoRequirement.SetActive(false);
                FirstIsTeamLeader.SetActive(false);
                FirstIsWildMob.SetActive(false);
                FirstIsMaxGrade.SetActive(true);
                SecondNotExist.SetActive(false);
                SecondNotSelected.SetActive(false);
                SubButtonAction.SetActive(false);
                SubButtonNoAction.SetActive(true);
            }
            else if (_firstMonsterInfo != null && _firstMonsterInfo._id == Session.Instance.teamInfo.avatar.monsterUid)
            {
                FirstNoRequirement.SetActive(false);
                FirstIsTeamLeader.SetActive(true);
                FirstIsWildMob.SetActive(false);
                FirstIsMaxGrade.SetActive(false);
                SecondNotExist.SetActive(false);
                SecondNotSelected.SetActive(false);
                SubButtonAction.SetActive(false);
                SubButtonNoAction.SetActive(true);
            }
            else if (_firstMonsterInfo != null &&
                (_firstMonsterInfo.strengthenLevel < Core.BalanceManager.getMonsterParameter().mixInfo.reqStrengthenLevel || _firstMonsterInfo.level < Core.BalanceManager.getMonsterParameter().mixInfo.reqLevel))
            {
                FirstNoRequirement.SetActive(true);
                FirstIsTeamLeader.SetActive(false);
                FirstIsWildMob.SetActive(false);
                FirstIsMaxGrade.SetActive(false);
                SecondNotExist.SetActive(false);
                SecondNotSelected.SetActive(false);
				SubButtonAction.SetActive(false);
				SubButtonNoAction.SetActive(true);
            }
            else if (_teamIterator != null && _teamIterator.Count <= 0)
            {
                FirstNoRequirement.SetActive(false);
                FirstIsTeamLeader.SetActive(false);
                FirstIsWildMob.SetActive(false);
                FirstIsMaxGrade.SetActive(false);
                SecondNotExist.SetActive(true);
				SecondNotSelected.SetActive(false);
                SubButtonAction.SetActive(false);
                SubButtonNoAction.SetActive(true);
            }
            else
            {
                FirstNoRequirement.SetActive(false);
                FirstIsTeamLeader.SetActive(false);
                FirstIsWildMob.SetActive(false);
                FirstIsMaxGrade.SetActive(false);
                SecondNotExist.SetActive(false);
                SecondNotSelected.SetActive(true);
                SubButtonAction.SetActive(true);
                SubButtonNoAction.SetActive(false);
            }

			ResultExist.SetActive(false);
			ResultNotExist.SetActive(true);
		} else {
			FirstNoRequirement.SetActive(false);
            FirstIsTeamLeader.SetActive(false);
            FirstIsWildMob.SetActive(false);
            FirstIsMaxGrade.SetActive(false);
			SecondExist.SetActive(true);
			SecondNotExist.SetActive(false);
			SecondNotSelected.SetActive(false);

            SubButtonAction.SetActive(true);
            SubButtonNoAction.SetActive(false);

			ResultExist.SetActive(true);
			ResultNotExist.SetActive(false);

			MonsterDescTool.SetGrade(_firstMonsterInfo.grade + 1, ResultGrade);
		}
	}

	/// <summary>
	/// Returns after ShowWarning reports a problem. If either monster is in any tactics entry, the
	/// player is asked to remove them from those entries. Otherwise a confirmation leads to DoMix.
	/// </summary>
	void StartMix() {
		if(ShowWarning()) {
			return;
		}

		// Every tactics entry that contains either monster is collected, so both uids can be
		// removed from each one if the player accepts.
		if(Session.Instance.teamInfo.isInTactics(_firstMonsterInfo._id) || Session.Instance.teamInfo.isInTactics(_secondMonsterInfo._id)) {
            List<Core.TeamTacticsInfo> changeTacticsList = new List<Core.TeamTacticsInfo>();
            foreach (Core.TeamTacticsInfo tacticsInfo in Session.Instance.teamInfo.tacticsList) {
                if (tacticsInfo.find(_firstMonsterInfo._id) != null || tacticsInfo.find (_secondMonsterInfo._id) != null) {
                    changeTacticsList.Add(tacticsInfo);
                }
            }

            string msg = Localizer.LT("code.monstermixwidget.cs.3");
            MessageWindow.Show(msg, delegate(MessageWindowResultType result) {
                if (result == MessageWindowResultType.Right) {
					for(int i=0; i<changeTacticsList.Count; ++i) {
						Core.TeamTacticsInfo tactics = changeTacticsList[i];
						tactics.remove(_firstMonsterInfo._id);
						tactics.remove(_secondMonsterInfo._id);
					}
				}
			}, false);
			
		} else {
            // The confirmation names the second monster first and the first monster second,
            // matching the argument order of the localized format.
            string message = string.Format(Localizer.LT("code.monstermixwidget.cs.4"), MonsterDescTool.getName(_secondMonsterInfo), MonsterDescTool.getName(_firstMonsterInfo));
			MessageWindow.Show(message, delegate(MessageWindowResultType result) {
				if(result != MessageWindowResultType.Right) {
					return;
				}
				DoMix();
			}, false);
		}
	}

	/// <summary>
	/// On an OK response it updates gold, removes both inputs, and adds the deserialized result
	/// monster marked as new. It clears both selections and shows the result widget. Any other
	/// response returns false without changing local state.
	/// </summary>
	void DoMix() {
		GameClient.Instance.MixMonster(_firstMonsterInfo._id, _secondMonsterInfo._id, delegate(ResponseType responseType, LitJson.JsonData response) {		
			if(responseType != ResponseType.OK) {
				return false;
			}
			
			int currentGold = (int)response["newGold"];
			Logger.Log("cost: " + (Session.Instance.teamInfo.gold - currentGold));
			Session.Instance.teamInfo.gold = currentGold;
            InfoBar.Refresh();

			// Both inputs are removed before the new monster is added. The uids are still read
			// from the cached objects in the fields.
			Session.Instance.teamInfo.removeMonster(_firstMonsterInfo._id);
			Session.Instance.teamInfo.removeMonster(_secondMonsterInfo._id);
			
			Core.MonsterInfo resultMonsterInfo = Serialize.deserializeFromJson<Core.MonsterInfo>(response["newMonster"].ToJson(false,true));
			resultMonsterInfo.isNew = true;
			Session.Instance.teamInfo.addMonster(resultMonsterInfo, true);
			Session.Instance.teamInfo.refreshMonster(resultMonsterInfo._id);
			// Points the shared team iterator at the new monster, so the training center moves on
			// to the result.
			TrainingCenterScene.Instance.TeamIterator.Seek(resultMonsterInfo);

			if(resultMonsterInfo.grade >= 3) {
                ChatClient.Instance.Brag(
                    string.Format(Localizer.LT("code.monstermixwidget.cs.5"), Session.Instance.teamInfo._id, resultMonsterInfo.grade + 1, MonsterDescTool.getName(resultMonsterInfo)));
			}

			// Both selections are cleared because the monsters they referred to no longer exist in
			// the team.
			SceneParam.Instance<TrainingCenterSceneParams>().UnselectMonster(SelectTrainingMonsterType.MainMonster);
			SceneParam.Instance<TrainingCenterSceneParams>().UnselectMonster(SelectTrainingMonsterType.MixSecondMonster);

            var prefabObj = ResourceManager.LoadByPath("Ui/_Prefab/_TrainingCenter/MonsterTrainingResultWidget") as GameObject;
            var widget = prefabObj.GetComponent<MonsterTrainingResultWidget>();
            widget.Load(resultMonsterInfo);
            TrainingCenterScene.Instance.ShowResult(widget);
            
			return true;
		});
	}

	/// <summary>
	/// Returns true after showing the first matching error: a missing input or identical uids, then
	/// the first monster being the avatar's monster, then the second. The null checks come first,
	/// so the later uid reads are safe.
	/// </summary>
	bool ShowWarning() {
		bool hasNoInputMonsters = false;
		if(_firstMonsterInfo == null || _secondMonsterInfo == null) {
			hasNoInputMonsters = true;
		} else if (_firstMonsterInfo._id == _secondMonsterInfo._id) {
			hasNoInputMonsters = true;
		}
		
		if(hasNoInputMonsters) {
            NoticeWindow.Show(Localizer.LT("code.monstermixwidget.cs.6"), NoticeWindow.NoticeType.Error);
			return true;
		}
		
		if(Session.Instance.teamInfo.avatar.monsterUid == _firstMonsterInfo._id)
		{
            NoticeWindow.Show(Localizer.LT("code.monstermixwidget.cs.7"), NoticeWindow.NoticeType.Error);
			return true;
		}

		if(Session.Instance.teamInfo.avatar.monsterUid == _secondMonsterInfo._id)
		{
            NoticeWindow.Show(Localizer.LT("code.monstermixwidget.cs.9"), NoticeWindow.NoticeType.Error);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Steps the team iterator and makes its monster the second input. OnSelectSecondMonster
	/// accepts whatever the iterator returns, including null.
	/// </summary>
	void MovePrevSecondMonster() {
		Core.MonsterInfo nextInfo = _teamIterator.MovePrev();
		OnSelectSecondMonster (nextInfo);
	}
	void MoveNextSecondMonster() {
		Core.MonsterInfo nextInfo = _teamIterator.MoveNext();
		OnSelectSecondMonster (nextInfo);
	}

    /// <summary>
    /// Filter used by the selection scene for the second monster. It rejects the main monster, wild
    /// mobs, other grades, and monsters below the mix requirements. When MainMonster is null, the
    /// identity and grade checks are skipped and only the wild-mob and requirement checks apply.
    /// </summary>
    private class Filter : MonsterTableFilter
    {
        public Core.MonsterInfo MainMonster;

        public Filter(Core.MonsterInfo info)
        {
            MainMonster = info;
        }

        public override bool Check(Core.MonsterInfo info)
        {
            if (MainMonster != null && MainMonster == info)
            {
                return false;
            }
            // 야생 몬스터는 재료로 쓰지못한다.
            else if (Core.MonsterRaceTypeUtil.IsWildMob(info.raceType))
            {
                return false;
            }            
            else if (MainMonster != null && MainMonster.grade != info.grade)
            {
                return false;
            }
            else if (info.level < Core.BalanceManager.getMonsterParameter().mixInfo.reqLevel
				|| info.strengthenLevel < Core.BalanceManager.getMonsterParameter().mixInfo.reqStrengthenLevel)
            {
                return false;
            }

            return true;
        }
    }
}
