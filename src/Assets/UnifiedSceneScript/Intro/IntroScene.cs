/*
 * Runs the new-player intro as a chain of callbacks. The first dialog leads to the starting-member
 * picker. The pick starts a coroutine that loads the team into the camp view, waits, shows a
 * second dialog and opens the team-name widget. The chosen name leads to a third dialog and then
 * the enter-team server request. On success it stores the returned team in the session, syncs
 * server time, reports user info to the SDK and loads the Camp scene. Each step starts only from
 * the previous step's callback, so the order cannot change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core;
using LitJson;

public class IntroScene : UnifiedSceneBase
{
	public CreateTeamNameWidget CreateTeamWidget;
	public SelectStartMemberWidget SelectStartMemberWidget;
	public BattleCamera.ShadowDistance shadowDistance;

	public override SceneType SceneType
	{
		get
		{
			return SceneType.Intro;
		}
	}

	protected override void OnPreLoad()
	{
	}

	protected override void OnPostLoad()
	{
	}

	protected override void OnClose()
	{
	}
	
	void	Start()
	{
		CampManager.Instance.Show();
		CampManager.Instance.Hide();
		
		MonsterSoundPack.Instance.DoNothing();
		
		StartIntro();
	}

	void	StartIntro()
	{
		Soundtrack.Create(false);

		SelectStartTeamType();
	}

	void	SelectStartTeamType()
	{
		// Dialog indices 0, 1 and 2 are used in turn across the intro; each must exist in the
		// loaded script or GetDialog throws.
		string script = IntroSceneDialogLoader.Instance.GetDialog(0);
		DialogWidget dialog = DialogWidget.Show();
		dialog.PlayEmotionSound = false;
		dialog.Begin(script, delegate(DialogResult result) {
			SelectStartMemberWidget.Show(delegate(int teamType, MonsterTeamInfo teamInfo) {
				StartCoroutine(StartCreateTeam(teamType, teamInfo));
            });
        });
	}

	IEnumerator	StartCreateTeam(int teamType, MonsterTeamInfo teamInfo)
	{
		MonsterTeamInfo initialTeamInfo = teamInfo;
		CampManager.Instance.LoadTeamInfo(initialTeamInfo, true);

		// The picked team is loaded into the camp view first, then this 5-second pause runs before
		// the second dialog.
		yield return new WaitForSeconds(5.0f);

		string script = IntroSceneDialogLoader.Instance.GetDialog(1);
		DialogWidget dialog = DialogWidget.Show();
		dialog.PlayEmotionSound = false;
		dialog.Begin(script, delegate(DialogResult result) {
			CreateTeamWidget.Show(teamType, new CreateTeamNameWidget.CloseCallbackType(EnterTeam));
        });
	}

	void	EnterTeam(string teamName)
	{
		string script = IntroSceneDialogLoader.Instance.GetDialog(2);
		DialogWidget dialog = DialogWidget.Show();
		dialog.PlayEmotionSound = false;
		// The team name is passed as an extra argument to Begin; the server request is sent only
		// after this last dialog finishes.
		dialog.Begin(script, delegate(DialogResult result) {
			GameRequestCallback responseProc = (responseType, data) =>
			{
				if (responseType == ResponseType.OK)
				{
					SoundPlayer.Instance.FadeOutMusic(0.5f);
					
					JsonData teamInfo = data["teamInfo"];
					long tick = (long)data["curTick"];
					
					Session.Instance.teamInfo = MonsterTeamScheme.create(teamInfo.ToJson(false, true));
					// Resyncs the local clock to the server's curTick so later time checks follow
					// the server.
					TimeManager.Instance.SyncTick(tick);

					var currentServerInfo = ServerList.Instance.GetServerInfo(Session.CurrentServerName);
					// If the current server is not in the server list, the host name falls back to
					// "0".
					string hostName = currentServerInfo != null? currentServerInfo.serverName : "0";
				
					// The uploaded user fields depend on the channel string; any channel other
					// than the three tested uploads nothing.
					var strChannel = BrivoRix.Unity3d.SdkU3d.getChannel();
					if (strChannel == "oppo") {
						BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_HOSTID", currentServerInfo.serverID.ToString());
						BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_UID", Session.Instance.teamInfo._id);
						BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_GRADE", Session.Instance.teamInfo.level.ToString());
						BrivoRix.Unity3d.SdkU3d.ntUpLoadUserInfo();
					} else if (strChannel == "uc_platform") {
						BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_UID", Session.Instance.UserId);
						BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_NAME", Session.Instance.TeamName);
						BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_GRADE", Session.Instance.teamInfo.level.ToString());
						BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_HOSTID", currentServerInfo.serverID.ToString());
						BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_HOSTNAME", hostName);
						BrivoRix.Unity3d.SdkU3d.ntUpLoadUserInfo();
					} else if (strChannel == "xiaomi_app") {
						BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_BALANCE", Session.Instance.teamInfo.crystal.ToString());
						BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_VIP", Session.Instance.teamInfo.vipLevel.ToString());
						BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_GRADE", Session.Instance.teamInfo.level.ToString());
						BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_ORG", Session.Instance.teamInfo.joinGuildName);
						BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_NAME", Session.Instance.TeamName);
						BrivoRix.Unity3d.SdkU3d.setUserInfo("USERINFO_HOSTNAME", hostName);
						BrivoRix.Unity3d.SdkU3d.ntUpLoadUserInfo();
					}

					// Scene params are cleared and the chat connection started before the Camp
					// scene load is requested.
					SceneParamManager.Instance.Clear();
					ChatClient.Instance.StartConnect();
					SceneLoader.Instance.Load(SceneType.Camp);
					
					return true;
				}
				return false;
			};
			GameClient.Instance.EnterTeam(teamName, responseProc);
        }, teamName);
	}

	void	Update()
	{
        // Each frame the shadow distance follows the main camera's height, so the scene needs a
        // camera tagged MainCamera.
        shadowDistance.UpdateShadowDistance(Camera.main.transform.position.y);
	}
}
