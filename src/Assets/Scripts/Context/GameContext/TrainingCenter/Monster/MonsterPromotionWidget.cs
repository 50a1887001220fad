/*
 * Drives the promotion panel for the main monster selected in the training center scene
 * parameters. Each Invalidate reads that monster and moves the StateManager to one of three
 * states: no monster, already at the last grade, or normal. The preTransite hook resets the shared
 * widgets and clears the material grid, and the normal state rebuilds the grid from the next
 * grade's promotion data. Material entries call back here on click to open a drop window.
 * AutoPromote sends the promotion request, then applies the returned grade, gold, removed monsters
 * and removed items to the session team before refreshing.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using LitJson;
using UnityEngine;

public class MonsterPromotionWidget : TrainingCenterMenuContextBase
{
	public MonsterOverviewWidget MonsterInfo;
	public UILabel LabelEquip;
	public UILabel LabelSkill;
	public UILabel LabelRemodel;

	public GameObject PromotionInfo;
	public GameObject StateMaxPromoted;
	public GameObject ButtonAction;
	public GameObject ButtonNoAction;

	public UILabel LabelReqGold;
	
	public UIGrid grid;
	
	public GameObject monsterMaterialPrefab;
	public GameObject itemMaterialPrefab;
	
	public UILabel oldBattlePower;
	public UILabel newBattlePower;

	public DropItemGuideWidget dropItemGuide;
	public GameObject promotionAttr;

	MonsterInfo _monsterInfo;

	/// <summary>
	/// The three states are built in OnEnable, and changeState needs them to be set before it runs.
	/// </summary>
	StateManager stateManager = new StateManager();
	State noMonster;
	State maxPromoted;
	State normal;
	
	/// <summary>
	/// Searches the loaded scene for an active instance on every access, so it yields null when
	/// none is active.
	/// </summary>
	public static MonsterPromotionWidget Instance
	{
		get
		{
			return GameObject.FindObjectOfType(typeof(MonsterPromotionWidget)) as MonsterPromotionWidget;
		}
	}
	
	void OnEnable()
	{		
		// The enter actions only switch parts on; hiding them and clearing the grid is left to the
		// preTransite hook set below.
		noMonster = new State(
			()=> {}, 
			null);
		maxPromoted = new State(
			()=> {
			StateMaxPromoted.SetActive(true);}, 
			null);
		normal = new State(
			()=> {
				PromotionInfo.SetActive(true);
				bool isPromotionReady = checkPromotionReady();
				ButtonAction.SetActive(isPromotionReady);
				ButtonNoAction.SetActive(!isPromotionReady);

				// changeState picks this state only when promoteInfo has more than promotionGrade
				// + 1 entries, so both indexes are in range; e.g. with 5 entries, grade 3 reads
				// entries 3 and 4.
				int curGrade = _monsterInfo.promotionGrade;
				int nextGrade = _monsterInfo.promotionGrade + 1;
				PromoteInfo cur = BalanceManager.getMonsterParameter().promoteInfo[curGrade];
				PromoteInfo next = BalanceManager.getMonsterParameter().promoteInfo[nextGrade];
				buildPromotedStats(cur, next);
				
				// Only material groups whose check passes for this monster add entries. Each
				// element becomes either a monster entry for the race chosen by getMonster or an
				// item entry, with its required count.
				foreach(PromoteMaterial each in next.materials)
				{
					if(!each.check(_monsterInfo)) continue;
					foreach(PromotionMaterialElement mat in each.materials)
					{
						if(mat.monster)
						{
							int raceType = mat.getMonster(_monsterInfo);
							createMonsterMaterial(_monsterInfo, raceType, mat.num);
						}
						else
						{
							createItemMaterial(mat.type, mat.num);
						}
					}
				}
					
				// Lays out the entries just added as grid children.
				grid.Reposition();

				// 승급후 battlePower 계산
				MonsterInfo testMonInfo = (MonsterInfo)_monsterInfo.Clone();
				// The clone is raised one grade and recalculated, and its power is shown in the
				// good-result color next to the current power.
				testMonInfo.promotionGrade ++;
				testMonInfo.applyAndCalcAll(MonsterInfoApplyAndCalcType.All);
				int prePower = _monsterInfo.getBattlePower();
				int postPower = testMonInfo.getBattlePower();
				oldBattlePower.text = prePower.ToString();
				newBattlePower.text = string.Format("[{0}]{1}",ColorPack.GoodResultColorHex,testMonInfo.getBattlePower().ToString());
			});
		
		// Resets the panel: it hides the info and max markers, shows the disabled button and
		// removes every material entry. Each entry is deactivated first because Destroy only takes
		// effect at the end of the frame, and the grid would otherwise still hold it.
		stateManager.preTransite = () => 
		{
			MonsterInfo.Invalidate();
			PromotionInfo.SetActive(false);
			StateMaxPromoted.SetActive(false);
			ButtonAction.SetActive(false);
			ButtonNoAction.SetActive(true);

			foreach(Transform child in grid.transform)
			{
				child.gameObject.SetActive(false);
				Destroy(child.gameObject);
			}
		};
				
		Invalidate();
	}
	
	/// <summary>
	/// Returns false as soon as any applicable element is short. A monster element is short when
	/// the team holds fewer monsters of that race than needed. An item element is short when there
	/// is no inventory stack of that type or its count is too low. Only the first inventory entry
	/// with the item type is compared, since Find stops at the first match.
	/// </summary>
	bool checkPromotionReady() 
	{
		MonsterTeamScheme teamInfo = Session.Instance.teamInfo;
		int nextGrade = _monsterInfo.promotionGrade + 1;
		PromoteInfo next = BalanceManager.getMonsterParameter().getPromotionInfo(nextGrade);
		// No data for the next grade means not ready.
		if(next == null) return false;
		
		foreach(PromoteMaterial each in next.materials)
		{
			if(!each.check(_monsterInfo)) continue;
			foreach(PromotionMaterialElement mat in each.materials)
			{
				if(mat.monster)
				{
					int raceType = mat.getMonster(_monsterInfo);
					List<MonsterInfo> monsterInfoList = teamInfo.findMonstersByRaceType(raceType, _monsterInfo);
					if(monsterInfoList.Count < mat.num)
						return false;
				}
				else
				{
					ItemSchema schema = 
						teamInfo.inventory.Find(i=>i.itemType == mat.type);
					if(schema == null 
						|| schema.numItems < mat.num)
					{
						return false;
					}
				}
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Re-reads the main monster from the scene parameters, which also re-runs the state choice,
	/// then hides the drop guide and shows the promotion attributes.
	/// </summary>
	public override void Invalidate()
	{
		TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
		OnSelectMonster(param.GetSelectedMonster(SelectTrainingMonsterType.MainMonster));

		dropItemGuide.gameObject.SetActive(false);
		promotionAttr.SetActive(true);
	}
	
	void OnSelectMonster(MonsterInfo monsterInfo)
	{
		_monsterInfo = monsterInfo;
		
		MonsterInfo.Set(_monsterInfo);

		changeState();
	}
	
	void changeState()
	{
		if(_monsterInfo == null)
		{
			stateManager.transite(noMonster);
		}
		else
		{
			// Grades index promoteInfo, so the monster counts as fully promoted when there is no
			// entry after grade + 1; e.g. with 5 entries, grade 4 gives 5 <= 5 and picks
			// maxPromoted.
			if(BalanceManager.getMonsterParameter().promoteInfo.Count <= (_monsterInfo.promotionGrade + 1))
			{
				stateManager.transite(maxPromoted);
			}
			else
			{
				stateManager.transite(normal);
			}
		}	
	}
	
	void createItemMaterial(int itemType, int itemNum)
	{
		// The new entry is parented to the grid and reset to local origin, unit scale and no
		// rotation, so it sits where the grid lays it out.
		GameObject child = Instantiate(itemMaterialPrefab) as GameObject;
		child.transform.parent = grid.transform;
		child.transform.localPosition = Vector3.zero;
		child.transform.localScale = Vector3.one;
		child.transform.localRotation = Quaternion.identity;
				
		MonsterPromotionItemMaterialWidget widget = child.GetComponent<MonsterPromotionItemMaterialWidget>();
		widget.Invalidate(itemType, itemNum, OnClickItemMaterial);
	}
	
	void createMonsterMaterial(MonsterInfo monsterInfo, int raceType, int num)
	{
		GameObject child = Instantiate(monsterMaterialPrefab) as GameObject;
		child.transform.parent = grid.transform;
		child.transform.localPosition = Vector3.zero;
		child.transform.localScale = Vector3.one;
		child.transform.localRotation = Quaternion.identity;
		
		MonsterPromotionMonsterMaterialWidget widget 
			= child.GetComponent<MonsterPromotionMonsterMaterialWidget>();
		widget.Invalidate(monsterInfo, raceType, num, OnClickMonsterMaterial);
	}
	
	void buildPromotedStats(PromoteInfo cur, PromoteInfo next)
	{
		if(LabelEquip != null)
		{
			LabelEquip.text = string.Format(Localizer.LT("code.monsterpromotionwidget.cs.1"), next.equip);
		}
		LabelSkill.text = string.Format(Localizer.LT("code.monsterpromotionwidget.cs.2"), next.skill);
		LabelRemodel.text = string.Format(Localizer.LT("code.monsterpromotionwidget.cs.3"), next.remodel);
		LabelReqGold.text = next.gold.ToString();
	}
	
	/// <summary>
	/// Clicks on material entries open the drop window for that race or item type.
	/// </summary>
	void OnClickMonsterMaterial(int raceType)
	{
		DropContextWindow.Show(DropItemType.MONSTER, raceType);
	}
		
	void OnClickItemMaterial(int itemType)
	{
		DropContextWindow.Show(DropItemType.ITEM, itemType);
	}
	
	/// <summary>
	/// Switches to the mercenary select scene in promotion mode, with this monster set as the main
	/// monster on a fresh scene parameter.
	/// </summary>
	void DoPromote()
	{
		MercSelectSceneParam param = SceneParam.NewInstance<MercSelectSceneParam>();
		param.selectType = MercSelectSceneParam.SelectType.Promotion;
		param.mainMonster = _monsterInfo;
		SceneLoader.Instance.Load(SceneType.MercSelect);
	}
	
	/// <summary>
	/// Coroutine that blocks UI input and shows a progress window, then sends the promotion for
	/// grade + 1 with the ids of the cost monsters. It yields each frame until the callback clears
	/// isWaitResponse, and then releases the window and the blocker whatever the response type was.
	/// </summary>
	public IEnumerator AutoPromote(List<MonsterInfo> costs)
	{
		UIBlocker.Block();
		bool isWaitResponse = true;
		GameObject instLdWidget 
			= ProgressWindow.ShowExclusive(string.Empty);
		
		List<string> costIDs = new List<string>();
		foreach(MonsterInfo each in costs)
		{
			costIDs.Add(each._id);
		}
		
		GameRequestCallback requestCallback = (responseType, response) => 
		{
			// Cleared before anything else, so the coroutine finishes on both success and failure.
			isWaitResponse = false;
			if(responseType == ResponseType.OK)
			{
				// PowerUpBefore is called while the monster still has its old grade; PowerUpAfter
				// is called after the new grade has been recalculated.
				TrainingCenterScene.Instance.PowerUpBefore(_monsterInfo);

				// When these fields are missing, the current grade and gold are kept.
				int newPromotionGrade = response.OptInt("newPromotionGrade", _monsterInfo.promotionGrade);
				int newGold = response.OptInt("newGold", Session.Instance.teamInfo.gold);
				JsonData removedItems = response["removedItems"];
				JsonData removedMonsters = response["removedMonsters"];
				
				TrainingCenterScene.Instance.TeamIterator.Seek(_monsterInfo);
				
				for(int i = 0; i < removedMonsters.Count; i++)
				{
					MonsterInfo mon = Serialize.deserializeFromJson<MonsterInfo>(removedMonsters[i].ToJson(false, true));
					Session.Instance.teamInfo.removeMonster(mon._id);
				}
				
				for(int i = 0; i < removedItems.Count; i++)
				{
					ItemSchema item = Serialize.deserializeFromJson<ItemSchema>(removedItems[i].ToJson(false, true));
					// A returned count of zero removes the stack; otherwise the local stack takes
					// the server's remaining count.
					if(item.numItems == 0)
					{
						Session.Instance.teamInfo.removeItem(item.itemUid);
					}
					else
					{
						ItemSchema schema = Session.Instance.teamInfo.findItem(item.itemUid);
						schema.numItems = item.numItems;
					}
				}

				Session.Instance.teamInfo.gold = newGold;
				_monsterInfo.promotionGrade = newPromotionGrade;
				_monsterInfo.applyAndCalcAll(MonsterInfoApplyAndCalcType.All);
				
				UISoundPack.Instance.PlaySound(UISoundType.TrainingSuccess, false);
				SoundPlayer.Instance.SetMusicVolumeRate(0.1f, UISoundPack.Instance.GetLength(UISoundType.TrainingSuccess));
				TrainingCenterScene.Instance.PowerUpAfter(_monsterInfo);
				
				InfoBar.Refresh();
				// Rebuilds the panel for the new grade, which may now be the max-promoted state.
				Invalidate();

				UISoundPack.Instance.PlaySound(UISoundType.Remodel, false);

				TeamBattlePowerUploader.CheckAndUpload(_monsterInfo._id);
				
				return true;
			}
			return false;
		};

		GameClient.Instance.PromoteMonster(
			_monsterInfo._id, 
			_monsterInfo.promotionGrade + 1, 
			costIDs, 
			requestCallback);
		
		while(isWaitResponse)
		{
			yield return null;
		}
		
		ProgressWindow.HideExclusive(instLdWidget);
		UIBlocker.Unblock();
	}
}
