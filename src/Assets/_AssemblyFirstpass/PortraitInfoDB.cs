/*
 * Keeps the portrait sprite placement for each monster race type, loaded from a JSON list in a
 * text resource and looked up by the integer race type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Core;

[Serializable]
public class PortraitInfo
{
	public MonsterRaceType racetype;
	public string spriteName;
	public float offsetx;
	public float offsety;
	/// <summary>
	/// Field initializers give every new PortraitInfo a size of 57 by 57.
	/// </summary>
	public float width = 57.0f;
	public float height = 57.0f;
}

[Serializable]
public class PortraitInfoTable
{
	public Dictionary<MonsterRaceType, PortraitInfo> mDict = new Dictionary<MonsterRaceType, PortraitInfo>();

	public PortraitInfo Find(int type)
	{
		if (mDict.ContainsKey((MonsterRaceType)type)) {
			return mDict[(MonsterRaceType)type];
		}

		return null;
	}

	public void Load(string json)
	{
		// The dictionary is not cleared first, so a racetype that is repeated in the JSON, or
		// already present, makes Add throw.
		List<PortraitInfo> tempList = Serialize.deserializeListFromJson<PortraitInfo>(json);
		foreach (var iter in tempList)
		{
			mDict.Add((MonsterRaceType)iter.racetype, iter);
		}
	}

	public string Save()
	{
		List<PortraitInfo> tempList = new List<PortraitInfo>(mDict.Values);
		return Serialize.serializeToJson(tempList);
	}
}

[Serializable]
public class PortraitInfoDB : MonoBehaviour
{
	private static PortraitInfoDB mInstance;
	public PortraitInfoTable table = new PortraitInfoTable();

	public static PortraitInfoDB Instance
	{
		get {
			if (mInstance == null) {
				mInstance = FindObjectOfType(typeof(PortraitInfoDB)) as PortraitInfoDB;
				if (mInstance == null) {
					mInstance = new GameObject("PortraitInfoDB").AddComponent<PortraitInfoDB>();
					mInstance.Load();
				}
			}

			return mInstance;
		}
	}

	public PortraitInfo Find(int type)
	{
		return table.Find(type);
	}

	public bool Load()
	{
		TextAsset file = (TextAsset)Resources.Load("Text/PortraitInfoDB", typeof(TextAsset));

		try
		{
			// The new table is assigned before parsing, so after a failure it holds only the
			// entries added before the error, and Load returns false.
			table = new PortraitInfoTable();
			table.Load(file.text);

			return true;
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
			return false;
		}
	}
}
