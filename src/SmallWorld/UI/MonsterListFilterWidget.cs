/*
 * Holds the monster list's filter and sort state, which is edited through child sort, role and
 * attribute checkbox items, and applies that state to monster lists. Init finds the items,
 * including inactive ones, and routes their callbacks to the handlers here. A role or attribute
 * change must first pass PreCheckFilter. Each setter stores its value and, unless told not to,
 * raises OnFilterChanged so the owner can call FilterAndSort again. A value of -1 in a filter
 * field turns that filter off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Core;

public class MonsterListFilterWidget : MonoBehaviour
{
	#region FilterTarget
	private int filterAttr = -1;
	private int filterRole = -1;
	private int filterGrade = -1;

	private int sortType = 0;

	/// <summary>
	/// Uid of one monster to leave out of results; empty or null turns this off.
	/// </summary>
	private string filterExclusionMonsterUid = string.Empty;
	#endregion

	#region Widget
	private MonsterCollectionSortItem[] sortItems;
	private MonsterCollectionRoleFilterItem[] roleFilterItems;
	private MonsterCollectionMagicAttrFilterItem[] attrFilterItems;
	#endregion

	#region EventHandler
	public Action OnFilterChanged = null;
	#endregion

	#region EventHandler
	private void Awake() {
		this.Init();
	}
	
	/// <summary>
	/// Each array is looked up once. The null checks let Reset call this before Awake has run, as
	/// on an object that was never active, without wiring the handlers twice.
	/// </summary>
	private void Init() {
		if (sortItems == null) {
			sortItems = GetComponentsInChildren<MonsterCollectionSortItem>(true);
			foreach (MonsterCollectionSortItem item in sortItems) {
				item.onSelected = OnSortChanged;
			}
		}

		if (roleFilterItems == null) {
			roleFilterItems = GetComponentsInChildren<MonsterCollectionRoleFilterItem>(true);
			foreach (MonsterCollectionRoleFilterItem item in roleFilterItems) {
				item.onSelected = OnRoleFilterChanged;
			}
		}
		
		if (attrFilterItems == null) {
			attrFilterItems = GetComponentsInChildren<MonsterCollectionMagicAttrFilterItem>(true);
			foreach (MonsterCollectionMagicAttrFilterItem item in attrFilterItems) {
				item.onSelected = OnAttrFilterChanged;
			}
		}
	}
	
	/// <summary>
	/// Tests a role and attribute pair against the team's monsters without keeping it. The pair is
	/// swapped into the fields, monsters run through CheckFilter until the first match, and the old
	/// values are then restored. Grade and exclusion still apply during the test. If nothing
	/// matches, an error notice is shown and false is returned.
	/// </summary>
	private bool PreCheckFilter(int roleFilter, int attrFilter) {
		int tempRole = filterRole;
		int tempAttr = filterAttr;
		filterRole = roleFilter;
		filterAttr = attrFilter;
		
		int count = 0;
		for (int i = 0; i < Session.Instance.teamInfo.monsters.Count; i++) {
			if(CheckFilter(Session.Instance.teamInfo.monsters[i])){
				count++;
				break;
			}
		}
		bool ret = count > 0;
		filterRole = tempRole;
		filterAttr = tempAttr;
		if(!ret){
			NoticeWindow.Show(Localizer.LT("code.monsterlistfilterwidget.cs.1"), NoticeWindow.NoticeType.Error);
		}
		return ret;
	}
	
	void OnSortChanged(int sortType)
	{
		SetSortType(sortType);
	}
	
	void OnRoleFilterChanged(int roleFilter)
	{
		if(PreCheckFilter(roleFilter, filterAttr)){
			SetBattleTypeFilter(roleFilter);
		}else {
			// The choice was refused, so the item for the role still in force is ticked again to
			// keep the checkboxes in line with filterRole.
			foreach(MonsterCollectionRoleFilterItem item in roleFilterItems){
				if((int)item.BattleType == filterRole){
					item.GetComponent<UICheckbox>().isChecked = true;
					break;
				}
			}
		}
	}
	
	void OnAttrFilterChanged(int attrFilter)
	{
		if(PreCheckFilter(filterRole, attrFilter)){
			SetMagicAttrFilter(attrFilter);
		}else {
			// Same rollback for the attribute items, keyed on filterAttr.
			foreach(MonsterCollectionMagicAttrFilterItem item in attrFilterItems){
				if((int)item.MagicAttrType == filterAttr){
					item.GetComponent<UICheckbox>().isChecked = true;
					break;
				}
			}
		}
	}

	void OnFilterPressed(){
		gameObject.SetActive(true);
	}
	void OnResetPressed(){
		Reset();
	}

	/// <summary>
	/// Returns to grade sort, role None and all attributes. Only the last setter passes true, so
	/// listeners get a single OnFilterChanged after all three values are set.
	/// </summary>
	public void Reset(){
		Init();
		foreach(MonsterCollectionSortItem item in sortItems){
			if((int)item.SortType == (int)MonsterSortWidget.SortType.Grade){
				item.GetComponent<UICheckbox>().isChecked = true;
				break;
			}
		}
		
		foreach(MonsterCollectionRoleFilterItem item in roleFilterItems){
			if(item.BattleType == MonsterBattleType.None){
				item.GetComponent<UICheckbox>().isChecked = true;
				break;
			}
		}
		
		foreach(MonsterCollectionMagicAttrFilterItem item in attrFilterItems){
			if(item.MagicAttrType == MagicAttrEnumType.AllAttr){
				item.GetComponent<UICheckbox>().isChecked = true;
				break;
			}
		}
		
		SetSortType((int)MonsterSortWidget.SortType.Grade, false);
		SetBattleTypeFilter(-1, false);
		SetMagicAttrFilter(-1, true);
	}

	void OnClosePressed(){
		gameObject.SetActive(false);
	}

	public void NotifyFilterChanged(){
		if(OnFilterChanged != null){
			OnFilterChanged();
		}
	}

	internal bool CheckFilter(MonsterInfo monster) {
		MonsterRaceInfo raceInfo = monster.getRaceInfo();
		// Offering races are left out whatever the filters are.
		if(raceInfo.isOffering){
			return false;
		}
		if(!string.IsNullOrEmpty(filterExclusionMonsterUid) && monster._id == filterExclusionMonsterUid){
			return false;
		}
		// This is a bit test. A filterAttr of 4 with a race value of 6 gives 4 & 6 = 4 and passes;
		// a race value of 3 gives 0 and the monster is dropped.
		if(filterAttr != -1 && (filterAttr & raceInfo.magicAttrType) == 0){
			return false;
		}
		if(filterRole != -1 && filterRole != monster.getBattleType()){
			return false;
		}
		if(filterGrade != -1 && filterGrade != monster.grade){
			return false;
		}
		return true;
	}

	/// <summary>
	/// Each comparison puts rhs first, so every order is descending: with grades 5 and 3, the
	/// grade-5 monster sorts ahead. In the tactics cases false ranks below true, so monsters in
	/// those tactics come first. MagicAttr has no case and falls to default, sorting by grade.
	/// </summary>
	internal int Sort(MonsterInfo lhs, MonsterInfo rhs){
		switch ((MonsterSortWidget.SortType) sortType) {
			case MonsterSortWidget.SortType.Grade:
				return rhs.grade.CompareTo(lhs.grade);
			case MonsterSortWidget.SortType.Level:
				return rhs.level.CompareTo(lhs.level);
			case MonsterSortWidget.SortType.BattlePower:
				return rhs.getBattlePower().CompareTo(lhs.getBattlePower());

			case MonsterSortWidget.SortType.AdventureTactics: {
				bool rhsValue = (Session.Instance.teamInfo.isMonsterInTactics(rhs, ContentTacticsRule.Type.Adventure) ||
					Session.Instance.teamInfo.isMonsterInTactics(rhs, ContentTacticsRule.Type.StoryAdventure));
				bool lhsValue = (Session.Instance.teamInfo.isMonsterInTactics(lhs, ContentTacticsRule.Type.Adventure) ||
					Session.Instance.teamInfo.isMonsterInTactics(lhs, ContentTacticsRule.Type.StoryAdventure));
				return rhsValue.CompareTo(lhsValue);
			}

			case MonsterSortWidget.SortType.ColosseumTactics: {
				bool rhsValue = (Session.Instance.teamInfo.isMonsterInTactics(rhs, ContentTacticsRule.Type.Colosseum) ||
					Session.Instance.teamInfo.isMonsterInTactics(rhs, ContentTacticsRule.Type.EvilColosseum));
				bool lhsValue = (Session.Instance.teamInfo.isMonsterInTactics(lhs, ContentTacticsRule.Type.Colosseum) ||
					Session.Instance.teamInfo.isMonsterInTactics(lhs, ContentTacticsRule.Type.EvilColosseum));
				return rhsValue.CompareTo(lhsValue);
			}

			case MonsterSortWidget.SortType.SurvivalTactics: {
				bool rhsValue = Session.Instance.teamInfo.isMonsterInTactics(rhs, ContentTacticsRule.Type.Survival);
				bool lhsValue = Session.Instance.teamInfo.isMonsterInTactics(lhs, ContentTacticsRule.Type.Survival);
				return rhsValue.CompareTo(lhsValue);
			}

			default:
				return rhs.grade.CompareTo(lhs.grade);
		}
	}

	/// <summary>
	/// Returns a new list and leaves the input as it is; null input gives an empty list. List.Sort
	/// is not stable, so monsters with equal keys may come out in any order.
	/// </summary>
	internal List<MonsterInfo> FilterAndSort(List<MonsterInfo> monsters) {
		if (monsters == null) {
			return new List<MonsterInfo>();
		}
		List<MonsterInfo> filtered = monsters.FindAll(m => CheckFilter(m));
		filtered.Sort(Sort);
		return filtered;
	}
	#endregion

	#region FilterTarget
	public void SetBattleTypeFilter(int newFilter, bool invalidate = true) {
		filterRole = newFilter;
		if (invalidate) {
			NotifyFilterChanged();
		}
	}
	
	public void SetMagicAttrFilter(int magicAttrType, bool invalidate = true) {
		filterAttr = magicAttrType;
		if (invalidate) {
			NotifyFilterChanged();
		}
	}
	
	public void SetGradeFilter(int gradeType, bool invalidate = true) {
		filterGrade = gradeType;
		if (invalidate) {
			NotifyFilterChanged();
		}
	}
	
	public void SetSortType(int sortType, bool invalidate = true){
		this.sortType = sortType;
		if (invalidate) {
			NotifyFilterChanged();
		}
	}
	
	public void SetExclusionByMonsterUid(string monsterUid, bool invalidate = true) {
		filterExclusionMonsterUid = monsterUid;
		if (invalidate) {
			NotifyFilterChanged();
		}
	}
	#endregion
	/// <summary>
	/// Only role and attribute count here; grade, sort and exclusion do not change the result.
	/// </summary>
	public bool IsFiltered(){
		if(filterAttr != -1 || filterRole != -1){
			return true;
		}
		return false;
	}
}
