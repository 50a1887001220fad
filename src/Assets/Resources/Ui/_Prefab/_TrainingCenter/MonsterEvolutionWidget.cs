/*
 * Drives the evolution screen of the training center, where a main monster is fed other monsters
 * of the same grade to fill its evolution progress. The main monster comes from the shared
 * TrainingCenterSceneParams. OnSelectMonster stores it, limits and filters the list of material
 * monsters, and then calls InvalidateState. InvalidateState picks exactly one of the four status
 * panels and updates the progress and price display. List events keep that display current.
 * DoEvolution sends the selection to the server and applies the response to the session, the local
 * monster object and the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterEvolutionWidget : TrainingCenterMenuContextBase {
    public MonsterOverviewWidget MonsterInfo;
    public MonsterListWidget ListWidget;
	public MonsterListFilterWidget FilterWidget;      


	public GameObject RequiredMonsterGrade;
	public UISlider SliderSelectionNum;
	public UILabel LabelSelectionNum;
	public UILabel LabelPriceGold;
	public GameObject ButtonAction;
	public GameObject ButtonNoAction;


	public GameObject Exists;
	public GameObject NoMoreEvolution;
	public GameObject NoMerc;
    public GameObject NoMaxLevel;

    public UILabel LabelNoMaxLevel;

    /// <summary>
    /// Current main monster; null means nothing is selected. InvalidateState then shows the NoMerc
    /// panel.
    /// </summary>
    Core.MonsterInfo _monsterInfo;
    
    /// <summary>
    /// The listeners are registered once, in Awake, so re-enabling the widget does not add
    /// duplicate handlers.
    /// </summary>
    void Awake() {
        ListWidget.OnSelectionChanged.AddListener(OnMonsterSelectionChanged);
		ListWidget.OnMonsterSelected.AddListener(OnMonsterSelected);
    }
    /// <summary>
    /// The list is reloaded from the session's team on every enable, so monsters removed by an
    /// earlier evolution no longer appear.
    /// </summary>
    void OnEnable() {
        ListWidget.Set(Session.Instance.teamInfo.monsters, true);
		Invalidate();
    }

	/// <summary>
	/// Re-reads the main monster from the scene parameters, so a selection made in another training
	/// menu carries over to this one.
	/// </summary>
	public override void Invalidate() {
		var param = SceneParam.Instance<TrainingCenterSceneParams>();
		OnSelectMonster( param.GetSelectedMonster(SelectTrainingMonsterType.MainMonster) );
	}


	/// <summary>
	/// Updates the scene parameters, the overview panel, the material list and the status panels
	/// for the given monster, which may be null.
	/// </summary>
	void OnSelectMonster(Core.MonsterInfo info) {
		var param = SceneParam.Instance<TrainingCenterSceneParams>();
        // The stored offering selection is cleared when the main monster in the scene parameters
        // differs from the one this widget last held. This comparison runs before _monsterInfo is
        // overwritten.
        if (param.GetSelectedMonster(SelectTrainingMonsterType.MainMonster) != _monsterInfo) {
			param.UnselectMonster(SelectTrainingMonsterType.EvolutionOfferingMonster);
        }
        _monsterInfo = info;

		if(_monsterInfo != null) {
        	param.SelectMonster(SelectTrainingMonsterType.MainMonster, _monsterInfo);
		} else {
			param.UnselectMonster(SelectTrainingMonsterType.MainMonster);
		}

		MonsterInfo.Set(_monsterInfo);

		if(_monsterInfo != null) {
			// The selection cap is the remaining count, not the full requirement. For example, if
			// the grade requires 4 monsters and evolutionExp is already 1, at most 3 can be
			// selected.
			int reqNum = Core.BalanceManager.getMonsterParameter().getEvolutionRequiredMonsterNum(_monsterInfo.grade);
			reqNum -= _monsterInfo.evolutionExp;
        	ListWidget.maxMultiSelectCount = reqNum;
        	// Hides the main monster itself and every monster of a different grade, so only
        	// same-grade materials can be picked.
        	ListWidget.filter.SetExclusionByMonsterUid(_monsterInfo._id, true);
        	ListWidget.filter.SetGradeFilter(_monsterInfo.grade);
        	ListWidget.Invalidate();
		}
		InvalidateState();
	}

	/// <summary>
	/// The branches are checked in order: max grade, then not at max level, then no monster of that
	/// grade in the team, then ready to evolve. The action button is enabled only in the last
	/// branch, and only while at least one material is selected.
	/// </summary>
	void InvalidateState() {
		bool isEnabled = false;
		if(_monsterInfo != null) {
			// A grade of 5 or higher is treated as the evolution ceiling.
			if(_monsterInfo.grade >= 5) {
				Exists.SetActive(false);
				NoMoreEvolution.SetActive(true);
				NoMerc.SetActive(false);				
				NoMaxLevel.SetActive(false);
			} else if(_monsterInfo.level < _monsterInfo.maxLevel){
				Exists.SetActive(false);
				NoMoreEvolution.SetActive(false);
				NoMerc.SetActive(false);				
				NoMaxLevel.SetActive(true);
                LabelNoMaxLevel.text = string.Format (Localizer.LT("code.monsterevolutionwidget.cs.11"), _monsterInfo.maxLevel);
			} else if(Session.Instance.teamInfo.countMonsterWithGrade(_monsterInfo.grade) <= 0) {
				Exists.SetActive(false);
				NoMoreEvolution.SetActive(false);
				NoMerc.SetActive(true);
				NoMaxLevel.SetActive(false);
			} else {
				Exists.SetActive(true);
				NoMoreEvolution.SetActive(false);
				NoMerc.SetActive(false);				
				NoMaxLevel.SetActive(false);

				if(ListWidget.Selection.Count > 0) {
					isEnabled = true;
				}

				// Progress counts existing evolutionExp plus the current selection. For example,
				// exp 1 with 2 selected against a requirement of 4 shows "3/4" and a slider value
				// of 0.75. Clamp01 keeps the slider within range if the count exceeds the
				// requirement.
				int currNum = ListWidget.Selection.Count + _monsterInfo.evolutionExp;
				int reqNum = Core.BalanceManager.getMonsterParameter().getEvolutionRequiredMonsterNum(_monsterInfo.grade);
				MonsterDescTool.SetGrade(_monsterInfo.grade, RequiredMonsterGrade);
				LabelSelectionNum.text = string.Format("{0}/{1}", currNum, reqNum);
				SliderSelectionNum.sliderValue = Mathf.Clamp01((float)currNum / (float)reqNum);


				// The price is the per-monster cost times the selection size, shown negated with
				// group separators. For example, a cost of 1000 with 3 selected shows "-3,000".
				int cost = Core.BalanceManager.getMonsterParameter().getEvolutionCost(_monsterInfo.grade);
				LabelPriceGold.text = (-cost * ListWidget.Selection.Count).ToString("N0");
			}
		} else {
			// With no main monster selected, the NoMerc panel is reused and the action button
			// stays disabled.
			Exists.SetActive(false);
			NoMoreEvolution.SetActive(false);
			NoMerc.SetActive(true);
			NoMaxLevel.SetActive(false);
		}
		ButtonAction.SetActive(isEnabled);
		ButtonNoAction.SetActive(!isEnabled);
    }
    void OnFilterPressed() {
		FilterWidget.gameObject.SetActive(!FilterWidget.gameObject.activeSelf);
    }

    /// <summary>
    /// Each newly selected material must pass MonsterConsumeAlert's pre-check and then a
    /// confirmation. It is deselected again if the check fails or the player declines.
    /// </summary>
    void OnMonsterSelected(Core.MonsterInfo info) {
		if(MonsterConsumeAlert.PreCheck (this, info) == false) {
        	ListWidget.Unselect(info, true);
			return;
		}

		string message = Localizer.LT("code.monsterevolutionwidget.cs.10");
		MonsterConsumeAlert.AskConsume (this, info, message, delegate(bool result) {
			if(result == false) {
        		ListWidget.Unselect(info, true);
			}
		});
    }
    void OnMonsterSelectionChanged() {
		InvalidateState ();
    }
	void OnEvolutionPressed() {
		if(_monsterInfo == null) {
			return;
		}
		DoEvolution ();
	}
	/// <summary>
	/// Collects the uids of the selected materials and returns early if there are none. On an OK
	/// response it updates gold, removes the materials from the team, and then either applies a
	/// grade-up or only the new evolution exp.
	/// </summary>
	void DoEvolution() {

        List<string> costMonsterIds = new List<string>();
        foreach (Core.MonsterInfo monsterInfo in ListWidget.Selection) {
            costMonsterIds.Add(monsterInfo._id);
        }
        if (costMonsterIds.Count == 0) {
            return;
        }
        // The old grade is captured before the request, so the callback can tell a real grade-up
        // from a partial exp gain by comparing it with newGrade.
        int oldGrade = _monsterInfo.grade;
        GameClient.Instance.EvolutionMonster(_monsterInfo._id, costMonsterIds, delegate(ResponseType responseType, LitJson.JsonData response) {            
            if (responseType == ResponseType.OK) {
                int currentGold = (int)response["newGold"];
                Session.Instance.teamInfo.gold = currentGold;
                for (int i = 0; i < costMonsterIds.Count; ++i) {
                    Session.Instance.teamInfo.removeMonster(costMonsterIds[i]);
                }
                // Points the scene's team iterator back at the main monster after the consumed
                // materials have been removed.
                TrainingCenterScene.Instance.TeamIterator.Seek(_monsterInfo);
                
                int newGrade = (int)response["newGrade"];
                int newExp = (int)response["newExp"];
                int newMaxLevel = (int)response["newMaxLevel"];

                // rewardInfo is optional in the response. It is applied only when the key is
                // present.
                Core.Reward.RewardInfo rewardInfo = response.Contains("rewardInfo") ? 
                    Serialize.deserializeFromJson<Core.Reward.RewardInfo>(response["rewardInfo"].ToJson(false,true)) : null;
                if(rewardInfo != null) {
                    Session.Instance.applyBattleReward(rewardInfo);
                }                
                TeamBattlePowerUploader.CheckAndUpload (_monsterInfo._id);
                InfoBar.Refresh ();


				bool isEvolved = (oldGrade < newGrade);
				if(isEvolved) {
					// On a grade-up the local monster object is reset to level 1 with exp and
					// strengthen values cleared. It then takes the grade, max level and evolution
					// exp returned by the server before the session entry is refreshed.
					_monsterInfo.level = 1;
					_monsterInfo.exp = 0;
					_monsterInfo.strengthenLevel = 0;
					_monsterInfo.strengthenFailExp = 0;
					_monsterInfo.grade = newGrade;
					_monsterInfo.maxLevel = newMaxLevel;
					_monsterInfo.evolutionExp = newExp;
                	Session.Instance.teamInfo.refreshMonster(_monsterInfo._id);

                    // 진화 결과창 띄우기
                    var prefabObj = ResourceManager.LoadByPath("Ui/_Prefab/_TrainingCenter/MonsterTrainingResultWidget") as GameObject;
                    var widget = prefabObj.GetComponent<MonsterTrainingResultWidget>();
                    widget.Load(_monsterInfo);
                    TrainingCenterScene.Instance.ShowResult(widget);

                    // Results of stored grade 3 or above are announced in chat. The message uses
                    // grade + 1 as the displayed grade.
                    if(_monsterInfo.grade >= 3) {
	                	ChatClient.Instance.Brag(
	                		string.Format(Localizer.LT("code.monsterevolutionwidget.cs.4"),
	                            Session.Instance.teamInfo._id
		                        , _monsterInfo.grade + 1
		                        , MonsterDescTool.getName (_monsterInfo)
		                        ));                		
                	}
	                TeamBattlePowerUploader.CheckAndUpload (_monsterInfo._id);
				} else {
					// Without a grade-up, only the sound plays and evolutionExp is updated; level,
					// grade and max level stay as they were.
					UISoundPack.Instance.PlaySound(UISoundType.Remodel);
					_monsterInfo.evolutionExp = newExp;
				}

				// Recomputes the selection cap from the possibly new grade and exp, the same way
				// OnSelectMonster does, so the list allows the correct number of further picks.
				int reqNum = Core.BalanceManager.getMonsterParameter().getEvolutionRequiredMonsterNum(_monsterInfo.grade);
				reqNum -= _monsterInfo.evolutionExp;
				ListWidget.maxMultiSelectCount = reqNum;
				ListWidget.Invalidate();

                InvalidateState();
				
                // Extra gold from the response is shown only when it is positive. The callback
                // returns true after handling an OK response and false for any other response
                // type.
                int incGold = (int)response["incGold"];
                if(incGold > 0) {
                    RewardWindow.Show_Gold(incGold);
                }
                return true;
            }
            return false;
        });
	}
}
