/*
 * Displays the runes a monster wears, one RuneSlotWidget per slot, plus a summed list of their
 * bonuses. Set stores the monster and calls Invalidate, which refreshes each slot from the rune of
 * its kind and then rebuilds the totals label. Clicking a slot records it as selectedEquip and
 * raises OnEquipSlotSelected for listeners.
 */
using UnityEngine;

using Core;

public class RuneEquipWidget : MonoBehaviour {
	public class Event : UnityEngine.Events.UnityEvent {};

	//슬롯을 클릭하면 해당 슬롯에 대한 설명을 밑에 보여준다.
	public RuneSlotWidget[] slotsEquip;
	Core.MonsterInfo _monsterInfo;

	public UILabel labelTotalAbility;

	public Event OnEquipSlotSelected = new Event();
	
	RuneSlotWidget _selectedEquip;

	public RuneSlotWidget selectedEquip {
		get {
			return _selectedEquip;
		}
	}

	void Start () {
	}

	internal void Set(Core.MonsterInfo info) {
		this._monsterInfo = info;

		// On the first call the second slot becomes the default selection and its checkbox is
		// ticked; later calls keep the user's choice. slotsEquip therefore needs at least two
		// entries.
		if(_selectedEquip == null){
			this._selectedEquip = slotsEquip[1];
			UICheckbox checkBox = _selectedEquip.GetComponent<UICheckbox>();
			checkBox.startsChecked = checkBox.isChecked = true;
		}
		
		Invalidate();
	}
	
	internal void Invalidate() {
		InvalidateEquipSlots();
		InvalidateEquipDesc();
	}
	
	void InvalidateEquipSlots() {
		for(int i=0; i<this.slotsEquip.Length; i++){
			RuneSlotWidget slot = slotsEquip[i];
			slot.Set(this._monsterInfo.getRuneWithItemKindType(slot.kindType));
		}
	}
	
	void InvalidateEquipDesc() {
		ItemInfo totalItemInfo = new ItemInfo();

		//전체 능력치들을 보여준다. 
		for(int i=0; i<this.slotsEquip.Length; i++){
			RuneSlotWidget slot = slotsEquip[i];

			ItemSchema equip = this._monsterInfo.getRuneWithItemKindType(slot.kindType);
			// Empty slots, and runes the item table cannot build, are skipped.
			if(equip == null) continue;
			ItemInfo itemInfo = BalanceManager.getItemTable ().createItemInfo (equip.randSeed, equip.itemType, equip.itemLevel);
			if(itemInfo == null) continue;

			//합산. 중복되면.. 합침.
			for(int j = 0; j < itemInfo.buffOp.Count; ++j) {
				ItemBuffOpInfo srcBuff = itemInfo.buffOp[j];
				ItemBuffOpInfo destBuff = totalItemInfo.buffOp.Find(o=>o.abilityType == srcBuff.abilityType);
				if(destBuff != null){
					destBuff.amountBase += srcBuff.amountBase;
				}else {
					totalItemInfo.buffOp.Add(srcBuff);
				}
			}
			for(int j = 0; j < itemInfo.debuffOp.Count; ++j) {
				ItemDebuffOpInfo srcDebuff = itemInfo.debuffOp[j];
				ItemDebuffOpInfo destDebuff = totalItemInfo.debuffOp.Find(o=>o.abilityType == srcDebuff.abilityType);
				if(destDebuff != null){
					destDebuff.amountBase += srcDebuff.amountBase;
				}else {
					totalItemInfo.debuffOp.Add(srcDebuff);
				}
			}
		}

		labelTotalAbility.text = ItemDescTool.BuildDesc(totalItemInfo);
	}
	
	void OnSelectEquipSlot(GameObject obj) {
		this._selectedEquip = obj.GetComponent<RuneSlotWidget>();
		InvalidateEquipDesc();
		OnEquipSlotSelected.Invoke();
	}
}
