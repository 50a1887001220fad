/*
 * Holds the current UI language as a singleton that survives scene loads, and builds localization
 * keys from a GameObject's place in the hierarchy. Instance finds an existing Localizer or creates
 * one set to Chinese. Code maps the language to the suffix StringResourceManager uses to pick its
 * table, and the Localize and LT helpers forward to StringResourceManager.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Localizer : MonoBehaviour
{
	private static Localizer _instance;

	private SystemLanguage _curLanguage = SystemLanguage.Chinese;
	
	public static Localizer Instance
	{
		get
		{
			if (null == _instance)
			{
				_instance = FindObjectOfType(typeof(Localizer)) as Localizer;

				if (null == _instance)
				{
					_instance = new GameObject("Localizer").AddComponent<Localizer>();
					_instance.CurLanguage = SystemLanguage.Chinese;
				}
			}
			return _instance;
		}
	}
	
	public static bool HasSingleton()
	{
		return ( null != _instance );
	}

	public static void DestroySingleton()
	{
		if (null == _instance)
			return;

		DestroyImmediate(_instance.gameObject);
	}
	
	public SystemLanguage CurLanguage { get { return _curLanguage; } set { _curLanguage = value; } }

	private void Awake() { DontDestroyOnLoad(gameObject); }

	public static string Code
	{
		get
		{
			var language = Localizer.Instance.CurLanguage;
			// Any language other than Korean, Chinese and Japanese uses the English table.
			if (language == SystemLanguage.Korean)
				return "kr";
			else if (language == SystemLanguage.Chinese)
				return "cn";
			else if (language == SystemLanguage.Japanese)
				return "jp";
			else
				return "en";
		}
	}

	/// <summary>
	/// Walks up from obj, prepending each ancestor's name, skips ancestors whose names start with
	/// anchor, camera or ui root, and stops after adding an object with a UnifiedSceneBase or the
	/// root. The path is then lowercased, dots replace slashes, and every "(clone)" is removed; for
	/// example, Panel/Button(Clone) gives "ui.panel.button".
	/// </summary>
	public static string GetLocalKey(GameObject root, GameObject obj)
	{
		string str = "/" + obj.name;
		
		while (null != obj.transform.parent)
		{
			obj = obj.transform.parent.gameObject;
			
			string name = obj.name.ToLower();
			
			if (name.StartsWith("anchor") || name.StartsWith("camera") || name.StartsWith("ui root"))
				continue;
			
			str = "/" + obj.name + str;
			
			if (null != obj.GetComponent<UnifiedSceneBase>())	// scene이 키에 들어가는 건 예외 처리
				break;

			if (null != root && root == obj)
				break;
		}

		str = str.Replace('/', '.');
		str = str.ToLower();
		if (str[0] == '.')
			str = str.Remove(0, 1);
		
		string replica = "(clone)";
		while (true)
		{
			int cloneP = str.IndexOf(replica);
			if (cloneP == -1)
				break;
			
			str = str.Remove(cloneP, replica.Length);
		}
		
		return "ui." + str;
	}
	
	public static string LocalString(string text)
	{
		return text;
	}

	public static string LT(string key)
	{
		return StringResourceManager.localize(key, false);
	}
	
	public static string Localize(GameObject root, GameObject obj, string defaulText)
	{
		return StringResourceManager.localize(GetLocalKey(root, obj), defaulText);
	}

	public static string Localize(string key, string defaulTtext)
	{
		return StringResourceManager.localize(key, defaulTtext);
	}
}
