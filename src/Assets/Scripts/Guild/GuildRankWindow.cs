/*
 * Shows weekly and total guild rankings, each either as the top list or as the part around the
 * player's guild. ShowWindow sets the four checkboxes and loads both grids in the chosen mode.
 * Every Refresh method clears its grid, then either requests its list from GameClient or replays a
 * cached response into the same callback, so a list that loaded once is not requested again while
 * the window lives. The callbacks rank entries with BuildMyRankInfo or BuildTopRankInfo and place
 * rows with CreateRankItemsOnGrid.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using LitJson;

public class GuildRankWindow : MonoBehaviour
{
	static GuildRankWindow instance;
	public static GuildRankWindow Instance { get { return instance; } }
	
	public UILabel labelWeeklyResetRemained;
	public GameObject itemPrefab;
	public UICheckbox chkWeeklyTop;
	public UICheckbox chkWeeklyMy;
	public UICheckbox chkTotalTop;
	public UICheckbox chkTotalMy;
	public UIGrid gridWeeklyRank;
	public UIGrid gridTotalRank;
	
	private long _remainedWeeklyScoreResetTime;
	
	/// <summary>
	/// Last successful response per list; null means the next refresh asks the server.
	/// </summary>
	private JsonData _cachedMyWeeklyRankListResponse = null;
	private JsonData _cachedTopWeeklyRankListResponse = null;
	private JsonData _cachedMyTotalRankListResponse = null;
	private JsonData _cachedTopTotalRankListResponse = null;
	
	/// <summary>
	/// Row limits passed to the my-rank and top-rank requests.
	/// </summary>
	private int _myRankListLimitCount = 7;
	private int _topRankListLimitCount = 30;
	
	public static GuildRankWindow Show(bool showTop)
	{
		GameObject prefab = ResourceManager.LoadByPath(@"Ui/_Prefab/_Guild/GuildRankWindow_Prefab");
		GuildRankWindow window = prefab.GetComponent<GuildRankWindow>();
		UIUtil.AttachToCamera(prefab);
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;
		
		window.ShowWindow(showTop);
		
		return window;
	}
	
	
	/// <summary>
	/// Sets both startsChecked and isChecked on every checkbox so the weekly and total tabs both
	/// open in the chosen mode.
	/// </summary>
	void ShowWindow(bool showTop)
	{
		instance = this;
		// With no time received yet the value is 0, so the label is cleared until a weekly
		// response arrives.
		RefreshWeeklyScoreResetTime();
		if (showTop)
		{
			chkWeeklyTop.startsChecked = true;
			chkWeeklyTop.isChecked = true;
			chkWeeklyMy.startsChecked = false;
			chkWeeklyMy.isChecked = false;
			chkTotalTop.startsChecked = true;
			chkTotalTop.isChecked = true;
			chkTotalMy.startsChecked = false;
			chkTotalMy.isChecked = false;
			
			RefreshTopWeeklyRank();
			RefreshTopTotalRank();
		}
		else
		{
			chkWeeklyTop.startsChecked = false;
			chkWeeklyTop.isChecked = false;
			chkWeeklyMy.startsChecked = true;
			chkWeeklyMy.isChecked = true;
			chkTotalTop.startsChecked = false;
			chkTotalTop.isChecked = false;
			chkTotalMy.startsChecked = true;
			chkTotalMy.isChecked = true;
			
			RefreshMyWeeklyRank();
			RefreshMyTotalRank();
		}
		
		
	}
	
	public void Close()
	{
		instance = null;
		DestroyObject(gameObject);
	}
	
	#region Refresh Methods.
	private void RefreshWeeklyScoreResetTime()
	{
		if (_remainedWeeklyScoreResetTime == 0) {
			labelWeeklyResetRemained.text = string.Empty;
		} else {
			labelWeeklyResetRemained.text = string.Format(
				Localizer.LT("code.guildrankwindow.cs.1"),
				TimeUtil.GetRemainTimeString(_remainedWeeklyScoreResetTime, false));
		}
	}
	
	private void RefreshMyWeeklyRank()
	{
		// Reset.
		UnityHelper.DestroyAllChilds(gridWeeklyRank.gameObject);
		
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData data)
		{
			if (responseType == ResponseType.OK)
			{
				_cachedMyWeeklyRankListResponse = data;
				var rankList = BuildMyRankInfo(data);
				CreateRankItemsOnGrid(rankList, gridWeeklyRank, true);
				// Only the weekly callbacks update the remaining time; the total callbacks leave
				// the label alone.
				_remainedWeeklyScoreResetTime = (long)data["remainedWeeklyScoreResetTime"];
				RefreshWeeklyScoreResetTime();
				
				return true;
			}
			
			return false;
		};
		
		// Call.
		if (_cachedMyWeeklyRankListResponse == null)
		{
			GameClient.Instance.GetMyGuildRankList(GameClient.GuildScoreType.Weekly, 
				_myRankListLimitCount, 
				callback);
		}
		else
		{
			// A cached response is replayed at once through the same callback, which stores it
			// again and rebuilds the grid.
			callback(ResponseType.OK, _cachedMyWeeklyRankListResponse);
		}
	}
	
	private void RefreshTopWeeklyRank()
	{
		// Reset.
		UnityHelper.DestroyAllChilds(gridWeeklyRank.gameObject);
		
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData data)
		{
			if (responseType == ResponseType.OK)
			{
				_cachedTopWeeklyRankListResponse = data;
				var rankList = BuildTopRankInfo(data);
				CreateRankItemsOnGrid(rankList, gridWeeklyRank, false);
				_remainedWeeklyScoreResetTime = (long)data["remainedWeeklyScoreResetTime"];
				RefreshWeeklyScoreResetTime();
				
				return true;
			}
			
			return false;
		};
		
		// Call.
		if (_cachedTopWeeklyRankListResponse == null)
		{
			GameClient.Instance.GetTopGuildRankList(GameClient.GuildScoreType.Weekly, 1, 
				_topRankListLimitCount, 
				callback);
		}
		else
		{
			callback(ResponseType.OK, _cachedTopWeeklyRankListResponse);
		}
	}
	
	private void RefreshMyTotalRank()
	{
		// Reset.
		UnityHelper.DestroyAllChilds(gridTotalRank.gameObject);
		
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData data)
		{
			if (responseType == ResponseType.OK)
			{
				_cachedMyTotalRankListResponse = data;
				var rankList = BuildMyRankInfo(data);
				CreateRankItemsOnGrid(rankList, gridTotalRank, true);
				
				return true;
			}
			
			return false;
		};
		
		// Call.
		if (_cachedMyTotalRankListResponse == null)
		{
			GameClient.Instance.GetMyGuildRankList(GameClient.GuildScoreType.Total, 
				_myRankListLimitCount, 
				callback);
		}
		else
		{
			callback(ResponseType.OK, _cachedMyTotalRankListResponse);
		}
	}
	
	private void RefreshTopTotalRank()
	{
		// Reset.
		UnityHelper.DestroyAllChilds(gridTotalRank.gameObject);
		
		GameRequestCallback callback = delegate(ResponseType responseType, JsonData data)
		{
			if (responseType == ResponseType.OK)
			{
				_cachedTopTotalRankListResponse = data;
				var rankList = BuildTopRankInfo(data);
				CreateRankItemsOnGrid(rankList, gridTotalRank, false);
				
				return true;
			}
			
			return false;
		};
		
		// Call.
		if (_cachedTopTotalRankListResponse == null)
		{
			GameClient.Instance.GetTopGuildRankList(GameClient.GuildScoreType.Total, 1, 
				_topRankListLimitCount, 
				callback);
		}
		else
		{
			callback(ResponseType.OK, _cachedTopTotalRankListResponse);
		}
	}
	#endregion
	
	#region Util Methods.
	/// <summary>
	/// Ranks the list around the player's guild: myRankNo is that guild's rank, and its position in
	/// the list sets the first row's rank. Equal scores share the rank of the first of them, and
	/// the next different score takes its row position. E.g. myRankNo 10 at index 3 gives a first
	/// rank of 7, and scores 500, 400, 400, 300 become 7, 8, 8, 10. If the guild is absent, index 0
	/// is used.
	/// </summary>
	private List<GuildRankInfo> BuildMyRankInfo(JsonData data)
	{
		var myRank = (int)data["myRankNo"];
		var rankList = Serialize.deserializeListFromJson<GuildRankInfo>(data["rankList"]);
		var totalCount = (int)data["totalCount"];
		
		int myIndex = 0;
		for (int i = 0; i < rankList.Count; ++i) 
		{
			if (rankList[i].guildName == Session.Instance.teamInfo.joinGuildName)
			{
				// index.
				myIndex = i;
				rankList[i].rank = myRank;
				break;
			}
		}
		
		// 첫 index rank.
		int headRank = myRank - myIndex;
		int rank = -1;
		int lastIndex = -1;
		for (int i = 0; i < rankList.Count; ++i) 
		{
			// Generate rank value.
			var item = rankList[i];
			if( lastIndex != item.score)
			{
				rank = headRank;
				lastIndex = item.score;
			}
			item.rank = rank;
			
			// Increase index.
			headRank++;
		}
		
		return rankList;
	}
	
	/// <summary>
	/// Ranks the top list from 1 by position, with equal scores sharing the rank of the first of
	/// them: scores 900, 900, 800 become 1, 1, 3.
	/// </summary>
	private List<GuildRankInfo> BuildTopRankInfo(JsonData data)
	{
		List<GuildRankInfo> rankList = Serialize.deserializeListFromJson<GuildRankInfo>(data["rankList"]);
		
		int rank = -1;
		int lastIndex = -1;
		for (int i = 0; i < rankList.Count; ++i) 
		{
			// Generate rank value.
			var item = rankList[i];
			if( lastIndex != item.score)
			{
				rank = i + 1;
				lastIndex = item.score;
			}
			item.rank = rank;
		}
		
		return rankList;
	}
	
	/// <summary>
	/// Adds one row per entry, named by its index. For my-rank lists it records where the player's
	/// guild sits as a fraction of the row count, e.g. index 5 of 7 rows gives about 0.71. Index 0
	/// is skipped, leaving the value at 0.
	/// </summary>
	private void CreateRankItemsOnGrid(List<GuildRankInfo> rankList, UIGrid grid, bool scrollOnMyRank)
	{
		float scrollValue = 0.0f;
		
		for (int i = 0; i < rankList.Count; ++i) 
		{
			var rankInfo = rankList[i];
			
			// Create item.
			GameObject itemObj = NGUITools.AddChild(grid.gameObject, itemPrefab);
			itemObj.name = i.ToString();
			
			GuildRankItem item = itemObj.GetComponent<GuildRankItem>();
			item.Set(rankInfo);
			
			// If scroll.
			if (scrollOnMyRank && i > 0)
			{
				if (rankInfo.guildName == Session.Instance.teamInfo.joinGuildName)
				{
					scrollValue = (float)i / (float)rankList.Count;
				}
			}
		}
		
		// Reposition.
		grid.repositionNow = true;
		StartCoroutine(RepositionGrid(grid, scrollValue));
	}
	
	/// <summary>
	/// Waits one frame for the grid to lay out, then resets the draggable panel found under the
	/// grid's parent, lays the grid out again and moves the vertical scroll bar to the given
	/// fraction.
	/// </summary>
	private IEnumerator RepositionGrid(UIGrid grid, float scrollValue)
	{
		// Wait for 1 frame(Wait for UIGrid repositon).
		yield return null;
		
		UIDraggablePanel panel = grid.transform.parent.gameObject.GetComponentInChildren<UIDraggablePanel>();
		panel.ResetPosition();
		grid.Reposition();
		
		panel.verticalScrollBar.scrollValue = scrollValue;
	}
	
	#endregion
}
