/*
 * A chat panel that lists ChatClient's logs filtered by the selected tab (public, whisper, guild),
 * sends typed messages to the matching channel, and handles slash commands for blocking users. A
 * coroutine polls the connection and channel once a second and refreshes the input controls when
 * either changes. The chosen tab is kept in a static field when the panel is hidden and restored
 * on the next Start. Closing slides the panel down and then destroys it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChatWindow : MonoBehaviour
{
	public UITextList TextList;
	public UIInput InputChat;
	public UILabel LabelInputChat;
	public UIInput InputTarget;
	public UILabel LabelTabInfo;

	public ConnectStateGroup ConnectStates;

	public UISprite BalloonIcon;

	public GameObject TabList;

	/// <summary>
	/// Last observed channel and connection state, compared each second in UpdateConnectState to
	/// detect changes.
	/// </summary>
	int _lastChannelId = 0;
	bool _lastConnectState = false;
	/// <summary>
	/// Set when the hide animation starts, so repeated Hide calls do not start a second tween or
	/// destroy.
	/// </summary>
	bool _hiding = false;
    public enum TabType
    {
        Public = 0,
        Whisper,
        Guild,
    }
    TabType _tab = TabType.Public;

    /// <summary>
    /// Static, so it outlives the destroyed panel: Hide stores the current tab here and Start
    /// switches to it again.
    /// </summary>
    static TabType _lastTab = 0;

    [System.Serializable]
    public class ConnectStateGroup
    {
        public GameObject[] Connected;
        public GameObject[] NotConnected;

        /// <summary>
        /// Objects in Connected are shown when val is true; objects in NotConnected are shown when
        /// it is false.
        /// </summary>
        public void Set(bool val)
        {
            foreach (var go in Connected)
            {
                go.SetActive(val);
            }
            foreach (var go in NotConnected)
            {
                go.SetActive(!val);
            }
        }
    }


	/// <summary>
	/// Does nothing if a ChatWindow already exists. Otherwise it adds a Hyperlinker to the UI
	/// camera and registers the text label and this object with it, so link clicks can reach
	/// OnHyperlinkClicked.
	/// </summary>
	public static void Show()
	{
		if(Instance != null)
		{
			return;			
		}

		GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/Chat/Chat_Window_Prefab");
		Hyperlinker hyperlinker = UICamera.mainCamera.gameObject.AddComponent<Hyperlinker>();
		ChatWindow window = go.GetComponent<ChatWindow>();
		hyperlinker.labelList.Add(window.TextList.textLabel.transform);
		hyperlinker.receiverList.Add(go);
		UIUtil.AttachToCamera(go);
    }

	public static ChatWindow Instance
	{
		get
		{
			// Finds the window by scene search rather than a stored field, so it returns null once
			// the panel is destroyed.
			var obj = GameObject.FindObjectOfType(typeof(ChatWindow));
			ChatWindow wnd = obj as ChatWindow;
			return wnd;
		}
	}

	void Start()
	{
		InputTarget.validator = this.TargetValidator;
		InputTarget.text = string.Empty;

		// BadWord용 Repx를 로드하여둔다
		if (!WordFilter.Instance.wordRepxLoaded)
		{
			WordFilter.Instance.LoadRepx();
			WordFilter.Instance.wordRepxLoaded = true;
		}

		Refresh();

		StartCoroutine(UpdateConnectState());

        // The tab field starts as Public, so a switch happens only when the remembered tab
        // differs. Choosing the guild tab can still fail if the team has left its guild.
        if (_lastTab != _tab)
        {
            switch(_lastTab)
            {
            case TabType.Public:
                SelectPublicTab();
                break;
            case TabType.Whisper:
                SelectWhisperTab();
                break;
            case TabType.Guild:
                SelectGuildTab();
                break;
            }
        }
	}

    /// <summary>
    /// Rebuilds the text list from the full log history, so it must run after every tab change for
    /// the filter to take effect.
    /// </summary>
    public void Refresh()
    {
        TextList.Clear();

		List<ChatLog> loglist = ChatClient.Instance.ChatLogs;
		int count = loglist.Count;

        for (int i = 0; i < count; ++i)
		{
			if (IsFiltered(loglist[i]))
				continue;

			AddMsg(loglist[i]);
		}
    }

    /// <summary>
    /// Returns true to hide a log. The public tab hides nothing; the whisper tab shows whispers
    /// plus error, notice and system lines; the guild tab adds guild chat and guild enter/leave
    /// lines.
    /// </summary>
    public bool IsFiltered(ChatLog log)
    {
        switch (_tab)
        {
        case TabType.Whisper:
            if (log.Type == ChatType.Whisper
                || log.Type == ChatType.Error
                || log.Type == ChatType.Notice
                || log.Type == ChatType.System)
            {
                return false;
            }
            else
            {
                return true;
            }
        case TabType.Guild:
            if (log.Type == ChatType.Whisper
                || log.Type == ChatType.Error
                || log.Type == ChatType.Notice
                || log.Type == ChatType.System
                || log.Type == ChatType.ChatToGuild
                || log.Type == ChatType.EnterGuildChannel
                || log.Type == ChatType.LeaveGuildChannel)
                {
                    return false;
                }
                else
                {
                    return true;
                }
        default:
            return false;
        }
    }

	/// <summary>
	/// The loop never ends by itself; the coroutine stops when this component's object is
	/// destroyed.
	/// </summary>
	IEnumerator UpdateConnectState()
	{
		InvalidateConnectState();

        for (; ; )
        {
			if (ChatClient.Instance.IsConnected() != _lastConnectState)
			{
				InvalidateConnectState();
			}
			else if (ChatClient.Instance.PublicChannelId != _lastChannelId)
			{
				InvalidateConnectState();
			}

            yield return new WaitForSeconds(1);
        }
	}

	void InvalidateConnectState()
	{
		_lastConnectState = ChatClient.Instance.IsConnected();
		_lastChannelId = ChatClient.Instance.PublicChannelId;

        ConnectStates.Set(ChatClient.Instance.IsConnected());
		// The chat input's collider is disabled while offline, so the field cannot be tapped to
		// type.
		InputChat.collider.enabled = ChatClient.Instance.IsConnected();
        if (_lastConnectState)
        {
			LabelInputChat.text = Localizer.LT("code.chatwindow.cs.1");
			LabelInputChat.color = Color.white;
			BalloonIcon.color = Color.white;
        }
        else
        {
			LabelInputChat.text = Localizer.LT("code.chatwindow.cs.2");
			LabelInputChat.color = UIUtil.HexToColor("ffae00");
			BalloonIcon.color = UIUtil.HexToColor("ffae00");
        }

		InvalidateTargetInfo();
	}

	void InvalidateTargetInfo()
	{
		
		// While offline, the target field reads "OFFLINE" and keeps its previous keyboard type and
		// collider state.
		if (_lastConnectState)
		{
			switch(_tab)
	        {
			case TabType.Public:
				LabelTabInfo.text = Localizer.LT("code.chatwindow.cs.3");
		        InputTarget.type = UIInput.KeyboardType.NumberPad;
		        // The public tab shows the channel as "CH.n". For example, channel 12 shows
		        // "CH.12".
		        InputTarget.text = string.Format("CH.{0}", ChatClient.Instance.PublicChannelId);
				InputTarget.defaultText = InputTarget.text;
				InputTarget.collider.enabled = true;
				break;
			case TabType.Whisper:
				LabelTabInfo.text = Localizer.LT("code.chatwindow.cs.4");
				InputTarget.type = UIInput.KeyboardType.Default;
				string target = ChatClient.Instance.LastWhisperTarget;
				InputTarget.text = string.IsNullOrEmpty(target) ? Localizer.LT("code.chatwindow.cs.5") : target;
				InputTarget.defaultText = InputTarget.text;
				InputTarget.collider.enabled = true;
				break;
			case TabType.Guild:
				LabelTabInfo.text = Localizer.LT("code.chatwindow.cs.6");
				InputTarget.text = Session.Instance.teamInfo.joinGuildName;
				InputTarget.defaultText = InputTarget.text;
				InputTarget.collider.enabled = false;
				break;
			}
		}
		else
		{
			InputTarget.text = "OFFLINE";
		}
	}

	public void AddMsg(ChatLog log)
	{
		string msg = log.BuildMsg();
		if (string.IsNullOrEmpty(msg))
			return;

		if (IsFiltered(log))
			return;

		TextList.Add(msg);

		// The alarm plays at most once every 5 seconds. For example, messages at 10 s and 12 s
		// sound only at 10 s, and one at 15.5 s sounds again.
		float delta = Time.time - _lastAlarmSoundPlayTime;
		if (delta >= 5)
		{
			_lastAlarmSoundPlayTime = Time.time;
			UISoundPack.Instance.PlaySound(UISoundType.ChatAlarm);
		}
	}

	public void SendChat()
	{
		if (string.IsNullOrEmpty(InputChat.text))
		{
			return;
		}
		string chatMsg = InputChat.text;
		
		chatMsg = NGUITools.StripSymbols(chatMsg);
		// Input is checked for a command only after symbols are stripped, so a leading '/' decides
		// the path. A command is never sent to the server.
		if (!string.IsNullOrEmpty(chatMsg) && chatMsg[0] == '/')
		{
			ProcessCommand(chatMsg);
			InputChat.text = string.Empty;
			return;
		}
		
        switch(_tab)
        {
        case TabType.Public:
            ChatClient.Instance.ChatToPublic(chatMsg);
            break;
        case TabType.Whisper:
            ChatClient.Instance.Whisper(ChatClient.Instance.LastWhisperTarget, chatMsg);
            break;
        case TabType.Guild:
            ChatClient.Instance.ChatToGuild(chatMsg);
            break;
        }
        InputChat.text = string.Empty;
    }

	void ProcessCommand(string msg)
	{
		string cmd;
		string arg;
		// The command word is the text between '/' and the first space, and the rest is its
		// argument. For example, "/x abc" gives cmd "x" and arg "abc"; "/x" gives an empty
		// argument.
		int index = msg.IndexOf(' ');
		if (index == -1)
		{
			cmd = msg.Substring(1);
			arg = string.Empty;
		}
		else
		{
			cmd = msg.Substring(1, index -1);
			arg = msg.Substring(index + 1);
		}

		// Command words are localized strings, so the accepted commands depend on the current
		// language; an unknown command is dropped.
		if (cmd.Equals(Localizer.LT("code.chatwindow.cs.8")))
		{
			BlockUser(arg);
		}
		else if (cmd.Equals(Localizer.LT("code.chatwindow.cs.9")))
		{
			UnblockUser(arg);
		}
		else if (cmd.Equals(Localizer.LT("code.chatwindow.cs.10")))
		{
			ShowBlockUserList(arg);
		}
	}

	public void ChangeTarget()
	{
		switch(_tab)
		{
		case TabType.Public:
			if (string.IsNullOrEmpty(InputTarget.text))
				return;

			try
			{
				// Text that does not convert to an integer throws, and the empty catch leaves the
				// channel and field unchanged.
				int channelId = System.Convert.ToInt32(InputTarget.text);
				ChatClient.Instance.ChangePublicChannel(channelId);
				InputTarget.text = string.Empty;
			}
			catch
			{
			}
			break;
		case TabType.Whisper:
			// The whisper target is taken from the field as entered and shown back through
			// InvalidateTargetInfo; the guild tab ignores this call.
			ChatClient.Instance.LastWhisperTarget = InputTarget.text;
			InvalidateTargetInfo();
			break;
		}			
	}
	
	/// 채팅창 숨기고 내리는 동작시작
	public void Hide()
	{
		if (_hiding)
			return;

		// The current tab is saved before hiding so the next ChatWindow opens on it.
		_lastTab = _tab;
		// Any open soft keyboards are cleared and closed before the panel slides away.
		if (InputChat.Keyboard != null)
		{
			InputChat.Keyboard.text = string.Empty;
			InputChat.Keyboard.active = false;
		}
		if (InputTarget.Keyboard != null)
		{
			InputTarget.Keyboard.text = string.Empty;
			InputTarget.Keyboard.active = false;
		}
		StartCoroutine(Hide_Internal());
	}

	/// 채팅창 숨기고 내리는 실제 동작
	IEnumerator Hide_Internal()
	{
		_hiding = true;

		Vector3 toPos = Vector3.zero;
		toPos.y = -674f;
		// Slides the panel to y = -674 over 0.3 s; the wait below matches the tween so the object
		// is destroyed only after the slide ends.
		TweenPosition.Begin(this.gameObject, 0.3f, toPos);

		yield return new WaitForSeconds(0.3f);
        Destroy(this.gameObject);
	}

	/// <summary>
	/// Returning (char)0 rejects the typed character. On the public tab the text plus the new
	/// character must parse as an integer no larger than MaxChannelNo; for example, with a maximum
	/// of 50, "5" then '3' gives 53 and is rejected, and a non-digit throws and is rejected too.
	/// </summary>
	char TargetValidator(string text, char nextChar)
	{
		string temp = text + nextChar;
		try
		{
			switch(_tab)
			{
			case TabType.Public:
				int num = System.Convert.ToInt32(temp);
				if(num > ChatClient.Instance.MaxChannelNo)
				{
					return (char)0;
				}
				return nextChar;

        	default:
                return nextChar;
			}
		}
		catch
		{
			return (char)0;
		}
	}

    void ShowTabList()
    {
        TabList.SetActive(true);
    }

    void HideTabList()
    {
        TabList.SetActive(false);
    }

    void SelectPublicTab()
    {
        HideTabList();
        _tab = TabType.Public;
        Refresh();
		InvalidateTargetInfo();
    }

    void SelectWhisperTab()
    {
        HideTabList();
        _tab = TabType.Whisper;
        Refresh();
		InvalidateTargetInfo();
    }

    void SelectGuildTab()
    {
		// The guild tab cannot be chosen without a guild; the tab list stays open and the current
		// tab is kept.
		if (string.IsNullOrEmpty(Session.Instance.teamInfo.joinGuildName))
		{
			NoticeWindow.Show(Localizer.LT("code.chatwindow.cs.7"), NoticeWindow.NoticeType.Error);
            return;
		}

        HideTabList();
        _tab = TabType.Guild;
        Refresh();
		InvalidateTargetInfo();
    }
    
	void BlockUser(string arg)
	{
		if (string.IsNullOrEmpty(arg))
			return;

		// The user's own team name cannot be blocked or unblocked, and repeated blocks or unblocks
		// of the same name do nothing.
		if (arg.Equals(Session.Instance.TeamName))
			return;

		if (BlockUserList.Instance.IsBlocked(arg))
			return;

		BlockUserList.Instance.Block(arg);

		// Confirmation appears as a local system line in the chat list and is not sent to the
		// server.
		ChatLog blockedLog = new ChatLog
		{
			Type = ChatType.System,
			Msg = string.Format(Localizer.LT("code.chatwindow.cs.11"), arg),
			TimeStamp = System.DateTime.Now
		};
		AddMsg(blockedLog);
	}

	void UnblockUser(string arg)
	{
		if (string.IsNullOrEmpty(arg))
			return;

		if (arg.Equals(Session.Instance.TeamName))
			return;

		if (BlockUserList.Instance.IsBlocked(arg) == false)
			return;

		BlockUserList.Instance.Unblock(arg);

		ChatLog unblockedLog = new ChatLog
		{
			Type = ChatType.System,
			Msg = string.Format(Localizer.LT("code.chatwindow.cs.12"), arg),
			TimeStamp = System.DateTime.Now
		};
		AddMsg(unblockedLog);
	}

	void ShowBlockUserList(string arg)
	{
		List<string> blockList = BlockUserList.Instance.BlockList;
		// With no blocked users nothing is printed; otherwise the names are joined with ", " into
		// one system line.
		if (blockList == null || blockList.Count <= 0)
			return;

		string list = string.Empty;
		for (int i = 0; i < blockList.Count; i++)
		{
			list += blockList[i];
			if (i < blockList.Count - 1)
				list += ", ";
		}

		ChatLog blockedLog = new ChatLog
		{
			Type = ChatType.System,
			Msg = list,
			TimeStamp = System.DateTime.Now
		};
		AddMsg(blockedLog);
	}
    
    float _lastAlarmSoundPlayTime = 0;
    
    void ShowHelp()
    {
    	ChatHelpWindow.Show();
    }

    
    /// <summary>
    /// Clicking a linked name other than the player's own team opens the add-friend notice for that
    /// name.
    /// </summary>
    void OnHyperlinkClicked(string message)
	{
		if (message != string.Empty && Session.Instance.TeamName != message)
		{
			NoticeAddFriend.Show(message);
		}
	}
}
