/*
 * Shows a notice text in a window. Show loads the window object, attaches it to the UI camera with
 * a reset transform, and sets the label; Close clears the static instance and destroys the window.
 */
using UnityEngine;

public class GuildNoticeWindow : MonoBehaviour
{
	public UILabel labelNotice;
	
	static GuildNoticeWindow instance;
	public static GuildNoticeWindow Instance { get { return instance; } }
	
	public static void Show(string notice)
	{
		GameObject prefab = ResourceManager.LoadByPath(@"Ui/_Prefab/_Guild/GuildNoticeWindow");
		GuildNoticeWindow window = prefab.GetComponent<GuildNoticeWindow>();
		UIUtil.AttachToCamera(prefab);
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;
		
		window.ShowWindow(notice);
	}
	
	void ShowWindow(string notice)
	{
		labelNotice.text = notice;
		instance = this;
	}
	
	public void Close()
	{
		instance = null;
		DestroyObject(gameObject);
	}
}
