/*
 * Shows the name and description of the rune in whichever slot the user picks. Start listens for
 * slot selection. Set must supply the monster first, since OnRuneSelected looks up the monster's
 * rune by the slot's kind.
 */
using UnityEngine;
using Core;

public class MonsterRuneEquipWidget : MonoBehaviour {
	public RuneEquipWidget runeEquipWidget;
	public SelectDescWidget selectDesc;

	MonsterInfo monsterInfo;

	void Start(){
		this.runeEquipWidget.OnEquipSlotSelected.AddListener(OnRuneSelected);
	}


	internal void Set(MonsterInfo monsterInfo){
		this.monsterInfo = monsterInfo;
		this.runeEquipWidget.Set(monsterInfo);
	}

	void OnRuneSelected(){
		RuneSlotWidget selectedSlot = runeEquipWidget.selectedEquip;
		ItemSchema equip = monsterInfo.getRuneWithItemKindType(selectedSlot.kindType);
		// An empty slot leaves the current description as it is.
		if (equip == null) return;

		var itemInfo = BalanceManager.getItemTable().createItemInfo(equip.randSeed, equip.itemType, equip.itemLevel);

		selectDesc.Select(ItemDescTool.BuildName(equip.itemType, equip.itemLevel, true),
		                  ItemDescTool.BuildDesc(itemInfo));
	}
}
