/*
 * Pages a monster list through PageControl, passing it through an optional MonsterListFilterWidget
 * and tracking which monsters are selected. Set stores the source list. Invalidate, also run when
 * the filter reports a change, rebuilds the filtered list, clears the selection and refreshes the
 * page. CreatePageItem spawns one MonsterButtonWidget per filtered entry. Checkbox clicks reach
 * OnSelectedItem, which updates the selection and fires the selection events.
 */
using System.Collections.Generic;
using UnityEngine;

using Core;

public class MonsterListWidget : PageControl
{
	#region Properties
	public MonsterInfo Selected {
		get { return _selection.Count > 0 ? _selection[0] : null; }
	}
	
	public List<MonsterInfo> Selection {
		get { return _selection; }
	}

	public MonsterListFilterWidget filter;

	public GameObject ButtonStateFind;
	public GameObject ButtonStateFiltered;
	#endregion
	
	public class MonsterEvent : UnityEngine.Events.UnityEvent<MonsterInfo> {};
	public class SelectionEvent : UnityEngine.Events.UnityEvent {};

	#region Fields
	public MonsterEvent OnMonsterSelected = new MonsterEvent();
	public SelectionEvent OnSelectionChanged = new SelectionEvent();

	public GameObject Prefab;
	public UILabel MonsterCount;
	public int itemCount = 12;
	public int maxMultiSelectCount = 1;

	List<MonsterInfo> _selection = new List<MonsterInfo>();
	List<MonsterInfo> _filtered;
	List<MonsterInfo> _monsters;
	#endregion

	#region EventHandler
	void Awake(){
		if(this.filter != null){
			this.filter.OnFilterChanged = OnFilterChanged;
		}
	}

	public void OnFilterChanged() {
		Invalidate();
	}

	public void Set(List<MonsterInfo> monsters, bool invalidate = true) {
		_monsters = monsters;
		if (invalidate) {
			Invalidate();
		}
	}
	
	/// <summary>
	/// The count label and filtering both read _monsters, so Set must supply a list first. The
	/// label shows the unfiltered count against the team maximum, for example 40/120.
	/// </summary>
	public void Invalidate() {
		//몬스터 카운트를 갱신
		if (MonsterCount != null) {
			MonsterCount.text = string.Format("{0}/{1}",
				_monsters.Count,
				Session.Instance.teamInfo.getMaxNumMonsters());
		}

		if (filter != null) {
			_filtered = filter.FilterAndSort(_monsters);
		} else {
			_filtered = _monsters;
		}
		// Every refresh drops the selection and tells listeners, even when the filtered contents
		// are unchanged.
		_selection.Clear();
		OnSelectionChanged.Invoke();
		RefreshPage(_filtered.Count, itemCount, true);

		if(this.filter.IsFiltered()){
			this.ButtonStateFind.SetActive(false);
			this.ButtonStateFiltered.SetActive(true);
		}else {
			this.ButtonStateFind.SetActive(true);
			this.ButtonStateFiltered.SetActive(false);
		}
	}
	#endregion

	private bool CheckFilter(MonsterInfo monster) {
		return (filter != null) ? filter.CheckFilter(monster) : true;
	}

	#region Implementation
	protected override GameObject CreatePageItem(int listIndex, int itemIndex)
	{
		MonsterInfo monsterInfo = _filtered[itemIndex];
		
		GameObject go = Instantiate(Prefab) as GameObject;
		MonsterButtonWidget widget = go.GetComponent<MonsterButtonWidget>();
		widget.Set(monsterInfo);
		return go;
	}
	#endregion
	
	#region EventHandler
	public void OnSelectedItem(GameObject item) {
		UICheckbox checkbox = item.GetComponent<UICheckbox>();
		// A tick is undone when the selection already holds maxMultiSelectCount monsters. With a
		// limit of 3 and 3 selected, the fourth tick is cleared and nothing else changes.
		if (MultiSelect && checkbox.isChecked && _selection.Count >= maxMultiSelectCount) {
			checkbox.isChecked = false;
			return;
		}

		MonsterButtonWidget widget = item.GetComponent<MonsterButtonWidget>();
		if (checkbox.isChecked) {
			// false, because the checkbox already shows the new state.
			Select(widget.monsterInfo, false);
		} else {
			Unselect(widget.monsterInfo, false);
		}
	}
	#endregion
	
	#region Misc
	/// <summary>
	/// The page is the index divided by itemCount, so index 25 with 12 per page gives page 2. A
	/// monster not in _filtered gives -1, which also divides to page 0.
	/// </summary>
	internal void MovePageWithMonsterInfo(MonsterInfo monsterInfo) {
		int index = _filtered.FindIndex(m => m._id == monsterInfo._id);
		int page = index / itemCount;
		if (page != _currentPage) {
			MovePage(page);
		}
	}
	internal void Select(MonsterInfo monsterInfo, bool doChk = true) {
		if (!MultiSelect) {
			_selection.Clear();
		}
		_selection.Add(monsterInfo);
		OnSelectionChanged.Invoke();
		OnMonsterSelected.Invoke(monsterInfo);
		
		if (doChk) {
			// Only the first item list's children are visited. In single-select mode every row is
			// set, so the matching row is ticked and the rest are cleared; in multi-select mode
			// only the match is ticked.
			foreach (Transform child in ItemList[0].transform) {
				UICheckbox checkbox = child.GetComponent<UICheckbox>();
				MonsterButtonWidget widget = child.GetComponent<MonsterButtonWidget>();
				if (MultiSelect) {
					if (widget.monsterInfo._id == monsterInfo._id) {
						checkbox.isChecked = true;
						break;
					}
				} else {
					checkbox.isChecked = widget.monsterInfo._id == monsterInfo._id;
				}
			}
		}
	}
	
	public void Unselect(MonsterInfo monsterInfo, bool doUnchk = true) {
		_selection.Remove(monsterInfo);
		OnSelectionChanged.Invoke();
		
		if (doUnchk) {
			foreach (Transform child in ItemList[0].transform) {
				UICheckbox checkbox = child.GetComponent<UICheckbox>();
				MonsterButtonWidget widget = child.GetComponent<MonsterButtonWidget>();
				if (widget.monsterInfo == monsterInfo) {
					checkbox.isChecked = false;
					break;
				}
			}
		}
	}
	#endregion
}
