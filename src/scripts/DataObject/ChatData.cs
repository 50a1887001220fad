/*
 * Turns one JSON chat packet into a ChatLog and renders it as a color-tagged display line. Create
 * parses the type name into ChatType, copies the optional fields, prefers a server time over the
 * local clock and word-filters other users' text. BuildMsg then picks a format for each type from
 * localized templates, and returns an empty string for types it does not handle or when a field it
 * needs is missing. IsMyMsg compares the sender with the session team name, which decides both the
 * filtering and the highlight colors.
 */
using LitJson;
using System;
using System.Text;

[Serializable]
public class ChatLog
{
	public ChatType Type;

	public DateTime TimeStamp;

	public string Sender;

	public string Msg;

	public string Target;

	private JsonData _data;

	/// <summary>
	/// Returns null instead of throwing when the packet is malformed: a missing or unknown type, or
	/// a time that cannot be read as a long, is caught below.
	/// </summary>
	public static ChatLog Create(JsonData json)
	{
		ChatLog result;
		try
		{
			// The type name is matched case-insensitively, so "chatToPublic" gives
			// ChatType.ChatToPublic, and msg, sender and target are read through OptString with an
			// empty default.
			ChatLog chatLog = new ChatLog
			{
				TimeStamp = DateTime.Now,
				_data = json,
				Type = (ChatType)((int)Enum.Parse(typeof(ChatType), (string)json["type"], true)),
				Msg = json.OptString("msg", string.Empty),
				Sender = json.OptString("sender", string.Empty),
				Target = json.OptString("target", string.Empty)
			};
			// A time supplied by the server replaces the local receive time.
			if (json.Contains("time"))
			{
				long timeVal = (long)json["time"];
				chatLog.TimeStamp = TimeUtil.ConvertToDateTime(timeVal);
			}
			// Only other senders' text is filtered, so own, system and notice messages stay
			// unchanged.
			if (!chatLog.IsMyMsg() && chatLog.Type != ChatType.System && chatLog.Type != ChatType.Notice)
			{
				chatLog.Msg = WordFilter.Instance.Replace(chatLog.Msg);
			}
			result = chatLog;
		}
		catch
		{
			result = null;
		}
		return result;
	}

	/// <summary>
	/// Builds a line from color tags such as [FFFFFF] closed by [-], and colored only affects
	/// notices. Any exception, such as a missing curUser field, yields an empty string, which
	/// OnRecv treats as not displayable.
	/// </summary>
	public string BuildMsg(bool showTimeStamp = true, bool colored = true)
	{
		StringBuilder stringBuilder = new StringBuilder();
		string result;
		if (showTimeStamp)
		{
			// The prefix is zero-padded hours and minutes: 9:05 gives "[09:05] ".
			stringBuilder.AppendFormat("[{0}:{1}] ", this.TimeStamp.Hour.ToString("00"), this.TimeStamp.Minute.ToString("00"));
		}
		try
		{
			switch (this.Type)
			{
			case ChatType.ChatToPublic:
			{
				// Own messages get a different color, and the sender fills both the {1} and {2}
				// slots.
				string str = "[FFFFFF]";
				if (this.IsMyMsg())
				{
					str = "[6ad0ff]";
				}
				stringBuilder.AppendFormat("{0}^{1}^{2}[-]{3} : {4}[-]", new object[]
				{
					str,
					this.Sender,
					this.Sender,
					str,
					this.Msg
				});
				break;
			}
			case ChatType.ChatToGuild:
			{
				string str2 = "[ae00ff]";
				if (this.IsMyMsg())
				{
					str2 = "[9c70ff]";
				}
				stringBuilder.AppendFormat(Localizer.LT("code.chatlog.cs.1"), new object[]
				{
					str2,
					this.Sender,
					this.Sender,
					str2,
					this.Msg
				});
				break;
			}
			case ChatType.Brag:
				stringBuilder.Append(this.Msg);
				break;
			case ChatType.EnterUser:
			{
				// Only this team's own join is shown, and others return empty so OnRecv drops
				// them. Only curUser from the raw packet is formatted.
				if (this.IsMyMsg())
				{
					stringBuilder.AppendFormat(Localizer.LT("code.chatlog.cs.2"), this.Msg);
					int num = (int)this._data["curUser"];
					int num2 = (int)this._data["maxUser"];
					stringBuilder.AppendFormat(Localizer.LT("code.chatlog.cs.3"), num);
				}
				else
				{
					return string.Empty;
				}
				break;
			}
			case ChatType.EnterGuildChannel:
			{
				if (this.IsMyMsg())
				{
					stringBuilder.AppendFormat(Localizer.LT("code.chatlog.cs.4"), this.Msg);
					int num3 = (int)this._data["curUser"];
					int num2 = (int)this._data["maxUser"];
					stringBuilder.AppendFormat(Localizer.LT("code.chatlog.cs.3"), num3);
				}
				else
				{
					return string.Empty;
				}
				break;
			}
			case ChatType.System:
				stringBuilder.Append("[FFFF00]");
				stringBuilder.Append("<SYSTEM>");
				stringBuilder.Append("[-]");
				stringBuilder.Append("[FFFFFF] : ");
				stringBuilder.Append(this.Msg);
				stringBuilder.Append("[-]");
				break;
			case ChatType.Ban:
				stringBuilder.Append("[FFFF00]");
				stringBuilder.Append("<SYSTEM>");
				stringBuilder.Append("[-]");
				stringBuilder.Append("[FFFFFF] : ");
				stringBuilder.Append(Localizer.LT("code.chatlog.cs.9"));
				stringBuilder.Append("[-]");
				break;
			case ChatType.Unban:
				stringBuilder.Append("[FFFF00]");
				stringBuilder.Append("<SYSTEM>");
				stringBuilder.Append("[-]");
				stringBuilder.Append("[FFFFFF] : ");
				stringBuilder.Append(Localizer.LT("code.chatlog.cs.8"));
				stringBuilder.Append("[-]");
				break;
			case ChatType.Error:
				stringBuilder.Append("[FFFF00]");
				stringBuilder.Append(StringResourceManager.localize(this.Msg, false));
				stringBuilder.Append("[-]");
				break;
			case ChatType.Notice:
				if (colored)
				{
					stringBuilder.Append("[FF00B4]");
				}
				stringBuilder.Append(this.Msg);
				if (colored)
				{
					stringBuilder.Append("[-]");
				}
				break;
			case ChatType.GetUserCount:
				stringBuilder.Append(this.Msg);
				break;
			case ChatType.Whisper:
			{
				string str3 = "[FFFFFF]";
				if (this.IsMyMsg())
				{
					str3 = "[6ad0ff]";
				}
				// Own whispers name the target, while incoming ones name the sender.
				if (this.IsMyMsg())
				{
					stringBuilder.AppendFormat(Localizer.LT("code.chatlog.cs.6"), new object[]
					{
						str3,
						this.Target,
						this.Target,
						str3,
						this.Msg
					});
				}
				else
				{
					stringBuilder.AppendFormat(Localizer.LT("code.chatlog.cs.7"), new object[]
					{
						str3,
						this.Sender,
						this.Sender,
						str3,
						this.Msg
					});
				}
				break;
			}
			// Unlisted types render as empty and are dropped by OnRecv.
			default:
				result = string.Empty;
				return result;
			}
			result = stringBuilder.ToString();
		}
		catch
		{
			result = string.Empty;
		}
		return result;
	}

	public bool IsMyMsg()
	{
		return Session.Instance.TeamName == this.Sender;
	}
}
