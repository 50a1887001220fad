/*
 * Builds the filtered, paged item list from the session's team inventory. Invalidate first sorts
 * that shared inventory in place, then copies into _itemList only the items whose table kind
 * matches an entry in itemKindTypeList. It then hands the count to RefreshPage. CreatePageItem
 * turns one _itemList entry into an instantiated ItemWidget. Select records the chosen widget and
 * raises onSelected with it.
 */
using Core;
using System.Collections.Generic;
using UnityEngine;

public class ItemListWidget : PageControl
{
	[System.Serializable]
	public class OnSelectedEvent : UnityEngine.Events.UnityEvent<ItemWidget>
	{}

	List<ItemSchema> _itemList = new List<ItemSchema>();

	public GameObject itemPrefab;
	public int itemNumPerPage;
	public ItemKindType[] itemKindTypeList;
	public OnSelectedEvent onSelected;

	ItemWidget _selectedItem;

	public int ItemCount
	{
		get { return _itemList.Count; }
	}

	void LoadInventory()
	{
		_itemList.Clear();

		// Sorts Session.Instance.teamInfo.inventory itself, so every other reader of the inventory
		// sees the new order. Blueprint-group items come first, then ascending grade. For example,
		// grades 3 and 1 order as 1, 3. Pairs whose item info can't be built compare as equal.
		Session.Instance.teamInfo.inventory.Sort ((a,b) => {
			if (ItemTypeUtil.isBlueprintGroup(a.itemType) && !ItemTypeUtil.isBlueprintGroup(b.itemType)) {
				return -1;
			} else if (!ItemTypeUtil.isBlueprintGroup(a.itemType) && ItemTypeUtil.isBlueprintGroup(b.itemType)) {
				return 1;
			}

			ItemInfo aInfo = BalanceManager.getItemTable().createItemInfo(-1, a.itemType, a.itemLevel);
			ItemInfo bInfo = BalanceManager.getItemTable().createItemInfo(-1, b.itemType, b.itemLevel);
			if (aInfo != null && bInfo != null) {			
				if (aInfo.grade > bInfo.grade) {
					return 1;
				} else if (aInfo.grade < bInfo.grade) {
					return -1;
				}
			}

			return 0;
		});
		
		foreach (ItemSchema item in Session.Instance.teamInfo.inventory)
		{
			ItemInfo itemInfo = BalanceManager.getItemTable().createItemInfo( -1, item.itemType, item.itemLevel );
			// Items with no table entry are logged and left out of the list.
			if (itemInfo == null) {
				Debug.Log("no item scheme: " + item.itemType);
				continue;
			}
			// An item is added once per matching entry, so a kind listed twice in itemKindTypeList
			// adds the item twice.
			foreach (ItemKindType itemKind in itemKindTypeList)
			{
				if( itemInfo.kindType == (int)itemKind )
				{
					_itemList.Add( item );
				}
			}
		}
	}
	
	public void Invalidate()
	{
		LoadInventory();
		
		RefreshPage(_itemList.Count, itemNumPerPage, true);
	}
	
	protected override GameObject CreatePageItem (int listIndex, int itemIndex)
	{
		ItemSchema item = _itemList[itemIndex];
		GameObject obj = Instantiate(itemPrefab) as GameObject;
		ItemWidget widget = obj.GetComponent<ItemWidget>();
		widget.ItemWidgetIndex = itemIndex;
		widget.SetItem(item, true);
		
		return obj;
	}

	private void Select(GameObject obj)
	{
		// A null object clears the selection, and listeners get null.
		_selectedItem = (obj == null) ? null : obj.GetComponent<ItemWidget>();

		if (onSelected != null)
		{
			onSelected.Invoke( _selectedItem );
		}
	}
}
