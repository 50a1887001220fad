/*
 * Lists guilds one server page at a time, optionally filtered by a searched name, and lets the
 * player select one to join or visit. MovePage clears both grids and requests the page. Its
 * callback builds, per guild, a key row (weekly score) and a content row (name, join rule,
 * members, mark), both named by the guild's index so the other methods can find them with
 * FindChild. The page and selected index are mirrored into GuildSceneParam so OnEnable can restore
 * them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Core;


public class GuildListWidget : MonoBehaviour 
{
	public UILabel				labelPageNo;
	public UILabel				labelWeeklyResetInfo;
	public GameObject			keyPrefab;
	public GameObject			contentPrefab;
	public GameObject			empty;
	public UIGrid				gridKey;
	public UIGrid				gridContent;
	public GameObject			lines;
	public GameObject			buttonJoin;
	public GameObject			buttonNoJoin;
	public GameObject			buttonVisit;
	public GameObject			buttonNoVisit;
	public UICheckbox			chkSearchGuild;
	public UICheckbox			chkAllGuild;
	
	private int					mCurrentPage;
	private int					mSelectedIdx = -1;
	
	/// <summary>
	/// Empty means no name filter; the value is sent with every page request.
	/// </summary>
	private string				_searchGuildName = string.Empty;
	/// <summary>
	/// Guilds of the current page in response order, so a list index matches the row names.
	/// </summary>
	private List<GuildSchema>	_guildList = new List<GuildSchema>();
	private long				_remainedWeeklyScoreResetTime;
	
	
	/// <summary>
	/// Reloads the remembered page and reselects the remembered row once the response arrives.
	/// </summary>
	void OnEnable()
	{
		int lastSelectedPage = SceneParam.Instance<GuildSceneParam>().lastSelectedGuildListPage;
		int lastSelectedIdx = SceneParam.Instance<GuildSceneParam>().lastSelectedGuildListIdx;
		MovePage(lastSelectedPage, lastSelectedIdx);
	}
	
	void MovePage(int pageNo, int selectedIdx = -1)
	{
		SceneParam.Instance<GuildSceneParam>().lastSelectedGuildListPage = pageNo;
		
		// Runs before the grids are cleared, while the old selected rows can still be found by
		// name.
		Unselect(true);
		mCurrentPage = pageNo;
		labelPageNo.text = pageNo.ToString();
		UnityHelper.DestroyAllChilds(gridKey.gameObject);
		UnityHelper.DestroyAllChilds(gridContent.gameObject);

		GameRequestCallback callback = delegate(ResponseType responseType, JsonData response)
		{
			if (responseType == ResponseType.OK)
			{
				_guildList.Clear();
				JsonData guildList = response["guildList"];
				if (guildList.Count == 0)
				{
					empty.SetActive(true);
					lines.SetActive(false);
				}
				else
				{
					empty.SetActive(false);
					lines.SetActive(true);
					for (int i=0; i<guildList.Count; i++)
					{
						GuildSchema guild = Serialize.deserializeFromJson<GuildSchema>(guildList[i]);
						_guildList.Add(guild);
						
						GameObject goKey = NGUITools.AddChild(gridKey.gameObject, keyPrefab);
						GameObject goContent = NGUITools.AddChild(gridContent.gameObject, contentPrefab);
						
						GuildListItem keyListItem = goKey.GetComponent<GuildListItem>();
						GuildListItem contentListItem = goContent.GetComponent<GuildListItem>();
						
						UILabel keyScore = UnityHelper.FindChild(goKey, "Label_Score").GetComponent<UILabel>();
						UILabel labelGuildName = UnityHelper.FindChild(goContent, "Label_GuildName").GetComponent<UILabel>();
						UILabel labelJoinReqLevel = UnityHelper.FindChild(goContent, "Label_JoinReqLevel").GetComponent<UILabel>();
						UILabel labelNumMembers = UnityHelper.FindChild(goContent, "Label_NumMembers").GetComponent<UILabel>();
						GuildMarkWidget markWidget = goContent.gameObject.GetComponentInChildren<GuildMarkWidget>();
						
						keyScore.text = guild.weeklyScore.ToString();
						labelGuildName.text = guild._id;
						if (guild.joinType == (int)GuildJoinType.Free) {
							string fmt = string.Format(Localizer.LT("code.guildlistwidget.cs.1"), guild.joinReqLevel);
							labelJoinReqLevel.text = fmt;
						} else {
							labelJoinReqLevel.text = Localizer.LT("code.guildlistwidget.cs.2");
						}
						
						// Shown as current/maximum, e.g. 12 members with a cap of 30 gives
						// "12/30".
						labelNumMembers.text = string.Format("{0}/{1}", guild.numMembers, BalanceManager.getTeamParameter().guildInfo.maxNumMembers);
						if (markWidget != null)
						{
							markWidget.Set(guild.markType, true, false);
						}

						// These names must stay the index as a string, because every lookup
						// elsewhere searches the grids by them.
						goKey.name = i.ToString();
						goContent.name = i.ToString();

						keyListItem.Guild = guild;
						contentListItem.Guild = guild;
						
						keyListItem.Index = i;
						contentListItem.Index = i;
						
						keyListItem.onSelect = new GuildListItem.DelegateOnSelect(Select);
						contentListItem.onSelect = new GuildListItem.DelegateOnSelect(Select);
					}
					gridKey.repositionNow = true;
					gridContent.repositionNow = true;
					
					// The selection is restored only after the rows exist, since Select returns
					// early if either row is missing.
					if (selectedIdx != -1)
					{
						Select(selectedIdx);
					}
				}
				_remainedWeeklyScoreResetTime = (long)response["remainedWeeklyScoreResetTime"];
				RefreshWeeklyScoreResetInfo();
				return true;
			}
			
			return false;
		};
		
		GameClient.Instance.GuildGetList(mCurrentPage, _searchGuildName, callback);
	}
	
	/// <summary>
	/// Stays on page 1: stepping below it restores the counter and makes no request.
	/// </summary>
	void MovePrevPage()
	{
		mCurrentPage--;
		if (mCurrentPage < 1)
		{
			mCurrentPage = 1;
			return;
		}
		MovePage( mCurrentPage);
	}
	
	/// <summary>
	/// A page with fewer than 5 rows counts as the last, so e.g. a page of 4 guilds blocks the step
	/// and restores the counter.
	/// </summary>
	void MoveNextPage()
	{
		mCurrentPage++;
		if (gridContent.transform.childCount < 5)
		{
			mCurrentPage--;
			return;
		}
		MovePage( mCurrentPage);
	}
	
	/// <summary>
	/// Refuses when nothing is selected, when the team already belongs to a guild, or when the
	/// selected guild's join type is Auto. Otherwise it asks for confirmation and sends the join
	/// request only on OK.
	/// </summary>
	void Join()
	{
		if (mSelectedIdx == -1) {
			return;
		}
		
		if (!string.IsNullOrEmpty (Session.Instance.teamInfo.joinGuildName))
		{
			NoticeWindow.Show(Localizer.LT("code.guildlistwidget.cs.3"), NoticeWindow.NoticeType.Error);
			return;
		}
		
		GuildSchema guild = gridKey.transform.FindChild(mSelectedIdx.ToString()).GetComponent<GuildListItem>().Guild;
		if ( guild.joinType == (int)GuildJoinType.Auto)
		{
			NoticeWindow.Show(Localizer.LT("code.guildlistwidget.cs.4"), NoticeWindow.NoticeType.Error);
			return;
		}
		
		string guildName = guild._id;
		GameRequestCallback callback = delegate (ResponseType responseType, JsonData response){
			if (responseType == ResponseType.OK) {
				NoticeWindow.Show(Localizer.LT("code.guildlistwidget.cs.5"), NoticeWindow.NoticeType.Info);
				return true;
			}
			return false;
		};
			
		MessageWindowCallback mwcb = delegate(MessageWindowResultType result) {
			if (result == MessageWindowResultType.OK) {
				GameClient.Instance.GuildRequestJoin(guildName, callback);
            }
		};
		
		MessageWindow.Show(string.Format(Localizer.LT("code.guildlistwidget.cs.6"), guildName), mwcb);
	}
	

	/// <summary>
	/// Reads the row named by mSelectedIdx, which Select sets at the same time it shows the visit
	/// button.
	/// </summary>
	void Visit()
	{
		GuildSchema guild = gridKey.transform.FindChild(mSelectedIdx.ToString()).GetComponent<GuildListItem>().Guild;
		string guildName = guild._id;
		
		MessageWindow.Show(string.Format(Localizer.LT("code.guildlistwidget.cs.7"), guildName), 
			delegate (MessageWindowResultType result) {
				if (result == MessageWindowResultType.OK) {
					GuildScene.Instance.VisitGuildRoom(guildName);
				}
			}
		);
	}
	
	/// <summary>
	/// Highlights both rows for the index, stores it in GuildSceneParam and sets the buttons;
	/// reselecting the current index does nothing. Join is offered only with no current guild, a
	/// Free join type, enough team level and room left, e.g. 29 of 30 members allows it and 30 of
	/// 30 does not.
	/// </summary>
	void Select(int index)
	{
		if (index == mSelectedIdx)
		{
			return;
		}
		
		// Passes false because the buttons are set again below; if the rows are missing, the old
		// selection is still cleared.
		Unselect(false);
		
		var keyTrans = gridKey.transform.FindChild(index.ToString());
		var contentTrans = gridContent.transform.FindChild(index.ToString());
			
		if (keyTrans ==  null || contentTrans == null)
		{
			return;
		}
		
		keyTrans.GetComponent<GuildListItem>().Select();
		contentTrans.GetComponent<GuildListItem>().Select();

		mSelectedIdx = index;

		GuildSchema item = _guildList[index];
		if (item != null)
		{
			buttonVisit.SetActive(true);
			buttonNoVisit.SetActive(false);
			if (string.IsNullOrEmpty(Session.Instance.teamInfo.joinGuildName) &&
				item.joinType == (int)GuildJoinType.Free &&
				Session.Instance.teamInfo.level >= item.joinReqLevel &&
				item.numMembers < BalanceManager.getTeamParameter().guildInfo.maxNumMembers)
			{
				buttonJoin.SetActive(true);
				buttonNoJoin.SetActive(false);
			}
			else
			{
				buttonJoin.SetActive(false);
				buttonNoJoin.SetActive(true);
			}
		}
		else
		{
			buttonJoin.SetActive(false);
			buttonVisit.SetActive(false);
			buttonNoJoin.SetActive(true);
			buttonNoVisit.SetActive(true);
		}
		
		SceneParam.Instance<GuildSceneParam>().lastSelectedGuildListIdx = mSelectedIdx;
	}
	
	/// <summary>
	/// Removes the highlight from both rows of the current selection and clears the index here and
	/// in GuildSceneParam. With invalidateButton set, the buttons fall back to their disabled
	/// forms. It expects both rows to exist for the stored index.
	/// </summary>
	void Unselect(bool invalidateButton = true)
	{
		if (mSelectedIdx == -1)
		{
			return;
		}
		
		var keyTrans = gridKey.transform.FindChild(mSelectedIdx.ToString());
		var contentTrans = gridContent.transform.FindChild(mSelectedIdx.ToString());
		
		keyTrans.GetComponent<GuildListItem>().Unselect();
		contentTrans.GetComponent<GuildListItem>().Unselect();
		
		if (invalidateButton)
		{
			buttonJoin.SetActive(false);
			buttonNoJoin.SetActive(true);
			buttonVisit.SetActive(false);
			buttonNoVisit.SetActive(true);
		}
		
		mSelectedIdx = -1;
		SceneParam.Instance<GuildSceneParam>().lastSelectedGuildListIdx = -1;
	}
	
	private void RefreshWeeklyScoreResetInfo()
	{
		if (_remainedWeeklyScoreResetTime == 0) {
			labelWeeklyResetInfo.text = string.Empty;
		} else {
			labelWeeklyResetInfo.text = string.Format(
				Localizer.LT("code.guildlistwidget.cs.8"),
				TimeUtil.GetRemainTimeString(_remainedWeeklyScoreResetTime, false));
		}
	}
	
	/// <summary>
	/// A non-empty name becomes the filter and reloads page 1. An empty name with no filter active
	/// puts the checkboxes back on all guilds. An empty name with a filter active changes nothing.
	/// </summary>
	private void SearchGuild()
	{
		GuildSearchWindow.Show(delegate(string guildName) {
			if (!string.IsNullOrEmpty(guildName))
			{
				_searchGuildName = guildName;
				
				// Parameter First Page Number.
				MovePage(1);
			}
			else if (string.IsNullOrEmpty(_searchGuildName))
			{
				chkSearchGuild.isChecked = false;
				chkAllGuild.isChecked = true;
			}
		});
	}
	
	private void AllGuild()
	{
		_searchGuildName = string.Empty;
		
		// Parameter First Page Number.
		MovePage(1);
	}
}
