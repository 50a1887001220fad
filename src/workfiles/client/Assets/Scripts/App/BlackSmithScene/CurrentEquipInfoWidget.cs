/*
 * Shows the selected training monster's equipped items, one widget per item kind, and keeps
 * BlackSmithSceneParam.itemKindType in step with the clicked slot. Invalidate fills the slots and
 * pre-checks the slot for the current kind. Select writes the clicked slot's kind back and
 * refreshes the blacksmith craft list.
 */
using UnityEngine;
using Core;

public class CurrentEquipInfoWidget : MonoBehaviour 
{
	public ItemWidget[] EquipItemSlot = new ItemWidget[(int)ItemKindType.Accessory];

	public void Invalidate()
	{
		var param = SceneParam.Find<TrainingCenterSceneParams>();
		if (param == null) return;
		
		MonsterInfo targetMonster = param.GetSelectedMonster(SelectTrainingMonsterType.MainMonster);
		if (targetMonster == null) return;

		ItemWidget defaultSeletectWidget = null;
		for (ItemKindType slot = ItemKindType.Weapon; slot <= ItemKindType.Accessory; ++slot)
		{
			// Slot widgets are indexed by the kind value minus one, and Select converts back with
			// i + 1.
			int index = (int)slot - 1;
			ItemSchema equipItem = targetMonster.getEquipItem(slot);

			ItemWidget itemWidget = EquipItemSlot[index];

			itemWidget.SetItem(equipItem);
			UIUtil.BindButtonMessage(itemWidget.gameObject, gameObject, "Select");
			if (slot == SceneParam.Instance<BlackSmithSceneParam>().itemKindType)
			{
				defaultSeletectWidget = itemWidget;
				defaultSeletectWidget.GetComponent<UICheckbox>().isChecked = true;
			}
			
		}

		Select(defaultSeletectWidget.gameObject);
	}

	void Select(GameObject obj)
	{
		if (obj != null)
		{
			for (int i=0; i<EquipItemSlot.Length; i++)
			{
				if (EquipItemSlot[i].gameObject == obj)
				{
					SceneParam.Instance<BlackSmithSceneParam>().itemKindType = (ItemKindType)(i+1);
					break;
				}
			}

			BlackSmithScene.Instance.CraftItemListWidget.Invalidate();
		}
	}
}
