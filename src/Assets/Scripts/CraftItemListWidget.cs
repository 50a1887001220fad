/*
 * Builds and shows the list of equipment crafts for the main monster selected in the training
 * center, for the item kind held by the blacksmith scene params. Invalidate runs on every enable.
 * It collects recipes, appends cost-summed craft sequences, prices the materials to buy, sorts the
 * list and selects the first entry. Select turns that entry into button, gold-label and
 * grade-warning states. Craft asks for confirmation, checks team resources in PreCheck, and then
 * writes the server's returned gold, consumed items and new equipment into the session. The
 * methods share _monsterInfo and _itemKindType, which Invalidate sets.
 */
using System.Collections.Generic;
using UnityEngine;
using Core;
using LitJson;

public class CraftItemListWidget : MonoBehaviour
{
	public GameObject StateNormal;
	public GameObject StateMaxLevel;

	public GameObject ButtonAction; 
	public GameObject ButtonAuto;
	public GameObject ButtonNoAction;

	public GameObject ItemReqRoot;
	public GameObject ReqMoreGrade;
	public UILabel LabelReqMoreGrade;
	public UILabel LabelReqPremiumGold;
	public UILabel LabelReqPremiumCrystal;
	public UILabel LabelReqGold;

	public CraftItemDescWidget DescWidget;
	public ItemWidget WeaponWidget;
	public ItemWidget ArmorWidget;
	public ItemWidget AccWidget;

	/// <summary>
	/// Set only by Invalidate, so Select, Craft and the effect helpers depend on Invalidate having
	/// found a monster first.
	/// </summary>
	private MonsterInfo _monsterInfo;
	private ItemKindType _itemKindType;
	private List<CraftInfo> _craftInfoList = new List<CraftInfo>();
	private CraftInfo _selectedItem;

	void OnEnable()
	{
		Invalidate();
	}

	/// <summary>
	/// Returns early, leaving the previous list and selection untouched, when there are no training
	/// scene params or no main monster.
	/// </summary>
	public void Invalidate()
	{
		var sceneParam = SceneParam.Find<TrainingCenterSceneParams>();
		if (sceneParam == null)
			return;

		var monster = sceneParam.GetSelectedMonster(SelectTrainingMonsterType.MainMonster);
		if (monster == null)
			return;

		_itemKindType = SceneParam.Instance<BlackSmithSceneParam>().itemKindType;
		_monsterInfo = monster;

		var currentEquipInfo = _monsterInfo.getEquipItem(_itemKindType);
		// A result of null means nothing is equipped in this slot (itemType -1); otherwise it is
		// the current item's ItemInfo, used below for grade and type comparisons.
		var currentEquipItem = (currentEquipInfo != null && currentEquipInfo.itemType != -1) ? BalanceManager.getItemTable().createItemInfo(-1, currentEquipInfo.itemType, currentEquipInfo.itemLevel) : null;

		_craftInfoList.Clear();
		// Keeps only recipes whose result matches this slot's kind, can be equipped by the
		// monster's race and role, and can be crafted from the current equipment. If the slot is
		// empty, -1 is passed for both type and level.
		foreach (var info in BalanceManager.getItemTable().craftInfoMap.Values)
		{
			if (info.getResultItemInfo().kindType != (int)_itemKindType)
				continue;
			if (!info.getResultItemInfo().canEquip(_monsterInfo.raceType, _monsterInfo.roleType))
				continue;
			var resultType = info.resultItemType;
			var resultLevel = info.resultItemLevel;
			int currentEquipType = -1;
			int currentEquipLevel = -1;
			if (currentEquipInfo != null)
			{
				currentEquipType = currentEquipInfo.itemType;
				currentEquipLevel = currentEquipInfo.itemLevel;
			}
			if (!BalanceManager.getItemTable().canCraftFromEquipment(-1, resultType, resultLevel, currentEquipType, currentEquipLevel))
				continue;

			_craftInfoList.Add(info);
		}
			
		var srcList = new List<CraftInfo>();
		srcList = CraftItemUtil.SubtractCraftSequence(srcList, _craftInfoList);
		
		var myCraftSeq = (currentEquipInfo != null && currentEquipInfo.itemType != -1) ? CraftItemUtil.BuildCraftSequence(currentEquipInfo.itemType, currentEquipInfo.itemLevel) : null;
		var salvageInfo = (currentEquipInfo != null && currentEquipInfo.itemType != -1) ? BalanceManager.getItemTable().salvageCraftedItem(currentEquipInfo.itemType, currentEquipInfo.itemLevel): null;

		// Each entry here gets a full craft sequence toward its result, and a new CraftInfo marked
		// isAuto is appended, whose cost sums that sequence.
		foreach (var info in srcList)
		{
			var otherCraftSeq = CraftItemUtil.BuildCraftSequence(info.resultItemType, info.resultItemLevel);

			// Salvage pricing applies only when the equipped item's grade is above 3 and its type
			// differs from the target. In that case, the current item's salvage info is fed into
			// the cost of the whole target sequence.
			var withSalvageValue = currentEquipItem != null && currentEquipItem.grade > 3 && currentEquipItem.itemType != info.resultItemType;
			if (withSalvageValue)
			{
				var newInfo = CraftItemUtil.CalculateTotalCost(salvageInfo, otherCraftSeq);
				newInfo.salvageInfo = salvageInfo;
				newInfo.sequence = otherCraftSeq;
				newInfo.isAuto = true;
				_craftInfoList.Add(newInfo);
			}
			else
			{
				// Otherwise the steps already covered by the current item's own sequence are
				// subtracted, so for the same line only the remaining steps are charged.
				var sequence = (myCraftSeq != null) ? CraftItemUtil.SubtractCraftSequence(otherCraftSeq, myCraftSeq) : otherCraftSeq;
				var newInfo = CraftItemUtil.CalculateTotalCost(null, sequence);
				newInfo.sequence = sequence;
				newInfo.isAuto = true;
				_craftInfoList.Add(newInfo);
			}
		}

		foreach (var info in _craftInfoList)
			info.premiumCostItems = CraftItemUtil.GetMaterialsToBuy(info, out info.premiumCostGold, out info.premiumCostCrystal, out info.premiumCanBuyAllItem);

		// Entries of the equipped item's type come first. Next, grade 3 or below comes before
		// grade above 3. Low grades are sorted by ascending grade, then level. High grades put
		// owned blueprints first, then descending grade, then ascending level. Example: grades 2,
		// 5 and 6, with blueprints for all: order is 2, 6, 5.
		_craftInfoList.Sort((System.Comparison<CraftInfo>)((a, b) =>
		                                            {
			if (currentEquipItem != null)
			{
				if (currentEquipItem.itemType == a.resultItemType && currentEquipItem.itemType != b.resultItemType)
					return -1;
				if (currentEquipItem.itemType != a.resultItemType && currentEquipItem.itemType == b.resultItemType)
					return 1;
			}

			var gradeA = BalanceManager.getItemTable().createItemInfo(-1, a.resultItemType, a.resultItemLevel).grade;
			var gradeB = BalanceManager.getItemTable().createItemInfo(-1, b.resultItemType, b.resultItemLevel).grade;
			if (gradeA <= 3 && gradeB > 3)
				return -1;
			else if (gradeA > 3 && gradeB <= 3)
				return 1;
			else if (gradeA <= 3)
			{
				if (gradeA < gradeB)
					return -1;
				else if (gradeA > gradeB)
					return 1;
				else
					return a.resultItemLevel - b.resultItemLevel;
			}

			var hasBlueprintA = CraftItemUtil.CheckHasBlueprint(a.resultItemType, a.resultItemLevel);
			var hasBlueprintB = CraftItemUtil.CheckHasBlueprint(b.resultItemType, b.resultItemLevel);
			if (hasBlueprintA && !hasBlueprintB)
				return -1;
			else if (!hasBlueprintA && hasBlueprintB)
				return 1;

			if (gradeA < gradeB)
				return 1;
			else if (gradeA > gradeB)
				return -1;
			else
				return a.resultItemLevel - b.resultItemLevel;
		})
		);

		_selectedItem = null;
		if (_craftInfoList != null && _craftInfoList.Count > 0)
		{
			Select(_craftInfoList[0]);
		}
		else
		{
			// An empty list still goes through Select with null, which shows the current equipment
			// with only the no-action button.
			Select(null);
		}
	}

	void Select(CraftInfo craftInfo)
	{
		_selectedItem = craftInfo;
		// The no-equipment branch at the bottom runs when the monster has no equip info for this
		// slot at all.
		var currentEquip = _monsterInfo.getEquipItem(_itemKindType);
		if (currentEquip != null)
		{
			if (_selectedItem == null)
			{
				ButtonAction.SetActive(false);
				ButtonAuto.SetActive(false);
				ButtonNoAction.SetActive(true);
				
				DescWidget.Unselect();
				DescWidget.Select(currentEquip);
				StateMaxLevel.SetActive(false);
				StateNormal.SetActive(true);
				
				ItemReqRoot.SetActive(true);
				ReqMoreGrade.SetActive(false);
			}
			else
			{
				// 0 : noAction
				// 1 : normal
				// 2 : auto
				int stateCase = -1;

				// stateCase starts as 0 (no action) whenever the blueprint for the result is
				// missing.
				if (!CraftItemUtil.CheckHasBlueprint(craftInfo.resultItemType, craftInfo.resultItemLevel))
				{
					stateCase = 0;
				}
				else
				{
					// Entries that are auto sequences or need purchases become actionable only if
					// every premium material can be bought.
					if (craftInfo.isAuto || craftInfo.premiumCostItems.Count > 0)
					{
						if (craftInfo.premiumCanBuyAllItem)
						{
							stateCase = 1;
							// auto는 무조건 참일 것이다. 어차피 비교하는 레벨 차이만큼 올라가니.
							if (craftInfo.costGold > 0)
								LabelReqGold.text = string.Format("-{0}", craftInfo.costGold);
							else if (craftInfo.costGold < 0)
								LabelReqGold.text = string.Format("+{0}", -craftInfo.costGold);
							else
								LabelReqGold.text = "0";
						}
						else
						{
							stateCase = 0;
						}
					}
					else
					{
						stateCase = 1;
						if (craftInfo.costGold > 0)
							LabelReqGold.text = string.Format("-{0}", craftInfo.costGold);
						else if (craftInfo.costGold < 0)
							LabelReqGold.text = string.Format("+{0}", -craftInfo.costGold);
						else
							LabelReqGold.text = "0";
					}
				}
				
				DescWidget.Select(currentEquip, craftInfo);

				var itemInfo = BalanceManager.getItemTable().createItemInfo(-1, craftInfo.resultItemType, craftInfo.resultItemLevel);
				// The monster's grade must be at least the item grade minus one. For example, a
				// grade 5 item needs monster grade 4. If the check fails, the requirement panel is
				// swapped for the grade message and no action is allowed, whatever was decided
				// above.
				if (_monsterInfo.grade < itemInfo.grade - 1)
				{
					ItemReqRoot.SetActive(false);
					ReqMoreGrade.SetActive(true);
					var msg = string.Format(Localizer.LT("code.craftitemlistwidget.cs.8"), itemInfo.grade);
					LabelReqMoreGrade.text = msg;

					stateCase = 0;
				}
				else
				{
					ItemReqRoot.SetActive(true);
					ReqMoreGrade.SetActive(false);
				}

				switch (stateCase)
				{
				case 0:
					ButtonAction.SetActive(false);
					ButtonAuto.SetActive(false);
					ButtonNoAction.SetActive(true);
					break;
				case 1:
					ButtonAction.SetActive(true);
					ButtonAuto.SetActive(false);
					ButtonNoAction.SetActive(false);
					break;
				case 2:
					ButtonAction.SetActive(false);
					ButtonAuto.SetActive(true);
					ButtonNoAction.SetActive(false);
					break;
				}
			}

			// An empty craft list means nothing further can be made for this slot, so the
			// max-level panel replaces the normal one.
			if (_craftInfoList.Count <= 0)
			{
				StateMaxLevel.SetActive(true);
				StateNormal.SetActive(false);
			}
			else
			{
				StateMaxLevel.SetActive(false);
				StateNormal.SetActive(true);
			}
		}
		else
		{
			// With no equip info, the description is cleared and only the no-action button shows.
			StateNormal.SetActive(true);
			StateMaxLevel.SetActive(false);
			ButtonAction.SetActive(false);
			ButtonAuto.SetActive(false);
			ButtonNoAction.SetActive(true);
			DescWidget.Unselect();
		}
	}

	private void Salvage()
	{
		if (_selectedItem == null)
			return;

		var currentEquip = _monsterInfo.getEquipItem(_itemKindType);
		// Dereferences currentEquip directly, so it needs the monster to have equip info for this
		// slot.
		if (currentEquip.itemType == -1)
			return;

		var itemType = currentEquip.itemType;
		var itemLevel = currentEquip.itemLevel;
		var salvageInfo = BalanceManager.getItemTable().salvageCraftedItem(itemType, itemLevel);
		if (salvageInfo == null)
			return;

		// Declared before the call so that the response callback can close this same salvage
		// window after the server succeeds.
		ItemSalvageWindow window = null;
		// There are two confirmations: the salvage window and then a message box. Only after both
		// does the request go out.
		window = ItemSalvageWindow.Show(salvageInfo, () =>
		                                {
			string msg = string.Format(Localizer.LT("code.craftitemlistwidget.cs.1"), ItemDescTool.BuildName(itemType, itemLevel));
			MessageWindow.Show(msg, (result) =>
			                   {
				if (result == MessageWindowResultType.OK)
				{
					// Records battle power before the request. After(false) runs once the result
					// has been applied, so the widget can compare the two.
					BlackSmithScene.Instance.BattlePowerUpWidget.Before(_monsterInfo);
					GameClient.Instance.SalvageCraftedItem(_monsterInfo._id, currentEquip.itemUid, false, (responseType, data) =>
					                                       {
						if (responseType == ResponseType.OK)
						{
							UISoundPack.Instance.PlaySound(UISoundType.SkillDelete);

							// The server's newGold replaces local gold rather than being
							// subtracted, and the returned addedItems go into the session
							// inventory.
							var newGold = (int)data["newGold"];
							Session.Instance.teamInfo.gold = newGold;
							InfoBar.Refresh();

							var items = Serialize.deserializeListFromJson<ItemSchema>(data["addedItems"].ToJson(false, true));
							Session.Instance.applyItemRewards(items);

							// The slot is cleared before stats are recalculated and the scene is
							// invalidated, so the refreshed UI shows it as empty.
							currentEquip.clear();
							_monsterInfo.applyAndCalcAll(MonsterInfoApplyAndCalcType.All);
							BlackSmithScene.Instance.Invalidate();
							BlackSmithScene.Instance.BattlePowerUpWidget.After(false);

							window.Close();								

							return true;
						}
						else
						{
							return false;
						}
					}
					);
				}
			}
			);
		}
		);
	}

	// 전체 아이템 개수 체크
	private bool PreCheck()
	{
		// Returns true when nothing is selected, so callers treat it as nothing to block.
		if (_selectedItem == null)
			return true;

		var selectedCraftInfo = _selectedItem;
		bool isDebug = Session.Instance.OfflineMode;
		isDebug = false;
		if (!isDebug)
		{
			// The gold needed includes both the recipe cost and the price of premium materials,
			// compared with the team's gold.
			int gold = selectedCraftInfo.costGold + selectedCraftInfo.premiumCostGold;
			if (Session.Instance.teamInfo.gold < gold)
			{
				GameClient.Instance.ForceHandleSpecifiedError("NotEnoughGold");
				return false;
			}

			int crystal = selectedCraftInfo.premiumCostCrystal;
			if (Session.Instance.teamInfo.crystal < crystal)
			{
				GameClient.Instance.ForceHandleSpecifiedError("NotEnoughCrystal");
				return false;
			}

			// If premium materials cannot be bought, an informational message shows and the craft
			// is refused. The OK handler does nothing.
			if (selectedCraftInfo.premiumCostItems.Count > 0 && !MatShopManager.Instance.CanBuyMaterials(selectedCraftInfo.premiumCostItems, false, true))
			{
				var msg = Localizer.LT("code.craftitemlistwidget.cs.9");
				MessageWindow.Show(msg, (MessageWindowResultType result) =>
			    	               {
			        if (result == MessageWindowResultType.OK)
			        {
			        }
			    
			    }
				);

				return false;
			}

			if (selectedCraftInfo.costItems != null)
			{
				// For each cost item, x is matched as the item key and y as the count. The amount
				// owned plus premium purchases of the same key must reach y.
				foreach (var costItem in selectedCraftInfo.costItems)
				{
					var count = Session.Instance.teamInfo.countItem(costItem.x);
					var addNum = 0;
					selectedCraftInfo.premiumCostItems.ForEach(info =>
					{
						if (info.x == costItem.x)
						{
							addNum += info.y;
						}
					}
					);

					if ((count + addNum) < costItem.y)
					{
						GameClient.Instance.ForceHandleSpecifiedError("NotEnoughItem");
						return false;
					}
				}
			}
			
			// Works out the net change in inventory count: positive premium purchase counts minus
			// all cost item counts. For example, buying 4 and consuming 3 adds 1, which must still
			// fit under the maximum; zero or a negative net skips the check.
			var addItemNums = 0;
			selectedCraftInfo.premiumCostItems.ForEach(info =>
			                                           {
				if (info.y > 0)
				{
					addItemNums += info.y;
				}
			}
			);

			// cost의 정보는 사라지지 않으므로 더해준다.
			if (selectedCraftInfo.costItems != null)
			{
				selectedCraftInfo.costItems.ForEach(info =>
				                                    {
					addItemNums -= info.y;
				}
				);
			}

			if (addItemNums > 0)
			{
				var max = Session.Instance.teamInfo.getMaxNumItems();
				var current = Session.Instance.teamInfo.countAllNumItems() + addItemNums;
				if (current > max)
				{
					GameClient.Instance.ForceHandleSpecifiedError("InventoryIsFull");
					return false;
				}
			}

			// reqTeamSkill holds the skill in x and the required level in y. The team's level for
			// that skill must be at least y.
			var teamSkillLevel = Session.Instance.teamInfo.getTeamSkillLevel(selectedCraftInfo.reqTeamSkill.x);
			if (selectedCraftInfo.reqTeamSkill.y > teamSkillLevel)
			{
				GameClient.Instance.ForceHandleSpecifiedError("NotEnoughTeamUpgradeSkill", selectedCraftInfo.reqTeamSkill.x.ToString());
				return false;
			}
		}
		return true;
	}


	private void Craft()
	{
		if (_selectedItem == null)
			return;

		// Entries needing purchases or a multi-step sequence are not crafted here and go to
		// AutoCraft.
		if (_selectedItem.isAuto || _selectedItem.premiumCostItems.Count > 0)
		{
			AutoCraft();
			return;
		}

		var currentEquip = _monsterInfo.getEquipItem(_itemKindType);
		// Baselines for the effect deltas: level 0 and grade 1 when the slot is empty. Grade is
		// read at level 1, so it depends only on item type.
		int currentEquipLevel = 0;
		int currentEquipGrade = 1;
		if (currentEquip.itemType != -1)
		{
			currentEquipLevel = currentEquip.itemLevel;
			currentEquipGrade = BalanceManager.getItemTable().createItemInfo(-1, currentEquip.itemType, 1).grade;
		}

		string msg = string.Format(Localizer.LT("code.craftitemlistwidget.cs.3"), ItemDescTool.BuildName(_selectedItem.resultItemType, _selectedItem.resultItemLevel, true));
		MessageWindow.Show(msg, result =>
		                                         {
			if (result != MessageWindowResultType.OK)
				return;

			// PreCheck runs after confirmation, so resource errors appear only once the player has
			// accepted.
			if (!PreCheck())
				return;
			
			BlackSmithScene.Instance.BattlePowerUpWidget.Before(_monsterInfo);
			
			GameClient.Instance.CraftAndEquipItem(_monsterInfo._id, _selectedItem.resultItemType, _selectedItem.resultItemLevel, false, (responseType, response) =>
			                                      {
				if (responseType != ResponseType.OK)
					return false;
				
				UISoundPack.Instance.PlaySound(UISoundType.ItemUpgrade);
				
				var removedItems = response["removedItems"];
				var newGold = (int)response["newGold"];

				Logger.Log("cost: " + (Session.Instance.teamInfo.gold - newGold));
				Session.Instance.teamInfo.gold = newGold;
				InfoBar.Refresh();

				// Each removed entry carries its remaining count. Zero deletes the item from the
				// session; otherwise the existing item's count is overwritten.
				for (int i = 0; i < removedItems.Count; ++i)
				{
					var item = Serialize.deserializeFromJson<ItemSchema>(removedItems[i].ToJson(false, true));
					if (item.numItems == 0)
					{
						Session.Instance.teamInfo.removeItem(item.itemUid);
					}
					else
					{
						var existing = Session.Instance.teamInfo.findItem(item.itemUid);
						existing.numItems = item.numItems;
					}
				}

				var newUpgradedItem = Serialize.deserializeFromJson<ItemSchema>(response["equipItem"].ToJson(false, true));

				// Updates the equip slot object in place with the server's new item, then
				// recalculates the monster's stats from it.
				currentEquip.itemUid = newUpgradedItem.itemUid;
				currentEquip.itemType = newUpgradedItem.itemType;
				currentEquip.itemLevel = newUpgradedItem.itemLevel;
				currentEquip.randSeed = newUpgradedItem.randSeed;
				_monsterInfo.applyAndCalcAll(MonsterInfoApplyAndCalcType.All);
				
				var degreeDelta = newUpgradedItem.itemLevel;
				var gradeDelta = BalanceManager.getItemTable().createItemInfo(-1, newUpgradedItem.itemType, 1).grade;
				
				BlackSmithScene.Instance.Invalidate();
				BlackSmithScene.Instance.BattlePowerUpWidget.After(false);
				
				// The deltas compare old and new values. For example, going from level 2 grade 1
				// to level 3 grade 2 plays the effect with 1 and 1.
				PlayLevelUpEffect(_itemKindType, degreeDelta - currentEquipLevel, gradeDelta - currentEquipGrade);
				
				// rewardInfo is optional in the response and is applied only when present.
				var rewardInfo = response.Contains("rewardInfo") ?
								Serialize.deserializeFromJson<Core.Reward.RewardInfo>(response["rewardInfo"].ToJson(false, true)) :
								null;
				if (rewardInfo != null)
				{
					Session.Instance.applyBattleReward(rewardInfo);
				}
				TeamBattlePowerUploader.CheckAndUpload(_monsterInfo._id);
				return true;
			}
			);
		}
		);
	}

	void AutoCraft()
	{
		if (_selectedItem == null)
			return;

		// Shows a message only. On OK it opens the special store, with an empty close callback; no
		// craft request is sent here.
		MessageWindow.Show(Localizer.LT("code.craftitemlistwidget.cs.10"), (MessageWindowResultType result) =>
		                   {
			switch (result)
			{
			case MessageWindowResultType.OK:
				SpecialStoreWindow.Show(SpecialStoreWindow.Mode.Special, () =>
				                        {
				}
				);
				break;
			}
		}
		);
	}

	private void BuildAutoCraftStepMsg(GameObject prog, int curStep, int maxStep)
	{
		// curStep => maxStep
		string str = string.Format(Localizer.LT("code.craftitemlistwidget.cs.7"), curStep, maxStep);
		// Puts the current and total step numbers into the given progress window's message.
		ProgressWindow.SetMessage(prog, str);
	}

	/// <summary>
	/// Refreshes gold display, stats and scene after crafting. It plays only the flash, with zero
	/// deltas, because flashOnly is true.
	/// </summary>
	private void DoneAutoCraft()
	{
		UISoundPack.Instance.PlaySound(UISoundType.ItemUpgrade);
		InfoBar.Refresh();
		_monsterInfo.applyAndCalcAll(MonsterInfoApplyAndCalcType.All);
		BlackSmithScene.Instance.Invalidate();
		BlackSmithScene.Instance.BattlePowerUpWidget.After(false);
		PlayLevelUpEffect(_itemKindType, 0, 0, true);
	}

	/// <summary>
	/// Picks the slot widget from the item kind; other kinds play nothing. flashOnly skips the
	/// level-up animation and keeps the flash.
	/// </summary>
	void PlayLevelUpEffect(ItemKindType type, int degreeDelta, int gradeDelta, bool flashOnly = false)
	{
		if (type == ItemKindType.Weapon)
		{
			WeaponWidget.PlayFlashEffect();
			if (!flashOnly)
			{
				WeaponWidget.PlayLevelUpEffect(degreeDelta, gradeDelta);
			}
		}
		else if (type == ItemKindType.Armor)
		{
			ArmorWidget.PlayFlashEffect();
			if (!flashOnly)
			{
				ArmorWidget.PlayLevelUpEffect(degreeDelta, gradeDelta);
			}
		}
		else if (type == ItemKindType.Accessory)
		{
			AccWidget.PlayFlashEffect();
			if (!flashOnly)
			{
				AccWidget.PlayLevelUpEffect(degreeDelta, gradeDelta);
			}
		}
	}
}
