/*
 * Keeps a list of blocked team names, created on first access as a singleton on a new GameObject
 * and persisted as a JSON array string under the "BlockList" key of LocalSaveData. Load runs once
 * when the instance is created, and Block and Unblock save the whole list after each change.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class BlockUserList : MonoBehaviour 
{
	private static BlockUserList _instance;

	public static BlockUserList Instance
	{
		get
		{
			if(_instance == null)
			{
				_instance = new GameObject("BlockUserList").AddComponent<BlockUserList>();
				_instance.Load();
			}
			
			return _instance;
		}
	}
	
	private List<string> _blockList = new List<string>();
	
	public List<string> BlockList 
	{ 
		get
		{
			return _blockList;
		}
	}
	
	#region saving and loading
	private void Load()
	{
		string blockData = LocalSaveData.GetString("BlockList");
		if(!string.IsNullOrEmpty(blockData))
		{ 
			JsonData jsonData = JsonMapper.ToObject(blockData);
			for(int i = 0; i < jsonData.Count; i++)
			{
				_blockList.Add((string)jsonData[i]);
			}
		}
	}
	
	private void Save()
	{ 
		JsonData jsonData = new JsonData(JsonType.Array);
		for(int i = 0; i < _blockList.Count; i++)
		{
			jsonData.Add(_blockList[i]);
		}
		
		LocalSaveData.SetString("BlockList", jsonData.ToJson(false, true));
	}
	#endregion

	public bool IsBlocked(string teamName)
	{
		foreach(string s in _blockList)
		{
			if(s == teamName)
				return true;
		}

		return false;
	}

	/// <summary>
	/// Adds without checking, so blocking a name twice stores it twice.
	/// </summary>
	public void Block(string teamName)
	{
		_blockList.Add(teamName);

		Save();
	} 

	/// <summary>
	/// Removes only the first match and saves even when the name was absent.
	/// </summary>
	public void Unblock(string teamName)
	{
		foreach(string s in _blockList)
		{
			if(s == teamName)
			{
				_blockList.Remove(teamName);
				break;
			}
		}

		Save();
	}
}
