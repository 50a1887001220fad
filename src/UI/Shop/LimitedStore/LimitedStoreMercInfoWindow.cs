/*
 * Shows the details of a monster event from the limited store and lets the player preview or buy
 * it. Show loads the window prefab, places it under the camera and calls ShowWindow. ShowWindow
 * fills the title, price, event type and date text and adds one list entry per unit, selecting the
 * first. Select records the chosen entry and shows its race in monsterInfoWidget. ShowMonsterInfo
 * builds a preview monster from that entry, and Buy runs the same purchase flow as the list widget
 * but closes this window first.
 */
using System;
using System.Collections.Generic;
using Core;
using LitJson;
using UnityEngine;

public class LimitedStoreMercInfoWindow : MonoBehaviour
{
	private static LimitedStoreMercInfoWindow instance;
	public static LimitedStoreMercInfoWindow Instance
	{
		get{ return instance; }
	}
	
	public UILabel labelTitle;
	public UILabel labelEventType;
	public UILabel labelDesc;
	public UILabel labelPrice;

	public GameObject itemPrefab;
	public UIGrid grid;

	public GameObject stateNotSelected;
	public GameObject stateSelected;
	public MonsterInfoWidget monsterInfoWidget;

	private ServiceEventScheduleSchema _evt;
	
	public static LimitedStoreMercInfoWindow Show(ServiceEventScheduleSchema evt)
	{
		GameObject obj = ResourceManager.LoadByPath("Ui/_Prefab/Shop/LimitedShop_MercWindow_Prefab");
		LimitedStoreMercInfoWindow window = obj.GetComponent<LimitedStoreMercInfoWindow>();
		UIUtil.AttachToCamera(obj);
		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		window.ShowWindow(evt);
		return window;
	}
	
	private void ShowWindow(ServiceEventScheduleSchema evt)
	{
		// Instance points to the most recently shown window until Close clears it.
		instance = this;
		_evt = evt;

		stateNotSelected.SetActive(true);
		stateSelected.SetActive(false);

		labelTitle.text = LimitedStoreItemWidget.GetName(evt);
		labelPrice.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.10"), evt.data.gotchaRouletteInfo.price.ToString("N0"));
		
		// Same type text rule as the list widget, except that an unknown gotchaEventType clears
		// the label.
		if (evt.data.gotchaRouletteInfo.units.Count == 1)
		{
			labelEventType.text = Localizer.LT("code.limitedstoremercinfowindow.cs.5");
		}
		else if (evt.data.gotchaEventType == 0)
		{
			labelEventType.text = Localizer.LT("code.limitedstoremercinfowindow.cs.1");
		}
		else if (evt.data.gotchaEventType == 1)
		{
			labelEventType.text = Localizer.LT("code.limitedstoremercinfowindow.cs.2");
		}
		else
		{
			labelEventType.text = string.Empty;
		}

		// desc
		DateTime startDate = TimeUtil.ConvertToDateTime(evt.startDate);
		DateTime endDate = TimeUtil.ConvertToDateTime(evt.endDate);
		// Any limit other than 99999 picks the text that takes the per-team limit as an extra
		// ninth format argument.
		if (evt.data.gotchaLimitPerTeam != 99999)
		{
			string origText = Localizer.LT("code.limitedstoremercinfowindow.cs.3");
			// The end hour is rounded up when minutes remain, so an end of 14:30 is shown as hour
			// 15 and 14:00 as 14; minutes are never passed to the text.
			string convertText = string.Format(origText, startDate.Year, startDate.Month, startDate.Day, startDate.Hour, 
				endDate.Year, endDate.Month, endDate.Day, endDate.Hour + (endDate.Minute > 0 ? 1 : 0), evt.data.gotchaLimitPerTeam);
			
			labelDesc.text = convertText;
		}
		else
		{
			string origText = Localizer.LT("code.limitedstoremercinfowindow.cs.4");
			string convertText = string.Format(origText, startDate.Year, startDate.Month, startDate.Day, startDate.Hour, 
				endDate.Year, endDate.Month, endDate.Day, endDate.Hour + (endDate.Minute > 0 ? 1 : 0));
			
			labelDesc.text = convertText;
		}

		bool first = true;
		foreach (UnitInfo unitInfo in evt.data.gotchaRouletteInfo.units)
		{
			GameObject item = Instantiate(itemPrefab) as GameObject;
			LimitedStoreMercInfoWindowItem itemInfo = item.GetComponent<LimitedStoreMercInfoWindowItem>();
			itemInfo.Set(unitInfo);
			
			UICheckbox check = item.GetComponent<UICheckbox>();
			// Setting radioButtonRoot to the grid puts all entries in one radio group, so checking
			// one unchecks the rest.
			check.radioButtonRoot = grid.transform;
			
			// The first unit is checked and selected before it is parented to the grid; with no
			// units nothing is selected and stateNotSelected stays visible.
			if (first)
			{
				check.startsChecked = true;
				check.isChecked = true;
				Select(item);
				first = false;
			}
			
			UIUtil.BindButtonMessage(item, gameObject, "Select");
			NGUITools.AddChildInstance(grid.gameObject, item);
		}
		
		// Every grid under the window, inactive ones included, is told to lay out its children
		// again because entries were just added.
		UIGrid[] grids = GetComponentsInChildren<UIGrid>(true);
		if (grids != null)
		{
			foreach (UIGrid g in grids)
			{
				g.repositionNow = true;
			}
		}
	}
	
	public void Close()
	{
		instance = null;
		DestroyObject (gameObject);
	}
	
	private GameObject _selectedItem;
	/// <summary>
	/// Select reads the entry's LimitedStoreMercInfoWindowItem, so the argument must be one of the
	/// entries built in ShowWindow.
	/// </summary>
	private void Select(GameObject selected)
	{
		_selectedItem = selected;

		stateNotSelected.SetActive(false);
		stateSelected.SetActive(true);

		LimitedStoreMercInfoWindowItem itemInfo = selected.GetComponent<LimitedStoreMercInfoWindowItem>();
		monsterInfoWidget.Set(itemInfo.UnitInfo.raceType, 1, -1);
	}
	
	private void ShowMonsterInfo()
	{
		// Nothing happens until an entry is selected; ShowWindow selects the first one whenever
		// the event has units.
		if ( _selectedItem != null )
		{
			string msgToConfirm = Localizer.LT("code.limitedstoremercinfowindow.cs.6");
			MessageWindow.Show( msgToConfirm, delegate ( MessageWindowResultType result ) {
				if ( result == MessageWindowResultType.Yes )
				{
					LimitedStoreMercInfoWindowItem itemInfo = _selectedItem.GetComponent<LimitedStoreMercInfoWindowItem>();
					
					// temp monster
					MonsterRaceInfo info = BalanceManager.getMonsterParameter().findRaceInfo(itemInfo.UnitInfo.raceType);
					// The preview monster is generated for the race at the highest level allowed
					// for its grade, and its level is then set to its own maxLevel.
					int maxLevel = BalanceManager.getMonsterParameter().getMaxMonsterLevel(info.grade);
					Core.MonsterInfo monster = Sandbox.generatorMonsterEx(-1, itemInfo.UnitInfo.raceType, maxLevel, 0, -1);
					monster.level = monster.maxLevel;
					
					// The scene parameters are filled before SceneLoader.Load is called, so the
					// MonsterInfo scene opens on this preview monster.
					MonsterInfoSceneParams sceneParam = SceneParam.NewInstance<MonsterInfoSceneParams>();
					sceneParam.MonsterInfo = monster;
					SceneLoader.Instance.Load( SceneType.MonsterInfo );
				}
			});
		}
	}

	private void Buy()
	{
		int price = _evt.data.gotchaRouletteInfo.price;
		string msg = string.Format(Localizer.LT("code.limitedstoreitemwidget.cs.3"), price.ToString("N0"), LimitedStoreItemWidget.GetName(_evt));
		
		MessageWindow.Show(msg, delegate(MessageWindowResultType result) {
			if (result == MessageWindowResultType.Yes)
			{
				GameClient.Instance.GotchaEventMonster(_evt._id, delegate(ResponseType responseType, JsonData data) {
					if (responseType == ResponseType.OK)
					{
						// The window is closed before local data is updated and the rewards are
						// shown.
						Close();
						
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

						// Rewards are shown one after another, as in
						// LimitedStoreItemWidget.BuyMonster.
						int idx = 0;
						
						RewardWindow.RewardWindowCloseCallback callback = null;
						callback = delegate() {
							if (idx >= addedMonsters.Count)
								return;
							
							Core.MonsterInfo info = addedMonsters[idx++];
							RewardWindow.Show_Monster(info, callback);
						};
						
						callback();


						return true;
					}
					return false;
				});
			}
		});
	}
}
