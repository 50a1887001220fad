/*
 * Shows the guild held by GuildScene and the actions the player can take on it. OnEnable refreshes
 * the labels, then makes at most one of the menu, request, cancel and cannot-request buttons
 * visible from the player's role and join state; OnDisable hides the attachments that Refresh
 * shows. Master-only actions open the join-option and notice windows and route their results back
 * to the labels, while join and cancel requests swap the buttons on success. Leave opens a
 * confirmation whose Yes button stays blocked while WaitForConfirmDelay counts down, then destroys
 * the guild for a master or leaves it otherwise.
 */
using UnityEngine;
using System.Collections;
using System;
using JsonFx.Json;
using System.Collections.Generic;
using Core;
using LitJson;

public class GuildInfoWidget : MonoBehaviour 
{
	public GameObject[] attachments;
	public GuildMarkWidget guildMarkWidget;
	
	public UILabel labelName;
	public UILabel labelNotice;
	public UILabel labelJoinType;
	public UILabel labelReqJoinLevel;
		
	public GameObject changeMarkWidget;
	public UILabel labelRank;
	public UILabel labelGuildNum;

	public GameObject menuGuildMaster;
	public GameObject menuGuildMember;
	public GameObject btnGuildMenu;
	public GameObject btnGuildRequest;
	public GameObject btnGuildCancel;
	public GameObject btnGuildCantRequest;
	
	void OnEnable()
	{
		Refresh();
		
		menuGuildMaster.SetActive(false);
		menuGuildMember.SetActive(false);		
				
		GuildSchema info = GuildScene.Instance.GuildInfo;
						
		// With no guild info every action button is hidden.
		if (info != null)
		{
			// Any role other than None means the player belongs to this guild, so only the menu
			// button is shown.
			if (GuildScene.Instance.GuildRoleType != GuildRoleType.None)
			{
				btnGuildMenu.SetActive(true);
				btnGuildRequest.SetActive(false);
				btnGuildCancel.SetActive(false);
				btnGuildCantRequest.SetActive(false);
			}
			else
			{
				btnGuildMenu.SetActive(false);
				
				if (!info.joinRequested)
				{
					btnGuildCancel.SetActive(false);
					
					// All four must hold: the player is in no guild, the guild is public, the team
					// level reaches the requirement and the guild is below the member cap; e.g.
					// level 9 against a requirement of 10 shows the cannot-request button.
					if (string.IsNullOrEmpty(Session.Instance.teamInfo.joinGuildName) && info.joinType == (int)GuildJoinType.Public && Session.Instance.teamInfo.level >= info.joinReqLevel && info.numMembers < BalanceManager.getTeamParameter().guildInfo.maxNumMembers)
					{
						btnGuildRequest.SetActive(true);
						btnGuildCantRequest.SetActive(false);	
					}
					else
					{
						btnGuildRequest.SetActive(false);
						btnGuildCantRequest.SetActive(true);
					}
				}
				else
				{
					btnGuildRequest.SetActive(false);
					btnGuildCancel.SetActive(true);
					btnGuildCantRequest.SetActive(false);
				}
			}
		}
		else
		{
			btnGuildMenu.SetActive(false);
			btnGuildRequest.SetActive(false);
			btnGuildCancel.SetActive(false);
			btnGuildCantRequest.SetActive(false);
		}
	}
	
	void OnDisable()
	{
		// Hides every attachment; Refresh shows them again only when guild info exists.
		Array.ForEach(attachments, delegate(GameObject obj) {
			obj.SetActive(false);
		});
	}
	
	public void Refresh()
	{
		GuildSchema info = GuildScene.Instance.GuildInfo;
		if (info == null)
		{
			return;
		}
		
		Array.ForEach(attachments, delegate(GameObject obj) {
			obj.SetActive(true);
		});
		
		// The mark is drawn as unlocked only if the guild's current mark is in its unlocked list.
		guildMarkWidget.Set(info.markType, info.unlockGuildMarkTypes.Contains(info.markType), false);
		labelName.text = string.Format(Localizer.LT("code.guildinfowidget.cs.1"), info._id);

		// 길드 공지
		string notice = info.notice;
		// Viewers outside this guild get a fixed placeholder instead of the notice, and members of
		// a guild with an empty notice get a different placeholder.
		if (info._id != Session.Instance.teamInfo.joinGuildName)
			notice = Localizer.LT("code.guildinfowidget.cs.2");
		else if (string.IsNullOrEmpty(notice))
			notice = Localizer.LT("code.guildinfowidget.cs.3");
		
		labelNotice.text = notice;
		
		// 길드 랭킹
		string rank = Localizer.LT("code.guildinfowidget.cs.4");
		// A weekly rank of 0 or below keeps the unranked text; a rank of 5 is formatted into the
		// ranked text.
		if (info.weeklyRank > 0)
			rank = string.Format(Localizer.LT("code.guildinfowidget.cs.5"), info.weeklyRank);
		labelRank.text = rank;

		// 전체 길드 수
		string strGuildNum = string.Format(Localizer.LT("code.guildinfowidget.cs.6"), info.totalGuildNum);
		labelGuildNum.text = strGuildNum;
		OnChangeJoinOption(info.joinType, info.joinReqLevel);
	}
	
	void ChangeJoinOption()
	{		
		if (GuildScene.Instance.GuildRoleType != GuildRoleType.Master)
		{
			NoticeWindow.Show(Localizer.LT("code.guildinfowidget.cs.7"), NoticeWindow.NoticeType.Error);
				
			return;
		}
		
		ChangeGuildJoinOptionWindow window = ChangeGuildJoinOptionWindow.Show();
		// The join-option window reports its result back through OnChangeJoinOption, which
		// rewrites both join labels.
		window.onChangeGuildJoinOption = OnChangeJoinOption;
	}
	
	void ChangeNotice()
	{
		if (GuildScene.Instance.GuildRoleType != GuildRoleType.Master)
		{
			NoticeWindow.Show(Localizer.LT("code.guildinfowidget.cs.7"), NoticeWindow.NoticeType.Error);
				
			return;
		}
		
		ChangeGuildNoticeWindow window = ChangeGuildNoticeWindow.Show(GuildScene.Instance.GuildInfo.notice);
		window.onChangeGuildNotice = OnChangeNotice;
	}
	
	void ChangeMark()
	{
		NoticeWindow.Show(Localizer.LT("code.guildinfowidget.cs.9"), NoticeWindow.NoticeType.Info);
	}
	
	void Join()
	{
		// 소속 팀이 있음
		if (!string.IsNullOrEmpty(Session.Instance.teamInfo.joinGuildName))
		{
			NoticeWindow.Show(Localizer.LT("code.guildinfowidget.cs.10"), NoticeWindow.NoticeType.Error);
				
			return;
		}
		
		// A private guild is rejected here before any request; the earlier check already stops
		// players who belong to a guild.
		if (GuildScene.Instance.GuildInfo.joinType == (int)GuildJoinType.Private)
		{
			NoticeWindow.Show(Localizer.LT("code.guildinfowidget.cs.11"), NoticeWindow.NoticeType.Error);
				
			return;
		}
	
		string guildName = GuildScene.Instance.GuildName;
					
		// On success the request button is replaced by the cancel button.
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData response) {
			if (responseType != ResponseType.OK)
				return false;
			
			btnGuildRequest.SetActive(false);
			btnGuildCancel.SetActive(true);
			btnGuildCantRequest.SetActive(false);
			
			NoticeWindow.Show(Localizer.LT("code.guildinfowidget.cs.12"), NoticeWindow.NoticeType.Info);
			
			return true;
		};
	
		MessageWindowCallback confirmCallback = delegate(MessageWindowResultType result) {
			if (result != MessageWindowResultType.Yes)
				return;
						
			GameClient.Instance.GuildRequestJoin(guildName, callback);
		};
		MessageWindow.Show(string.Format(Localizer.LT("code.guildinfowidget.cs.13"), guildName), confirmCallback);
	}
		
	void CancelJoin()
	{
		string guildName = GuildScene.Instance.GuildName;
			
		// On success the cancel button is replaced by the request button.
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData response) {
			if (responseType != ResponseType.OK)
				return false;
			
			btnGuildRequest.SetActive(true);
			btnGuildCancel.SetActive(false);
			btnGuildCantRequest.SetActive(false);
			
			NoticeWindow.Show(Localizer.LT("code.guildinfowidget.cs.14"), NoticeWindow.NoticeType.Info);

			return true;
		};
		MessageWindowCallback confirmCallback = delegate(MessageWindowResultType result) {
			if (result != MessageWindowResultType.Yes)
				return;
						
			GameClient.Instance.GuildCancelRequestJoin(guildName, callback);
		};		
		MessageWindow.Show(string.Format(Localizer.LT("code.guildinfowidget.cs.15"), guildName), confirmCallback);
	}
			
	/// <summary>
	/// Shared by Leave, its dialog callback and WaitForConfirmDelay; it is set to null when the
	/// countdown finishes or the dialog is dismissed.
	/// </summary>
	MessageWindow dropoutConfirmWindow = null;
	
	/// <summary>
	/// A master waits 30 seconds and others 10. Each step shows the count before decrementing it,
	/// so a count of 10 displays 10, 9 and so on down to 1 over ten seconds, then the final message
	/// appears and the Yes button is unblocked.
	/// </summary>
	IEnumerator WaitForConfirmDelay()
	{
		string preMsg = string.Empty;
		string msg = string.Empty;		
		int counter = 0;
		
		if (GuildScene.Instance.GuildRoleType == GuildRoleType.Master)
		{
			preMsg = Localizer.LT("code.guildinfowidget.cs.16");
			counter = 30;
		}
		else
		{
			preMsg = Localizer.LT("code.guildinfowidget.cs.17");
			counter = 10;
		}
				
		while (counter > 0)
		{
			if (GuildScene.Instance.GuildRoleType == GuildRoleType.Master)
				msg = preMsg + string.Format(Localizer.LT("code.guildinfowidget.cs.18"), counter--);
			else
				msg = preMsg + string.Format(Localizer.LT("code.guildinfowidget.cs.19"), counter--);

			dropoutConfirmWindow.SetMessage(msg);
			
			yield return new WaitForSeconds(1.0f);
		}

		if (GuildScene.Instance.GuildRoleType == GuildRoleType.Master)
			msg = preMsg + Localizer.LT("code.guildinfowidget.cs.20");
		else
			msg = preMsg + Localizer.LT("code.guildinfowidget.cs.21");
			
		dropoutConfirmWindow.SetMessage(msg);
		dropoutConfirmWindow.UnblockYesButton();
		
		dropoutConfirmWindow = null;
	}
	
	void Leave()
	{		
		if (GuildScene.Instance.GuildRoleType == GuildRoleType.None)
		{
			NoticeWindow.Show(Localizer.LT("code.guildinfowidget.cs.7"), NoticeWindow.NoticeType.Error);
				
			return;
		}		
		
		// A master may leave only when they are the sole member, in which case leaving destroys
		// the guild.
		if (GuildScene.Instance.GuildRoleType == GuildRoleType.Master && GuildScene.Instance.MemberInfos.Count > 1)
		{
			NoticeWindow.Show(Localizer.LT("code.guildinfowidget.cs.23"), NoticeWindow.NoticeType.Error);
				
			return;
		}
	
		// The coroutine started below sets its own message on its first step, replacing this one.
		dropoutConfirmWindow = MessageWindow.Show(Localizer.LT("code.guildinfowidget.cs.16"), delegate(MessageWindowResultType result) {
			if (result != MessageWindowResultType.Yes)
			{
				// cancel wait for confirm delay
				StopCoroutine("WaitForConfirmDelay");
				if (dropoutConfirmWindow != null)
				{
					dropoutConfirmWindow.UnblockYesButton();
					dropoutConfirmWindow = null;
				}
					
				return;
			}

			// Both paths clear the session's guild name and reset GuildScene on success; only the
			// server call and the message differ.
			if (GuildScene.Instance.GuildRoleType == GuildRoleType.Master)
			{
				GameRequestCallback callback = delegate(ResponseType responseType, JsonData response) {
					if (responseType != ResponseType.OK)
						return false;
					
					Session.Instance.teamInfo.joinGuildName = string.Empty;
					GuildScene.Instance.Reset();
					
					NoticeWindow.Show(Localizer.LT("code.guildinfowidget.cs.24"), NoticeWindow.NoticeType.Info);
					
					return true;
				};
				
				GameClient.Instance.DestroyGuild(callback);
			}
			else
			{
				GameRequestCallback callback = delegate(ResponseType responseType, JsonData response) {
					if (responseType != ResponseType.OK)
						return false;
					
					Session.Instance.teamInfo.joinGuildName = string.Empty;
					GuildScene.Instance.Reset();
					
					NoticeWindow.Show(Localizer.LT("code.guildinfowidget.cs.25"), NoticeWindow.NoticeType.Info);
					
					return true;
				};
				
				GameClient.Instance.GuildLeave(callback);
			}
		});
		
		// The Yes button is blocked before the countdown starts, so it cannot be pressed until the
		// delay ends or the dialog is dismissed.
		dropoutConfirmWindow.BlockYesButton();
		StartCoroutine("WaitForConfirmDelay");
	}

	void OnChangeNotice(string notice)
	{
		labelNotice.text = notice;
	}
	
	void OnChangeJoinOption(int joinType, int joinReqLevel)
	{		
		// The join type enum name builds the string key, e.g. GuildJoinType_Public.
		labelJoinType.text = StringResourceManager.localize(string.Format("GuildJoinType_{0}", (GuildJoinType)joinType), false);
		string txt = string.Empty;
		txt = string.Format(Localizer.LT("code.guildinfowidget.cs.26"), GuildScene.Instance.GuildInfo.joinReqLevel);
		labelReqJoinLevel.text = txt;
	}
	
	/// <summary>
	/// A master opens the notice editor; others get a read-only window showing the label's current
	/// text, which may be a placeholder.
	/// </summary>
	void ShowGuildNotice()
	{
		if (GuildScene.Instance.GuildRoleType == GuildRoleType.Master)
		{
			ChangeNotice();
		}
		else
		{
			GuildNoticeWindow.Show(labelNotice.text);
		}
	}
	
	void ShowGuildRank()
	{
		GuildRankWindow.Show(false);
	}
	
	/// <summary>
	/// Toggles the menu that matches the player's role; a player with no role gets no menu.
	/// </summary>
	void PopupGuildMenu()
	{
		if (GuildScene.Instance.GuildRoleType == GuildRoleType.Master)
		{
			menuGuildMaster.SetActive(!menuGuildMaster.activeSelf);
		}
		else if (GuildScene.Instance.GuildRoleType != GuildRoleType.None)
		{
			menuGuildMember.SetActive(!menuGuildMember.activeSelf);
		}
	}
}
