/*
 * Shows the confirmation window after a guild is created: Show loads the prefab, attaches and
 * centers it under the UI camera and sets the name label, registering the static Instance until
 * Close clears it and destroys the object.
 */
using UnityEngine;
using Core;

public class GuildCreateResultWindow : MonoBehaviour
{
	private static GuildCreateResultWindow instance;
	
	public UILabel labelName;
	
	public static GuildCreateResultWindow Instance
	{
		get
		{
			return instance;
		}
	}
	
	public static GuildCreateResultWindow Show(string name)
	{
		GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/_Guild/GuildCreateWindow_Prefab");
		GuildCreateResultWindow comp = go.GetComponent<GuildCreateResultWindow>();

		UIUtil.AttachToCamera(go);
		
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		comp.ShowWindow(name);
		
		return comp;
	}
	
	void ShowWindow(string name)
	{
		labelName.text = name;
		
		instance = this;
	}
	
	public void Close()
	{
		instance = null;
		
		Destroy(gameObject);
	}
}
