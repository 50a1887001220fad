/*
 * Shows the guild's members six per page in a grid. The viewer can select one to message, visit,
 * change the role of or remove, or can open the invite window. Refresh asks GuildScene to update
 * its shared MemberInfos list. Once that completes, it recomputes the page count and capacity
 * label and draws the current page through MovePage. Every redraw destroys the old item objects
 * and clears the selection first, so the action buttons match a live item. Invite, role change and
 * removal proceed only when the viewer's guild role is Master.
 */
using Core;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildMemberListWidget : MonoBehaviour
{
	public GameObject itemPrefab;

	public UILabel labelPageNo;

	public UILabel labelCapacity;

	public UIGrid memberList;

	public GameObject[] buttonChangeRole;

	public GameObject[] buttonDelete;

	public GameObject[] buttonVisit;

	public GameObject[] buttonMessage;

	public GameObject[] buttonInvite;

	private int mItemCountPerPage = 6;

	private int mCurrentPage;

	/// <summary>
	/// Zero-based index of the last page, not a page count: MovePage clamps to it and the label
	/// shows it plus one.
	/// </summary>
	private int mTotalPage;

	/// <summary>
	/// The item last passed to Select, or null.
	/// </summary>
	private FriendItemWidget mSelectedItem;

	private void OnEnable()
	{
		this.mCurrentPage = 0;
		this.Refresh();
	}

	private void Refresh()
	{
		this.Select(null);
		UnityHelper.DestroyAllChilds(this.memberList.gameObject);
		// Runs after GuildScene has updated MemberInfos, so the page count and capacity come from
		// the fresh list. mCurrentPage is kept, so a refresh after a removal stays on the same
		// page when it still exists.
		GuildScene.Delegate_UpdateMemberInfosComplete finishDelegate = delegate()
		{
			this.mTotalPage = UIUtil.CalcTotalPage(GuildScene.Instance.MemberInfos.Count, this.mItemCountPerPage);
			this.labelCapacity.text = string.Format("{0}/{1}", GuildScene.Instance.MemberInfos.Count, BalanceManager.getTeamParameter().guildInfo.maxNumMembers);
			this.MovePage(this.mCurrentPage);
		};
		GuildScene.Instance.UpdateMemberInfos(finishDelegate);
	}

	private void MovePage(int pageNo)
	{
		this.Select(null);
		UnityHelper.DestroyAllChilds(this.memberList.gameObject);
		this.memberList.repositionNow = true;
		// Clamping pulls a page that no longer exists after the list shrank back into range.
		this.mCurrentPage = Mathf.Clamp(pageNo, 0, this.mTotalPage);
		this.labelPageNo.text = this.mCurrentPage + 1 + "/" + (this.mTotalPage + 1);
		// Shows members from num up to but not including num2. With 14 members on page 2 this
		// gives 12 to 18, cut to 14, so two items.
		int num = this.mCurrentPage * this.mItemCountPerPage;
		int num2 = num + this.mItemCountPerPage;
		if (num2 > GuildScene.Instance.MemberInfos.Count)
		{
			num2 = GuildScene.Instance.MemberInfos.Count;
		}
		for (int i = num; i < num2; i++)
		{
			GuildMemberInfo d = GuildScene.Instance.MemberInfos[i];
			GameObject gameObject = NGUITools.AddChild(this.memberList.gameObject, this.itemPrefab);
			FriendItemWidget component = gameObject.GetComponent<FriendItemWidget>();
			// Sharing the grid as radio root makes the item checkboxes act as one group. The
			// button message routes a click on an item to Select on this widget.
			component.GetComponent<UICheckbox>().radioButtonRoot = this.memberList.transform;
			component.GetComponent<UIButtonMessage>().target = base.gameObject;
			component.GetComponent<UIButtonMessage>().functionName = "Select";
			component.Set(d);
		}
	}

	private void MovePrevPage()
	{
		// Stepping before the first page wraps to the last; MoveNextPage wraps past the last back
		// to the first.
		this.mCurrentPage--;
		if (this.mCurrentPage < 0)
		{
			this.mCurrentPage = this.mTotalPage;
		}
		this.MovePage(this.mCurrentPage);
	}

	private void MoveNextPage()
	{
		this.mCurrentPage++;
		if (this.mCurrentPage > this.mTotalPage)
		{
			this.mCurrentPage = 0;
		}
		this.MovePage(this.mCurrentPage);
	}

	private void Invite()
	{
		if (GuildScene.Instance.GuildRoleType != GuildRoleType.Master)
		{
			NoticeWindow.Show(Localizer.LT("code.guildmemberlistwidget.cs.1"), NoticeWindow.NoticeType.Error);
			return;
		}
		GuildMemberInviteWindow.Show();
	}

	private void SendMessage()
	{
		if (this.mSelectedItem == null)
		{
			return;
		}
		MessageWriteWindow.Show(this.mSelectedItem.GuildMemberInfo.teamName);
	}

	private void VisitCamp()
	{
		if (this.mSelectedItem == null)
		{
			return;
		}
		// After the player confirms, the entry point and guild name are stored in the guild scene
		// parameters, and the friend camp scene is loaded for the selected team.
		MessageWindow.Show(Localizer.LT("code.guildmemberlistwidget.cs.2"), delegate(MessageWindowResultType result)
		{
			if (result != MessageWindowResultType.Ok)
			{
				return;
			}
			SceneParam.Instance<GuildSceneParam>().lastEntryPoint = GuildSceneParam.EntryPoint.GuildMemberList;
			SceneParam.Instance<GuildSceneParam>().lastEntryGuildName = GuildScene.Instance.GuildName;
			FriendCampSceneParam friendCampSceneParam = SceneParam.Instance<FriendCampSceneParam>();
			friendCampSceneParam.TeamName = this.mSelectedItem.TeamName;
			friendCampSceneParam.TacticsType = TeamInfoTacticsType.Main;
			SceneLoader.Instance.Load(SceneType.FriendCamp, null);
		});
	}

	private void ChangeRole()
	{
		if (GuildScene.Instance.GuildRoleType != GuildRoleType.Master)
		{
			NoticeWindow.Show(Localizer.LT("code.guildmemberlistwidget.cs.1"), NoticeWindow.NoticeType.Error);
			return;
		}
		// A master cannot change their own role here.
		if (this.mSelectedItem.TeamName == Session.Instance.TeamName)
		{
			NoticeWindow.Show(Localizer.LT("code.guildmemberlistwidget.cs.4"), NoticeWindow.NoticeType.Error);
			return;
		}
		ChangeGuildMemberRoleWindow changeGuildMemberRoleWindow = ChangeGuildMemberRoleWindow.Show(GuildScene.Instance.MemberInfos, this.mSelectedItem.GuildMemberInfo);
		// The window calls OnRoleChange after a change, so the selected item redraws with the new
		// role.
		changeGuildMemberRoleWindow.onRoleChange = new ChangeGuildMemberRoleWindow.Delegate_OnRoleChange(this.OnRoleChange);
	}

	private void DropOut()
	{
		if (GuildScene.Instance.GuildRoleType != GuildRoleType.Master)
		{
			NoticeWindow.Show(Localizer.LT("code.guildmemberlistwidget.cs.1"), NoticeWindow.NoticeType.Error);
			return;
		}
		if (this.mSelectedItem.GuildMemberInfo.teamName == Session.Instance.TeamName)
		{
			NoticeWindow.Show(Localizer.LT("code.guildmemberlistwidget.cs.6"), NoticeWindow.NoticeType.Error);
			return;
		}
		// The name is captured now because the selection can change or be cleared before the
		// server answers.
		string dropOutTeamName = this.mSelectedItem.GuildMemberInfo.teamName;
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData response)
		{
			if (responseType == ResponseType.OK)
			{
				// Only the first matching entry is removed, and the loop stops at once, since
				// enumerating a List further after Remove would throw.
				foreach (GuildMemberInfo current in GuildScene.Instance.MemberInfos)
				{
					if (current.teamName == dropOutTeamName)
					{
						GuildScene.Instance.MemberInfos.Remove(current);
						break;
					}
				}
				this.Refresh();
				return true;
			}
			return false;
		};
		MessageWindowCallback callback2 = delegate(MessageWindowResultType result)
		{
			if (result == MessageWindowResultType.Ok)
			{
				GameClient.Instance.GuildDropOut(dropOutTeamName, callback);
			}
		};
		MessageWindow.Show(string.Format(Localizer.LT("code.guildmemberlistwidget.cs.7"), dropOutTeamName), callback2);
	}

	private void Select(GameObject obj)
	{
		this.mSelectedItem = ((!(obj == null)) ? obj.GetComponent<FriendItemWidget>() : null);
		// The first object of each button pair is shown only when an item is selected and it is
		// not the viewer's own team. With no selection, or with the own team selected, the second
		// object is shown instead.
		if (this.mSelectedItem && this.mSelectedItem.TeamName != Session.Instance.TeamName)
		{
			this.buttonChangeRole[0].SetActive(true);
			this.buttonChangeRole[1].SetActive(false);
			this.buttonDelete[0].SetActive(true);
			this.buttonDelete[1].SetActive(false);
			this.buttonVisit[0].SetActive(true);
			this.buttonVisit[1].SetActive(false);
			this.buttonMessage[0].SetActive(true);
			this.buttonMessage[1].SetActive(false);
		}
		else
		{
			this.buttonChangeRole[0].SetActive(false);
			this.buttonChangeRole[1].SetActive(true);
			this.buttonDelete[0].SetActive(false);
			this.buttonDelete[1].SetActive(true);
			this.buttonVisit[0].SetActive(false);
			this.buttonVisit[1].SetActive(true);
			this.buttonMessage[0].SetActive(false);
			this.buttonMessage[1].SetActive(true);
		}
	}

	private void OnRoleChange(string teamName, int roleType)
	{
		// Reloads the selected item from GuildScene by team name so it shows the changed role.
		this.mSelectedItem.Set(GuildScene.Instance.FindMember(teamName));
	}
}
