/*
 * Lists the teams that asked to join the guild, six per page. A guild master can accept or refuse
 * the selected one, and any viewer can message or visit it. Refresh replaces the local
 * mRequsterInfos list with the server's answer, sorted so the latest lastPlayDate comes first, and
 * writes the count back into GuildScene's guild info and badge. Accept and refuse first confirm
 * with the player, then send a request with the team name captured at click time. On success they
 * drop that team from the local list through RemoveFromRequesterList and redraw the page without
 * asking the server again.
 */
using Core;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GuildMemberRequesterListWidget : MonoBehaviour
{
	public GameObject itemPrefab;

	public GameObject[] buttonAccept;

	public GameObject[] buttonRefuse;

	public GameObject[] buttonVisit;

	public GameObject[] buttonMessage;

	public UILabel labelPageNo;

	public UIGrid requesterList;

	public UILabel labelCapacity;

	private int mItemCountPerPage = 6;

	/// <summary>
	/// Stays -1 until OnEnable sets page 0.
	/// </summary>
	private int mCurrentPage = -1;

	private int mTotalPage;

	/// <summary>
	/// Local copy of the requesters. RemoveFromRequesterList changes it after accept or refuse, and
	/// Refresh changes it on each fetch.
	/// </summary>
	private List<GuildMemberInfo> mRequsterInfos = new List<GuildMemberInfo>();

	private FriendItemWidget mSelectedItem;

	private void OnEnable()
	{
		this.mCurrentPage = 0;
		this.Refresh();
	}

	private void Refresh()
	{
		// The list is emptied before the request, so it stays empty if the server answers with an
		// error.
		this.mRequsterInfos.Clear();
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData response)
		{
			if (responseType == ResponseType.OK)
			{
				JsonData jsonData = response["memberRequesterInfos"];
				for (int i = 0; i < jsonData.Count; i++)
				{
					GuildMemberInfo item = Serialize.deserializeFromJson<GuildMemberInfo>(jsonData[i]);
					this.mRequsterInfos.Add(item);
				}
				// Sorts newest first. For a at 100 and b at 200 the comparer returns 100, so b is
				// placed before a.
				this.mRequsterInfos.Sort((GuildMemberInfo a, GuildMemberInfo b) => (int)(b.lastPlayDate - a.lastPlayDate));
				// Keeps the guild's requester count and badge in step with what the server
				// returned.
				GuildScene.Instance.GuildInfo.numMemberRequesters = this.mRequsterInfos.Count;
				GuildScene.Instance.UpdateBadge();
				this.MovePage(this.mCurrentPage);
				return true;
			}
			return false;
		};
		GameClient.Instance.GuildGetMemberRequesterInfos(callback);
	}

	private void MovePage(int pageNo)
	{
		// Page count and capacity are recomputed on every move because accept and refuse shrink
		// the list between calls.
		this.mTotalPage = UIUtil.CalcTotalPage(this.mRequsterInfos.Count, this.mItemCountPerPage);
		this.labelCapacity.text = string.Format("{0}/{1}", this.mRequsterInfos.Count, BalanceManager.getTeamParameter().guildInfo.maxNumMemberRequesters);
		this.Select(null);
		UnityHelper.DestroyAllChilds(this.requesterList.gameObject);
		this.requesterList.repositionNow = true;
		// Clamping moves back into range when the list has shrunk below the current page.
		this.mCurrentPage = Mathf.Clamp(pageNo, 0, this.mTotalPage);
		this.labelPageNo.text = this.mCurrentPage + 1 + "/" + (this.mTotalPage + 1);
		// Shows requesters from num up to but not including num2. With 8 requesters on page 1 this
		// gives 6 to 12, cut to 8, so two items.
		int num = this.mCurrentPage * this.mItemCountPerPage;
		int num2 = num + this.mItemCountPerPage;
		if (num2 > this.mRequsterInfos.Count)
		{
			num2 = this.mRequsterInfos.Count;
		}
		for (int i = num; i < num2; i++)
		{
			GuildMemberInfo d = this.mRequsterInfos[i];
			GameObject gameObject = NGUITools.AddChild(this.requesterList.gameObject, this.itemPrefab);
			FriendItemWidget component = gameObject.GetComponent<FriendItemWidget>();
			// The grid is the radio root for the item checkboxes, and a click on an item calls
			// Select on this widget.
			component.GetComponent<UICheckbox>().radioButtonRoot = this.requesterList.transform;
			component.GetComponent<UIButtonMessage>().target = base.gameObject;
			component.GetComponent<UIButtonMessage>().functionName = "Select";
			component.Set(d);
		}
	}

	private void MovePrevPage()
	{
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

	private void Select(GameObject obj)
	{
		this.mSelectedItem = ((!(obj == null)) ? obj.GetComponent<FriendItemWidget>() : null);
		// Unlike the member list, any selected requester turns on the first object of all four
		// button pairs, including the viewer's own team.
		if (this.mSelectedItem != null)
		{
			this.buttonAccept[0].SetActive(true);
			this.buttonAccept[1].SetActive(false);
			this.buttonRefuse[0].SetActive(true);
			this.buttonRefuse[1].SetActive(false);
			this.buttonVisit[0].SetActive(true);
			this.buttonVisit[1].SetActive(false);
			this.buttonMessage[0].SetActive(true);
			this.buttonMessage[1].SetActive(false);
		}
		else
		{
			this.buttonAccept[0].SetActive(false);
			this.buttonAccept[1].SetActive(true);
			this.buttonRefuse[0].SetActive(false);
			this.buttonRefuse[1].SetActive(true);
			this.buttonVisit[0].SetActive(false);
			this.buttonVisit[1].SetActive(true);
			this.buttonMessage[0].SetActive(false);
			this.buttonMessage[1].SetActive(true);
		}
	}

	private void Accept()
	{
		// Only a guild master may accept; others get an error notice and nothing is sent.
		if (GuildScene.Instance.GuildRoleType != Core.GuildRoleType.Master)
		{
			NoticeWindow.Show(Localizer.LT("code.guildmemberrequesterlistwidget.cs.1"), NoticeWindow.NoticeType.Error);
			return;
		}
		// Captured before the dialog, so the request targets the team selected at click time.
		string acceptTeamName = this.mSelectedItem.GuildMemberInfo.teamName;
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData response)
		{
			if (responseType == ResponseType.OK)
			{
				this.RemoveFromRequesterList(acceptTeamName);
				this.MovePage(this.mCurrentPage);
				return true;
			}
			// For these specified error codes, the team is also dropped from the local list and
			// the page redrawn, although the callback still returns false.
			switch (GameClient.GetSpecifiedErrorMsg(responseType, response))
			{
			case "Guild_AlreadyOurMember":
			case "Guild_AlreadyTheirMember":
			case "Guild_CantJoinGuild":
			case "NotExistTeam":
				this.RemoveFromRequesterList(acceptTeamName);
				this.MovePage(this.mCurrentPage);
				break;
			}
			return false;
		};
		MessageWindowCallback callback2 = delegate(MessageWindowResultType result)
		{
			if (result == MessageWindowResultType.Ok)
			{
				GameClient.Instance.GuildAcceptJoin(acceptTeamName, callback);
			}
		};
		MessageWindow.Show(string.Format(Localizer.LT("code.guildmemberrequesterlistwidget.cs.2"), acceptTeamName), callback2);
	}

	private void Refuse()
	{
		if (GuildScene.Instance.GuildRoleType != Core.GuildRoleType.Master)
		{
			NoticeWindow.Show(Localizer.LT("code.guildmemberrequesterlistwidget.cs.1"), NoticeWindow.NoticeType.Error);
			return;
		}
		// Captured now because the selection is cleared by MovePage before the server answers.
		string refuseTeamName = this.mSelectedItem.GuildMemberInfo.teamName;
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData response)
		{
			if (responseType == ResponseType.OK)
			{
				this.RemoveFromRequesterList(refuseTeamName);
				this.MovePage(this.mCurrentPage);
				return true;
			}
			// On failure the list is left unchanged.
			return false;
		};
		MessageWindowCallback callback2 = delegate(MessageWindowResultType result)
		{
			if (result == MessageWindowResultType.Ok)
			{
				GameClient.Instance.GuildRefuseJoin(refuseTeamName, callback);
			}
		};
		MessageWindow.Show(string.Format(Localizer.LT("code.guildmemberrequesterlistwidget.cs.3"), refuseTeamName), callback2);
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
		MessageWindow.Show(Localizer.LT("code.guildmemberrequesterlistwidget.cs.4"), delegate(MessageWindowResultType result)
		{
			if (result != MessageWindowResultType.Ok)
			{
				return;
			}
			// Stores this list as the entry point along with the guild name before loading the
			// friend camp scene for the selected team.
			SceneParam.Instance<GuildSceneParam>().lastEntryPoint = GuildSceneParam.EntryPoint.GuildMemberRequesterList;
			SceneParam.Instance<GuildSceneParam>().lastEntryGuildName = GuildScene.Instance.GuildName;
			FriendCampSceneParam friendCampSceneParam = SceneParam.Instance<FriendCampSceneParam>();
			friendCampSceneParam.TeamName = this.mSelectedItem.TeamName;
			friendCampSceneParam.TacticsType = TeamInfoTacticsType.Main;
			SceneLoader.Instance.Load(SceneType.FriendCamp, null);
		});
	}

	private void RemoveFromRequesterList(string teamName)
	{
		// Removes only the first match and lowers the guild's requester count and badge once. The
		// break is required because a List enumerator throws after Remove. With no match, nothing
		// changes.
		foreach (GuildMemberInfo current in this.mRequsterInfos)
		{
			if (current.teamName == teamName)
			{
				this.mRequsterInfos.Remove(current);
				GuildScene.Instance.GuildInfo.numMemberRequesters--;
				GuildScene.Instance.UpdateBadge();
				break;
			}
		}
	}
}
