/*
 * Shows one modal notice popup at a time, taken from a shared prefab pool and attached to the UI
 * camera. The static Show overloads reach a singleton component and route into one of two
 * Show_Internal methods, which fill labels by child object name, play a sound chosen by notice
 * type, and wire the popup's button to call Close on this object. Close returns the popup to the
 * pool and then runs the stored callback. While a popup is open, any further show request is
 * dropped.
 */
using UnityEngine;

public class NoticeWindow : MonoBehaviour
{
	private static NoticeWindow mInstance;
	GameObject		activeWnd;
	
	public static NoticeWindow instance{
		get{
			// The scene is searched first, and a new GameObject is created only when no
			// NoticeWindow exists, so repeated calls reuse one component.
			if(mInstance==null){
				mInstance = GameObject.FindObjectOfType(typeof(NoticeWindow)) as NoticeWindow;
				if(mInstance==null){
					GameObject go = new GameObject("NoticeWindow");
					mInstance = go.AddComponent<NoticeWindow>();
				}
			}
			return mInstance;
		}
	}

	public static void Show(string msg, NoticeType type = NoticeType.Error)
	{
		instance.Show_Internal(msg,null, type);
	}
	public static void ShowEx(string title, string msg, NoticeType type = NoticeType.Error)
	{
		instance.Show_Internal(msg,null, type, false, title);
	}
	public static void Show(string topMsg, string centerMsg, string bottomMsg, NoticeType type = NoticeType.Info)
	{
		instance.Show_Internal(topMsg,centerMsg, bottomMsg, null, type);
	}
	public static void Show(string msg, NoticeWindowCloseCallback callback, NoticeType type = NoticeType.Error)
	{
		instance.Show_Internal(msg, callback, type);
	}

	public static void ShowLarge(string msg, NoticeType type = NoticeType.Error)
	{
		instance.Show_Internal(msg,null, type, true);
	}

	public static void ShowLarge(string msg, NoticeWindowCloseCallback callback, NoticeType type = NoticeType.Error)
	{
		instance.Show_Internal(msg, callback, type, true);
	}

	public bool IsActive{
		get{
			return activeWnd!=null;
		}
	}
	
	NoticeWindowCloseCallback callback;	
	void Show_Internal(string msg, NoticeWindowCloseCallback callback, NoticeType type, bool isLargeSize = false,string title = ""){
		// A request made while a popup is open is ignored entirely, including its callback.
		if(activeWnd!=null){
			return;
		}
		
		this.callback = callback;
		
		if(isLargeSize)
		{
			activeWnd = GlobalPrefabPool.Instance.Get("Notice_SimpleNoticeLarge_Prefab");
		}
		else
		{
			activeWnd = GlobalPrefabPool.Instance.Get("Notice_SimpleNotice_Prefab");
		}
		
		UIUtil.AttachToCamera(activeWnd);
		
		PopUpHelper helper = activeWnd.GetComponent<PopUpHelper>();
		if(helper!=null) 
			helper.Reposition(null);	
		
		UILabel[] labels = activeWnd.GetComponentsInChildren<UILabel>();
		foreach(UILabel l in labels) {
			if(l.gameObject.name == "Notice_Label"){
				l.text = msg;
			}
			else if(l.gameObject.name == "Notice_Type"){
				// ShowEx is the only caller that passes a title; every other path uses the default
				// empty string and gets the localized header.
				if(title != string.Empty)
				{
					l.text = title;
				}
				else
				{
					l.text = Localizer.LT("code.noticewindow1");
				}				
			}
		}
		
		
		UIButtonScale btn = activeWnd.GetComponentInChildren<UIButtonScale>();
		
		// A new UIButtonMessage is added on every show; Close destroys it before pooling so a
		// reused prefab does not pile up handlers that each call Close.
		UIButtonMessage msgComp = btn.gameObject.AddComponent<UIButtonMessage>();
		msgComp.target = gameObject;
		msgComp.functionName = "Close";
		
		// Each of the four NoticeType values has a case, so every notice plays exactly one sound.
		switch(type)
		{
		case NoticeType.Info:
			UISoundPack.Instance.PlaySound(UISoundType.Popup);
			break;
		case NoticeType.Error:
			UISoundPack.Instance.PlaySound(UISoundType.Error);
			break;
		case NoticeType.Gold:
			UISoundPack.Instance.PlaySound(UISoundType.CommonGold);
			break;	
		case NoticeType.Crystal:
			UISoundPack.Instance.PlaySound(UISoundType.CommonCrystal);
			break;
		}
				
	}
	
	/// <summary>
	/// This variant fills three labels on the star reward prefab and has no title label; each
	/// caller passes a null callback.
	/// </summary>
	void Show_Internal(string topmsg, string centermsg, string bottommsg, NoticeWindowCloseCallback callback, NoticeType type){
		if(activeWnd!=null){
			return;
		}
		
		this.callback = callback;
		
		activeWnd = GlobalPrefabPool.Instance.Get("Notice_StarReward_Prefab");

		UIUtil.AttachToCamera(activeWnd);
		
		PopUpHelper helper = activeWnd.GetComponent<PopUpHelper>();
		if(helper!=null) 
			helper.Reposition(null);	
		
		UILabel[] labels = activeWnd.GetComponentsInChildren<UILabel>();
		foreach(UILabel l in labels) {
			if(l.gameObject.name == "Notice_Center"){
				l.text = centermsg;
			}
			else if(l.gameObject.name == "Notice_Top"){
				l.text = topmsg;
			}
			else if(l.gameObject.name == "Notice_Bottom"){
				l.text = bottommsg;
			}
		}
		
		
		UIButtonScale btn = activeWnd.GetComponentInChildren<UIButtonScale>();
		
		UIButtonMessage msgComp = btn.gameObject.AddComponent<UIButtonMessage>();
		msgComp.target = gameObject;
		msgComp.functionName = "Close";
		
		switch(type)
		{
		case NoticeType.Info:
			UISoundPack.Instance.PlaySound(UISoundType.Popup);
			break;
		case NoticeType.Error:
			UISoundPack.Instance.PlaySound(UISoundType.Error);
			break;
		case NoticeType.Gold:
			UISoundPack.Instance.PlaySound(UISoundType.CommonGold);
			break;	
		case NoticeType.Crystal:
			UISoundPack.Instance.PlaySound(UISoundType.CommonCrystal);
			break;
		}
	}

	/// <summary>
	/// The button handler is destroyed before the popup is pooled, and activeWnd is cleared so
	/// IsActive turns false before the callback runs.
	/// </summary>
	public void Close(){
		if(activeWnd!=null){
			UIButtonScale btn = activeWnd.GetComponentInChildren<UIButtonScale>();
			if(btn!=null){
				UIButtonMessage msgComp = btn.GetComponent<UIButtonMessage>();
				if(msgComp!=null)
					Destroy(msgComp);
			}
			GlobalPrefabPool.Instance.Pool(activeWnd);
			activeWnd = null;
		}
		
		// The callback runs even when no popup was active at the time of the call.
		if(callback!=null){
			callback();
		}
	}


	public enum NoticeType{
		Error,
		Info,
		Gold,
		Crystal,
	}
}
