/*
 * Pools instances of several prefabs through one singleton. Each GlobalPrefabPoolItem pre-builds
 * copies of its prefab, hands them out through Get and takes them back through Pool. A returned
 * object finds its item by the prefab name in the GlobalPrefab tag that IncCapacity adds to every
 * instance it creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class GlobalPrefabPool : MonoBehaviour
{
	private static GlobalPrefabPool _instance = null;
	public GlobalPrefabPoolItem[] items;
	private bool _init = false;

	public static GlobalPrefabPool Instance
	{
		get
		{
			if (_instance != null)
				return _instance;

			var instance = FindObjectOfType<GlobalPrefabPool>();
			if (instance != null) {
				instance.name = "GlobalPrefabPool";
				_instance = instance;
			} else {
				// With no pool in the scene, one is instantiated from the resource of this name;
				// that prefab must carry a GlobalPrefabPool component.
				GameObject obj = ResourceManager.LoadByPath("GlobalPrefabPool");
				obj.name = "GlobalPrefabPool";
				_instance = obj.GetComponent<GlobalPrefabPool>();
			}

			return _instance;
		}
	}

	public void Init()
	{
		if (_init)
			return;
		_init = true;
		foreach (var item in items) {
			item.Init();
		}
	}

	/// <summary>
	/// prefabName must equal an item's prefab name; for any other name GetItem gives null and this
	/// call throws.
	/// </summary>
	public GameObject Get(string prefabName)
	{
		return GetItem(prefabName).Get();
	}

	public void PoolAllChildrens(GameObject parent)
	{
		// Pooling reparents each child away from parent, which shrinks its child list, so walking
		// down from the last index keeps the remaining indices valid.
		for (int i = parent.transform.childCount - 1; i >= 0; --i) {
			Pool(parent.transform.GetChild(i).gameObject);
		}
	}

	public void Pool(GameObject obj)
	{
		GlobalPrefab resource = obj.GetComponent<GlobalPrefab>();
		if (resource == null) {
			Debug.Log(string.Format("{0} isn't global prefab", obj.name));
			return;
		}

		UIGuide uiGuide = obj.GetComponent<UIGuide>();
		if (uiGuide != null) {
			Destroy(uiGuide);
		}

		GetItem(resource.PrefabName).Pool(obj);
	}

	GlobalPrefabPoolItem GetItem(string prefabName)
	{
		foreach (var item in items) {
			if (item.Name == prefabName)
				return item;
		}

		return null;
	}
}

[Serializable]
public class GlobalPrefabPoolItem
{
	public GameObject prefab;
	public int size;
	public Transform parent;
	private bool _init = false;

	public bool autoActivate = true;

	private Stack<GameObject> _pool = new Stack<GameObject>();

	public string Name
	{
		get
		{
			return prefab.name;
		}
	}

	public void Init()
	{
		if (_init)
			return;
		_init = true;

		IncCapacity(size);
	}

	public GameObject Get()
	{
		Init();

		if (_pool.Count > 0)
		{
			GameObject poolObject = _pool.Pop();
			if (autoActivate)
				poolObject.SetActive(true);
			return poolObject;
		}
		else
		{
			// Growth is half the configured size and at least one: size 10 adds 5 copies, and size
			// 1 adds 1.
			int increaseSize = size / 2;
			if (increaseSize == 0)
				increaseSize = 1;
			IncCapacity(increaseSize);

			GameObject poolObject = _pool.Pop();
			if (autoActivate)
				poolObject.SetActive(true);
			return poolObject;
		}
	}

	public void Pool(GameObject obj)
	{
		obj.transform.parent = null;

		GlobalPrefab resource = obj.GetComponent<GlobalPrefab>();
		if (resource != null)
			resource.RestoreInitialState();

		obj.SetActive(false);
		obj.transform.parent = parent;

		_pool.Push(obj);
	}

	private void IncCapacity(int incSize)
	{
		for (int i = 0; i < incSize; ++i)
		{
			GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject; 
			if (obj == null) {
				Debug.Log("GlobalPrefab IncCapacity() failed");
				return;
			}

			var resource = obj.AddComponent<GlobalPrefab>();
			resource.PrefabName = Name;
			// The state captured here, right after instantiation, is what RestoreInitialState
			// reapplies when the object comes back through Pool.
			resource.SaveInitialState();
			obj.transform.parent = parent;
			obj.SetActive(false);

			_pool.Push(obj);
		}
	}
}
