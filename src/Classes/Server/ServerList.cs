/*
 * Loads the login server and the game server list from a bundled JSON resource, and looks servers
 * up by name. The ServerList component is found or created on first use of Instance. A newly
 * created one parses the resource through Load, which builds one GameServerInfo per gameServerList
 * entry, each with its own ServerInfoSchema lists. The result lives on a singleton that survives
 * scene loads, and AddGameServerInfo can append entries later.
 */
using System;
using System.Collections.Generic;

using Vectrosity;	

using UnityEngine;

using LitJson;

using Core;

[Serializable]
public class LoginServerInfo
{
	public string IP;
	public int Port;

	/// <summary>
	/// Reads ip2 and port with direct casts, not the Opt calls used elsewhere, so a missing or
	/// mistyped value throws; Load catches that and returns false.
	/// </summary>
	public static LoginServerInfo Create(JsonData json)
	{
		LoginServerInfo info = new LoginServerInfo();
		
		info.IP = (string)json["ip2"];
		info.Port = (int)json["port"];

		return info;
	}
}

[Serializable]
public class ServerInfoSchema
{
	public string serverIP;
	public int serverPort;
	public int netWorkType;
	
	/// <summary>
	/// Every field is optional: a missing serverIP stays null and missing numbers become 0.
	/// </summary>
	public static ServerInfoSchema Create(JsonData json)
	{
		ServerInfoSchema info = new ServerInfoSchema();
		info.serverIP = json.OptString("serverIP", null);
		info.serverPort = json.OptInt("serverPort", 0);
		info.netWorkType = json.OptInt("netWorkType", 0);
		
		return info;
	}
}

[Serializable]
public class GameServerInfo
{
	public string channelCode;
	public string accountType;
	public int serverID;
	public string serverName;
	public int isNewServer;
	public int isRecommend;
	public string billingIP;
	public int billingPort;
	public int clientVersion;
	
	public List<ServerInfoSchema> serverInfo;
	public List<ServerInfoSchema> chatServerInfo;
	public int onlineStatus;
	public int status;
	public string message;
	public int serverVersion;
	public int balanceDataVersion;
	
	public bool skipPacketEncodeDecode;
	
	/// <summary>
	/// Only the keys read below come from the JSON; fields not assigned here, such as serverVersion
	/// and balanceDataVersion, keep their defaults unless other code sets them.
	/// </summary>
	public static GameServerInfo Create(JsonData json)
	{
		GameServerInfo info = new GameServerInfo();

		info.channelCode = json.OptString("channelCode", string.Empty);
		info.accountType = json.OptString("accountType", string.Empty);
		info.serverID = json.OptInt("serverID", 0);
		info.serverName = json.OptString("serverName", string.Empty);
		info.isNewServer = json.OptInt("isNewServer", 0);
		info.isRecommend = json.OptInt("isRecommend", 0);
		info.billingIP = json.OptString("billingIP", string.Empty);
		info.billingPort = json.OptInt("billingPort", 0);
		info.clientVersion = json.OptInt("clientVersion", 0);

		// Both endpoint lists are always created, so an absent array leaves them empty rather than
		// null.
		info.serverInfo = new List<ServerInfoSchema>();
		JsonData serverArray = json.OptArray("serverInfo", null);
		if (serverArray != null)
		{
			for (int i = 0; i < serverArray.Count; ++i)
			{
				ServerInfoSchema serverInfo = ServerInfoSchema.Create(serverArray[i]);
				info.serverInfo.Add (serverInfo);
			}
		}

		info.chatServerInfo = new List<ServerInfoSchema>();
		JsonData chatServerArray = json.OptArray("chatServerInfo", null);
		if (chatServerArray != null)
		{
			for (int i = 0; i < chatServerArray.Count; ++i)
			{
				ServerInfoSchema chatServerInfo = ServerInfoSchema.Create(chatServerArray[i]);
				info.chatServerInfo.Add(chatServerInfo);
			}
		}
		
		info.onlineStatus = json.OptInt("onlineStatus", 0);
		info.status = json.OptInt("status", 0);
		info.message = json.OptString("message", string.Empty);

		return info;
	}
}


[Serializable]
public class ServerList : MonoBehaviour
{
	private static ServerList _instance;
	public static ServerList Instance
	{
		get
		{
			if ( _instance != null )
				return _instance;

			// Only the branch that creates a new component calls Load; an instance already in the
			// scene is returned as it is.
			_instance = FindObjectOfType(typeof (ServerList)) as ServerList;
			if ( _instance != null )
				return _instance;

			GameObject go = new GameObject("ServerList");
			_instance = go.AddComponent<ServerList>();
			_instance.Load();

			return _instance;
		}
	}

	void Awake()
	{
		// Keeps the loaded list alive across scene changes.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Returns true only when the whole file parsed. Any exception is logged and gives false, but
	/// entries added to List before the failure remain, so a missing timeout key still leaves every
	/// game server loaded.
	/// </summary>
	private bool Load()
	{
		List.Clear();

		try
		{			
			TextAsset textAsset = (TextAsset)Resources.Load("Text/ServerConfig_Live", typeof(TextAsset));
			JsonData json = JsonMapper.ToObject(textAsset.text);

			if (json.Contains("loginServer"))
			{
				_loginServer = LoginServerInfo.Create(json["loginServer"]);
			}
			else
			{
				_loginServer = null;
			}
			
			List.Clear();
			JsonData serverArray = json.OptArray("gameServerList", null);
			if (serverArray != null)
			{
				for (int i = 0; i < serverArray.Count; i++)
				{
					GameServerInfo info = GameServerInfo.Create( serverArray[i] );
					List.Add(info);
				}
			}

			Timeout = (int)json["timeout"];		
			
			return true;
		}
		catch (Exception exception)
		{
			Debug.Log(exception.Message);
		}
		return false;

	}

	private LoginServerInfo _loginServer;
	public LoginServerInfo LoginServer
	{
		get { return _loginServer; }
	}
	public int Timeout { get; private set; }

	private List<GameServerInfo> _gameServerList = new List<GameServerInfo>();
	public List<GameServerInfo> List { get { return _gameServerList; } }

	/// <summary>
	/// Linear scan with exact, case-sensitive string equality; with duplicate names the first entry
	/// wins, and an unknown name returns null.
	/// </summary>
	public GameServerInfo GetServerInfo ( string serverName )
	{		
		foreach ( GameServerInfo serverInfo in List )
		{
			if ( serverName == serverInfo.serverName )
				return serverInfo;
		}
		return null;
	}

	/// <summary>
	/// Null is ignored and duplicates are not checked, so GetServerInfo still returns the earlier
	/// entry of the same name.
	/// </summary>
	public void AddGameServerInfo(GameServerInfo info)
	{
		if (info == null)
			return ;

		_gameServerList.Add(info);
	}
	
	public string PackageUrl { get; set; }	
}
