/*
 * Shows the filter checkboxes for one category, either role or magic attribute, and forwards the
 * chosen value to a FilterTarget. Show stores the target, activates the object and ticks the item
 * that matches the current filter. InvalidateCheckState also hooks each item's onSelected to
 * OnSelected, which re-ticks the items and pushes the new value. ResetFilter sends -1, the
 * no-filter value, to the target's setter for the category.
 */
using UnityEngine;
using Core;

public class MonsterCollectionFilterWidget : MonoBehaviour {
	public enum FilterCategory{
		Role,
		MagicAttr,
	}
	public FilterCategory Category;
	public UIGrid FilterList;
	public UICheckbox ResetFilterCheckBox;
	public FilterTarget filterTarget;

	public interface FilterTarget{
		void SetBattleTypeFilter(int newFilter, bool invalidate = true);
		void SetMagicAttrFileter(int magicAttrType, bool invalidate = true);
	}
	#region Public
	public void Show(FilterTarget filterTarget, int curFilter){
		this.filterTarget = filterTarget;
		gameObject.SetActive(true);
		InvalidateCheckState(curFilter);
	}
	public void Close(){
		gameObject.SetActive(false);
	}
	#endregion

	#region EventHandler
	void Select(GameObject obj) {
		MonsterCollectionFilterBase item = obj.GetComponent<MonsterCollectionFilterBase>();
		item.Apply();
	}
	void ResetFilter(){
		InvalidateCheckState(-1);
		if(Category == FilterCategory.Role){
			filterTarget.SetBattleTypeFilter(-1);
		}else {
			filterTarget.SetMagicAttrFileter(-1);
		}
	}
	void InvalidateCheckState(int curFilter){
		if(Category == FilterCategory.Role){
			var roles = FilterList.GetComponentsInChildren<MonsterCollectionRoleFilterItem>();
			foreach(var role in roles){
				// Assigned with =, so repeated calls replace the handler instead of stacking it.
				role.onSelected = OnSelected;
				if((int)role.BattleType == curFilter){
					role.GetComponent<UICheckbox>().isChecked = true;	
				}
			}
		}else if(Category == FilterCategory.MagicAttr) {
			var attrs = FilterList.GetComponentsInChildren<MonsterCollectionMagicAttrFilterItem>();
			foreach(var attr in attrs){
				attr.onSelected = OnSelected;
				if((int)attr.MagicAttrType == curFilter){
					attr.GetComponent<UICheckbox>().isChecked = true;	
				}
			}
		}
	}
	void OnSelected(int newFilter){
		InvalidateCheckState(newFilter);
		if(Category == FilterCategory.Role){
			filterTarget.SetBattleTypeFilter(newFilter);
		}else if(Category == FilterCategory.MagicAttr) {
			filterTarget.SetMagicAttrFileter(newFilter);
		}
	}
	#endregion
}
