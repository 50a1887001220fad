/*
 * Fills one entry of the limited store list from a ServiceEventScheduleSchema and drives its info
 * and purchase actions. Set stores the event, resets every icon, then picks the name, price, type
 * text and at most one icon from eventType (4 takes the monster path, 10 the item path), the unit
 * count and gotchaEventType. ShowEventInfo and Buy later read the stored event to open the
 * matching info window or to run BuyMonster or BuyItem. Both buy paths confirm the price through
 * MessageWindow, send the request, update the crystal count and team data, then show each reward
 * in turn.
 */
using System;
using System.Collections.Generic;
using Core;
using LitJson;
using UnityEngine;

public class LimitedStoreItemWidget : MonoBehaviour
{
	/// <summary>
	/// Event kept from Set; ShowEventInfo, Buy and both buy methods read it, so Set must run before
	/// any of them.
	/// </summary>
	private ServiceEventScheduleSchema _evt;

	public UILabel labelName;
	public UILabel labelPrice;
	public UILabel labelType;
	
	// single mon type icons
	public GameObject iconMonRand;
	public GameObject iconMonSet;

	// single item type icons
	public GameObject iconItemRand;
	public GameObject iconItemSet;

	public GameObject iconSingleMon;
	public GameObject iconSingleItem;
	public MonsterPortraitWidget monsterPortraitWidget;
	public GameObject monsterGrade;
	public ItemIconWidget itemIconWidget;
	
	public void Set( ServiceEventScheduleSchema evt )
	{
		_evt = evt;
		
		// clear icons
		iconMonRand.SetActive(false);
		iconMonSet.SetActive(false);
		iconItemRand.SetActive(false);
		iconItemSet.SetActive(false);
		iconSingleMon.SetActive(false);
		iconSingleItem.SetActive(false);
		
		labelName.text = GetName(_evt);
		labelPrice.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.10"), evt.data.gotchaRouletteInfo.price.ToString("N0"));
		
		// icon update
		if (evt.eventType == 4)
		{
			if (evt.data.gotchaRouletteInfo.units.Count == 1)
			{
				// single monster
				int raceId = evt.data.gotchaRouletteInfo.units[0].raceType;
				MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(raceId);
				int roleType = raceInfo.roleType;
				iconSingleMon.SetActive(true);
				monsterPortraitWidget.Set(raceId, roleType);
				MonsterDescTool.SetGrade(raceInfo.grade, monsterGrade);
			}
			else
			{
				// group
				if (evt.data.gotchaEventType == 0)
				{
					iconMonRand.SetActive(true);
				}
				else if (evt.data.gotchaEventType == 1)
				{
					iconMonSet.SetActive(true);
				}
			}
		}
		else if (evt.eventType == 10)
		{
			if (evt.data.gotchaRouletteInfo.units.Count == 1)
			{
				int type = evt.data.gotchaRouletteInfo.units[0].itemType;
				iconSingleItem.SetActive(true);
				itemIconWidget.Set(type);
			}
			else
			{
				if (evt.data.gotchaEventType == 0)
				{
					iconItemRand.SetActive(true);
				}
				else if (evt.data.gotchaEventType == 1)
				{
					iconItemSet.SetActive(true);
				}
			}
		}

		// name update
		if (evt.data.gotchaRouletteInfo.units.Count == 1)
		{
			// The type text depends only on unit count and gotchaEventType, not on eventType; a
			// group whose gotchaEventType is neither 0 nor 1 leaves the label's current text in
			// place.
			labelType.text = Localizer.LT("code.limitedstoreitemwidget.cs.5");
		}
		else if (evt.data.gotchaEventType == 0)
		{
			labelType.text = Localizer.LT("code.limitedstoreitemwidget.cs.1");
		}
		else if (evt.data.gotchaEventType == 1)
		{
			labelType.text = Localizer.LT("code.limitedstoreitemwidget.cs.2");
		}
	}

	private void ShowEventInfo()
	{
		if (_evt.eventType == 4)
		{
			LimitedStoreMercInfoWindow.Show(_evt);
		}
		else if (_evt.eventType == 10)
		{
			LimitedStoreItemInfoWindow.Show(_evt);
		}
	}

	/// <summary>
	/// Confirms the price, then asks the server for the monster event; on an OK response the
	/// returned crystal total replaces the local one, and every returned monster is deserialized,
	/// marked new and added to the team before any reward window opens.
	/// </summary>
	private void BuyMonster()
	{
		int price = _evt.data.gotchaRouletteInfo.price;
		string msg = string.Format(Localizer.LT("code.limitedstoreitemwidget.cs.3"), price.ToString("N0"), GetName(_evt));

		MessageWindow.Show(msg, delegate(MessageWindowResultType result) {
			if (result == MessageWindowResultType.Yes)
			{
				GameClient.Instance.GotchaEventMonster(_evt._id, delegate(ResponseType responseType, JsonData data) {
					if (responseType == ResponseType.OK)
					{
						// crystal update
						int newCrystal = (int)data["newCrystal"];
						Session.Instance.teamInfo.crystal = newCrystal;
						InfoBar.Refresh();
						
						// monster added
						
						List<Core.MonsterInfo> addedMonsters = new List<Core.MonsterInfo>();
						JsonData jsonMonsters = data["monsters"];
						for (int i = 0; i < jsonMonsters.Count; i ++)
						{
							Core.MonsterInfo monster = Serialize.deserializeFromJson<Core.MonsterInfo>(jsonMonsters[i].ToJson(false, true));
							monster.isNew = true;
							Session.Instance.teamInfo.addMonster(monster, true);
							Session.Instance.teamInfo.refreshMonster(monster._id);
							addedMonsters.Add(monster);
						}

						// The reward windows are chained: callback shows the monster at idx and
						// passes itself as the close callback, so closing one opens the next. With
						// three monsters it shows 0, 1 and 2, then idx is 3 and it returns; with
						// none, nothing is shown. It is declared null first so the delegate can
						// refer to itself.
						int idx = 0;
						
						RewardWindow.RewardWindowCloseCallback callback = null;
						callback = delegate() {
							if (idx >= addedMonsters.Count)
								return;
							
							Core.MonsterInfo info = addedMonsters[idx++];
							RewardWindow.Show_Monster(info, callback);
						};
						
						callback();
						
						// Returns true only for an OK response; any other response returns false
						// without touching local data.
						return true;
					}
					return false;
				});
			}
		});
	}
	
	/// <summary>
	/// Same flow as BuyMonster but for item events: the returned items go through
	/// Session.applyItemRewards, and the reward chain walks the list that call returns rather than
	/// the raw server list.
	/// </summary>
	private void BuyItem()
	{
		int price = _evt.data.gotchaRouletteInfo.price;
		string msg = string.Format(Localizer.LT("code.limitedstoreitemwidget.cs.3"), price.ToString("N0"), GetName(_evt));

		MessageWindow.Show(msg, delegate(MessageWindowResultType result) {
			if (result == MessageWindowResultType.Yes)
			{
				GameClient.Instance.GotchaEventItem(_evt._id, delegate(ResponseType responseType, JsonData data) {
					if (responseType == ResponseType.OK)
					{
						// crystal update
						int newCrystal = (int)data["newCrystal"];
						Session.Instance.teamInfo.crystal = newCrystal;
						InfoBar.Refresh();
						
						// item added
						List<ItemSchema> items = Serialize.deserializeListFromJson<ItemSchema>(data["addedItems"].ToJson(false, true));
						List<ItemSchema> addedItems = Session.Instance.applyItemRewards(items);

						int idx = 0;
						
						RewardWindow.RewardWindowCloseCallback callback = null;
						callback = delegate() {
							if (idx >= addedItems.Count)
								return;
							
							ItemSchema item = addedItems[idx++];
							RewardWindow.Show_Item(item.itemType, item.numItems, item.randSeed, callback);
						};
						
						callback();
						
						return true;
					}
					return false;
				});
			}
		});
	}
	
	private void Buy()
	{
		if (_evt.eventType == 4)
		{
			BuyMonster();
		}
		else if (_evt.eventType == 10)
		{
			BuyItem();
		}
	}
	
	/// <summary>
	/// Single-unit events are named after their monster race or item type; groups, and single units
	/// with any other eventType, fall back to the event title. LimitedStoreMercInfoWindow uses this
	/// for its title and purchase prompt as well.
	/// </summary>
	public static string GetName(ServiceEventScheduleSchema evt)
	{
		if (evt.data.gotchaRouletteInfo.units.Count == 1)
		{
			if (evt.eventType == 4)
			{
				int raceType = evt.data.gotchaRouletteInfo.units[0].raceType;
				return MonsterDescTool.BuildRaceName(raceType, false);
			}
			else if (evt.eventType == 10)
			{
				int itemType = evt.data.gotchaRouletteInfo.units[0].itemType;
				return ItemDescTool.BuildName(itemType, 0, false);
			}
			else
			{
				return evt.data.eventTitle;			// unknown
			}
		}
		else
		{
			return evt.data.eventTitle;
		}
	}
}
