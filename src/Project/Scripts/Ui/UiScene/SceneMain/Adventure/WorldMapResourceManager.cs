/*
 * Keeps a registry of widgets, and a coroutine started in Start activates or deactivates each one
 * so that only those its panel reports as visible stay active. The coroutine pauses while any drag
 * is in progress. Hides are applied at once, while shows are spread out and stop early if a drag
 * begins. The Instance getter creates a host object when none is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldMapResourceManager : MonoBehaviour
{
	[System.Serializable]
	public class Entry
	{
		public UIPanel Panel;
		public UIWidget Widget;
	}

	public static WorldMapResourceManager _instance;
	public static WorldMapResourceManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("WorldMapResourceManager").AddComponent<WorldMapResourceManager>();
			}
			return _instance;
		}
	}

	private List<Entry> _entrys = new List<Entry>();

	// Use this for initialization
	void Start ()
	{
		StartCoroutine(UpdateCulling ());

	}

	IEnumerator UpdateCulling()
	{
		while (true)
		{
			while (UICamera.dragCount > 0)
			{
				yield return null;
			}
			
			List<Entry> showList = new List<Entry>();
			List<Entry> hideList = new List<Entry>();
			
			foreach (Entry entry in _entrys)
			{
				bool show = false;
				if (entry.Panel.IsVisible(entry.Widget, true))
				{
					show = true;
				}
				else 
				{
					show = false;
				}
				if (show != entry.Widget.gameObject.activeSelf)
				{
					if (show)
					{
						showList.Add(entry);
					}
					else
					{
						hideList.Add(entry);
					}
				}
			}
			
			foreach (Entry entry in hideList)
			{
				entry.Widget.gameObject.SetActive(false);
			}
			
			foreach (Entry entry in showList)
			{
				if (UICamera.dragCount > 0)
				{
					break;
				}
				
				entry.Widget.gameObject.SetActive(true);
				entry.Widget.CreatePanel();
				// Each activation is followed by a wait of the smoothed frame time. Entries
				// skipped because of a drag stay inactive and are checked again on the next pass.
				yield return new WaitForSeconds(Time.smoothDeltaTime);
			}
			
			yield return null;
		}
	}

	public void Register(UIWidget widget)
	{
		_entrys.Add(new Entry()
		            {
			Panel = widget.panel,
			Widget = widget,
		});
	}
}
