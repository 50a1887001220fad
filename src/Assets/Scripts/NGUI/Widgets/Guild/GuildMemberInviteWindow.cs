/*
 * Popup for inviting a team to the guild by name. Show loads the window prefab, attaches it to the
 * UI camera with reset position and scale, and records it as the current instance. Invite asks for
 * confirmation, sends the invite, and on success shows a notice and closes.
 */
using UnityEngine;
using LitJson;

public class GuildMemberInviteWindow : MonoBehaviour {
	private static GuildMemberInviteWindow instance;
    public static GuildMemberInviteWindow Instance {
        get {
            return instance;
        }
    }

    public UIInput inputTeamName;

	public static GuildMemberInviteWindow Show()
	{
		GameObject prefab = ResourceManager.LoadByPath( "Ui/_Prefab/_Guild/GuildInviteMemberWindow" );
		GuildMemberInviteWindow window = prefab.GetComponent<GuildMemberInviteWindow>();
		
		UIUtil.AttachToCamera( prefab );
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;
		
		window.ShowWindow();
		
		return window;
	}
	
	private void ShowWindow()
	{
		instance = this;
	}
	
	private void Invite()
	{
		// The name is read once here, so the confirmation, the request and the success notice all
		// use the same text even if the input changes meanwhile.
		string teamName = this.inputTeamName.text;
		
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData response) {
			if(responseType == ResponseType.OK){
				NoticeWindow.Show(string.Format(Localizer.LT("code.guildmemberinvitewindow.cs.1"), teamName), NoticeWindow.NoticeType.Info);
				Close ();
				return true;
			}
			return false;
		};
		
		MessageWindowCallback msgCallback = delegate(MessageWindowResultType result) {
			if (result == MessageWindowResultType.Ok) {
				GameClient.Instance.GuildInviteToGuild(teamName, callback );
			}
		};
		
		MessageWindow.Show( string.Format(Localizer.LT("code.guildmemberinvitewindow.cs.2"), teamName), msgCallback );
	}
	
	public void Close()
	{
		instance = null;
		Destroy(gameObject);
	}
}
