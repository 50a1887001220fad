/*
 * Loads the localized string table for the current language from a Resources text asset and
 * answers key lookups. The JSON holds a "Values" array of key/value objects, which becomes a
 * dictionary. StringResourceManager creates itself and loads the table on the first use of
 * Instance, so the language must be set in Localizer before then; a later language change needs
 * Reload.
 */
using System;
using UnityEngine;
using LitJson;

#region Resource
[Serializable]
public class StringResource
{
	public string Key;
	public string Value;
	
	public static StringResource Craete(JsonData json)
	{
		StringResource item = new StringResource() { Key = (string)json["key"], Value = (string)json["value"] };
		return item;
	}

	public JsonData ToJson()
	{
		JsonData json = new JsonData();
		json["key"] = Key;
		json["value"] = Value;
		return json;
	}
}

[Serializable]
public class StringResourceList
{
	public System.Collections.Generic.Dictionary<string, StringResource> Table = new System.Collections.Generic.Dictionary<string, StringResource>();
	
	public static StringResourceList Create(string str)
	{
		JsonData json = JsonMapper.ToObject(str);
		StringResourceList list = new StringResourceList();
		JsonData stringArray = json["Values"];
		for (int i = 0; i < stringArray.Count; i++)
		{
			StringResource item = StringResource.Craete(stringArray[i]);
			// Duplicate keys are skipped, so the first occurrence in the file is kept.
			if (list.Table.ContainsKey(item.Key))
				continue;
			list.Table.Add(item.Key, item);
		}
		return list;
	}
}

public class StringResourceManager
{
	private static StringResourceManager _instance;
	private StringResourceList _resourceList;

	public static StringResourceManager Instance
	{
		get
		{
			if (_instance != null)
				return _instance;
			_instance = new StringResourceManager();
			_instance.Reload();
			return _instance;
		}
	}

	/// <summary>
	/// The resource path is chosen by language code; for example, Korean gives
	/// Text/Localization/StringResource_kr.
	/// </summary>
	public string path { get { return string.Format("Text/Localization/StringResource_{0}", Localizer.Code); } }

	public bool Reload()
	{
		TextAsset newStrResource = (TextAsset)Resources.Load(path, typeof(TextAsset));
		_resourceList = StringResourceList.Create(newStrResource.text);
		return true;
	}

	public bool HasKey(string key)
	{
		// Reads through the singleton's table rather than this object's field, so every instance
		// sees the same data.
		return Instance._resourceList.Table.ContainsKey(key);
	}

	public string GetLocalizedText(string key)
	{
		StringResource item;
		if (Instance._resourceList.Table.TryGetValue(key, out item))
			return item.Value;
		return string.Empty;
	}

	/// <summary>
	/// For a missing key, returns the key itself when useKeyAsText is set; otherwise it returns the
	/// text looked up for a fixed fallback key in the same table.
	/// </summary>
	public static string localize(string key, bool useKeyAsText = false)
	{
		StringResource item;
		if (Instance._resourceList.Table.TryGetValue(key, out item))
			return item.Value;
		
		if (useKeyAsText)
			return key;
		
		return Localizer.LT("code.stringresourcemanager.cs.1");
	}

	public static string localize(string key, string defaulText)
	{
		StringResource item;
		if (Instance._resourceList.Table.TryGetValue(key, out item))
			return item.Value;
		
		return defaulText;
	}
}
#endregion
