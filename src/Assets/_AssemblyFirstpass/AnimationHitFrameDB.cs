/*
 * Holds per-animator hit timing loaded from a JSON text resource, with a fallback entry for
 * animators that are not listed. Instance reuses a cached or scene-placed object and calls Load
 * only when it has to create one, so Instance never loads a copy that was placed in the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
public class AnimationHitFrameTable
{
	public AnimationHitFrame _defaultInfo;
	public Dictionary<string, AnimationHitFrame> _infos = new Dictionary<string, AnimationHitFrame>();

	public AnimationHitFrameTable()
	{
		// Returned by Find for any animator name missing from _infos.
		_defaultInfo = new AnimationHitFrame()
		{
			Attack = 0.1f,
			Skill = 0.5f,
		};
	}

	public AnimationHitFrame Find(string animatorName)
	{
		return _infos.ContainsKey(animatorName) ? _infos[animatorName] : _defaultInfo;
	}
}

public class AnimationHitFrameDB : MonoBehaviour
{
	private static AnimationHitFrameDB _instance = null;
	public AnimationHitFrameTable table = new AnimationHitFrameTable();

	public static AnimationHitFrameDB Instance
	{
		get
		{
			if (_instance != null)
				return _instance;
			_instance = FindObjectOfType(typeof(AnimationHitFrameDB)) as AnimationHitFrameDB;
			if (_instance != null)
				return _instance;

			GameObject obj = new GameObject("AnimationHitFrameDB");
			_instance = obj.AddComponent<AnimationHitFrameDB>();
			_instance.Load();

			return _instance;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void Load()
	{
		TextAsset file = (TextAsset)Resources.Load("Text/AnimationHitFrameDB", typeof(TextAsset));
		// A missing resource or bad JSON throws inside this block and is logged; the previous
		// table stays, so a fresh component answers every lookup with its default entry.
		try
		{
			JsonData json = LitJson.JsonMapper.ToObject(file.text);
			table = Serialize.deserializeFromJson<AnimationHitFrameTable>(json);
			if (table == null)
				table = new AnimationHitFrameTable();
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
		}
	}

	public AnimationHitFrame Find(string animatorName)
	{
		return table.Find(animatorName);
	}
}
