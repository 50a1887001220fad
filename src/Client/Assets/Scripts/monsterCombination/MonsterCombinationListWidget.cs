/*
 * Paged list of every combine recipe in MonsterCombineData. Each page item is a
 * MonsterCombineItemWidget built from the prefab. Choosing one passes its recipe to the
 * combination scene's material list, which then shows what the recipe needs. Show rebuilds the
 * list and re-applies an earlier selection.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

public class MonsterCombinationListWidget : PageControl
{
	public GameObject ItemPrefab;
	
	private bool _init = false;
	private List<MonsterCombineInfo> _combineList;
	private MonsterCombineItemWidget _selectedItem = null;
	
	public void Show()
	{
		bool prevVisible = _selectedItem != null;
		
		gameObject.SetActive(true);
		Init();
		
		if (prevVisible)
		{
			// _selectedItem is cleared first because Select returns early when the same widget is
			// chosen again, and without this the material list would not be refreshed.
			MonsterCombineItemWidget prevItem = _selectedItem;
			_selectedItem = null;
			Select(prevItem.gameObject);
		}
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	void Select(GameObject obj)
	{
		MonsterCombineItemWidget item = obj.GetComponent<MonsterCombineItemWidget>();
		if (_selectedItem == item)
			return;
		_selectedItem = item;
		if (_selectedItem == null)
			return;
		MonsterCombinationScene.Instance.MaterialList.SetMixMonsterNeedList(_selectedItem.CombineInfo);
	}

	/// <summary>
	/// Both branches rebuild from MonsterCombineData; _init only records that a first call
	/// happened.
	/// </summary>
	void Init()
	{
		if (_init)
		{
			Invalidate(true);
			return;
		}
		_init = true;
		
		Invalidate(true);
	}
	
	public void Invalidate(bool rebuild = false)
	{
		if(rebuild)
		{
            _combineList = MonsterCombineData.Instance.CombineList;
		}
		
		RefreshPage(_combineList.Count, 100);
	}
	
	protected override GameObject CreatePageItem(int listIndex, int itemIndex)
	{
        MonsterCombineInfo combine = _combineList[itemIndex];
		GameObject item = Instantiate(ItemPrefab) as GameObject;
		if (item != null)
		{
			MonsterCombineItemWidget itemWidget = item.GetComponent<MonsterCombineItemWidget>();
            itemWidget.Set(combine);
			return item;
		}
		return null;
	}
	
	/// <summary>
	/// Collects collectable, non-offering races sorted by group type and then grade, both
	/// ascending; for example, group 1 grade 3 comes before group 2 grade 1.
	/// </summary>
	private List<MonsterRaceInfo> BuildRaceInfoList()
	{
		List<MonsterRaceInfo> infoList = new List<MonsterRaceInfo>();
		foreach (MonsterRaceInfo raceInfo in BalanceManager.getMonsterParameter().raceInfoMap.Values)
		{
			if (raceInfo.collectable == false || raceInfo.isOffering)
				continue;	
			
			infoList.Add(raceInfo);
		}
		infoList.Sort(delegate(MonsterRaceInfo a, MonsterRaceInfo b)
		{
			int groupA = MonsterRaceTypeUtil.getGroupType(a.type);
			int groupB = MonsterRaceTypeUtil.getGroupType(b.type);
			if (groupA < groupB)
				return -1;
			if (groupA > groupB)
				return 1;
			if (a.grade < b.grade)
				return -1;
			if (a.grade > b.grade)
				return 1;
			return 0;
		});
		return infoList;
	}
}
