/*
 * Shows a paged list of the team's inventory items whose kind matches any entry in
 * itemKindTypeList, with a description panel and sell or use actions for the chosen entry. The
 * first OnEnable wires the page callbacks and calls Invalidate. Invalidate sorts and filters the
 * session inventory into _itemList, toggles the exist/nothing panels, refreshes the PageControl
 * pages and clears the selection. CreatePageItem builds one widget per item, and Select with
 * InvalidateButtonState keeps the description and buttons in step with _selectedItem, which
 * SellItem and UseItem act on.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

public class BagListWidget : PageControl {

	/// <summary>
	/// Filtered and sorted view of the session inventory; the itemIndex passed to CreatePageItem
	/// indexes this list, not the inventory.
	/// </summary>
	private List<ItemSchema> _itemList = new List<ItemSchema>();

	#region Editor Settings

	public GameObject itemPrefab;
	public UILabel labelCapacity;
	public UILabel labelSellPrice;
	public GameObject buttonSell;
	public GameObject buttonSelect;
	public GameObject buttonUse;
	public GameObject buttonNoUse;
	public SelectDescWidget selectDesc;
	public UIGrid slotGrid;

	public GameObject exist;
	public GameObject nothing;

	/// <summary>
	/// An item is added once for each entry here that equals its kindType, so listing one kind
	/// twice adds its items twice.
	/// </summary>
	public ItemKindType[] itemKindTypeList;

	#endregion

	private void OnEnable() {
		// The list is built only on the first enable; later enables keep it until something calls
		// Invalidate.
		if (_inited)
			return;
		OnBeforeMovePageCallback = OnBeforeMovePage;
		OnMovePageCallback = OnMovePage;
		Invalidate();
		_inited = true;
	}

	private ItemWidget _selectedItem;
	private bool _inited;

	private void LoadInventory() {
		_itemList.Clear();

		// Sorts the shared session inventory in place: blueprint-group items come first, then
		// ascending grade. For example, a blueprint of grade 5 sorts before a non-blueprint of
		// grade 1. Pairs whose item info can't be built compare equal, and List.Sort is unstable,
		// so equal items may swap.
		Session.Instance.teamInfo.inventory.Sort((a, b) => {
			if (ItemTypeUtil.isBlueprintGroup(a.itemType) && !ItemTypeUtil.isBlueprintGroup(b.itemType))
				return -1;
			if (!ItemTypeUtil.isBlueprintGroup(a.itemType) && ItemTypeUtil.isBlueprintGroup(b.itemType))
				return +1;

			ItemInfo aInfo = BalanceManager.getItemTable().createItemInfo(-1, a.itemType, a.itemLevel);
			ItemInfo bInfo = BalanceManager.getItemTable().createItemInfo(-1, b.itemType, b.itemLevel);
			if (aInfo != null && bInfo != null) {
				if (aInfo.grade > bInfo.grade)
					return +1;
				if (aInfo.grade < bInfo.grade)
					return -1;
			}

			return 0;
		});

		// Walks the sorted inventory, so _itemList keeps that order; items with no table entry are
		// logged and left out.
		foreach (ItemSchema item in Session.Instance.teamInfo.inventory) {
			ItemInfo itemInfo = BalanceManager.getItemTable().createItemInfo(-1, item.itemType, item.itemLevel);
			if (itemInfo == null) {
				Debug.Log("no item scheme: " + item.itemType);
			} else {
				foreach (ItemKindType eItemKindType in itemKindTypeList) {
					if (itemInfo.kindType == (int)eItemKindType) {
						_itemList.Add(item);
					}
				}
			}
		}
	}

	private void Invalidate() {
		selectDesc.Unselect();

		LoadInventory();
		// Both branches call Select(null), so buttons always return to the no-selection state
		// after a rebuild.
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

		UpdateCapacity();
	}

	protected override GameObject CreatePageItem(int listIndex, int itemIndex) {
		ItemSchema itemInfo = _itemList[itemIndex];

		GameObject obj = Instantiate(itemPrefab) as GameObject;
		ItemWidget itemWidget = obj.GetComponent<ItemWidget>();
		itemWidget.ItemWidgetIndex = itemIndex;
		itemWidget.SetItem(itemInfo, true);

		// Turns the list-wide index into a position on the current page. With CurrentPage 2,
		// VisibleItemCount 10 and itemIndex 23 this gives 3, so "Slot3" is hidden behind the new
		// item.
		int listItemIndex = itemIndex - CurrentPage * VisibleItemCount;
		Transform slot = slotGrid.transform.FindChild("Slot" + listItemIndex.ToString());
		if (slot != null)
			slot.gameObject.SetActive(false);

		return obj;
	}

	private void OnBeforeMovePage(int pageNo) {
		// Shows every slot placeholder again before a page change, so the next page's
		// CreatePageItem calls hide only the slots that receive an item.
		foreach (Transform child in slotGrid.transform) {
			child.gameObject.SetActive(true);
		}
		slotGrid.repositionNow = true;
	}

	private void OnMovePage(int pageNo) {
		// The selected widget belonged to the previous page, so the selection is dropped.
		selectDesc.Unselect();
		Select(null);
	}

	private void InvalidateButtonState(ItemWidget itemWidget) {
		// A null widget and an item with no table entry are treated alike: sell and use are hidden
		// and select and no-use are shown.
		ItemInfo itemInfo = itemWidget != null ? BalanceManager.getItemTable().createItemInfo(-1, itemWidget.ItemType, itemWidget.ItemLevel) : null;

		if (itemInfo == null) {
			buttonSell.SetActive(false);
			buttonSelect.SetActive(true);
		} else {
			buttonSell.SetActive(true);
			buttonSelect.SetActive(false);

			labelSellPrice.text = itemInfo.sellPrice.ToString();
		}

		// buttonUse and buttonNoUse may be left unset in the editor; buttonSell and buttonSelect
		// are required.
		if (buttonUse != null)
			buttonUse.SetActive(itemInfo != null);

		if (buttonNoUse != null)
			buttonNoUse.SetActive(itemInfo == null);
	}

	private void Select(GameObject obj) {
		_selectedItem = obj == null ? null : obj.GetComponent<ItemWidget>();
		// A null selection leaves the description as is; callers that clear the selection call
		// selectDesc.Unselect themselves.
		if (_selectedItem != null) {
			selectDesc.Select(ItemDescTool.BuildName(_selectedItem.ItemType, _selectedItem.ItemLevel), ItemDescTool.BuildDesc(_selectedItem.RandSeed, _selectedItem.ItemType, _selectedItem.ItemLevel));
		}

		InvalidateButtonState(_selectedItem);
	}

	private void SellItem() {
		// Needs a selected widget. If the sale leaves the stack at zero the whole list is rebuilt;
		// otherwise only that widget's amount is redrawn.
		ItemSchema itemSchema = Session.Instance.teamInfo.findItem(_selectedItem.ItemUid);
		if (itemSchema == null)
			return;

		ItemSellWindow.Show(itemSchema, () => {
			if (itemSchema.numItems == 0) {
				Invalidate();
			} else {
				_selectedItem.InvalidateAmount();
			}
			UpdateCapacity();
		});
	}

	private void UseItem() {
		ItemSchema itemSchema = Session.Instance.teamInfo.findItem(_selectedItem.ItemUid);
		if (itemSchema == null)
			return;

		TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
		// Only runes and exp potions set a menu type; any other item keeps whatever MenuType the
		// param already held.
		if (ItemTypeUtil.isRune(itemSchema.itemType)) {
			param.MenuType = TrainingCenterMenuType.RuneSystem;
		} else if (ItemTypeUtil.isExpPotion(itemSchema.itemType)) {
			param.MenuType = TrainingCenterMenuType.Strengthen;
		}

		SceneLoader.Instance.Load(SceneType.TrainingCenter, null);
	}

	private void UpdateCapacity() {
		// Shows total held against the limit, for example "37/100".
		labelCapacity.text = string.Format("{0}/{1}", Session.Instance.teamInfo.countAllNumItems(), Session.Instance.teamInfo.getMaxNumItems());
	}
}
