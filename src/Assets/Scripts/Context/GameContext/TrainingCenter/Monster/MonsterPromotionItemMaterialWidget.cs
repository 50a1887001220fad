/*
 * Shows one required promotion item with its amount, and on click hands the stored item type to
 * the callback given to Invalidate.
 */
using UnityEngine;

public class MonsterPromotionItemMaterialWidget : MonoBehaviour
{
	public ReqItemWidget ReqItemWidget;

	PromotionCallback _callback = null;
	int _itemType = 0;

	public void Invalidate(int itemType, int itemAmount, PromotionCallback callback)
	{
		_callback = callback;
		_itemType = itemType;
		ReqItemWidget.Set(itemType, itemAmount);
	}

	void OnClickHandler()
	{
		if (_callback != null)
			_callback(_itemType);
	}
}
