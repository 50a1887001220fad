/*
 * Shows a pooled popup with a crafted item's name, description and icon for a monster. Show
 * fetches it, attaches it to the camera, repositions it and fills it through Set. Close runs the
 * caller's callback and then returns the object to the pool.
 */
using UnityEngine;
using Core;

public class CraftItemResultWindow : MonoBehaviour
{
	public UILabel labelName;
	public UILabel labelDesc;

	public ItemIconWidget iconWidget;

	MonsterInfo _monsterInfo;
	ItemSchema _item;
	CloseCallback _callback;
	
	public static void Show(ItemSchema item, MonsterInfo monsterInfo, CloseCallback callback)
	{
		GameObject go = GlobalPrefabPool.Instance.Get("CraftItemResultWindow");
		UIUtil.AttachToCamera(go);
		var popUpHelper = go.GetComponent<PopUpHelper>();
		if (popUpHelper != null)
		{
			popUpHelper.Reposition();
		}

		CraftItemResultWindow win = go.GetComponent<CraftItemResultWindow>();
		win.Set(item, monsterInfo, callback);
	}

	void Set(ItemSchema item, MonsterInfo monsterInfo, CloseCallback callback)
	{
		_item = item;
		_monsterInfo = monsterInfo;
		_callback = callback;

		ItemInfo itemInfo = BalanceManager.getItemTable().createItemInfo(-1, _item.itemType, _item.itemLevel);
		
		labelName.text = ItemDescTool.BuildName(_item.itemType, _item.itemLevel, true);

		labelDesc.text = ItemDescTool.BuildDesc(item.randSeed, _item.itemType, _item.itemLevel);

		iconWidget.Set(_item.itemType);
	}

	void Close()
	{
		// The callback runs before pooling, while this window's fields are still set.
		if (_callback != null)
		{
			_callback();
		}

		GlobalPrefabPool.Instance.Pool(gameObject);
	}

	public delegate void CloseCallback();
}
