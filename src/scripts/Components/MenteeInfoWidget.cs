/*
 * Shows the team's mentees in a paged list. Invalidate gathers mentee names from the session, asks
 * the server for their friend info, stores the list and updates the "count/max" label before
 * rebuilding the pages. CreatePageItem builds each entry from that stored list and lets the owner
 * hook it through OnCreateMenteeItem.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using Core;


public class MenteeInfoWidget : PageControl
{
	public delegate void DelegateCreateMenteeItem(GameObject obj);

	public GameObject ItemPrefab;
	public UILabel LabelMenteeNum;

	/// <summary>
	/// Holds the result of the last successful request. A failed response leaves the old list and
	/// label in place.
	/// </summary>
	private List<FriendSchema> _menteeInfoList = null;
	public DelegateCreateMenteeItem OnCreateMenteeItem;

	public void Invalidate()
	{
		List<string> menteeNames = new List<string>();
		foreach (MenteeSchema menteeInfo in Session.Instance.teamInfo.menteeList)
			menteeNames.Add(menteeInfo.name);

		GameClient.Instance.FindFriendsInfo(menteeNames,
			delegate(ResponseType responseType, JsonData response)
			{
				if (responseType == ResponseType.OK)
				{
					_menteeInfoList = Serialize.deserializeListFromJson<FriendSchema>(response);
					LabelMenteeNum.text = string.Format("{0}/{1}", _menteeInfoList.Count, BalanceManager.getTeamParameter().mentorSystemInfo.maxMenteeNum);
					RefreshPage(_menteeInfoList.Count, 4, true);
					return true;
				}

				return false;
			}
		);
	}

	protected override GameObject CreatePageItem(int listIndex, int itemIndex)
	{
		GameObject obj = Instantiate(ItemPrefab) as GameObject;
		FriendItemWidget friendItemWidget = obj.GetComponent<FriendItemWidget>() as FriendItemWidget;
		// itemIndex indexes the stored list, so items are valid only after a successful
		// Invalidate.
		friendItemWidget.Set(_menteeInfoList[itemIndex]);

		// The owner uses this hook to route the item's clicks, for example to MentorSystemWidget's
		// Select.
		if (OnCreateMenteeItem != null)
			OnCreateMenteeItem(obj);

		return obj;
	}
}
