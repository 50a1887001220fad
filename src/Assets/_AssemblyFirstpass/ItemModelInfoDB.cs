/*
 * Loads, for each monster role, a list of grade entries that name two model parts from a JSON text
 * resource, and picks the entry for a requested grade. Instance runs Load only when it has to
 * create the object itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Core;

[Serializable]
public class ItemModelInfo
{
	public int Grade { get; set; }
	public string PartA { get; set; }
	public string PartB { get; set; }
}

public class ItemModelInfoDB : MonoBehaviour
{
	private static ItemModelInfoDB _instance = null;
	private Dictionary<MonsterRoleType, List<ItemModelInfo>> ModelInfos = new Dictionary<MonsterRoleType, List<ItemModelInfo>>();

	public static ItemModelInfoDB Instance
	{
		get
		{
			if (_instance != null)
				return _instance;
			_instance = FindObjectOfType(typeof(ItemModelInfoDB)) as ItemModelInfoDB;
			if (_instance != null)
				return _instance;

			GameObject obj = new GameObject("ItemModelInfoDB");
			_instance = obj.AddComponent<ItemModelInfoDB>();
			_instance.Load();

			return _instance;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Load()
	{
		ModelInfos.Clear();
		TextAsset file = (TextAsset)Resources.Load("Text/ItemModelInfoDB", typeof(TextAsset));
		try
		{
			JsonData root = LitJson.JsonMapper.ToObject(file.text);
			for (int i = 0; i < root.Count; ++i)
			{
				JsonData roleType = root[i];
				// Role names match the enum ignoring case; an unknown name or a repeated role
				// throws, and the catch below ends loading while keeping the roles already added.
				var roleTypeName = (MonsterRoleType)Enum.Parse(typeof(MonsterRoleType), (string)roleType["RoleType"], true);

				var modelInfos = new List<ItemModelInfo>();
				JsonData items = roleType["Items"];
				for (int j = 0; j < items.Count; ++j)
				{
					JsonData item = items[j];
					// Grade is required; a missing PartA or PartB becomes an empty string.
					var modelInfo = new ItemModelInfo()
					{
						Grade = (int)item["Grade"],
						PartA = item.Contains("PartA") ? (string)item["PartA"] : String.Empty,
						PartB = item.Contains("PartB") ? (string)item["PartB"] : String.Empty,
					};

					modelInfos.Add(modelInfo);
				}

				ModelInfos.Add(roleTypeName, modelInfos);
			}
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
		}
	}

	public ItemModelInfo Find(MonsterRoleType roleType, int grade)
	{
		List<ItemModelInfo> infos;
		if (!ModelInfos.TryGetValue(roleType, out infos))
			return null;

		ItemModelInfo defaultInfo = null;
		// An exact grade match wins; otherwise the highest grade in the list is used. With grades
		// 1, 3 and 5, asking for 4 returns grade 5 and asking for 3 returns 3.
		foreach (var info in infos)
		{
			if (info.Grade == grade)
				return info;

			if ((defaultInfo == null) ||
			    (info.Grade > defaultInfo.Grade))
				defaultInfo = info;
		}

		if (defaultInfo != null)
			return defaultInfo;
	
		return null;
	}
}
