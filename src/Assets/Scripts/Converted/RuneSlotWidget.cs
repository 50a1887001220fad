/*
 * Shows the rune icon for an item schema, or hides the sprite when given null, and keeps the
 * schema so GetItemSchema can return it.
 */
using UnityEngine;
using Core;

public class RuneSlotWidget : MonoBehaviour
{
	public ItemKindType kindType;

	public UISprite sprRune;

	ItemSchema item;

	public void Set( ItemSchema item )
	{
		if( item != null )
		{
			sprRune.gameObject.SetActive(true);
			sprRune.spriteName = ItemIconWidget.GetRuneIconSpriteName(item.itemType);
		}
		else
		{
			sprRune.gameObject.SetActive(false);
		}
		this.item = item;
	}

	public ItemSchema GetItemSchema()
	{
		return item;
	}

}
