/*
 * Lists the battle's reward items and newly gained monsters as selectable icons in a grid, with a
 * description popup for the checked icon. Load stores the lists and clears the grid. Advance then
 * creates one icon per item and per monster found in the session team, popping each in with a
 * scale tween and sound unless skipping. If both lists are empty, the nothing marker is shown
 * instead, and Done is raised 0.3 s after the last step.
 */
using UnityEngine;
using Core;
using System.Collections.Generic;
using System.Collections;

public class ItemRewardWidget : MonoBehaviour
{
	public GameObject nothing;
	public SelectDescWidget selectDesc;	
	public UIGrid itemGrid;
	public GameObject itemPrefab;
	
	/// <summary>
	/// Seconds between icons when not skipping.
	/// </summary>
	public float interval;
	
	private List<Core.ItemSchema> _items;
	private List<string> _monsterIds;
	
	public bool Done { get; set; }
	
	public void Go(bool skip)
	{
		StartCoroutine(Advance(skip));
	}
	
	public void Load(List<Core.ItemSchema> items, List<string> monsterIds)
	{
		_items = items;
		_monsterIds = monsterIds;
		
		Done = false;
		
		UnityHelper.DestroyAllChilds(itemGrid.gameObject);
		nothing.SetActive(false);
		
		selectDesc.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Called by name through the UIButtonMessage on each icon, so the name must match
	/// functionName. Finds the first checked checkbox in the grid and shows its name and
	/// description anchored above it, or hides the popup when none is checked.
	/// </summary>
	private void ShowDesc()
	{
		UICheckbox selectedCheckBox = null;
		Core.ItemSchema selectedItemInfo = null;

		var checkBoxs = itemGrid.GetComponentsInChildren<UICheckbox>();
		foreach(var cb in checkBoxs) {
			if(cb.isChecked) {
				selectedItemInfo = cb.GetComponent<ItemWidget>().ItemInfo;
				selectedCheckBox = cb;
				break;
			}
		}
		
		if(selectedItemInfo != null) {
			if(ItemTypeUtil.isMonsterItem(selectedItemInfo.itemType)) {
				// Monster icons carry the race as itemType offset by 500000, the reverse of the
				// encoding Advance uses when it builds them.
				var raceType = selectedItemInfo.itemType - 500000;
				var raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(raceType);
				
				string roleName;
				// Wild mobs get a fixed role label instead of the role from the race info.
				if(MonsterRaceTypeUtil.IsWildMob(raceType))
					roleName = Localizer.LT("code.mgmonsterinfo.cs.2");
				else
					roleName = MonsterDescTool.BuildRoleName(raceInfo.roleType);
				
				selectDesc.Select(MonsterDescTool.BuildRaceName(raceType), roleName, 
					selectedCheckBox.checkSprite.GetComponent<UIWidget>(),
					UIAnchor.Side.Top,
					new Vector2(220f, 0));
			}
			else {
				selectDesc.Select(ItemDescTool.BuildName(selectedItemInfo.itemType, selectedItemInfo.itemLevel, true), 
					ItemDescTool.BuildDesc(selectedItemInfo.randSeed, selectedItemInfo.itemType, selectedItemInfo.itemLevel, null),
					selectedCheckBox.checkSprite.GetComponent<UIWidget>(),
					UIAnchor.Side.Top,
					new Vector2(220f, 0));
			}
		}
		else {
			selectDesc.Unselect();
		}
	}
	
	private IEnumerator Advance(bool skip)
	{
		if( (_items != null && _items.Count > 0) || (_monsterIds != null && _monsterIds.Count > 0)) {
			nothing.SetActive(false);
			foreach(var item in _items ?? new List<Core.ItemSchema>()) {
				GameObject obj = Instantiate(itemPrefab) as GameObject;
				obj.transform.parent = itemGrid.transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localRotation = Quaternion.identity;
				obj.transform.localScale = Vector3.one;
				
				var checkbox = obj.GetComponent<UICheckbox>();
				// Sharing the grid as radio root makes the icons one radio group, so at most one
				// is checked and ShowDesc finds that one.
				checkbox.radioButtonRoot = itemGrid.transform;
				
				var widget = obj.GetComponent<ItemWidget>();
				widget.SetItem(item, true);
				
				UIButtonMessage message = obj.AddComponent<UIButtonMessage>();
				
				message.target = gameObject;
				message.functionName = "ShowDesc";
						
				itemGrid.repositionNow = true;
				
				if(skip == false) {
	                // Each icon pops from double size down to normal over 0.1 s.
	                var tween = TweenScale.Begin(obj, 0.1f, Vector3.one);
	                tween.from = new Vector3(2f, 2f, 2f);
					
					UISoundPack.Instance.PlaySound(UISoundType.FormationIconPut1, false, 0, 0.1f);
					
					yield return new WaitForSeconds(interval);
				}
			}
			
			foreach(var monsterId in _monsterIds) {
				var monsterInfo = Session.Instance.teamInfo.findMonster(monsterId);
				// Monster ids not found in the session team get no icon.
				if( monsterInfo == null ) continue;
				
				GameObject obj = Instantiate(itemPrefab) as GameObject;
				obj.transform.parent = itemGrid.transform;
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localRotation = Quaternion.identity;
				obj.transform.localScale = Vector3.one;
				
				var checkbox = obj.GetComponent<UICheckbox>();
				checkbox.radioButtonRoot = itemGrid.transform;
				
				// A monster is shown through the item widget as a single item whose type encodes
				// its race.
				ItemSchema item = new ItemSchema();
				item.itemType = 500000 + monsterInfo.raceType;
				item.numItems = 1;
				
				var widget = obj.GetComponent<ItemWidget>();
				widget.SetItem(item, true);
				
				UIButtonMessage message = obj.AddComponent<UIButtonMessage>();
				
				message.target = gameObject;
				message.functionName = "ShowDesc";
						
				itemGrid.repositionNow = true;
				
				if(skip == false) {
	                var tween = TweenScale.Begin(obj, 0.1f, Vector3.one);
	                tween.from = new Vector3(2f, 2f, 2f);
					
					UISoundPack.Instance.PlaySound(UISoundType.FormationIconPut1, false, 0, 0.1f);
					
					yield return new WaitForSeconds(interval);
				}
			}
			
		}
		else {
			nothing.SetActive(true);
		}
				
		yield return new WaitForSeconds(0.3f);
		
		Done = true;
	}
}
