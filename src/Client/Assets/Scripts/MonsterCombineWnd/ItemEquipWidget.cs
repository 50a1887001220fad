/*
 * Shows a monster's three equipment slots and a description of whichever slot is toggled on. Set
 * fills the slots from the monster's equipped items and flags slots for which the team has an
 * equippable item. Clicks on any slot reach Select through the button messages bound in Start.
 * Select clears the skill-equipment toggles so only one description is shown, then maps the
 * clicked slot to an item kind and shows or hides its description. OnDisable resets every toggle
 * and the description.
 */
using UnityEngine;
using Core;

public class ItemEquipWidget : MonoBehaviour
{
	public UILabel LabelCapacity;
	public ItemWidget weaponItem;
	public ItemWidget armorItem;
	public ItemWidget accItem;
	public SelectDescWidget DescWidget;
	public UIGrid SkillEquipsToUnselect;
	
	private MonsterInfo _monsterInfo;
	private ItemKindType _selectedItemKindType;
	
	void Start()
	{
		UIUtil.BindButtonMessage(weaponItem.gameObject, gameObject, "Select");
		UIUtil.BindButtonMessage(armorItem.gameObject, gameObject, "Select");
		UIUtil.BindButtonMessage(accItem.gameObject, gameObject, "Select");
	}
	
	public void OnDisable()
	{
		UICheckbox[] toggles = GetComponentsInChildren<UICheckbox>(true);
		foreach (UICheckbox toggle in toggles)
		{
			toggle.isChecked = false;
		}
		if (DescWidget != null)
			DescWidget.Unselect();
	}
	
	public void Set(MonsterInfo info)
	{
		_monsterInfo = info;
		_selectedItemKindType = ItemKindType.None;
		ItemSchema weapon = _monsterInfo.equipWeapon;
		ItemSchema armor = _monsterInfo.equipArmor;
		ItemSchema accessory = _monsterInfo.equipAcc;
		weaponItem.SetItem(weapon, true);
		armorItem.SetItem(armor, true);
		accItem.SetItem(accessory, true);
		weaponItem.exclationMark.SetActive(MonsterTeamScheme.hasEquippableItem(ItemKindType.Weapon, _monsterInfo));
		armorItem.exclationMark.SetActive(MonsterTeamScheme.hasEquippableItem(ItemKindType.Armor, _monsterInfo));
		accItem.exclationMark.SetActive(MonsterTeamScheme.hasEquippableItem(ItemKindType.Accessory, _monsterInfo));
		
		int equipCurrent = 0;
		// An itemType of -1 is treated as an empty slot, here and in Select.
		if (weapon.itemType != -1)
			equipCurrent++;
		if (armor.itemType != -1)
			equipCurrent++;
		if (accessory.itemType != -1)
			equipCurrent++;
		
		if (LabelCapacity != null)
			LabelCapacity.text = Localizer.LT("code.itemequipwidget.cs.1");
		
		// Clears toggles left over from the previous monster, matching the kind that was just
		// reset to None.
		UICheckbox[] toggles = GetComponentsInChildren<UICheckbox>(true);
		foreach (UICheckbox toggle in toggles)
		{
			toggle.isChecked = false;
		}
	}
	
	void Select(GameObject obj)
	{
		if (SkillEquipsToUnselect != null)
		{
			UICheckbox[] toggles = SkillEquipsToUnselect.GetComponentsInChildren<UICheckbox>(true);
			foreach (UICheckbox toggle in toggles)
			{
				toggle.isChecked = false;
			}
		}
		
		// Clicking a checked slot toggles it off, and in that case the description is hidden
		// instead of shown.
		if (obj.GetComponent<UICheckbox>() && !obj.GetComponent<UICheckbox>().isChecked)
		{
			_selectedItemKindType = ItemKindType.None;
			DescWidget.Unselect();
			return;
		}
		
		if (obj == weaponItem.gameObject)
		{
			_selectedItemKindType = ItemKindType.Weapon;
		}
		else if(obj == armorItem.gameObject)
		{
			_selectedItemKindType = ItemKindType.Armor;
		}
		else if(obj == accItem.gameObject)
		{
			_selectedItemKindType = ItemKindType.Accessory;
		}
		
		ItemSchema item = _monsterInfo.getEquipItem(_selectedItemKindType);
		if (item.itemType == -1)
		{
			DescWidget.Unselect();
		}
		else
		{
			// The name is built from the item's type and level, and the description also uses its
			// random seed.
			DescWidget.Select(ItemDescTool.BuildName(item.itemType, item.itemLevel, true),
			                  ItemDescTool.BuildDesc(item.randSeed, item.itemType, item.itemLevel),
			                  null);
		}
	}
}
