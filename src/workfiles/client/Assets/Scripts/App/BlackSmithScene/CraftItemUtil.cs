/*
 * Static helpers for the blacksmith crafting screen, reading craft and item data from
 * BalanceManager's item table and, for inventory checks, from Session's team info.
 * BuildCraftSequence walks backward from a target item through lower levels and lower grades to
 * list every craft step in order. SubtractCraftSequence drops steps already done, and
 * CalculateTotalCost folds the remaining steps into one summed CraftInfo, optionally offset by a
 * salvage refund. The other methods filter the craft map by kind, equip rules, grade or blueprint
 * ownership, and work out which missing materials can be bought and at what price.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Core;

public static class CraftItemUtil  
{
	/// <summary>
	/// Returns the crafts in the order they must be done, earliest first, ending with the craft of
	/// (itemType, itemLevel), or null if any item or craft along the way is missing. Each pass
	/// prepends the craft for the current item and then steps down a level; at level 1 it jumps to
	/// the last level of a lower-grade item of the same kind. Example: a level-3 target whose
	/// lower-grade item tops out at level 2 gives [..., lower L1, lower L2, L1, L2, L3], until a
	/// Recycle-grade item ends the walk.
	/// </summary>
	public static List<CraftInfo> BuildCraftSequence(int itemType, int itemLevel)
	{
		ItemInfo itemInfo = BalanceManager.getItemTable().createItemInfo(-1, itemType, itemLevel);
		if (itemInfo == null) return null;

		// The kind, race and role are fixed from the requested item, and every lower-grade item
		// chosen later must match them.
		int kindType = itemInfo.kindType;
		int reqRaceType = itemInfo.reqRaceType;
		int reqRoleType = itemInfo.reqRoleType;

		int resultItemType = itemType;
		int resultItemLevel = itemLevel;

		List<CraftInfo> sequence = new List<CraftInfo>();
	
		// find crafts
		do
		{
			CraftInfo craftInfo = BalanceManager.getItemTable().findCraft(resultItemType, resultItemLevel);
			if (craftInfo == null) return null;

			// Prepending keeps the list ordered from the first craft to the final one.
			sequence.Insert(0, craftInfo);

			if (resultItemLevel > 1)
			{
				--resultItemLevel;
			}
			else
			{
				itemInfo = BalanceManager.getItemTable().createItemInfo(-1, resultItemType, resultItemLevel);
				if (itemInfo == null) return null;

				int gradeSearchStart = itemInfo.grade;
				// A Recycle-grade item ends the chain after its own level-1 craft has been added.
				if(gradeSearchStart == (int)ItemGradeType.Recycle)
				{
					break;
				}
				else if (gradeSearchStart > (int)ItemGradeType.UncommonS)
				{
					// Grades above UncommonS drop straight to UncommonS rather than one step,
					// while lower grades drop by exactly one.
					gradeSearchStart = (int)ItemGradeType.UncommonS;
				}
				else
				{
					--gradeSearchStart;
				}

				bool foundCraft = false;
				foreach (CraftInfo info in BalanceManager.getItemTable().craftInfoMap.Values)
				{
					// Only crafts that produce an item's top level are candidates, so the walk
					// resumes from that item's highest level.
					if (!info.isLastLevel) continue;

					ItemInfo resultItem = BalanceManager.getItemTable().createItemInfo(-1, info.resultItemType, info.resultItemLevel);
					if (resultItem == null) return null;

					if (resultItem.kindType != kindType) continue;

					// A candidate with reqRaceType -1 or reqRoleType 9999 skips that check;
					// otherwise the value must equal the requested item's.
					if (resultItem.reqRaceType != -1 && resultItem.reqRaceType != reqRaceType) continue;
					if (resultItem.reqRoleType != 9999 && resultItem.reqRoleType != reqRoleType) continue;
					if (resultItem.grade != gradeSearchStart) continue;

					// The first match in craftInfoMap's enumeration order wins.
					resultItemType = info.resultItemType;
					resultItemLevel = info.resultItemLevel;
					foundCraft = true;

					break;
				}

				if (!foundCraft)
				{
					return null;
				}
			}
		} while (true);

		return sequence;
	}

	/// <summary>
	/// Returns a copy of target without any step whose result type and level also appear in source;
	/// target itself is not changed.
	/// </summary>
	public static List<CraftInfo> SubtractCraftSequence(List<CraftInfo> target, List<CraftInfo> source)
	{
		// computation intensive
		List<CraftInfo> result = new List<CraftInfo>(target);
		result.RemoveAll((CraftInfo t)=>{
			return source.FindIndex((CraftInfo s)=>{
				if (s.resultItemType==t.resultItemType&&s.resultItemLevel==t.resultItemLevel)
				{
					return true;
				}
				return false;
			})!=-1;
		});

		return result;
	}

	/// <summary>
	/// Sorts in place: blueprints come first, then higher grade (read from the level-1 item info of
	/// type x), then the larger item type. Example: two non-blueprints of equal grade with types 12
	/// and 7 order as 12 then 7, because b.x - a.x is negative.
	/// </summary>
	public static void SortCraftInfoCostItems(List<Tuple2> list)
	{
		list.Sort((Tuple2 a, Tuple2 b) =>
		{
			bool aIsBlueprint = ItemTypeUtil.isBlueprint(a.x);
			bool bIsBlueprint = ItemTypeUtil.isBlueprint(b.x);
			if (aIsBlueprint && !bIsBlueprint) return -1;
			if (bIsBlueprint && !aIsBlueprint) return 1;
			
			int aGrade = BalanceManager.getItemTable().createItemInfo(-1, a.x, 1).grade;
			int bGrade = BalanceManager.getItemTable().createItemInfo(-1, b.x, 1).grade;
			if (aGrade > bGrade) return -1;
			if (aGrade < bGrade) return 1;
			
			return b.x - a.x;
		});
	}

	/// <summary>
	/// Folds a sequence into one CraftInfo: the result fields come from the last step, gold and
	/// item counts are summed per item type, and then the salvage's gold and items are subtracted.
	/// Example: steps costing {A:2} and {A:3, B:1} with salvage {A:5} leave only B:1, because A
	/// nets to zero and is removed. Totals can end negative when the salvage gives back more than
	/// the steps cost.
	/// </summary>
	public static CraftInfo CalculateTotalCost(CraftInfo salvageInfo, List<CraftInfo> sequence)
	{
		CraftInfo newInfo = new CraftInfo();
		if (sequence.Count > 0)
		{
			CraftInfo last = sequence[sequence.Count - 1];
			newInfo.resultItemType = last.resultItemType;
			newInfo.resultItemLevel = last.resultItemLevel;
			newInfo.isLastLevel = last.isLastLevel;
			newInfo.reqTeamSkill = last.reqTeamSkill;
		}

		foreach (CraftInfo info in sequence)
		{
			newInfo.costGold += info.costGold;

			foreach (Tuple2 cost in info.costItems)
			{
				bool used = false;

				// Entries added to newInfo here are fresh Tuple2 objects, so growing cost2.y in
				// place does not alter the steps' own tuples.
				foreach (Tuple2 cost2 in newInfo.costItems)
				{
					if (cost2.x == cost.x)
					{
						cost2.y += cost.y;
						used = true;
						break;
					}
				}

				if (!used)
				{
					newInfo.costItems.Add(new Tuple2() { x = cost.x, y = cost.y });
				}
			}
		}

		if (salvageInfo != null)
		{
			newInfo.costGold -= salvageInfo.costGold;

			foreach (Tuple2 cost in salvageInfo.costItems)
			{
				bool used = false;

				foreach (Tuple2 cost2 in newInfo.costItems)
				{
					if (cost2.x == cost.x)
					{
						cost2.y -= cost.y;
						used = true;
						break;
					}
				}

				if (!used)
				{
					// A salvaged item that no step costs is kept as a negative count.
					newInfo.costItems.Add(new Tuple2() { x = cost.x, y = -cost.y });
				}
			}
		}

		// Only types that net to exactly zero are dropped; negative counts stay.
		newInfo.costItems.RemoveAll(reqItemInfo => reqItemInfo.y == 0);

		return newInfo;
	}

	/// <summary>
	/// Collects level-1 crafts of the given kind that the race and role can equip, other than
	/// excludeItemType (-1 turns that filter off), and whose costs include a blueprint. With
	/// invetoryBlueprintOnly, a single inventory stack must hold at least the needed count of one
	/// such blueprint; stacks are not summed.
	/// </summary>
	public static List<CraftInfo> GetCraftableListUsingBlueprint(int raceType, int roleType, int itemKindType, bool invetoryBlueprintOnly, int excludeItemType)
	{
		List<CraftInfo> buildCraftList = new List<CraftInfo>();

		// 모든 craft를 순횐하면서 내용물 중에 blueprint가 있는 것들만 리스트에 추가한다.
		foreach (CraftInfo info in BalanceManager.getItemTable().craftInfoMap.Values)
		{
			if (info.getResultItemInfo().kindType != itemKindType)
			{
				continue;
			}

			if (excludeItemType != -1 && info.resultItemType == excludeItemType)
			{
				continue;
			}

			if (info.resultItemLevel > 1)
			{
				continue;
			}

			if (!info.getResultItemInfo().canEquip(raceType, roleType))
			{
				continue;
			}

			foreach (var cost in info.costItems)
			{
				if (ItemTypeUtil.isBlueprint(cost.x))
				{
					if (invetoryBlueprintOnly)
					{
						bool used = false;
						foreach (ItemSchema item in Session.Instance.teamInfo.inventory)
						{
							// 인벤토리에 설계도가 하나라도 있는가?
							if (item.itemType == cost.x && item.numItems >= cost.y) 
							{
								buildCraftList.Add(info);
								used = true;
								break;
							}
						}
						// The breaks add each craft at most once, even when it has several
						// blueprint costs.
						if (used) break;
					}
					else
					{
						buildCraftList.Add(info);
						break;
					}
				}
			}
		}

		return buildCraftList;
	}

	/// <summary>
	/// True only when every blueprint cost of the craft is covered by a single inventory stack of
	/// that type, so a craft with no blueprint costs returns true. Non-blueprint costs are not
	/// checked.
	/// </summary>
	public static bool CheckHasBlueprint(int itemType, int itemLevel)
	{
		CraftInfo info = BalanceManager.getItemTable().findCraft(itemType, itemLevel);
		foreach (var cost in info.costItems)
		{
			if (ItemTypeUtil.isBlueprint(cost.x))
			{
				bool found = false;
				foreach (ItemSchema item in Session.Instance.teamInfo.inventory)
				{
					// 인벤토리에 설계도가 하나라도 있는가?
					if (item.itemType == cost.x && item.numItems >= cost.y) 
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					return false;
				}
			}
		}

		return true;
	}

	/// <summary>
	/// Returns the first last-level craft producing itemType in craftInfoMap's enumeration order,
	/// or null.
	/// </summary>
	public static CraftInfo FindLastLevelInfoOf(int itemType)
	{
		// 제작이 가능한 상태의 CraftInfo 중, 요청한 itemType의 최대 레벨의 CraftInfo를 반환
		foreach (CraftInfo info in BalanceManager.getItemTable().craftInfoMap.Values)
		{
			if (info.resultItemType != itemType)
			{
				continue;
			}

			if (info.isLastLevel)
			{
				return info;
			}
		}

		return null;
	}

	/// <summary>
	/// The same search, but by kind, equip rules and result grade instead of item type; it returns
	/// the first match in map order, or null.
	/// </summary>
	public static CraftInfo FindLastLevelInfoOf(int raceType, int roleType, int itemKindType, int grade)
	{
		// 제작이 가능한 상태의 CraftInfo 중, 요청한 itemType의 최대 레벨의 CraftInfo를 반환
		foreach (CraftInfo info in BalanceManager.getItemTable().craftInfoMap.Values)
		{
			if (info.getResultItemInfo().kindType != itemKindType)
			{
				continue;
			}
			
			if (!info.isLastLevel)
			{
				continue;
			}

			if (!info.getResultItemInfo().canEquip(raceType, roleType))
			{
				continue;
			}
			
			var item = BalanceManager.getItemTable().createItemInfo(-1, info.resultItemType, info.resultItemLevel);
			if (item != null && item.grade == grade)
			{
				return info;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Lists each cost item the team lacks with its shortfall, so needing 5 and owning 2 gives a
	/// count of 3; items already covered are left out. The gold and crystal totals are price times
	/// shortfall and are filled only when the shop can sell the whole list; otherwise they stay 0
	/// and outCanBuyAllItems is false. Other currencies, and items the shop doesn't list, add
	/// nothing.
	/// </summary>
	public static List<Tuple2> GetMaterialsToBuy(CraftInfo craftInfo, out int outCostGold, out int outCostCrystal, out bool outCanBuyAllItems)
	{
		outCostGold = 0;
		outCostCrystal = 0;
		outCanBuyAllItems = true;

		List<Tuple2> materialList = new List<Tuple2>();

		foreach (var tuple in craftInfo.costItems)
		{
			int teamNumItems = Session.Instance.teamInfo.countItem(tuple.x);
			int deficit = tuple.y - teamNumItems;

			if (deficit > 0)
			{
				materialList.Add(new Tuple2() { x = tuple.x, y = deficit });
			}
		}

		bool canBuy = MatShopManager.Instance.CanBuyMaterials(materialList, false, false);
		if (canBuy)
		{
			foreach (var tuple in materialList)
			{
				MatShopSalesItem shopItem = MatShopManager.Instance.FindSalesItem(tuple.x, false);

				if (shopItem != null)
				{
					if (shopItem.currency == "gold")
					{
						outCostGold += shopItem.price * tuple.y;
					}
					else if (shopItem.currency == "crystal")
					{
						outCostCrystal += shopItem.price * tuple.y;
					}
				}
			}
			outCanBuyAllItems = true;
		}
		else
		{
			outCanBuyAllItems = false;	// based on csv
		}

		return materialList;
	}

	/// <summary>
	/// Returns every craft that uses itemType as an ingredient, in any amount, in craftInfoMap
	/// order.
	/// </summary>
	public static List<CraftInfo> GetCraftableInfosWithItemType(int itemType)
	{
		var result = new List<CraftInfo>();
		foreach (CraftInfo info in BalanceManager.getItemTable().craftInfoMap.Values)
		{
			int foundIndex = info.costItems.FindIndex((Tuple2 cost) => {return cost.x == itemType;});
			if (foundIndex != -1)
			{
				result.Add(info);
			}
		}
		return result;
	}
}
