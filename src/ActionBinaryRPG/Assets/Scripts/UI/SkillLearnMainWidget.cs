/*
 * Runs the main skill panel of the skill learning scene. BuildSkillSlotInfoList orders the
 * monster's skills and Invalidate pages them into this list. Select decides from the picked slot
 * whether the screen learns a new skill (slot type -1) or upgrades an owned one, and fills
 * SkillListWidget's side list. SelectListItem handles a pick there and feeds SkillDescWidget.
 * Learn or Upgrade confirm in a MessageWindow, call the server, and on reply apply gold, item
 * counts, the skill change and rewards to the session. _selectedItem and _selectedListItem hold
 * the state these steps share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Core;

public class SkillLearnMainWidget : PageControl
{	
	public GameObject StateOk;
	public GameObject StateLocked;
	
	public GameObject DescNoRequirement;
	public GameObject DescMaxUpgrade;
	
	public GameObject ButtonAction;
	public GameObject ButtonNoAction;
	
	public UILabel LabelReqGold;
	
	public GameObject ReqItemPrefab;
	public GameObject ReqItemListRoot;
	public UIGrid ReqItemGrid;
	
	public GameObject ReqMorePromotion;
	public UILabel LabelReqMorePromotion;
	
	public SkillListWidget SkillList;
	public SkillDescWidget DescWidget;
	
	public UILabel LabelOwnSkillCount;
	public UILabel LabelLockReason;
	
	/// <summary>
	/// Slot picked in this panel's own list. SkillType -1 marks the learn-new slot; any other type
	/// is an owned skill to upgrade.
	/// </summary>
	SkillItemWidget _selectedItem = null;
	/// <summary>
	/// Entry picked in SkillList's side list. Learn needs it, and the upgrade cost and required
	/// items are read from its level.
	/// </summary>
	SkillItemWidget _selectedListItem = null;
	
	MonsterInfo _monsterInfo = null;
	
	/// <summary>
	/// Ordered slots built by BuildSkillSlotInfoList. CreatePageItem and
	/// GetObjectNameOfLearnableSkill index it with the same positions.
	/// </summary>
	List<SkillSlotInfo> _skillList = new List<SkillSlotInfo>();
	
	void OnEnable()
	{		
		// Rebuilds the list, with resetTransform true, each time the panel becomes active.
		Invalidate(true);
	}
	
	public static List<SkillSlotInfo> BuildSkillSlotInfoList(MonsterInfo monsterInfo)
	{
		// 몬스터의 스킬 리스트를 구성하는 함수.
		//
		// 1. 기본 스킬 (추가 스킬로 강화된 경우 그쪽을 사용)
		// 2. 그 외 추가 스킬
		
		List<SkillSlotInfo> result = new List<SkillSlotInfo>();
		int defaultEnd = 0;
		
		List<SkillSlotInfo> defaultSkills = monsterInfo.getDefaultSkillList();
		List<SkillSlotInfo> exSkills = monsterInfo.getExSkillList();
		
		foreach (SkillSlotInfo ssi in defaultSkills)
		{			
			// Default skills with the 131072 bit set in skillMarkType are dropped here and never
			// reach the result.
			SkillInfo skillInfo = BalanceManager.getSkillTable().getInfo(ssi.skillType);
			
			// 여기서는 패스
			if ((skillInfo.header.skillMarkType & 131072) != 0) continue;
			
			// 기본 스킬과 대응되는 추가 스킬을 찾는다. 
			SkillSlotInfo exInfo = null;
			
			// An extra skill of the same type replaces the default entry, so the entry shown
			// carries the extra slot's data, such as its level.
			foreach (SkillSlotInfo ssi2 in exSkills)
			{
				if (ssi2.skillType == ssi.skillType)
				{
					exInfo = ssi2;
					break;
				}
			}
			
			if (exInfo != null)
			{
				// 있으면 추가된 스킬을 사용.
				result.Add(exInfo);
			}
			else
			{
				// 없으면 기본 스킬 사용.
				result.Add(ssi);
			}
			
			defaultEnd++;
		}
		
		// Only the default part is sorted. Leader skills come first, then those isNewTypeSkill
		// accepts, then those with bit 4, and finally by ascending skill type. For example, two
		// skills equal on every flag with types 12 and 7 end up as 7 then 12.
		result.Sort((SkillSlotInfo a, SkillSlotInfo b) =>{
				SkillInfo aa = BalanceManager.getSkillTable().getInfo(a.skillType);
				SkillInfo bb = BalanceManager.getSkillTable().getInfo(b.skillType);
				
				// 수동스킬이 앞으로
				bool aPassive = ((aa.header.skillMarkType & 131072) != 0);
				bool bPassive = ((bb.header.skillMarkType & 131072) != 0);
				
				if (aPassive != bPassive)
				{
					if (aPassive) return -1;
					else return 1;
				}
				
				bool aIsAttackType = MonsterSkillMarkType.isNewTypeSkill(aa.header.skillMarkType);
				bool bIsAttackType = MonsterSkillMarkType.isNewTypeSkill(bb.header.skillMarkType);
				
				bool aIsAOE = ((aa.header.skillMarkType & 4) != 0);
				bool bIsAOE = ((bb.header.skillMarkType & 4) != 0);
				
				// 리더 스킬이 앞으로
				if (aa.header.isLeaderSkill != bb.header.isLeaderSkill)
				{
					if (aa.header.isLeaderSkill) return -1;
					else return 1;
				}
				
				if (aIsAttackType != bIsAttackType)
				{
					if (aIsAttackType) return -1;
					else return 1;
				}

				if (aIsAOE != bIsAOE)
				{
					if (aIsAOE) return -1;
					else return 1;
				}
				
				return (a.skillType - b.skillType);
			});
		
		// Extra skills that are not default ones are appended after the sorted part, unsorted and
		// in their stored order.
		foreach (SkillSlotInfo ssi in exSkills)
		{
			if (monsterInfo.isDefaultSkill(ssi.skillType)) continue;
			
			result.Add(ssi);
			defaultEnd++;
		}
		
		return result;
	}

	public void Invalidate(bool resetTransform)
	{
		// Find may return null when no training center params exist; nothing is refreshed then.
		TrainingCenterSceneParams ssp = SceneParam.Find<TrainingCenterSceneParams>();
		
		if (ssp == null) return;
		
		MonsterInfo monsterInfo = ssp.GetSelectedMonster(SelectTrainingMonsterType.MainMonster);
		
		if (monsterInfo == null) return;
		
		_monsterInfo = monsterInfo;
		
		int prevSelTypeInList = -1; // 리스트에서 선택되었던 해당 위치의 스킬 타입.
				
		if (_selectedListItem != null)
		{
			prevSelTypeInList = _selectedListItem.SkillType;
		}
		
		_skillList = BuildSkillSlotInfoList(_monsterInfo);
		
		int skillCount = _skillList.Count;
		int defaultCount = skillCount;
		
		LabelOwnSkillCount.text = string.Format(Localizer.LT("code.skilllearnmainwidget.cs.5"), skillCount, defaultCount);
		
		// Rebuilds the page widgets from _skillList through CreatePageItem.
		RefreshPage(_skillList.Count, 99, resetTransform);
		
		// A previous side-list pick is restored by searching the first page's widgets, inactive
		// ones included, for the same skill type. Failing that, the first learn-new slot (type -1)
		// is checked and selected instead.
		if (prevSelTypeInList != -1)
		{		
			bool selected = false;
			SkillItemWidget emptyWidget = null;
			
			SkillItemWidget[] itemWidgetList = ItemList[0].GetComponentsInChildren<SkillItemWidget>(true);
			
			foreach (var itemWidget in itemWidgetList)
			{
				if (itemWidget.SkillType == prevSelTypeInList)
				{
					UICheckbox cb = itemWidget.GetComponent<UICheckbox>();
					
					if (cb != null) cb.isChecked = true;
						Select(itemWidget.gameObject);
					selected = true;
					break;
				}
				else if (itemWidget.SkillType == -1)
				{
					// 첫 번째 빈 칸.
					if (emptyWidget == null)
					{
						emptyWidget = itemWidget;
					}
				}
			}
			
			if (!selected && emptyWidget != null)
			{
				UICheckbox cb = emptyWidget.GetComponent<UICheckbox>();
				
				if (cb != null) cb.isChecked = true;
					Select(emptyWidget.gameObject);
			}
		}
		else if (_selectedItem == null)
		{
			Select(null);
		}
	}
	
	void Select(GameObject obj)
	{
		// A null object, or one without SkillItemWidget, leads to the empty-selection branch at
		// the end.
		_selectedItem = (obj == null ? null : obj.GetComponent<SkillItemWidget>());
		
		if (_selectedItem != null)
		{
			if (_selectedItem.SkillType == -1)
			{
				// 새로 배우기 섹션.
				StateOk.SetActive(true);
				StateLocked.SetActive(false);
	
				// Clears the side-list pick, which also unselects the description panel, before
				// the side list is refilled.
				SelectListItem(null);
				
				// 배우기 선택.
				if (SkillList.ShowLearnableSkills())
				{
					// 배울 게 있음.
					DescNoRequirement.SetActive(false);
					DescMaxUpgrade.SetActive(false);
					ReqItemListRoot.SetActive(false);
					ReqMorePromotion.SetActive(false);
				}
				else
				{
					// 배울 게 없음.
					DescNoRequirement.SetActive(false);
					DescMaxUpgrade.SetActive(false);
					ReqItemListRoot.SetActive(false);
					ReqMorePromotion.SetActive(false);
					ButtonAction.SetActive(false);
					ButtonNoAction.SetActive(true);
					
					DescWidget.Unselect();
				}
			}
			else
			{
				// 업그레이드 섹션.
				
					
				if (!_monsterInfo.isSkillUnlocked(_selectedItem.SkillType))
				{
					StateOk.SetActive(false);
					StateLocked.SetActive(true);
					
					// The grade is shown plus one; for example, an unlock grade of 2 is shown as
					// 3.
					int reqSkillUnlockLevel = _monsterInfo.getSkillUnlockGrade(_selectedItem.SkillType);
					
					LabelLockReason.text = string.Format(Localizer.LT("code.skilllearnmainwidget.cs.12"), reqSkillUnlockLevel + 1);
					
					ButtonAction.SetActive(false);
					ButtonNoAction.SetActive(true);
				}
				else
				{
					StateOk.SetActive(true);
					StateLocked.SetActive(false);
					
					// Any earlier side-list pick is dropped, so until a new one is made the check
					// below treats the upgrade as not castable.
					SelectListItem(null);
					
					// Refills the side list with the next level of this skill. The list stays
					// empty at max level or for a skill with the 131072 bit.
					SkillList.ShowNextSkill(_selectedItem.SkillType, _selectedItem.SkillLevel);
					
					SkillInfo skillInfo = BalanceManager.getSkillTable().getInfo(_selectedItem.SkillType);
					
					bool impossibleToGetCast = false;
					bool impossibleToLevelUp = false;
	
					SkillSlotInfo ssi = _monsterInfo.getSkill(_selectedItem.SkillType);
					
					// 비급이면 업그레이드 불가.
					if (!skillInfo.header.canLearn)
					{
						// 불가능함.
						impossibleToGetCast = true;					
					}
					// 최대치 달성의 경우.
					else if (ssi.level >= skillInfo.header.maxLevel)
					{
						impossibleToLevelUp = true;
					}
					
					// Cost stays 0 and item info stays null unless both checks passed and a
					// side-list entry is picked; the gold label then reads -0.
					int learnGold = 0;
					SkillReqItemInfo reqItemInfo = null;
					
					if (!impossibleToGetCast && !impossibleToLevelUp)
					{
						if (_selectedListItem == null)
						{    
							impossibleToGetCast = true;
						}
						else
						{                                
							impossibleToGetCast = false;
							
							// Gold and items are priced at the side-list entry's level, which is
							// the target level, not the current one.
							learnGold = BalanceManager.getSkillTable().calcLearnGold(_selectedItem.SkillType, _selectedListItem.SkillLevel);
							reqItemInfo = BalanceManager.getSkillTable().getReqItemInfo(_selectedListItem.SkillLevel);
						}
					}
					
					bool isPromotionMoreRequieringLevel = false;
					
					// 강화에 필요한 재료 아이콘 표시 + 승급을 요구하는지 검사.
					if (!impossibleToLevelUp && !impossibleToGetCast)
					{
						// Cap on skill level for the monster's current promotion grade. For
						// example, with a cap of 5, a target level of 6 asks for the next
						// promotion grade and locks the side-list entry.
						int maxSkillLevel = BalanceManager.getMonsterParameter().getMaxSkillLevel(_monsterInfo.promotionGrade);
						
						if (_selectedListItem.SkillLevel > maxSkillLevel)
						{
							ReqItemListRoot.SetActive(false);
							ReqMorePromotion.SetActive(true);
							_selectedListItem.SetLock(true);
							string text = string.Format(Localizer.LT("code.skilllearnmainwidget.cs.11"),
									_selectedListItem.SkillLevel,
									PromotionGrade.getGradeText(_monsterInfo.promotionGrade + 1));
								LabelReqMorePromotion.text = text;
							
							isPromotionMoreRequieringLevel = true;
						}
						else
						{
							ReqMorePromotion.SetActive(false);
							
							if (reqItemInfo != null)
							{
								ReqItemListRoot.SetActive(true);
								
								// Old item icons are destroyed first. Then one ReqItemWidget per
								// required item is added from the tuple's x and y, and the grid is
								// told to lay them out again.
								UnityHelper.DestroyAllChilds(ReqItemGrid.gameObject);
								
								foreach (Tuple2 t in reqItemInfo.reqItems)
								{
									GameObject go = NGUITools.AddChild(ReqItemGrid.gameObject, ReqItemPrefab);
									go.GetComponent<ReqItemWidget>().Set(t.x, t.y);
								}
								
								ReqItemGrid.repositionNow = true;
							}
							else
							{
								// 필요 재료 없음!
								ReqItemListRoot.SetActive(false);
							}
						}
					}
					else
					{
						ReqItemListRoot.SetActive(false);
						ReqMorePromotion.SetActive(false);
					}
					
					LabelReqGold.text = string.Format("-{0}", learnGold);
					
					// A needed promotion forces the no-action button. Otherwise the action button
					// shows only when neither block flag is set. The two buttons are always in
					// opposite states.
					ButtonAction.SetActive(isPromotionMoreRequieringLevel ? false : (!impossibleToGetCast && !impossibleToLevelUp));
					ButtonNoAction.SetActive(isPromotionMoreRequieringLevel ? true : (impossibleToGetCast || impossibleToLevelUp));
					
					// Current and next level are shown side by side whenever an upgrade is
					// possible, even when it still waits on a promotion.
					if (!impossibleToGetCast && !impossibleToLevelUp)
					{
						DescWidget.Select(_monsterInfo, _selectedItem.SkillType, _selectedItem.SkillLevel, _selectedItem.SkillLevel + 1);
					}
					else
					{
						DescWidget.Select(_monsterInfo, _selectedItem.SkillType, _selectedItem.SkillLevel);
					}
					
					// Both block reasons show DescMaxUpgrade. DescNoRequirement appears only when
					// no promotion is needed and there are no required items.
					if (impossibleToLevelUp)
					{
						DescMaxUpgrade.SetActive(true);
						DescNoRequirement.SetActive(false);
					}
					else if (impossibleToGetCast)
					{
						DescMaxUpgrade.SetActive(true);
						DescNoRequirement.SetActive(false);
					}
					else if (isPromotionMoreRequieringLevel || (reqItemInfo != null && reqItemInfo.reqItems.Count > 0))
					{
						DescMaxUpgrade.SetActive(false);
						DescNoRequirement.SetActive(false);
					}
					else
					{						
						DescMaxUpgrade.SetActive(false);
						DescNoRequirement.SetActive(true);
					}
				}
			}
		}
		else
		{
			// StateOk and StateLocked are left as they were when nothing is selected.
			DescNoRequirement.SetActive(false);
			DescMaxUpgrade.SetActive(false);
			ReqItemListRoot.SetActive(false);
			ReqMorePromotion.SetActive(false);
			
			ButtonAction.SetActive(false);
			ButtonNoAction.SetActive(true);
		}
	}
	
	void SelectListItem(GameObject obj)
	{
		// A non-null pick reads _selectedItem below, so a main-list slot must already be selected.
		_selectedListItem = (obj == null ? null : obj.GetComponent<SkillItemWidget>());
		
		if (_selectedListItem != null)
		{
			// Shows the cost at the picked entry's level, for example the learn cost of a new
			// skill at level 1.
			int learnGold = BalanceManager.getSkillTable().calcLearnGold(_selectedListItem.SkillType, _selectedListItem.SkillLevel);
			
			LabelReqGold.text = string.Format("-{0}", learnGold);
			
			if (_selectedItem.SkillType == -1)
			{
				// 배우기 섹션.
				
				if (_selectedListItem.LockMark.activeSelf)
				{
					// 아직 해금 못한 스킬.
					ButtonAction.SetActive(false);
					ButtonNoAction.SetActive(true);
				}
				else
				{					
					ButtonAction.SetActive(true);
					ButtonNoAction.SetActive(false);
				}
				
				DescWidget.Select(_monsterInfo, _selectedListItem.SkillType, _selectedListItem.SkillLevel);
			}
			else
			{
				// 업그레이드 섹션.
				
				DescWidget.Select(_monsterInfo, _selectedItem.SkillType, _selectedItem.SkillLevel, _selectedItem.SkillLevel + 1);
			}				
		}
		else
		{
			DescWidget.Unselect();
		}
	}
	
	void Action()
	{
		if (_selectedItem == null) return;
		
		// Type -1 means the learn-new slot, so the action learns; any other slot is upgraded.
		if (_selectedItem.SkillType == -1)
		{
			Learn();
		}
		else
		{
			Upgrade();
		}
	}
	
	void Upgrade()
	{
		// Reads the side-list entry without a null check, so a pick there is a precondition.
		// ShowNextSkill only ever lists the selected skill, so its type is the same one.
		SkillInfo skillInfo = BalanceManager.getSkillTable().getInfo(_selectedListItem.SkillType);
		
		int successChance = BalanceManager.getSkillTable().getLearnSkillSuccessChance(_selectedListItem.SkillType, _selectedListItem.SkillLevel);
		string msg = string.Format(Localizer.LT("code.skilllearnmainwidget.cs.1"), SkillDescTool.buildName(skillInfo.type));
		
		// Taken before the request so the level-up effect can show the gain; for example, going
		// from 3 to 4 plays an effect of 1.
		int prevSkillLevel = _selectedItem.SkillLevel;
		
		MessageWindow.Show(
			msg,
			delegate(MessageWindowResultType result) {
				if (result != MessageWindowResultType.OK) return;
						
				// Snapshots the monster for the battle power comparison that After shows once the
				// reply is handled.
				SkillLearnScene.Instance.BattlePowerUpWidget.Before(_monsterInfo);
						
				// Upgrading uses the same LearnSkill request as learning, with the selected slot's
				// skill type.
				GameClient.Instance.LearnSkill(_monsterInfo._id, _selectedItem.SkillType,
                   (responseType, response) =>
                   {
                       // Returning false on an error leaves gold, items and the skill untouched.
                       if (responseType != ResponseType.OK)
                       {
                           return false;
                       }
						
                       int newGold = (int)response["newGold"];
                       bool isSuccess = (bool) response["isSuccess"];
						
                       LitJson.JsonData removedItems = response["removedItems"];
						
                       Session.Instance.teamInfo.gold = newGold;
						
                       InfoBar.Refresh();
						
                       // Each returned item carries its remaining count. A count of zero removes
                       // the item from the team inventory; any other count overwrites the local
                       // stack.
                       for (int i=0; i<removedItems.Count; i++)
                       {
                           ItemSchema removedItem = Serialize.deserializeFromJson<ItemSchema>(removedItems[i].ToJson(false, true));
								
                           if (removedItem.numItems == 0)
                           {
                               Session.Instance.teamInfo.removeItem(removedItem.itemUid);
                           }
                           else
                           {
                               ItemSchema item = Session.Instance.teamInfo.findItem(removedItem.itemUid);
									
                               item.numItems = removedItem.numItems;
                           }
                       }
						
                       if (isSuccess)
                       {
                           UISoundPack.Instance.PlaySound(UISoundType.SkillUpgrade);
								
                           SkillSlotInfo ssi = _monsterInfo.getSkill(_selectedItem.SkillType);
								
                           // The level is raised on the monster's own slot object. A slot missing
                           // from the extra list is then added, so BuildSkillSlotInfoList prefers
                           // it from now on.
                           ssi.level++;
								
                           bool exSkillListContainsSkill = false;					
								
                           foreach (SkillSlotInfo ssi2 in _monsterInfo.getExSkillList())
                           {
                               if (ssi2.skillType == ssi.skillType)
                               {
                                   exSkillListContainsSkill = true;
                               }
                           }
								
                           if (!exSkillListContainsSkill)
                           {
                               _monsterInfo.exSkills.Add(ssi);
                           }
								
                           // Stats are recomputed before the widget is reset and Select reruns, so
                           // the panels show costs and limits for the new level.
                           _monsterInfo.applyAndCalcAll(MonsterInfoApplyAndCalcType.All);
								
                           _selectedItem.Set(ssi.skillType, ssi.level, false, _monsterInfo.isDefaultSkill(ssi.skillType));
								
                           Select(_selectedItem.gameObject);
	
                           _selectedItem.PlayFlashEffect();
                           _selectedItem.PlayLevelUpEffect(ssi.level - prevSkillLevel);
								
                           // Levels of 6 and above are announced in chat.
                           if (ssi.level >= 6)
                           {
                               ChatClient.Instance.Brag(string.Format(Localizer.LT("code.skilllearnmainwidget.cs.2"), Session.Instance.teamInfo._id, (_monsterInfo.grade) + 1,  MonsterDescTool.BuildRaceName(_monsterInfo.raceType, false), SkillDescTool.buildName(skillInfo.type), ssi.level));
                           }
                       }
                       else
                       {
                           UISoundPack.Instance.PlaySound(UISoundType.SkillUpgradeFail);
                           _selectedItem.PlayLevelUpEffect(0);
                       }
						
                       SkillLearnScene.Instance.BattlePowerUpWidget.After();
						
                       // rewardInfo is optional in the reply and is applied only when present.
                       Core.Reward.RewardInfo rewardInfo = response.Contains("rewardInfo") ? Serialize.deserializeFromJson<Core.Reward.RewardInfo>(response["rewardInfo"].ToJson(false, true)) : null;
							
                       if (rewardInfo != null)
                       {
                           Session.Instance.applyBattleReward(rewardInfo);
                       }
						
                       // Battle power is uploaded for this monster after every reply that reaches
                       // this point, whether the upgrade succeeded or failed.
                       TeamBattlePowerUploader.CheckAndUpload(_monsterInfo._id);
						
                       return true;
                   });
			});
	}
	
	void Delete()
	{		
		SkillInfo skillInfo = BalanceManager.getSkillTable().getInfo(_selectedItem.SkillType);
		string msg = string.Format(Localizer.LT("code.skilllearnmainwidget.cs.3"), SkillDescTool.buildName(skillInfo.type));
		
		MessageWindow.Show(
			msg,
			delegate(MessageWindowResultType result) {
				if (result != MessageWindowResultType.OK) return;
						
				SkillLearnScene.Instance.BattlePowerUpWidget.Before(_monsterInfo);
				
				GameClient.Instance.DeleteSkill(_monsterInfo._id, _selectedItem.SkillType,
                   (responseType, response) =>
                   {
                      if (responseType == ResponseType.OK)
                      {
							UISoundPack.Instance.PlaySound(UISoundType.SkillDelete);
							
                         	// The extra skill is removed locally only after the server confirms.
                         	// The list is then rebuilt with resetTransform false.
                         	_monsterInfo.deleteExSkill(_selectedItem.SkillType);
							_monsterInfo.applyAndCalcAll(MonsterInfoApplyAndCalcType.All);
						
							Invalidate(false);
						
							SkillLearnScene.Instance.BattlePowerUpWidget.After(false);
                         
						 	return true;
                      }
						
						return false;
                   });
			});
	}
	
	void Learn()
	{
		// Nothing can be learned until a side-list entry is picked.
		if (_selectedListItem == null) return;
		
		SkillInfo skillInfo = BalanceManager.getSkillTable().getInfo(_selectedListItem.SkillType);
		
		string msg = string.Format(Localizer.LT("code.skilllearnmainwidget.cs.4"), SkillDescTool.buildName(skillInfo.type));
		
		MessageWindow.Show(
			msg,
			delegate(MessageWindowResultType result) {
				if (result != MessageWindowResultType.OK) return;
						
				SkillLearnScene.Instance.BattlePowerUpWidget.Before(_monsterInfo);
						
				GameClient.Instance.LearnSkill(_monsterInfo._id, _selectedListItem.SkillType,
                   (responseType, response) =>
                   {
                       if (responseType != ResponseType.OK)
						{
						  return false;
						}
						
						int newGold = (int)response["newGold"];
						bool isSuccess = (bool) response["isSuccess"];
						
						LitJson.JsonData removedItems = response["removedItems"];
						
						// Logged before gold is overwritten; for example, 1000 before and 700
						// after logs a cost of 300.
						Logger.Log("cost: " + (Session.Instance.teamInfo.gold - newGold));
						
						Session.Instance.teamInfo.gold = newGold;
						
						InfoBar.Refresh();
						
						for (int i=0; i<removedItems.Count; i++)
						{
							ItemSchema removedItem = Serialize.deserializeFromJson<ItemSchema>(removedItems[i].ToJson(false, true));
								
							if (removedItem.numItems == 0)
							{
								Session.Instance.teamInfo.removeItem(removedItem.itemUid);
							}
							else
							{
								ItemSchema item = Session.Instance.teamInfo.findItem(removedItem.itemUid);
									
								item.numItems = removedItem.numItems;
							}
						}
						
                       if (isSuccess)
						{
							UISoundPack.Instance.PlaySound(UISoundType.SkillUpgrade);
							
							// A learned skill joins the extra skills at level 1. Invalidate then
							// rebuilds the list so the skill appears after the sorted default
							// skills.
							SkillSlotInfo ssi = new SkillSlotInfo();
							ssi.skillType = _selectedListItem.SkillType;
							ssi.level = 1;
							
							_monsterInfo.exSkills.Add(ssi);
							_monsterInfo.applyAndCalcAll(MonsterInfoApplyAndCalcType.All);
							Invalidate(false);
							
							_selectedItem.PlayFlashEffect();
							_selectedItem.PlayLevelUpEffect(1);
						}
						else
						{
							UISoundPack.Instance.PlaySound(UISoundType.SkillUpgradeFail);
							_selectedItem.PlayLevelUpEffect(0);
						}
						
						SkillLearnScene.Instance.BattlePowerUpWidget.After();
						
						Core.Reward.RewardInfo rewardInfo = response.Contains("rewardInfo") ? Serialize.deserializeFromJson<Core.Reward.RewardInfo>(response["rewardInfo"].ToJson(false, true)) : null;
							
						if (rewardInfo != null)
						{
							Session.Instance.applyBattleReward(rewardInfo);
						}
						
						TeamBattlePowerUploader.CheckAndUpload(_monsterInfo._id);
						
						return true;
                   });
			});
	}
	
    protected override GameObject CreatePageItem(int listIndex, int itemIndex)
	{
		// itemIndex indexes _skillList directly; listIndex is not used.
		SkillSlotInfo ssi = _skillList[itemIndex];
		
		GameObject clone = GlobalPrefabPool.Instance.Get("SkillItemWidget");
		
		// Named "[index] skillType", the pattern GetObjectNameOfLearnableSkill rebuilds to find
		// this object.
		clone.name = string.Format("[{0}] {1}", itemIndex, ssi.skillType);
		
		clone.GetComponent<SkillItemWidget>().Set(ssi.skillType, ssi.level, !_monsterInfo.isSkillUnlocked(ssi.skillType), _monsterInfo.isDefaultSkill(ssi.skillType));
		
		return clone;
	}
	
	public string GetObjectNameOfLearnableSkill()
	{
		// 스킬 학습 튜토리얼을 위해서, 리더/패시브가 아닌 첫번째 스킬의 object 명을 얻어오는 함수.
		// 게임 오브젝트명은 "[index] skillType" 형태로 되어 있다.
		for (int index = 0; index < _skillList.Count; index++)
		{
		    SkillSlotInfo ssi = _skillList[index];
			
			if (ssi.skillType == -1) continue;
			                        
			SkillInfo skillInfo = BalanceManager.getSkillTable().getInfo(ssi.skillType);

			if (skillInfo.header.isLeaderSkill) 
			{
				continue;
			}
			
			if ((skillInfo.header.skillMarkType & 131072) != 0)
			{
				continue;
			}
			
			return string.Format("[{0}] {1}", index, ssi.skillType);
		}
		
		// Null when every entry is empty, a leader skill, or carries the 131072 bit.
		return null;
	}
}
