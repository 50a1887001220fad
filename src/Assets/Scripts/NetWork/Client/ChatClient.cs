/*
 * Keeps one chat connection alive as a singleton component. After StartConnect, one coroutine
 * checks the connection every 60 seconds (sooner after ResetConnectionCheckDelay) and connects to
 * the current server's first chat endpoint. A second coroutine keeps the joined guild channel in
 * step with the session's team info once a second. Update drives the TCP client every frame, and
 * its connect, disconnect and receive callbacks turn traffic into ChatLog entries that are kept in
 * a bounded list and passed to ChatWidget. Outgoing requests go through Send, which stamps session
 * and device fields and blocks further sends while a request waits for its own echo; a watchdog
 * thread closes the socket if the app stays paused for 300 seconds.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class ChatClient : MonoBehaviour
{
	/// <summary>
	/// Pause watchdog run on its own thread: it shuts the wrapped TcpClient down only if
	/// RequestStop has not been called before the timeout.
	/// </summary>
	private class TcpClientTimeout
	{
		private TcpClient _tcpClient;

		private bool _shouldStop;

		private Thread _thread;

		public TcpClientTimeout(TcpClient client)
		{
			this._tcpClient = client;
		}

		/// <summary>
		/// Stored so that Join can wait for the thread running DoWork, so it must be set before
		/// Join is called.
		/// </summary>
		public void SetThread(Thread thread)
		{
			this._thread = thread;
		}

		public void DoWork()
		{
			DateTime now = DateTime.Now;
			while (!this._shouldStop)
			{
				// 3,000,000,000 ticks at 100 ns each is 300 seconds, counted from when DoWork
				// started.
				if (DateTime.Now.Ticks - now.Ticks >= 3000000000L)
				{
					break;
				}
			}
			// The loop ends either on timeout or on a stop request, and the shutdown is skipped in
			// the second case so resuming keeps the connection.
			if (!this._shouldStop)
			{
				this._tcpClient.Shutdown();
			}
		}

		public void RequestStop()
		{
			this._shouldStop = true;
		}

		public void Join()
		{
			this._thread.Join();
		}
	}

	private static ChatClient _instance;

	/// <summary>
	/// Seconds left before TryToConnectContinuously checks the connection again; 0 makes the wait
	/// end on the next frame.
	/// </summary>
	private float _connectionCheckDelay;

	private string _lastWhisperTarget;

	/// <summary>
	/// Guild channel the server last confirmed for this team, which UpdateGuildChannel compares
	/// with Session.Instance.teamInfo.joinGuildName.
	/// </summary>
	private string _currentGuildChannel;

	/// <summary>
	/// Set by StartConnect and cleared by StopConnect, and OnEnable only starts the coroutines
	/// while it is true.
	/// </summary>
	private bool _connect;

	private ChatClient.TcpClientTimeout _clientTimeout;

	public int MaxChannelNo = 999;

	/// <summary>
	/// Upper bound on ChatLogs: OnRecv drops the oldest entry once the count goes above it.
	/// </summary>
	public int MaxLog = 30;

	public List<ChatLog> ChatLogs = new List<ChatLog>();

	public bool EnableChat = true;

	private TcpClient _tcpClient = new TcpClient();

	private int _currentPublicChannel = -1;

	/// <summary>
	/// Type of the request whose echo is awaited, and while it is not None, Send drops every
	/// outgoing message. It is cleared when the server echoes this team's message of that type, or
	/// on disconnect.
	/// </summary>
	private ChatType _syncLock = ChatType.None;

	/// <summary>
	/// Lazily finds a ChatClient already in the scene, or creates a new GameObject carrying one.
	/// </summary>
	public static ChatClient Instance
	{
		get
		{
			if (ChatClient._instance == null)
			{
				ChatClient._instance = (UnityEngine.Object.FindObjectOfType(typeof(ChatClient)) as ChatClient);
				if (ChatClient._instance == null)
				{
					GameObject gameObject = new GameObject("ChatClient");
					ChatClient._instance = gameObject.AddComponent<ChatClient>();
				}
			}
			return ChatClient._instance;
		}
	}

	public string LastWhisperTarget
	{
		get
		{
			return this._lastWhisperTarget;
		}
		set
		{
			this._lastWhisperTarget = value;
		}
	}

	public int PublicChannelId
	{
		get
		{
			return this._currentPublicChannel;
		}
	}

	private void Start()
	{
		this._tcpClient.ConnectEvent = new TcpClient.ConnectEventType(this.OnConnect);
		this._tcpClient.DisconnectEvent = new TcpClient.DisconnectEventType(this.OnDisconnect);
		this._tcpClient.ReceiveEvent = new TcpClient.ReceiveEventType(this.OnRecv);
	}

	/// <summary>
	/// Restarts the connection coroutines when the object is enabled again, but only after
	/// StartConnect has set _connect.
	/// </summary>
	private void OnEnable()
	{
		this.StartConnect_Internal();
	}

	private void Awake()
	{
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	public void StartConnect()
	{
		this._connect = true;
		this.StartConnect_Internal();
	}

	private void StartConnect_Internal()
	{
		// Needs _connect plus an enabled component on an active object, because coroutines cannot
		// start otherwise.
		if (!this._connect || !base.enabled || !base.gameObject.activeInHierarchy)
		{
			return;
		}
		base.StartCoroutine(this.TryToConnectContinuously());
		base.StartCoroutine(this.UpdateGuildChannel());
	}

	/// <summary>
	/// Stops both polling loops but leaves the socket open, whereas Logout also shuts the socket
	/// down.
	/// </summary>
	public void StopConnect()
	{
		base.StopAllCoroutines();
		this._connect = false;
	}

	/// <summary>
	/// Zeroing the delay ends the wait in TryToConnectContinuously on its next frame, so a
	/// connection check runs right away instead of after up to 60 seconds.
	/// </summary>
	public void ResetConnectionCheckDelay()
	{
		this._connectionCheckDelay = 0f;
	}

	private IEnumerator TryToConnectContinuously()
	{
		while (true)
		{
			// Tries to connect only when not connected and not offline, and Connect itself also
			// returns unless the client is idle.
			if (!this.IsConnected() && !Session.Instance.OfflineMode)
			{
				this.Connect();
			}
			while (this._connectionCheckDelay > 0f)
			{
				this._connectionCheckDelay -= Time.deltaTime;
				yield return null;
			}
			// The delay is reset after each check, so the loop checks once per 60 seconds, and an
			// initial 0 never loops without yielding.
			this._connectionCheckDelay = 60f;
		}
	}

	private IEnumerator UpdateGuildChannel()
	{
		while (true)
		{
			// _currentGuildChannel changes only on this team's EnterGuildChannel echo, or is reset
			// to empty on connect, disconnect and logout. Until it matches, the request is sent
			// again every second, and Send drops those repeats while a lock is pending.
			if (this.IsConnected() && Session.Instance.teamInfo != null && Session.Instance.teamInfo.joinGuildName != this._currentGuildChannel)
			{
				if (!string.IsNullOrEmpty(Session.Instance.teamInfo.joinGuildName))
				{
					this.EnterGuildChannel();
				}
				else
				{
					this.LeaveGuildChannel();
				}
			}
			yield return new WaitForSeconds(1f);
		}
	}

	public bool IsConnected()
	{
		return this._tcpClient.State == TcpClient.StateType.Connected;
	}

	private void Connect()
	{
		// Only an idle client starts a new connection, so calls made while connecting or connected
		// do nothing.
		if (this._tcpClient.State != TcpClient.StateType.Idle)
		{
			return;
		}
		// Uses the first chat endpoint of the current game server, and with no server info no
		// attempt is made.
		GameServerInfo serverInfo = ServerList.Instance.GetServerInfo(Session.CurrentServerName);
		if (serverInfo == null)
		{
			return;
		}
		this._tcpClient.Connect(serverInfo.chatServerInfo[0].serverIP, serverInfo.chatServerInfo[0].serverPort);
	}

	/// <summary>
	/// Clears the guild channel and stored log, closes the socket, then stops the polling loops so
	/// nothing reconnects until StartConnect is called again.
	/// </summary>
	public void Logout()
	{
		this._currentGuildChannel = string.Empty;
		this.ChatLogs.Clear();
		this._tcpClient.Shutdown();
		this.StopConnect();
	}

	private void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			// An earlier watchdog is stopped and joined first so that two watchdogs never run at
			// once, then a fresh one is started.
			if (this._clientTimeout != null)
			{
				this._clientTimeout.RequestStop();
				this._clientTimeout.Join();
			}
			this._clientTimeout = new ChatClient.TcpClientTimeout(this._tcpClient);
			Thread thread = new Thread(new ThreadStart(this._clientTimeout.DoWork));
			this._clientTimeout.SetThread(thread);
			thread.Start();
		}
		else
		{
			// On resume the watchdog is stopped before it can time out, then a reconnect is tried
			// at once unless the session is offline.
			if (this._clientTimeout != null)
			{
				this._clientTimeout.RequestStop();
				this._clientTimeout.Join();
				this._clientTimeout = null;
			}
			if (!Session.Instance.OfflineMode && !this.IsConnected())
			{
				this.Connect();
			}
		}
	}

	private void OnApplicationQuit()
	{
		this._tcpClient.Shutdown();
	}

	private void Update()
	{
		// Drives the TCP client on the main thread every frame.
		this._tcpClient.Work();
	}

	private void OnConnect(bool isConnected)
	{
		UnityEngine.Debug.Log("OnConnect1");
		// A failed connect or a missing team leaves the channels and authentication untouched.
		if (!isConnected)
		{
			return;
		}
		if (Session.Instance.teamInfo == null)
		{
			return;
		}
		UnityEngine.Debug.Log("OnConnect2 " + Session.Instance.TeamName);
		// A fresh connection has no joined channels, so both are reset, and UpdateGuildChannel
		// then re-enters the guild on its next tick.
		this._currentPublicChannel = -1;
		this._currentGuildChannel = string.Empty;
		// Authenticates with the team name and an empty key, and the None lock lets other requests
		// follow at once.
		this.SetAuth(Session.Instance.TeamName, string.Empty);
		ChatLog log = new ChatLog
		{
			Type = ChatType.System,
			Msg = Localizer.LT("code.chatclient.cs.1"),
			TimeStamp = DateTime.Now
		};
		this.InvokeEvent(log);
	}

	private void OnDisconnect()
	{
		// Clears the pending lock, since its echo can no longer arrive, and clears the guild
		// channel so it is re-entered after reconnecting.
		this._syncLock = ChatType.None;
		this._currentGuildChannel = string.Empty;
		ChatLog log = new ChatLog
		{
			Type = ChatType.System,
			Msg = Localizer.LT("code.chatclient.cs.2"),
			TimeStamp = DateTime.Now
		};
		this.InvokeEvent(log);
	}

	private void OnRecv(JsonData data)
	{
		// Packets that cannot be parsed yield null and are ignored, as are messages from blocked
		// senders.
		ChatLog chatLog = ChatLog.Create(data);
		if (chatLog == null)
		{
			return;
		}
		if (BlockUserList.Instance.IsBlocked(chatLog.Sender))
		{
			return;
		}
		// Releases the send lock when the server echoes this team's own message of the awaited
		// type.
		if (this._syncLock != ChatType.None && this._syncLock == chatLog.Type && chatLog.IsMyMsg())
		{
			this._syncLock = ChatType.None;
		}
		string text = chatLog.BuildMsg(false, true);
		// Types that BuildMsg does not render, including other users' enter messages, are neither
		// stored nor shown.
		if (string.IsNullOrEmpty(text))
		{
			return;
		}
		// Ban notices still reach the widget but are not kept in ChatLogs.
		if (chatLog.Type != ChatType.Ban)
		{
			this.ChatLogs.Add(chatLog);
		}
		// The server's echo of this team's enter messages records the current channel: for
		// EnterUser, Msg holds the public channel number, and for EnterGuildChannel it holds the
		// guild name.
		if (chatLog.IsMyMsg())
		{
			ChatType type = chatLog.Type;
			if (type != ChatType.EnterUser)
			{
				if (type == ChatType.EnterGuildChannel)
				{
					this._currentGuildChannel = chatLog.Msg;
				}
			}
			else
			{
				this._currentPublicChannel = Convert.ToInt32(chatLog.Msg);
			}
		}
		// Notices also pop up as an uncolored system message for 3 seconds.
		if (chatLog.Type == ChatType.Notice)
		{
			SystemMessage.Show(chatLog.BuildMsg(false, false), 3f);
		}
		// The first incoming whisper's sender becomes the reply target, but only while no target
		// is set.
		if (chatLog.Type == ChatType.Whisper && !chatLog.IsMyMsg() && string.IsNullOrEmpty(this._lastWhisperTarget))
		{
			this._lastWhisperTarget = chatLog.Sender;
		}
		// At most one entry is added per call, so removing one keeps the list at MaxLog: with
		// MaxLog 30, a 31st entry drops the oldest and leaves 30.
		if (this.ChatLogs.Count > this.MaxLog)
		{
			this.ChatLogs.RemoveAt(0);
		}
		this.InvokeEvent(chatLog);
	}

	/// <summary>
	/// Sent under the EnterGuildChannel lock, so nothing else goes out until this team's enter echo
	/// arrives or the connection drops.
	/// </summary>
	private void EnterGuildChannel()
	{
		JsonData jsonData = new JsonData();
		jsonData["type"] = "enterGuildChannel";
		jsonData["sender"] = Session.Instance.TeamName;
		jsonData["guildName"] = Session.Instance.teamInfo.joinGuildName;
		this.Send(jsonData, ChatType.EnterGuildChannel);
	}

	/// <summary>
	/// Holds the LeaveGuildChannel lock until an echo of that type from this team arrives.
	/// </summary>
	private void LeaveGuildChannel()
	{
		JsonData jsonData = new JsonData();
		jsonData["type"] = "leaveGuildChannel";
		jsonData["sender"] = Session.Instance.TeamName;
		this.Send(jsonData, ChatType.LeaveGuildChannel);
	}

	private void InvokeEvent(ChatLog log)
	{
		ChatWidget.AddMsg(log);
	}

	private void SetAuth(string teamName, string authKey)
	{
		JsonData jsonData = new JsonData();
		jsonData["type"] = "setAuth";
		jsonData["name"] = teamName;
		jsonData["authKey"] = authKey;
		this.Send(jsonData, ChatType.None);
	}

	public void ChatToPublic(string msg)
	{
		// Public and guild chat are silently dropped while EnableChat is false, and the other
		// senders ignore the flag.
		if (!this.EnableChat)
		{
			return;
		}
		JsonData jsonData = new JsonData();
		jsonData["type"] = "chatToPublic";
		jsonData["sender"] = Session.Instance.TeamName;
		jsonData["msg"] = msg;
		this.Send(jsonData, ChatType.None);
	}

	public void ChatToGuild(string msg)
	{
		if (!this.EnableChat)
		{
			return;
		}
		JsonData jsonData = new JsonData();
		jsonData["type"] = "chatToGuild";
		jsonData["sender"] = Session.Instance.TeamName;
		jsonData["msg"] = msg;
		this.Send(jsonData, ChatType.None);
	}

	public void GetUserCount()
	{
		JsonData jsonData = new JsonData();
		// The request type is the enum name in lower case, e.g. GetUserCount becomes
		// "getusercount".
		jsonData["type"] = ChatType.GetUserCount.ToString().ToLower();
		jsonData["sender"] = Session.Instance.TeamName;
		this.Send(jsonData, ChatType.None);
	}

	public void Brag(string msg)
	{
		JsonData jsonData = new JsonData();
		jsonData["type"] = ChatType.Brag.ToString().ToLower();
		jsonData["sender"] = Session.Instance.TeamName;
		jsonData["msg"] = msg;
		this.Send(jsonData, ChatType.None);
	}

	public void ChangePublicChannel(int channelId)
	{
		JsonData jsonData = new JsonData();
		jsonData["type"] = "changePublicChannel";
		jsonData["sender"] = Session.Instance.TeamName;
		jsonData["channelId"] = channelId;
		this.Send(jsonData, ChatType.None);
	}

	public void Whisper(string target, string msg)
	{
		JsonData jsonData = new JsonData();
		jsonData["type"] = ChatType.Whisper.ToString().ToLower();
		jsonData["sender"] = Session.Instance.TeamName;
		jsonData["target"] = target;
		jsonData["msg"] = msg;
		this.Send(jsonData, ChatType.None);
	}

	public ChatLog GetLastChatLog()
	{
		// Returns the newest entry, or null when the log is empty.
		return (this.ChatLogs.Count <= 0) ? null : this.ChatLogs[this.ChatLogs.Count - 1];
	}

	private void Send(JsonData data, ChatType syncLock = ChatType.None)
	{
		// A send made while a lock is pending is dropped, not queued.
		if (this._syncLock != ChatType.None)
		{
			return;
		}
		// Needs Session.Instance.teamInfo, because level and VIP level are read for every message.
		data["teamName"] = Session.Instance.TeamName;
		data["teamLevel"] = Session.Instance.teamInfo.level;
		data["teamVipLevel"] = Session.Instance.teamInfo.vipLevel;
		// Also stamps the public channel, which is -1 until the server confirms one, the scene
		// type and device identifiers from PlatformUtil.
		data["chatChannel"] = this._currentPublicChannel;
		data["scene"] = SceneLoader.Instance.CurrentSceneType.ToString();
		data["sys_macAddr"] = PlatformUtil.GetMacAddr();
		data["sys_udid"] = PlatformUtil.GetUDID();
		// The lock is taken before sending, and passing None leaves sending open.
		this._syncLock = syncLock;
		this._tcpClient.Send(data);
	}
}
