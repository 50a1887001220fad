/*
 * Fetches the special sales list from the server and shows its monster and item events as a list.
 * Show closes any open window, requests the list, syncs the game clock to the server tick and
 * keeps only events with eventType 4 or 10. It then loads the prefab, stores it in ActiveWindow
 * and calls Init, which sorts the events and builds one LimitedStoreItemWidget per event. Close,
 * reached through Show or Hide, resets the scroll panels, runs the caller's callback and clears
 * ActiveWindow.
 */
using System;
using System.Collections.Generic;
using Core;
using LitJson;
using UnityEngine;

public class LimitedStoreWindow : MonoBehaviour
{
	public static LimitedStoreWindow ActiveWindow;
	
	public GameObject itemPrefab;
	public UIGrid grid;

	private LimitedStoreWindowCallback resultCallback;

	private List<ServiceEventScheduleSchema> eventList = new List<ServiceEventScheduleSchema>();
	public List<ServiceEventScheduleSchema> EventList {
		get { return eventList; }
	}
	
	public static void Show(LimitedStoreWindowCallback callback)
	{
		// An open window is closed, running its callback, before the request is sent; if the
		// response is not OK, no new window appears.
		if (ActiveWindow != null)
			ActiveWindow.Close();

		GameClient.Instance.GetSpecialSalesList(delegate(ResponseType responseType, JsonData data) {
			if (responseType == ResponseType.OK)
			{
				long curTick = (long)data["curTick"];
				TimeManager.Instance.SyncTick(curTick);
				
				List<ServiceEventScheduleSchema> events = new List<ServiceEventScheduleSchema>();
				JsonData eventsData = data["events"];
				// A non-array events value yields an empty list, and the window still opens.
				if (eventsData.IsArray)
				{
					for (int i = 0; i < eventsData.Count; i ++)
					{
						ServiceEventScheduleSchema evt = Serialize.deserializeFromJson<ServiceEventScheduleSchema>(eventsData[i]);
						
						if (evt.eventType == 4
						    || evt.eventType == 10)
						{
							events.Add(evt);
						}
					}
				}

				GameObject obj = ResourceManager.LoadByPath("Ui/_Prefab/Shop/LimitedShop_Prefab");
				LimitedStoreWindow window = obj.GetComponent<LimitedStoreWindow>();
				UIUtil.AttachToCamera(obj);
				obj.transform.localPosition = Vector3.zero;
				obj.transform.localScale = Vector3.one;
				ActiveWindow = window;
				window.Init(events, callback);
				
				return true;
			}
			return false;
		});

	}
	
	public static void Hide()
	{
		if (ActiveWindow != null)
			ActiveWindow.Close ();
	}
	
	private void Init(List<ServiceEventScheduleSchema> evtList, LimitedStoreWindowCallback cb)
	{
		resultCallback = cb;
		eventList = evtList;

		// Events sort by eventType, then by gotchaEventType, both ascending: type 4 entries come
		// before type 10, and within a type gotchaEventType 0 comes before 1. List.Sort is not
		// stable, so ties may come out in any order.
		eventList.Sort(delegate(ServiceEventScheduleSchema a, ServiceEventScheduleSchema b) {
			if (a.eventType != b.eventType)
			{
				return a.eventType - b.eventType;
			}
			
			return a.data.gotchaEventType - b.data.gotchaEventType;
		});

		foreach(var evt in eventList)
		{
			GameObject item = Instantiate(itemPrefab) as GameObject;
			LimitedStoreItemWidget itemInfo = item.GetComponent<LimitedStoreItemWidget>();
			itemInfo.Set(evt);
			NGUITools.AddChildInstance(grid.gameObject, item); 

			item.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		}

		UIGrid[] grids = GetComponentsInChildren<UIGrid>(true);
		if (grids != null)
		{
			foreach (UIGrid g in grids)
			{
				g.repositionNow = true;
			}
		}
	}

	private void Close()
	{
		// Only panels that are active in the hierarchy are reset.
		UIDraggablePanel[] panels = GetComponentsInChildren<UIDraggablePanel>(true);
		foreach (var panel in panels)
		{
			if (panel.gameObject.activeInHierarchy)
			{
				panel.ResetPosition();
			}
		}
		
		if (resultCallback != null)
			resultCallback();
		
		ActiveWindow = null;
		Destroy (gameObject);
	}
}
