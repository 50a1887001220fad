/*
 * Switches tab content from checkboxes: each tab's context is active exactly when its own checkbox
 * is checked.
 */
using UnityEngine;
using System;

public class TabMenu : MonoBehaviour
{
	[Serializable]
	public class Tab
	{
		public UICheckbox btn;
		public GameObject context;
	}
	
	public Tab[] tabs;
	
	void OnEnable()
	{
		foreach( Tab tab in tabs )
		{
			tab.btn.onStateChange += OnActivate;
		}
	}

	public void OnActivate( bool activate )
	{
		foreach( Tab tab in tabs )
		{
			// Every tab is re-evaluated on any checkbox change, whatever the activate argument
			// says.
			tab.context.SetActive( tab.btn.isChecked );
		}
	}
}
