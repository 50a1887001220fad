/*
 * Shows a paged list of soul stone items with a summon progress panel. The first OnEnable wires
 * the page callbacks and calls Invalidate, which rebuilds _itemList, refreshes pages and clears
 * the selection. Select looks up the selected item's first soul stone info, generates a preview
 * monster for its race, and fills in the owned/required progress. Selling or summoning either
 * rebuilds the whole list when a stack reaches zero or refreshes only the amount, progress and
 * buttons. _selectedItem and _selectedSoulStoneInfo are the shared state that
 * InvalidateButtonState, InvalidateSoulStoneAmount and Summon read.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

public class SoulStoneListWidget : PageControl {

	private List<ItemSchema> _itemList = new List<ItemSchema>();
	private List<ItemKindType> _itemKindTypeList = new List<ItemKindType>();

	#region Editor Settings

	public GameObject itemPrefab;
	public UILabel labelCapacity;
	public UILabel labelSellPrice;
	public GameObject buttonSell;
	public GameObject buttonNoSell;
	public GameObject buttonSummon;
	public GameObject buttonNoSummon;
	public SelectDescWidget selectDesc;
	public UIGrid slotGrid;

	public MonsterInfoWidget summonableMonsterInfo;
	public UISlider summonableSoulStoneSlider;
	public UILabel summonableSoulStoneAmount;

	public GameObject exist;
	public GameObject nothing;

	#endregion

	private void OnEnable() {
		if (_inited)
			return;

		_itemKindTypeList.Clear();
		_itemKindTypeList.Add(ItemKindType.SoulStone);

		OnBeforeMovePageCallback = OnBeforeMovePage;
		OnMovePageCallback = OnMovePage;
		Invalidate();
		_inited = true;
	}

	private ItemWidget _selectedItem;
	/// <summary>
	/// First entry from getSoulStoneInfos for the selected type, or null; null puts summon and sell
	/// into their disabled state.
	/// </summary>
	private MonsterSoulStoneInfo _selectedSoulStoneInfo;
	/// <summary>
	/// Preview monster shown in summonableMonsterInfo; rebuilt on each selection.
	/// </summary>
	private MonsterInfo _dummyMonsterInfo;
	private bool _inited;

	private void LoadInventory() {
		_itemList.Clear();
		foreach (ItemSchema item in Session.Instance.teamInfo.inventory) {
			if (ItemTypeUtil.isSoulStone(item.itemType)) {
				_itemList.Add(item);
			}
		}

		// Orders by the team's total count of each type, descending, then by itemType ascending. A
		// type 5 with 3 stones sorts before a type 2 with 1 stone; with equal counts type 2 comes
		// first. countItem is queried on every comparison.
		_itemList.Sort((a, b) => {
			int aNumItems = Session.Instance.teamInfo.countItem(a.itemType);
			int bNumItems = Session.Instance.teamInfo.countItem(b.itemType);
			if (aNumItems != bNumItems)
				return bNumItems - aNumItems;
			return a.itemType - b.itemType;
		});
	}

	private void Invalidate() {
		selectDesc.Unselect();

		LoadInventory();
		if (_itemList.Count > 0) {
			exist.SetActive(true);
			nothing.SetActive(false);
			RefreshPage(_itemList.Count, 10, true);
			Select(null);
		} else {
			exist.SetActive(false);
			nothing.SetActive(true);
			Select(null);
		}

		InvalidateButtonState();
		UpdateCapacity();
	}

	protected override GameObject CreatePageItem(int listIndex, int itemIndex) {
		ItemSchema itemInfo = _itemList[itemIndex];

		GameObject obj = Instantiate(itemPrefab) as GameObject;
		ItemWidget itemWidget = obj.GetComponent<ItemWidget>();
		itemWidget.ItemWidgetIndex = itemIndex;

		// Empty stacks stay in the list but are drawn grayed.
		if (itemInfo.numItems == 0) {
			itemWidget.SetItem(itemInfo, false);
			itemWidget.SetAsGrayed();
		} else {
			itemWidget.SetItem(itemInfo, true);
		}

		// Turns the list-wide index into a page position, for example itemIndex 23 on CurrentPage
		// 2 with 10 visible gives "Slot3".
		int listItemIndex = itemIndex - CurrentPage * VisibleItemCount;
		Transform slot = slotGrid.transform.FindChild("Slot" + listItemIndex.ToString());
		if (slot != null)
			slot.gameObject.SetActive(false);

		return obj;
	}

	private void OnBeforeMovePage(int pageNo) {
		// Restores every slot placeholder and repositions the grid, so the next page's items can
		// hide only their own slots.
		foreach (Transform child in slotGrid.transform) {
			child.gameObject.SetActive(true);
		}
		slotGrid.repositionNow = true;
	}

	private void OnMovePage(int pageNo) {
		selectDesc.Unselect();
		Select(null);
	}

	private void Select(GameObject obj) {
		_selectedItem = obj == null ? null : obj.GetComponent<ItemWidget>();
		// Both derived fields are cleared first, so a null selection or a type with no soul stone
		// info ends with summon and sell disabled.
		_selectedSoulStoneInfo = null;
		_dummyMonsterInfo = null;
		if (_selectedItem != null) {
			List<MonsterSoulStoneInfo> soulStoneInfos = BalanceManager.getMonsterParameter().getSoulStoneInfos(_selectedItem.ItemType);
			if (soulStoneInfos != null && soulStoneInfos.Count > 0) {
				_selectedSoulStoneInfo = soulStoneInfos[0];
			}
			if (_selectedSoulStoneInfo != null) {
				_dummyMonsterInfo = Sandbox.generatorMonsterEx(-1, _selectedSoulStoneInfo.raceType, 1, 0, -1);
			}
			selectDesc.Select(ItemDescTool.BuildName(_selectedItem.ItemType, -1), ItemDescTool.BuildDesc(-1, _selectedItem.ItemType, -1));
		}

		// Progress uses the team-wide count for the type. With 7 owned and 10 required it shows
		// "7/10" and a slider of 0.7. With 15 owned it shows "15/10" and the slider is capped at
		// 1.
		if (_selectedSoulStoneInfo != null) {
			if (_dummyMonsterInfo != null) {
				summonableMonsterInfo.Set(_dummyMonsterInfo, false);
			}

			int numItems = Session.Instance.teamInfo.countItem(_selectedItem.ItemType);
			int requisiteNum = _selectedSoulStoneInfo.soulStoneNum;
			summonableSoulStoneAmount.text = string.Format("{0}/{1}", numItems, requisiteNum);
			summonableSoulStoneSlider.sliderValue = Mathf.Min((float)numItems / requisiteNum, 1.0f);
		}

		InvalidateButtonState();
	}

	private void SellItem() {
		ItemSchema itemSchema = Session.Instance.teamInfo.findItem(_selectedItem.ItemUid);
		if (itemSchema == null)
			return;

		// On a full sale the list is rebuilt; otherwise the amount, progress, buttons and capacity
		// are redrawn in place.
		ItemSellWindow.Show(itemSchema, () => {
			if (itemSchema.numItems == 0) {
				Invalidate();
			} else {
				_selectedItem.InvalidateAmount();
				InvalidateSoulStoneAmount();
				InvalidateButtonState();
				UpdateCapacity();
			}
		});
	}

	private void Summon() {
		// Needs both a selected widget and its soul stone info; without them nothing happens.
		if (_selectedItem == null || _selectedSoulStoneInfo == null)
			return;

		MessageWindow.Show(Localizer.LT("code.soulstonelistwidget.cs.1"), delegate(MessageWindowResultType result) {
			if (result == MessageWindowResultType.Ok) {
				int raceType = _selectedSoulStoneInfo.raceType;
				// The server reply carries the reduced stack as removedItem and may also carry
				// addedMonster and updateAchievement.
				GameClient.Instance.UseSoulStone(_selectedItem.ItemUid, raceType, delegate(ResponseType responseType, LitJson.JsonData data) {
					if (responseType == ResponseType.OK) {
						ItemSchema removedItem = Serialize.deserializeFromJson<ItemSchema>(data["removedItem"]);
						// An emptied stack is removed from the session and the list is rebuilt;
						// otherwise the new count is copied into the session's schema before the
						// widget and progress are redrawn.
						if (removedItem.numItems == 0) {
							Session.Instance.teamInfo.removeItem(removedItem.itemUid);
							Invalidate();
						} else {
							ItemSchema itemSchema = Session.Instance.teamInfo.findItem(removedItem.itemUid);
							itemSchema.numItems = removedItem.numItems;
							_selectedItem.InvalidateAmount();
							UpdateCapacity();
							InvalidateSoulStoneAmount();
							InvalidateButtonState();
						}

						// The new monster is flagged isNew, added to the team and then refreshed
						// before the reward window opens.
						if (data.Contains("addedMonster")) {
							MonsterInfo addedMonster = Serialize.deserializeFromJson<MonsterInfo>(data["addedMonster"]);
							addedMonster.isNew = true;
							Session.Instance.teamInfo.addMonster(addedMonster, true);
							Session.Instance.teamInfo.refreshMonster(addedMonster._id);

							// Show reward pop-up.
							RewardWindow.Show_Monster(addedMonster, () => {});
						}

						// Achievement updates are applied only when present and deserialized to a
						// non-null list.
						if (data.Contains("updateAchievement")) {
							List<AchievementSchema> achievementSchemaList = Serialize.deserializeListFromJson<AchievementSchema> (data ["updateAchievement"]);
							if (null != achievementSchemaList) {
								Session.Instance.ApplyUpdatedAchievements (achievementSchemaList);
							}
						}

						return true;
					}

					return false;
				});
			}
		});
	}

	private void UpdateCapacity() {
		labelCapacity.text = string.Format("{0}/{1}", Session.Instance.teamInfo.countAllNumItems(), Session.Instance.teamInfo.getMaxNumItems());
	}

	private void InvalidateButtonState() {
		// Summon is enabled when the owned count reaches the requirement: 10 of 10 enables it, 9
		// of 10 does not. Sell needs at least one stone.
		if (_selectedSoulStoneInfo != null) {
			int numItems = Session.Instance.teamInfo.countItem(_selectedItem.ItemType);
			int requisiteNum = _selectedSoulStoneInfo.soulStoneNum;

			if (numItems >= requisiteNum) {
				buttonSummon.SetActive(true);
				buttonNoSummon.SetActive(false);
			} else {
				buttonSummon.SetActive(false);
				buttonNoSummon.SetActive(true);
			}

			buttonSell.SetActive(numItems > 0);
			buttonNoSell.SetActive(numItems == 0);

			if (numItems > 0) {
				// The price comes from the stone's soulStoneType rather than the item table; the
				// label is left unchanged when none are owned.
				int soulStoneSellPrice = BalanceManager.getMonsterParameter().getSoulStoneSellPrice(_selectedSoulStoneInfo.soulStoneType);
				labelSellPrice.text = soulStoneSellPrice.ToString();
			}
		} else {
			buttonSummon.SetActive(false);
			buttonNoSummon.SetActive(true);
			buttonSell.SetActive(false);
			buttonNoSell.SetActive(true);
		}
	}

	// Only refreshes UILabel and UISlider.
	private void InvalidateSoulStoneAmount() {
		if (_selectedItem == null)
			return;

		// Counts are read again from the session, so the label follows the team total after a sale
		// or summon.
		int numItems = Session.Instance.teamInfo.countItem(_selectedItem.ItemType);
		int requisiteNum = _selectedSoulStoneInfo.soulStoneNum;
		summonableSoulStoneAmount.text = string.Format("{0}/{1}", numItems, requisiteNum);
		summonableSoulStoneSlider.sliderValue = Mathf.Min((float)numItems / requisiteNum, 1.0f);
	}
}
