/*
 * Loads the server list notice prefab, attaches it to the camera and shows the given message,
 * turning each literal backslash-n pair into a line break.
 */
using UnityEngine;
using System;
using Core;


public class ServerListNoticeWindow : MonoBehaviour {

	private static ServerListNoticeWindow instance;
	public UILabel msgText;
	
	public static ServerListNoticeWindow Instance { get { return instance; } }

	public static void Show(string msg) {
		GameObject prefab = ResourceManager.LoadByPath("Ui/_Prefab/Login/ServerListNotice_Prefab");
		
		ServerListNoticeWindow window = prefab.GetComponent<ServerListNoticeWindow>();
		UIUtil.AttachToCamera(prefab);
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;
		window.ShowWindow(msg);
	}
	
	void ShowWindow(string msg) {
		// For example, text holding a backslash followed by n between two words is shown on two
		// lines.
		msg = msg.Replace("\\n", "\n");
		msgText.text = msg; 
	}
	
	void Close() {
		instance = null;
		Destroy(this.gameObject);
	}
}
