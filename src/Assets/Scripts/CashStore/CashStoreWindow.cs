/*
 * Runs the gold/crystal store popup: it fetches the purchasable item list, then image-promotion
 * events, then IAP events, and only after all three server replies arrive does it instantiate the
 * window prefab. The static ActiveWindow field ensures at most one open window; opening again
 * closes the previous one first. Init stores the items and events, ChangeView rebuilds the grid
 * from the stored list, and Close hands control back through the caller's callback. Crystal and
 * month-card items are also registered with NtOrderInfo as they are parsed, so a product is known
 * there before it can be bought.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class CashStoreWindow : MonoBehaviour
{
	/// <summary>
	/// The single open window, or null; set when the prefab is created in Show and cleared in
	/// Close, and used by other scripts to switch views or close the store.
	/// </summary>
	public static CashStoreWindow ActiveWindow = null;

	public enum ViewType
	{
		Gold =0,
		Crystal,
		Max,
	}

	public UIGrid grid;
	public GameObject itemPrefab;
	public UILabel labelVipLevel;
	public UISlider vipExpSlider;
	public UILabel upNeedNum;
	public UILabel labelVipNextLevel;
	public GameObject vipTips;

	/// <summary>
	/// Invoked from Close, so the caller regains control whether the store is shut by a button, by
	/// Hide, by a new Show, or by ShowVipPanel.
	/// </summary>
	CashStoreWindowCallback resultCallback = null;

	List<CashStoreItemSchema> itemList = null;
	/// <summary>
	/// Only IAP events with eventType 8, as filtered in Show; GetEventInfoForProductId and
	/// RemoveEventInfoForProductId search this list by product id.
	/// </summary>
	List<ServiceEventScheduleSchema> eventList;

	public delegate void GetCashStoreInfoListCallback(List<CashStoreItemSchema> list);


	/// <summary>
	/// Chains three server requests (store items, event images, IAP events), and each request is
	/// started only inside the previous one's callback. If the item list request fails, the window
	/// never opens and the callback is not called.
	/// </summary>
	public static void Show(CashStoreWindowCallback callback, ViewType initialViewType = ViewType.Crystal)
	{
		initialViewType = ViewType.Crystal;

		// Closing here runs the old window's callback before the new requests start.
		if (ActiveWindow != null) {
			ActiveWindow.Close ();
		}
		
		GetCashStoreInfoList(delegate(List<CashStoreItemSchema> list) { 

			// A null list means the server answered OK but without an array; the error notice
			// passes the callback on so the caller still regains control.
			if (list == null)
			{
				NoticeWindow.Show(Localizer.LT("code.cashstorewindow.cs.3"), delegate()
					{
						if(callback != null)
							callback();
					}, NoticeWindow.NoticeType.Error);
				return;
			}

			// Built first but run last. The window opens even when this request fails, in which
			// case it opens with an empty event list.
			GameRequestCallback iapEventCallback = new GameRequestCallback( (responseType, data) =>
			{
				
				List<ServiceEventScheduleSchema> evntList = new List<ServiceEventScheduleSchema>();

				if (responseType == ResponseType.OK) 
				{
					// curTick 동기화
					long curTick = (long)data["curTick"];
					TimeManager.Instance.SyncTick(curTick);
					
					JsonData evtArray = data["events"];
					if(evtArray.IsArray)
					{
						for(int i=0; i<evtArray.Count; i++)
						{
							// 서버에서 받아온 이벤트스케줄 스키마 JsonObj => C#객체
							ServiceEventScheduleSchema evntSchema = Serialize.deserializeFromJson<ServiceEventScheduleSchema>(evtArray[i]);
							
							// Only eventType 8 entries are kept as IAP events; any other type is
							// ignored.
							if (evntSchema.eventType != 8)
								continue;
							
							
							evntList.Add(evntSchema);
						}
					}
				}

				// The prefab is loaded only once all data is ready, so Init and ChangeView never
				// run on a window with no items.
				GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/Shop/GoldCrystalShop_Prefab");
				CashStoreWindow window = go.GetComponent<CashStoreWindow>();
				
				UIUtil.AttachToCamera(go);
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				
				ActiveWindow = window;
				window.Init(list, evntList, callback);
				window.ChangeView(initialViewType, true);

				return true;
			});

			GameRequestCallback imageEventCallback = new GameRequestCallback( (responseType, data) =>
			{
				List<ServiceEventScheduleSchema> imageEventList = new List<ServiceEventScheduleSchema>();

		        // Keeps events of type 2 that have a non-empty image URL and image type 2; any
		        // other response leaves the list empty and skips straight to the IAP request.
		        if (responseType == ResponseType.OK && data.IsArray && data.Count > 0)
		        {
		        	for(int i=0; i<data.Count; i++)
		        	{
			        	// 서버에서 받아온 이벤트스케줄 스키마 JsonObj => C#객체
			        	ServiceEventScheduleSchema evntSchema = Serialize.deserializeFromJson<ServiceEventScheduleSchema>(data[i]);

						if (evntSchema.eventType != 2)
							continue;

						if (string.IsNullOrEmpty(evntSchema.data.eventImageUrl))
							continue;

						if (evntSchema.data.eventImageType == 2)
						{
							imageEventList.Add(evntSchema);
						}
	        		}
				}

		        if (imageEventList.Count > 0)
		        {
		            // The IAP request waits until the image popup's callback runs, so the store
		            // appears after the promotion images rather than under them.
		            IapEventImageWindow.Show(imageEventList.ToArray(), delegate () 
		            {
		                GameClient.Instance.GetIapEventList(iapEventCallback);
		            });
		        }
		        else
		        {
		        	GameClient.Instance.GetIapEventList(iapEventCallback);
		        }

		        return true;
			});

			GameClient.Instance.GetEventImageUrlList(imageEventCallback);


		});
	}

	public static void Hide()
	{
		if (ActiveWindow != null) 
		{
			ActiveWindow.Close ();
		}
	}

	public List<ServiceEventScheduleSchema> EventList
	{
		get { return this.eventList; }
	}

	/// <summary>
	/// Must run before ChangeView, which reads itemList; it also fills the VIP header from the
	/// session.
	/// </summary>
	void Init(List<CashStoreItemSchema> list, List<ServiceEventScheduleSchema> evtList, CashStoreWindowCallback cb)
	{
		this.resultCallback = cb;
		this.itemList = list;
		this.eventList = evtList;
		InvalidateVipLevel ();
	}

	/// <summary>
	/// Resets the scroll position of active draggable panels before destruction, then notifies the
	/// caller and clears ActiveWindow so the next Show builds a new window.
	/// </summary>
	void Close()
	{
		UIDraggablePanel[] panels = GetComponentsInChildren<UIDraggablePanel>(true);
		foreach (UIDraggablePanel panel in panels)
		{
			if (panel.gameObject.activeInHierarchy)
			{
				panel.ResetPosition();
			}
		}
		if (resultCallback != null) resultCallback();
		ActiveWindow = null;
		Destroy(gameObject);
	}

	public void OpenCouponInputWidget()
	{
		CouponWindow.Show(delegate() { });
	}

	
	void ChangeToGoldView()
	{
		ChangeView (ViewType.Gold, false);
	}

	void ChangeToCrystalView()
	{
		ChangeView (ViewType.Crystal, false);
	}

	/// <summary>
	/// Destroys every existing grid child and rebuilds it from itemList, so calling it again for
	/// the same view does not stack duplicates. initChk is not read here.
	/// </summary>
	public void ChangeView(ViewType view, bool initChk = false)
	{
		UnityHelper.DestroyAllChilds (grid.gameObject);
		
		List<CashStoreItemSchema> searchedList = null;
		switch (view) {
		case ViewType.Crystal:
			// The crystal tab also shows month cards; any productType other than these three is
			// never shown.
			searchedList = this.itemList.FindAll( item => item.productType == "crystal" || item.productType == "monthcard");
			break;
		case ViewType.Gold:
			searchedList = this.itemList.FindAll( item => item.productType == "gold");
			break;
		}
		
		if (searchedList != null) 
		{
			for(int i=0; i<searchedList.Count; i++)
			{
				GameObject go = Instantiate (itemPrefab) as GameObject;
				go.transform.parent = grid.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
				go.transform.localScale = new Vector3 (0.8f, 0.8f, 0.8f);
				
				CashStoreItemWidget w = go.GetComponent<CashStoreItemWidget>();
				w.SetSchema(searchedList[i]);
			}


			grid.arrangement = UIGrid.Arrangement.Horizontal;
			// Lays the items out in two rows. For example, 5 items give (5+1)/2 = 3 per line, so
			// the rows hold 3 and 2.
			grid.maxPerLine = (searchedList.Count + 1) / 2;
			grid.repositionNow = true;
		}
		
		// The reset is deferred one frame so it runs after the grid has repositioned its new
		// children.
		StartCoroutine(ResetPanelPosition());
	}

	IEnumerator ResetPanelPosition()
	{
		// wait for Grid to finish reposition
		yield return null;
		// reset all draggable panels
		UIDraggablePanel[] panels = GetComponentsInChildren<UIDraggablePanel>(true);
		foreach (UIDraggablePanel panel in panels)
		{
			if (panel.gameObject.activeInHierarchy)
			{
				panel.ResetPosition();
			}
		}
	}

	/// <summary>
	/// Returns the first event whose product id matches, or null when the product has no event.
	/// </summary>
	public ServiceEventScheduleSchema GetEventInfoForProductId(string productId)
	{
		foreach (ServiceEventScheduleSchema eventInfo in eventList)
		{
			if (eventInfo.data.iapEventProductId == productId)
			{
				return eventInfo;
			}
		}
		return null;
	}

	public void RemoveEventInfoForProductId(string productId)
	{
		foreach (ServiceEventScheduleSchema eventInfo in eventList)
		{
			if (eventInfo.data.iapEventProductId == productId)
			{
				eventList.Remove(eventInfo);
				// The break is required: continuing the foreach after Remove would make the list
				// enumerator throw InvalidOperationException. Only the first match is removed.
				break;
			}
		}
	}


	/// <summary>
	/// Parses the server array into store items. A non-array OK reply yields callback(null), and a
	/// failed request never calls the callback.
	/// </summary>
	public static void GetCashStoreInfoList(GetCashStoreInfoListCallback callback)
	{
		GameRequestCallback gameRequestCallback = new GameRequestCallback((responseType, data) =>
		{
			if (responseType == ResponseType.OK)
			{
				if (data.IsArray)
				{
					List<CashStoreItemSchema> list = new List<CashStoreItemSchema>();
					for (int i = 0; i < data.Count; ++i)
					{
						JsonData element = data[i];
						if (element != null)
						{
							CashStoreItemSchema item = Serialize.deserializeFromJson<CashStoreItemSchema>(element);
							list.Add(item);

							// Products are registered with NtOrderInfo at most once across
							// repeated fetches, thanks to the hasProduct check; gold items are not
							// registered.
							if (item.productType == "crystal" || item.productType == "monthcard")
							{
								int amount = item.amount;
								string productInfo = string.Format(Localizer.LT("code.cashstorewindow.cs.7"), amount);
								if (!BrivoRix.Unity3d.NtOrderInfo.hasProduct(item.productId))
								{
									Debug.Log("add CashStoreItem" + productInfo + "productId: " + item.productId
											+ "price: " + item.priceCash + "eRatio: " + item.eRatio);
									BrivoRix.Unity3d.NtOrderInfo.regProduct(item.productId, productInfo,
											item.priceCash, item.eRatio);
								}
							}
						}
					}
					callback(list);
				}
				else
					callback(null);
				return true;
			}
			else
				return false;
		});
		
    	GameClient.Instance.GetCashStoreItemList(gameRequestCallback);
	}
	
	// VIP
	public void InvalidateVipLevel()
	{
		// The progress bar compares current VIP experience with the next level's requirement. For
		// example, vipExp 300 and needExp 500 show 200 remaining and a slider value of 0.6.
		int vipLevel = Session.Instance.teamInfo.vipLevel;
		labelVipLevel.text = "VIP " + vipLevel;
		VipDetialsInfo nextLevelVip = VipDetialsData.Instance.FindVipDetialsInfo (vipLevel+1);
		if(nextLevelVip!=null)
		{
			upNeedNum.text =(nextLevelVip.needExp - Session.Instance.teamInfo.vipExp).ToString()+"成为";
			labelVipNextLevel.text = "VIP"+(Session.Instance.teamInfo.vipLevel+1);
			vipExpSlider.sliderValue = (float)Session.Instance.teamInfo.vipExp / (float)nextLevelVip.needExp;
			vipTips.SetActive(true);
		}else{

			// With no data for the next level, the bar is shown full and the remaining-experience
			// text and tips are hidden.
			vipExpSlider.sliderValue = 1;
			labelVipNextLevel.text = Localizer.LT("code.cashstorewindow1");;
			upNeedNum.text = string.Empty;
			vipTips.SetActive(false);

		}
	}
	// VIP
	public void ShowVipPanel()
	{
		// Close also runs the result callback, so the caller is notified while the VIP window is
		// already open.
		VipDetailsWindow.Show ();
		Close ();
	}

}
