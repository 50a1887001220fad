/*
 * Rune panel with two modes, switched by the chkEquip and chkCombine checkboxes. In equip mode it
 * lists inventory runes of the selected equip slot's kind, puts the currently equipped one first
 * and grays it, and equips, swaps or unequips through server calls. In combine mode the player
 * picks a shape (rectangle, triangle or circle). The player then fills five slots, tracked in
 * _combineTargets, with runes of one kind, one grade and a grade below 4, and CraftRune sends all
 * five uids to the server. Selection handlers call InvalidateRuneList, then InvalidateRuneDesc,
 * then InvalidateButtonState. That order matters because rebuilding the list resets _selectedRune,
 * which the other two read.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
using System.Text.RegularExpressions;

public class RuneSystemWidget : MonoBehaviour {
	public UICheckbox			chkEquip;
	public UICheckbox 			chkCombine;
	
	public RuneEquipWidget		runeEquipWidget;
	
	public UILabel				labelCombineAbility;

	/// <summary>
	/// One entry per combine slot, indexed by the number parsed from the slot object's name.
	/// CanCombine and CraftRune need all five entries filled.
	/// </summary>
	private ItemSchema[]		_combineTargets = new ItemSchema[5];
	
	public RuneSlotWidget[]		slotsCombineRect;
	public RuneSlotWidget[]		slotsCombineTri;
	public RuneSlotWidget[]		slotsCombineCircle;
	
	public GameObject			rootCombineCat;
	public GameObject			rootCombineSel;
	public GameObject			rootCombineRect;
	public GameObject			rootCombineTri;
	public GameObject			rootCombineCircle;
	
	public GameObject			rootCombineResult;
	
	public GameObject			rootRuneList;
	
	public GameObject			runePrefab;
	public UIGrid				gridRuneList;
	
	public UILabel				labelDesc;
	
	public GameObject			rootNoRuneExist;

    public GameObject btnEquip;
    public GameObject btnChange;
    public GameObject btnUnequip;
    public GameObject btnCantEquip;
    public GameObject btnCombine;
    public GameObject btnNoCombine;
	
	private MonsterInfo			_monsterInfo;
	
	private RuneSlotWidget		_selectedCombine;
	private ItemWidget			_selectedRune;

    private Regex regex = new Regex(@"^[0-9]*$");
	
	private void Start () {
		// Subscribes to equip-slot changes. The first refresh happens later, when OnPostLoad calls
		// Invalidate.
		runeEquipWidget.OnEquipSlotSelected.AddListener(OnSelectEquipSlot);
	}
	
	public void OnPreLoad() {
	}
	
	public void OnPostLoad() {
		Invalidate();
	}
	
	public void Invalidate() {
		var sceneParam = SceneParam.Instance<TrainingCenterSceneParams>();

        var selectedMonster = sceneParam.GetSelectedMonster(SelectTrainingMonsterType.MainMonster);
		OnSelectMonster(selectedMonster);
	}
	
	private void OnSelectMonster(MonsterInfo info) {
		_monsterInfo = info;

		runeEquipWidget.Set(info);

		InvalidateRuneList();
		InvalidateRuneDesc();
		InvalidateButtonState();
	}

    private void InvalidateButtonState()
    {
        ItemSchema itemSchema = null;
        if (chkEquip.isChecked) {
	        if (_selectedRune != null) {
                itemSchema = _monsterInfo.getRuneWithItemKindType(runeEquipWidget.selectedEquip.kindType);
                if (itemSchema != null && _selectedRune.ItemInfo.itemUid == itemSchema.itemUid)
                {
	            	btnEquip.SetActive(false);
	            	btnUnequip.SetActive(true);
	            	btnChange.SetActive(false);
	            }
	            else if (itemSchema != null && _selectedRune.ItemInfo.itemUid != itemSchema.itemUid)
                {
	            	btnEquip.SetActive(false);
	            	btnUnequip.SetActive(false);
	            	btnChange.SetActive(true);
	            }
	            else {
	            	btnEquip.SetActive(true);
	            	btnUnequip.SetActive(false);
	            	btnChange.SetActive(false);
	            }
	            btnCantEquip.SetActive(false);
	        }
	        else {
                itemSchema = _monsterInfo.getRuneWithItemKindType(runeEquipWidget.selectedEquip.kindType);
                if (itemSchema != null)
                {
	            	btnEquip.SetActive(false);
	            	btnUnequip.SetActive(true);
	            	btnChange.SetActive(false);
	            	btnCantEquip.SetActive(false);
	            }
	            else {
	            	btnEquip.SetActive(false);
	            	btnUnequip.SetActive(false);
	            	btnChange.SetActive(false);
	            	btnCantEquip.SetActive(true);
	            }
	        }
	        btnCombine.SetActive(false);
	        btnNoCombine.SetActive(false);
	    }
	    else {
	        // In combine mode, a rune already placed shows Unequip (remove it from its slot).
	        // Otherwise a filled selected slot shows Change and an empty one shows Equip. The
	        // Combine button is enabled only when all five targets are set.
	        if (_selectedCombine != null) {
	        	// The slot's object name must be a plain integer string. For example, a slot named
	        	// "2" maps to _combineTargets[2], and a non-numeric name makes int.Parse throw.
	        	var idx = int.Parse(_selectedCombine.name);
	        	itemSchema = _combineTargets[idx];
	        }
	        if (_selectedRune != null) {
				if (CheckIsInCombineTargets(_selectedRune.ItemInfo)) {
            	    btnEquip.SetActive(false);
            	    btnUnequip.SetActive(true);
            	    btnChange.SetActive(false);
            	}
				else if (itemSchema != null) {
            	    btnEquip.SetActive(false);
            	    btnUnequip.SetActive(false);
            	    btnChange.SetActive(true);
            	}
            	else {
            	    btnEquip.SetActive(true);
            	    btnUnequip.SetActive(false);
            	    btnChange.SetActive(false);
            	}
            	btnCantEquip.SetActive(false);
            }
            else {
            	btnEquip.SetActive(false);
            	btnUnequip.SetActive(false);
            	btnChange.SetActive(false);
            	btnCantEquip.SetActive(true);
            }
            var can = CanCombine();
            btnCombine.SetActive(can);
            btnNoCombine.SetActive(!can);
        }
	}
	
	private void InvalidateRuneList() {
		// The selection is cleared before the old widgets are destroyed. The loop below may pick a
		// new one from the rebuilt list.
		_selectedRune = null;
		
		UnityHelper.DestroyAllChilds(gridRuneList.gameObject);
		
		var candidates = new List<ItemSchema>();
		
		// Stays None when no slot is selected, so only items whose kindType equals
		// (int)ItemKindType.None pass the filter.
		var kindType		= ItemKindType.None;
		var gradeType		= ItemGradeType.None;
		
		if (chkEquip.isChecked && runeEquipWidget.selectedEquip != null) {
			kindType = runeEquipWidget.selectedEquip.kindType;
		}
		else if (chkCombine.isChecked && _selectedCombine != null) {
			kindType = _selectedCombine.kindType;

			// The first placed target's grade becomes the filter, which keeps all five combine
			// targets at one grade. With nothing placed, gradeType is left at its initial value.
			var item = GetFirstCombineTarget();
			if (item != null) {
				var itemInfo = BalanceManager.getItemTable().findItem(item.itemType);
				gradeType = (ItemGradeType)itemInfo.grade;
			}
		}
		
		foreach (var item in Session.Instance.teamInfo.inventory) {
			var itemInfo = BalanceManager.getItemTable().findItem(item.itemType);
			
			if (chkEquip.isChecked) {
				if (itemInfo != null && itemInfo.kindType == (int)kindType) {
					candidates.Add(item);
				}
			}
			else if (chkCombine.isChecked) {
				if (itemInfo != null && itemInfo.kindType == (int)kindType) {
					// A gradeType equal to zero lets any grade through. Otherwise only runes of
					// the first target's grade pass, and grades 4 and up are never offered for
					// combining.
					if (gradeType == 0 || itemInfo.grade == (int)gradeType) {
						if (itemInfo.grade < 4) {
							candidates.Add(item);
						}
					}
				}
			}
		}
		
		if (candidates.Count > 0) {
			rootRuneList.SetActive(true);
			rootNoRuneExist.SetActive(false);
			
			// Sorts by itemType, highest first. For example, types 3, 7 and 5 become 7, 5 and 3.
			candidates.Sort((ItemSchema a, ItemSchema b) => {
				return (b.itemType - a.itemType);
			});
			
			ItemSchema equippedItem = null;
			
			if (chkEquip.isChecked) {
				equippedItem = _monsterInfo.getRuneWithItemKindType(runeEquipWidget.selectedEquip.kindType);
				
				if (equippedItem != null) {
					// The equipped rune is inserted after sorting, so it always appears first.
					// EquipRune and UnequipRune move runes out of and back into the inventory, so
					// this rune is not already in the list.
					candidates.Insert(0, equippedItem);
				}
			}
			
			foreach (var item in candidates) {
				var obj			= Instantiate(runePrefab) as GameObject;
				var itemWidget	= obj.GetComponent<ItemWidget>();
				
				itemWidget.SetItem(item, true);
				
				obj.transform.parent			= gridRuneList.transform;
				obj.transform.localPosition		= Vector3.zero;
				obj.transform.localRotation		= Quaternion.identity;
				obj.transform.localScale		= new Vector3(0.75f, 0.75f, 0.75f);

				bool isGrayed = false;

				// Grayed entries are runes already placed in a combine slot, or the rune already
				// equipped in equip mode.
				if ((chkCombine.isChecked && CheckIsInCombineTargets(item)) || 
					(chkEquip.isChecked && item == equippedItem)) {
					isGrayed = true;
				}
				
 				// Each entry sends its click to OnSelectRune on this object.
 				UIUtil.BindButtonMessage(obj, gameObject, "OnSelectRune");

				UICheckbox chk = obj.GetComponent<UICheckbox>();
				if (chk != null) {
					// Sharing the grid as radio root lets only one entry stay checked at a time.
					chk.radioButtonRoot = gridRuneList.transform;
				}

				// If the selected combine slot already holds a rune, that rune is preselected.
				// Otherwise the first entry is picked in equip mode (the equipped rune when
				// present), or the first non-grayed entry in combine mode.
				if (_selectedCombine != null && _selectedCombine.GetItemSchema() != null) {
					if (item.itemUid == _selectedCombine.GetItemSchema().itemUid) {
						_selectedRune = itemWidget;
						chk.startsChecked = chk.isChecked = true;
					}
				}
				else if ((chkEquip.isChecked && _selectedRune == null) || 
					(chkCombine.isChecked && _selectedRune == null && !isGrayed)) {
					_selectedRune = itemWidget;
					chk.startsChecked = chk.isChecked = true;
				}
				
				if (isGrayed) {
					itemWidget.SetAsGrayed();
				}
			}
			
			// The draggable panel's scroll position is reset only while this widget is active.
			if (gameObject.activeSelf) {
				var panel = gridRuneList.transform.parent.GetComponent<UIDraggablePanel>();
				if (panel != null) {
					panel.ResetPosition();
				}
			}
			
			// Asks the grid to lay out the new children again.
			gridRuneList.repositionNow = true;
		}
		else {
			rootRuneList.SetActive(false);
			rootNoRuneExist.SetActive(true);
		}
	}
	
	private void InvalidateRuneDesc() {
		if (_selectedRune != null) {
			labelDesc.text = ItemDescTool.BuildDesc(_selectedRune.RandSeed, _selectedRune.ItemType, _selectedRune.ItemLevel);
		}
		else {
			labelDesc.text = string.Empty;
		}
	}
	
	private void InvalidateCombineInfo() {
		ItemSchema schema = null;
		if (_selectedCombine != null) {
			var idx = int.Parse(_selectedCombine.name);
			schema = _combineTargets[idx];
		}
		
		if (_combineTargets[0] != null) {
			var str = ItemDescTool.BuildDesc(_combineTargets[0].randSeed, _combineTargets[0].itemType, _combineTargets[0].itemLevel);
			// The first target's description is shown with every number after a '+' masked. For
			// example, "Attack +12" becomes "Attack +??", and a red line of question marks follows
			// it.
			str = Regex.Replace(str, @"\+[0-9]*", "+??");
			labelCombineAbility.text = string.Format("{0}\n" + "[FF0000]????????[-]", str);
		}
		else {
			labelCombineAbility.text = string.Empty;
		}
	}
	
	private void OnSelectEquipSlot() {
		InvalidateRuneList();
		InvalidateRuneDesc();
		InvalidateButtonState();
	}
	
	private void OnSelectCombineSlot(GameObject obj) {
		_selectedCombine = obj.GetComponent<RuneSlotWidget>();
		InvalidateCombineInfo();
		InvalidateRuneList();
		InvalidateRuneDesc();
		InvalidateButtonState();
	}
	
	private void OnSelectRune(GameObject obj) {
		_selectedRune = obj.GetComponent<ItemWidget>();
		InvalidateRuneDesc();
		InvalidateButtonState();
	}
	
	/// <summary>
	/// In combine mode nothing goes to the server. The rune is placed in the selected slot locally,
	/// and selection moves to the first empty slot of the visible shape. If all five are full, the
	/// selection stays where it was.
	/// </summary>
	private void EquipRune() {
		if (chkCombine.isChecked) {
			_selectedCombine.Set(_selectedRune.ItemInfo);
			
			var idx = int.Parse(_selectedCombine.name);
			_combineTargets[idx] = _selectedRune.ItemInfo;
			
			// For example, after slots 0 and 1 are filled the loop stops at index 2, checks that
			// slot's checkbox and makes it the selected combine slot.
			for (int i = 0; i < _combineTargets.Length; i++) {
				if (_combineTargets[i] == null) {
					if (rootCombineRect.activeSelf) {
						slotsCombineRect[i].GetComponent<UICheckbox>().isChecked = true;
						_selectedCombine = slotsCombineRect[i];
					}
					else if (rootCombineTri.activeSelf) {
						slotsCombineTri[i].GetComponent<UICheckbox>().isChecked = true;
						_selectedCombine = slotsCombineTri[i];
					}
					else if (rootCombineCircle.activeSelf) {
						slotsCombineCircle[i].GetComponent<UICheckbox>().isChecked = true;
						_selectedCombine = slotsCombineCircle[i];
					}
					
					break;
				}
			}
			
			InvalidateCombineInfo();
			InvalidateRuneList();
			InvalidateRuneDesc();
			InvalidateButtonState();
			
			return;
		}
		
		var itemUid = _selectedRune.ItemUid;
		var id 		= _monsterInfo._id;
		
		GameClient.Instance.EquipRune(itemUid, id, delegate(ResponseType resposneType, LitJson.JsonData data) {
			if (resposneType == ResponseType.OK) {
                // Before must run ahead of the rune and stat changes so it records the old battle
                // power, which After compares against.
                TrainingCenterScene.Instance.BattlePowerUpWidget.Before(_monsterInfo);

                // The rune being replaced goes back into the cached inventory, the new one is set
                // on the monster and removed from the inventory, and applyAndCalcAll recalculates
                // the monster's stats from its runes.
                var itemSchemaToUnequip = _monsterInfo.getRuneWithItemKindType(runeEquipWidget.selectedEquip.kindType);
                if (itemSchemaToUnequip != null) {
                  	Session.Instance.teamInfo.inventory.Add(itemSchemaToUnequip);
                }

                _monsterInfo.setRuneWithItemKindType(runeEquipWidget.selectedEquip.kindType, _selectedRune.ItemInfo);
                _monsterInfo.applyAndCalcAll();

                Session.Instance.teamInfo.removeItem(_selectedRune.ItemUid);
				
                runeEquipWidget.Invalidate();
                InvalidateRuneList();
                InvalidateRuneDesc();
                InvalidateButtonState();
				
                TrainingCenterScene.Instance.BattlePowerUpWidget.After(false);
                
                return true;
			}
			
			return false;
		});
	}
	
	/// <summary>
	/// In combine mode the slot is found by comparing ItemSchema references, unlike
	/// CheckIsInCombineTargets, which compares uids. If no slot holds the same reference, only the
	/// refresh runs.
	/// </summary>
	private void UnequipRune() {
		if (chkCombine.isChecked) {
			int idx = -1;
			for (int i = 0; i < _combineTargets.Length; i++) {
				if (_combineTargets[i] == _selectedRune.ItemInfo) {
					idx = i;
					break;
				}
			}
			if (idx != -1) {
				if (rootCombineRect.activeSelf) {
					slotsCombineRect[idx].Set(null);
				}
				else if (rootCombineTri.activeSelf) {
					slotsCombineTri[idx].Set(null);
				}
				else if (rootCombineCircle.activeSelf) {
					slotsCombineCircle[idx].Set(null);
				}
				
				_combineTargets[idx] = null;
			}
			
			InvalidateCombineInfo();
			InvalidateRuneList();
			InvalidateRuneDesc();
			InvalidateButtonState();
			
			return;
		}
		
		ItemSchema equippedRune = _monsterInfo.getRuneWithItemKindType(runeEquipWidget.selectedEquip.kindType);
		var id = _monsterInfo._id;
		// The server call passes the equipped rune's itemType with the monster id. On OK the rune
		// returns to the cached inventory and the slot kind is cleared before stats are
		// recalculated.
		GameClient.Instance.UnequipRune(equippedRune.itemType, id, delegate(ResponseType resposneType, LitJson.JsonData data) {
			if (resposneType == ResponseType.OK) {
                TrainingCenterScene.Instance.BattlePowerUpWidget.Before(_monsterInfo);
                
                Session.Instance.teamInfo.inventory.Add(equippedRune);

                _monsterInfo.setRuneWithItemKindType(runeEquipWidget.selectedEquip.kindType, null);
                _monsterInfo.applyAndCalcAll();
				
                runeEquipWidget.Invalidate();
                InvalidateRuneList();
                InvalidateRuneDesc();
                InvalidateButtonState();
                
                TrainingCenterScene.Instance.BattlePowerUpWidget.After(false);
                
                return true;
            }
			
			return false;
		});
	}
	
	private void OnSelectEquipContext() {
		InvalidateRuneList();
		InvalidateRuneDesc();
		InvalidateButtonState();
	}
	
	/// <summary>
	/// Entering combine mode drops any half-filled targets and returns to shape selection.
	/// </summary>
	private void OnSelectCombineContext() {
		ClearCombineState();
		InvalidateRuneList();
		InvalidateRuneDesc();
		InvalidateButtonState();
	}
	
	private void ClearCombineTargets() {
		for (int i = 0; i < _combineTargets.Length; i++) {
			_combineTargets[i] = null;
		}
	}
	
	/// <summary>
	/// Empty slots are skipped, and runes are matched by itemUid.
	/// </summary>
	private bool CheckIsInCombineTargets(ItemSchema item) {
		for (int i = 0; i < _combineTargets.Length; i++) {
			if (_combineTargets[i] == null) {
				continue;
			}
			
			if (_combineTargets[i].itemUid == item.itemUid) {
				return true;
			}
		}
		
		return false;
	}
	
	private ItemSchema GetFirstCombineTarget() {
		for (int i = 0; i < _combineTargets.Length; i++) {
			if (_combineTargets[i] != null) {
				return _combineTargets[i];
			}
		}
		
		return null;
	}
	
	private bool CanCombine() {
		for (int i = 0; i < _combineTargets.Length; i++) {
			if (_combineTargets[i] == null) {
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Gives the first placed target's itemType plus one, for example 105 becomes 106, or -1 when
	/// no slot is filled.
	/// </summary>
	private int GetCraftedRuneType() {
		for (int i = 0; i < _combineTargets.Length; i++) {
			if (_combineTargets[i] != null) {
				return _combineTargets[i].itemType + 1;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// When onlySlots is true, the selected slot and the open shape panel stay, and only the
	/// targets and slot widgets are emptied. When false, the panel also goes back to category
	/// selection.
	/// </summary>
	private void ClearCombineState(bool onlySlots = false) {
		if (!onlySlots) {
			_selectedCombine = null;
			
			rootCombineCat.SetActive(true);
			rootCombineSel.SetActive(false);
		}
		
		ClearCombineTargets();
		
		foreach (var rune in slotsCombineRect) {
			rune.Set(null);
		}
		
		foreach (var rune in slotsCombineTri) {
			rune.Set(null);
		}
		
		foreach (var rune in slotsCombineCircle) {
			rune.Set(null);
		}
	}
	
	/// <summary>
	/// Shows the rectangle slots, checks and selects slot 0, and clears the target array before
	/// refreshing. The triangle and circle handlers below do the same for their own slots.
	/// </summary>
	private void OnSelectRectangleCombine() {
		rootCombineCat.SetActive(false);
		rootCombineSel.SetActive(true);

		rootCombineRect.SetActive(true);
		rootCombineTri.SetActive(false);
		rootCombineCircle.SetActive(false);
		
		var chk = slotsCombineRect[0].GetComponent<UICheckbox>();
		chk.startsChecked = chk.isChecked = true;
		_selectedCombine = slotsCombineRect[0];
		
		ClearCombineTargets();

		InvalidateCombineInfo();
		InvalidateRuneList();
		InvalidateRuneDesc();
		InvalidateButtonState();
	}
	
	private void OnSelectTriangleCombine() {
		rootCombineCat.SetActive(false);
		rootCombineSel.SetActive(true);

		rootCombineRect.SetActive(false);
		rootCombineTri.SetActive(true);
		rootCombineCircle.SetActive(false);
		
		var chk = slotsCombineTri[0].GetComponent<UICheckbox>();
		chk.startsChecked = chk.isChecked = true;
		_selectedCombine = slotsCombineTri[0];
		
		ClearCombineTargets();
		
		InvalidateCombineInfo();
		InvalidateRuneList();
		InvalidateRuneDesc();
		InvalidateButtonState();
	}
	
	private void OnSelectCircleCombine() {
		rootCombineCat.SetActive(false);
		rootCombineSel.SetActive(true);

		rootCombineRect.SetActive(false);
		rootCombineTri.SetActive(false);
		rootCombineCircle.SetActive(true);
		
		var chk = slotsCombineCircle[0].GetComponent<UICheckbox>();
		chk.startsChecked = chk.isChecked = true;
		_selectedCombine = slotsCombineCircle[0];
		
		ClearCombineTargets();
		
		InvalidateCombineInfo();
		InvalidateRuneList();
		InvalidateRuneDesc();
		InvalidateButtonState();
	}
	
	/// <summary>
	/// Needs all five targets. Every target's uid is sent, and the first uid is also passed as a
	/// separate argument.
	/// </summary>
	private void CraftRune() {
		if (!CanCombine()) {
			return;
		}
		
		List<string> uids = new List<string>();
		for (int i = 0; i < _combineTargets.Length; i++) {
			uids.Add(_combineTargets[i].itemUid);
		}
		
		GameClient.Instance.CraftRune(uids, uids[0], delegate(ResponseType responseType, LitJson.JsonData data) {
			if (responseType == ResponseType.OK) {
				// On OK the crafted item is added to the cached inventory and the five consumed
				// runes are removed. The shape stays open with its slots emptied, and a reward
				// window shows the new item.
				ItemSchema schema = Serialize.deserializeFromJson<ItemSchema>(data["addedItem"]);
				Session.Instance.teamInfo.inventory.Add(schema);
				
				for (int i = 0; i < _combineTargets.Length; i++) {
					Session.Instance.teamInfo.removeItem(_combineTargets[i].itemUid);
				}
				
				ClearCombineState(true);
				InvalidateCombineInfo();
				InvalidateRuneList();
				InvalidateRuneDesc();
				InvalidateButtonState();
				
				RewardWindow.Show_Item(schema.itemType, schema.numItems, schema.randSeed, delegate() {
				});
				
				return true;
			}
			
			return false;
		});
	}
}
