/*
 * Lets a player create a guild. Start fills the requirement and name-length labels from balance
 * parameters, loads the word filter's name data once, and registers the static instance. Create
 * rejects names the filter matches, then sends the request. On OK it records the guild name and
 * new gold in the session, and behind a curtain refreshes the info bar, notifies onSuccess, closes
 * this window and, once the curtain reopens, shows GuildCreateResultWindow.
 */
using UnityEngine;
using Core;
using LitJson;

public class GuildCreateWindow : MonoBehaviour
{
	public delegate void Delegate_Success();
	public Delegate_Success onSuccess;
	
	private static GuildCreateWindow instance;
	
	public UILabel labelReq;
	public UILabel labelNameLength;
	public UIInput inputName;
	
	public static GuildCreateWindow Instance
	{
		get
		{
			return instance;
		}
	}

	void Start ()
	{
		string reqText = string.Format(Localizer.LT("code.guildcreatewindow.cs.1"),
			BalanceManager.getTeamParameter().guildInfo.createReqTeamLevel,
			BalanceManager.getTeamParameter().guildInfo.createReqGold);
		labelReq.text = reqText;
		string infolenText = string.Format(Localizer.LT("code.guildcreatewindow.cs.2"),
			BalanceManager.getTeamParameter().guildInfo.minGuildNameLength,
			BalanceManager.getTeamParameter().guildInfo.maxGuildNameLength);
		labelNameLength.text = infolenText;		
		
		// Evaluation stops at the first false step; the loaded flag is set only when both loads
		// return true, so a failed load is attempted again the next time the window starts.
		if (WordFilter.Instance.userNameLoaded == false && WordFilter.Instance.LoadUserNames() && WordFilter.Instance.LoadNickNameRepx())
		{
			WordFilter.Instance.userNameLoaded = true;
		}	
					
		instance = this;
	}

	void Create()
	{
		string guildName = inputName.text;
		if (WordFilter.Instance.IsNickNameMatch(guildName))
		{
			NoticeWindow.Show(Localizer.LT("code.guildcreatewindow.cs.3"), NoticeWindow.NoticeType.Error);
				
			return;			
		}
		
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData response) {
			if (responseType != ResponseType.OK)
				return false;
		
			Session.Instance.teamInfo.joinGuildName = guildName;
			// The server's gold total replaces the session value instead of subtracting the
			// creation cost locally.
			int newGold = (int)response["newGold"];
			Session.Instance.teamInfo.gold = newGold;
		
		
			Curtain curtain = Curtain.Create();
			// The result window is shown only from the Open callback, after this window has
			// already been closed behind the curtain.
			curtain.Close(delegate() {
				InfoBar.Refresh();
				
				onSuccess();
				
				Close();
				
				curtain.Open(delegate() {
					GuildCreateResultWindow.Show(guildName);
				});
			});
					
			return true;
		};
		
		GameClient.Instance.CreateGuild(guildName, callback);
	}
	

		
	public void Close()
	{
		instance = null;
		
		Destroy(gameObject);	
	}
}
