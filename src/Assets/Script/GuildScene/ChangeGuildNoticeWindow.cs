/*
 * Lets the guild master edit the guild notice. Show loads the prefab, and ShowWindow stores the
 * starting text, refreshes the length label and registers the static instance; Start then waits
 * one frame before copying that text into the input. Confirm closes if nothing changed, rejects
 * non-masters and any character the label's bitmap font has no glyph for, then sends the notice.
 * On OK it stores the notice in GuildScene's guild info, notifies onChangeGuildNotice, closes and
 * shows an info message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core;
using LitJson;

public class ChangeGuildNoticeWindow : MonoBehaviour
{
	public delegate void Delegate_OnChangeGuildNotice(string notice);
	public Delegate_OnChangeGuildNotice onChangeGuildNotice;
			
	private static ChangeGuildNoticeWindow instance;
	
	public UILabel labelLength;
	public UIInput inputNotice;
	
	string _initialMsg;

	public static ChangeGuildNoticeWindow Instance
	{
		get
		{
			return instance;
		}
	}
	
	public static ChangeGuildNoticeWindow Show(string msg)
	{
		GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/_Guild/ChangeGuildNoticeWindow");
		
		ChangeGuildNoticeWindow comp = go.GetComponent<ChangeGuildNoticeWindow>();

		UIUtil.AttachToCamera(go);
		
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		comp.ShowWindow(msg);
		
		return comp;
	}
	
	void ShowWindow(string msg)
	{
		_initialMsg = msg;
		RefreshLength();
		
		instance = this;
	}

	/// <summary>
	/// ShowWindow runs inside Show before Start, so _initialMsg is already set here; an empty or
	/// null message leaves the input untouched.
	/// </summary>
	IEnumerator Start()
	{
		if (!string.IsNullOrEmpty(_initialMsg)) 
		{
			yield return null;
			inputNotice.text = _initialMsg;
		}
	}

	void OnChange()
	{
		RefreshLength();
	}
		
	void RefreshLength()
	{
		// Shows the current character count over the balance maximum, e.g. "12/80"; the limit is
		// displayed but not enforced here.
		labelLength.text = string.Format("{0}/{1}", inputNotice.text.Length, BalanceManager.getTeamParameter().guildInfo.maxNoticeLength);
	}
	
	void Confirm()
	{
		if (_initialMsg == inputNotice.text)
		{
			Close();
			
			return;
		}
		
		if (GuildScene.Instance.GuildRoleType != GuildRoleType.Master)
		{
			NoticeWindow.Show(Localizer.LT("code.changeguildnoticewindow.cs.1"), NoticeWindow.NoticeType.Error);
				
			return;
		}
		
		string notice = inputNotice.text;
		// Each character must have a glyph in the input label's bitmap font; the first one without
		// a glyph stops the request with an error.
		for (int i = 0; i < notice.Length; ++i)
		{
			char c = notice[i];
			
			if (inputNotice.label.font.bmFont.GetGlyph(c) == null)
			{
				NoticeWindow.Show(Localizer.LT("code.createteamnamewidget.cs.1"), NoticeWindow.NoticeType.Error);
				
				return;	
			}
		}
		
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData response) {
			if (responseType != ResponseType.OK)
				return false;
			
			GuildScene.Instance.GuildInfo.notice = notice;				
			onChangeGuildNotice(notice);
			
			Close();
			
			NoticeWindow.Show(Localizer.LT("code.changeguildnoticewindow.cs.2"), NoticeWindow.NoticeType.Info);
				
			return true;
		};
		
		GameClient.Instance.ChangeNotice(notice, callback);
	}
	
	public void Close()
	{
		instance = null;
		
		Destroy(gameObject);
	}
}
