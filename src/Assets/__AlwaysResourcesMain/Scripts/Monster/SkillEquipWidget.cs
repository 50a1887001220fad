/*
 * Shows a monster's skills in a fixed array of slot widgets and a description popup for the slot
 * the user checks. Set empties and hides every slot, then fills one free slot per entry of
 * SkillLearnMainWidget.BuildSkillSlotInfoList in list order. Start routes each slot's button
 * message to Select. MatchSkillEquipWidget pads two such widgets with blank placeholders so both
 * show the same number of rows.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

public class SkillEquipWidget : MonoBehaviour {
	public SelectDescWidget DescWidget;
	
	public UIGrid SkillListGrid;
	public SkillItemWidget[] SkillList;
	
	public GameObject[] BlankList;
	
	public UILabel LabelCapacity;
	
	public bool HideUnusedSlot = false;
	
	public UIGrid ItemEquipsToUnselect;
	
	SkillItemWidget _selectedItem;
	MonsterInfo _monsterInfo;
	
	/// <summary>
	/// Needs a UIButtonMessage on every slot; clicks then call Select with the clicked slot object.
	/// </summary>
	void Start() {
        foreach(SkillItemWidget equipSlot in SkillList) {
			UIButtonMessage btn = equipSlot.GetComponent<UIButtonMessage>();
            btn.target = gameObject;
            btn.functionName = "Select";  
        }
    }
	
	/// <summary>
	/// Unchecks all slots and closes the popup, so nothing shows as selected when the widget is
	/// shown again.
	/// </summary>
	public void OnDisable() {
		UICheckbox[] checkboxList = GetComponentsInChildren<UICheckbox>(true);
		
		foreach(UICheckbox checkbox in checkboxList) {
			checkbox.isChecked = false;
		}
		
		if (this.DescWidget != null) {
			this.DescWidget.Unselect();
		}
	}
	
	public void Set(MonsterInfo info){
		this._monsterInfo = info;

		if (DescWidget != null) {
			DescWidget.Unselect();
		}
		
		// The private Set looks for slots whose SkillType is -1, so all slots are emptied here
		// first.
		foreach(SkillItemWidget skillItemWidget in SkillList) {
			skillItemWidget.gameObject.SetActive(false);
			skillItemWidget.SetEmpty();
		}

		List<SkillSlotInfo> slotList = SkillLearnMainWidget.BuildSkillSlotInfoList(this._monsterInfo);
		foreach(SkillSlotInfo skillSlotInfo in slotList) {
			Set(skillSlotInfo.skillType, skillSlotInfo.level, _monsterInfo.isDefaultSkill(skillSlotInfo.skillType));
		}
		
		if (this.LabelCapacity != null) {
			this.LabelCapacity.text = string.Format(Localizer.LT("code.skillequipwidget.cs.1"));
		}

		// Blanks are reset here and shown again only by SetBlank.
		for(int i = 0; i < this.BlankList.Length; i++) {
			BlankList[i].SetActive(false);
		}

		UICheckbox[] checkboxList = GetComponentsInChildren<UICheckbox>(true);
		foreach(UICheckbox checkbox in checkboxList) {
			checkbox.isChecked = false;
		}
	}
	
	/// <summary>
	/// Fills the first slot whose SkillType is -1. When no slot is free, the skill is not shown.
	/// </summary>
	void Set(int skillType, int skillLevel, bool defaultSkill){
		foreach(SkillItemWidget skillItemWidget in SkillList) {
			if (skillItemWidget.SkillType != -1) {
				continue;
			}

			skillItemWidget.gameObject.SetActive(true);
			skillItemWidget.Set(skillType, skillLevel, false, defaultSkill);
			break;
		}
	}
	
	/// <summary>
	/// Clears the item-equip checkboxes first so only one description can be open. A slot whose
	/// checkbox has just been unchecked closes the popup; any other click, including on a slot
	/// without a checkbox, shows that slot's skill.
	/// </summary>
	void Select(GameObject item){		
		if (this.ItemEquipsToUnselect != null) {
			UICheckbox[] checkboxes = this.ItemEquipsToUnselect.GetComponentsInChildren<UICheckbox>(true);
			foreach(UICheckbox c in checkboxes) {
				c.isChecked = false;
			}
		}
		
		if (item.GetComponent<UICheckbox>() && !item.GetComponent<UICheckbox>().isChecked){
			this._selectedItem = null;
			this.UpdateDesc(-1);
		} else {
			//선택한 스킬
			this._selectedItem = item.GetComponent<SkillItemWidget>();
		
			//스킬 설명
			this.UpdateDesc(this._selectedItem.SkillType);
		}	
	}

	void UpdateDesc(int skillType) {
		if (DescWidget != null) {
			if (skillType != -1) {
				// The popup is anchored to the selected slot's "Background" child, using stats
				// computed for the current monster.
				this.DescWidget.Select(SkillDescTool.buildName(skillType), SkillDescTool.buildStats(skillType, _monsterInfo), this._selectedItem.transform.FindChild("Background").GetComponent<UIWidget>());
			} else {
				this.DescWidget.Unselect();
			}
		}
	}

	/// <summary>
	/// Counts active slots in both widgets and pads both to the larger count. For example, 3 here
	/// and 5 in dst gives 5, so this widget shows 2 blanks and dst shows none.
	/// </summary>
	public void MatchSkillEquipWidget( SkillEquipWidget dst ) {
		int preSkillCount = 0;
		int postSkillCount = 0;
		
		for (int i = 0; i < this.SkillList.Length; i++) {
			if (this.SkillList[ i ].gameObject.activeSelf) {
				preSkillCount++;
			}
		}
		for (int i = 0; i < dst.SkillList.Length; i++) {
			if (dst.SkillList[ i ].gameObject.activeSelf) {
				postSkillCount++;
			}
		}

		int skillNum = Mathf.Max( preSkillCount, postSkillCount );

		this.SetBlank(skillNum);
		dst.SetBlank(skillNum);
	}

	/// <summary>
	/// Takes the active slots from skillNum and shows that many blanks, hiding the rest; the grid
	/// is then asked to reposition.
	/// </summary>
	void SetBlank( int skillNum ) {
		for (int i = 0; i < this.SkillList.Length; i++) {
			if (this.SkillList[ i ].gameObject.activeSelf) {
				skillNum--;
			}
		}

		for (int i = 0; i < this.BlankList.Length; i++) {
			if (skillNum <= 0) {
				this.BlankList[ i ].SetActive(false);
			} else {
				this.BlankList[ i ].SetActive(true);
				skillNum--;
			}
		}

		if (this.SkillListGrid != null) {
			this.SkillListGrid.repositionNow = true;
		}
	}
}
