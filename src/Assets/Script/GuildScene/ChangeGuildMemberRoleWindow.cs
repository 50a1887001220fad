/*
 * Shows a modal window for changing one guild member's role. Show loads the prefab, attaches and
 * centers it under the UI camera, then calls ShowWindow, which records the static instance and
 * fills the window through Set. Set shows how many sub-masters and captains exist against their
 * balance limits and checks the box for the target's current role. Confirm reads the checkboxes,
 * closes with no request if the role is unchanged, and otherwise asks for confirmation and sends
 * the request. On an OK response it updates the member record held by GuildScene, closes, and
 * reports through onRoleChange.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
using LitJson;

public class ChangeGuildMemberRoleWindow : MonoBehaviour
{
	private static ChangeGuildMemberRoleWindow instance;
	
	public UILabel labelCurrentRole;
	public UICheckbox checkBoxSubMaster;
	public UICheckbox checkBoxCaptain;
	public UICheckbox checkBoxMember;
	public UILabel labelSubMaster;
	public UILabel labelCaptain;
	public UILabel labelMember;

	public delegate void Delegate_OnRoleChange(string teamName, int roleType);
	public Delegate_OnRoleChange onRoleChange;
	
	List<GuildMemberInfo> mMemberInfos;
	GuildMemberInfo mTarget;
	
	public static ChangeGuildMemberRoleWindow Instance
	{
		get
		{
			return instance;
		}
	}
	
	public static ChangeGuildMemberRoleWindow Show(List<GuildMemberInfo> memberInfos, GuildMemberInfo target)
	{
		GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/_Guild/ChangeGuildMemberRoleWindow");
		
		ChangeGuildMemberRoleWindow comp = go.GetComponent<ChangeGuildMemberRoleWindow>();

		UIUtil.AttachToCamera(go);
		
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;

		comp.ShowWindow(memberInfos, target);
		
		return comp;
	}
	
	void ShowWindow(List<GuildMemberInfo> memberInfos, GuildMemberInfo target)
	{
		instance = this;
		
		Set(memberInfos, target);
	}
	
	/// <summary>
	/// Counts the members in mMemberInfos whose roleType equals the given value, so Set must have
	/// stored the list first; with two captains listed, CountRole(Captain) returns 2.
	/// </summary>
	int CountRole(int roleType)
	{
		int count = 0;
		mMemberInfos.ForEach(delegate (GuildMemberInfo info) {
			if (info.roleType == roleType)
				++count;
		});
		
		return count;
	}
		
	public void Set(List<GuildMemberInfo> memberInfos, GuildMemberInfo target)
	{
		mMemberInfos = memberInfos;
		mTarget = target;


		// Produces the role name followed by occupancy, e.g. "(2/3)" when two sub-masters exist
		// and the balance limit is 3.
		labelSubMaster.text = Localizer.LT("GuildRoleType_SubMaster") + string.Format("({0}/{1})", CountRole((int)GuildRoleType.SubMaster), BalanceManager.getTeamParameter().guildInfo.maxNumSubMaster);
		labelCaptain.text = Localizer.LT("GuildRoleType_Captain") + string.Format("({0}/{1})", CountRole((int)GuildRoleType.Captain), BalanceManager.getTeamParameter().guildInfo.maxNumCaptain);
		labelMember.text = Localizer.LT("GuildRoleType_Normal");
		
		// A target whose role is none of these three, such as the master, gets no checkbox checked
		// here.
		if (mTarget.roleType == (int)GuildRoleType.Captain)
			checkBoxCaptain.isChecked = true;
		else if (mTarget.roleType == (int)GuildRoleType.SubMaster)
			checkBoxSubMaster.isChecked = true;
		else if (mTarget.roleType == (int)GuildRoleType.Normal) // 일반 멤버
			checkBoxMember.isChecked = true;
				
		labelCurrentRole.text = string.Format(Localizer.LT("code.changeguildmemberrolewindow.cs.2"), mTarget.teamName, StringResourceManager.localize(string.Format("GuildRoleType_{0}", (GuildRoleType)mTarget.roleType), false));
	}

	void Confirm()
	{
		int roleType = 0;
		
		// Checked in a fixed order of captain, sub-master, normal; if no box is checked roleType
		// stays 0.
		if (checkBoxCaptain.isChecked)
			roleType = (int)GuildRoleType.Captain;
		else if (checkBoxSubMaster.isChecked)
			roleType = (int)GuildRoleType.SubMaster;
		else if (checkBoxMember.isChecked)
			roleType = (int)GuildRoleType.Normal;
		
		// An unchanged role closes the window without any server request.
		if (roleType == mTarget.roleType)
		{
			Close();
			
			return;
		}
		
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData response) {				
			if (responseType != ResponseType.OK)
				return false;
			
			// The change is written to the member record GuildScene finds by team name, using the
			// roleType captured from Confirm.
			GuildMemberInfo info = GuildScene.Instance.FindMember(mTarget.teamName);
			info.roleType = roleType;
			
			Close();
			
			// Close only schedules destruction for the end of the frame, so mTarget is still
			// readable when the listener is notified here.
			onRoleChange(mTarget.teamName, roleType);
			
			return true;
		};
		MessageWindowCallback confirmCallback = delegate(MessageWindowResultType result) {
			if (result != MessageWindowResultType.Yes)
				return;

			
			GameClient.Instance.ChangeMemberRoleType(mTarget.teamName, roleType, callback);
		};
		string msg;
		msg = Localizer.LT("code.changeguildmemberrolewindow.cs.1");
		MessageWindow.Show(msg, confirmCallback);
	}
	
	/// <summary>
	/// Clears the static instance so Instance returns null, then destroys the window object.
	/// </summary>
	public void Close()
	{
		instance = null;	
		Destroy(gameObject);	
	}	
}
