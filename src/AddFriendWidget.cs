/*
 * Lets the player add friends either by typing a team name or through Facebook. FindByFaceBook
 * asks the game server for team names, logging in first when needed and then retrying. The
 * response handler keeps only the team names of installed Facebook friends who are not yet on the
 * team's friend list. It then fetches their friend records and hands the list to FriendScene.
 * Every failure path passes an empty list instead, so the scene is always called.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/**
 * @brief 친구 추가 위젯
 */
public class AddFriendWidget : MonoBehaviour
{
	private static GameRequestCallback findFacebookFriendsCallback;
	private static GameRequestCallback getTeamNamesForFacebookIdsCallback;

    private void FindByID()
    {
		FindFriendWindow.Show();
    }

	private void FindByFaceBook()
	{
		if (SocialManager.Default.IsLoggedIn == true)
		{
			var client = GameClient.Instance;
			// The static delegate is created once and reused by every widget instance, so each
			// request passes the same callback object.
			if (findFacebookFriendsCallback == null)
				findFacebookFriendsCallback = OnResponse_GetTeamNamesForFacebookIds;
			client.GetTeamNamesForFacebookIds(findFacebookFriendsCallback);
		}
		else
		{
			// The callback runs after the login window closes. It retries only if login succeeded,
			// so cancelling the login does not open the window again.
			FacebookLoginWindow.Show(() =>
			{
				if (SocialManager.Default.IsLoggedIn)
					this.FindByFaceBook();
			});
		}
	}

	private static bool OnResponse_GetTeamNamesForFacebookIds(ResponseType responseType, JsonData data)
	{
		if (responseType == ResponseType.OK)
		{
			List<string> teamNames = new List<string>();
			List<SocialUser> friends = SocialManager.Default.Friends;
			foreach (var friend in friends)
			{
				// Friends who have not installed the game have no team to add, so they are skipped
				// before their team names are read.
				if (!friend.Installed)
					continue;

				foreach (var teamName in friend.TeamNames)
				{
					// A non-null result means the team is already a friend, so that name is left
					// out of the request.
					if (Session.Instance.teamInfo.findFriend(teamName) != null)
						continue;

					teamNames.Add(teamName);
				}
			}

			GameClient.Instance.FindFriendsInfo(teamNames, (ResponseType responseType2, JsonData data2) =>
			{
				if (responseType2 == ResponseType.OK)
				{
					List<FriendSchema> friendSchemaList = new List<FriendSchema>();
					if (data2.IsArray)
					{
						friendSchemaList = Serialize.deserializeListFromJson<FriendSchema>(data2);
					}

					FriendScene.Instance.OnShowFacebookFriendList(friendSchemaList);
					return true;
				}
				else
				{
					List<FriendSchema> nullFriendSchemaList = new List<FriendSchema>();
					FriendScene.Instance.OnShowFacebookFriendList(nullFriendSchemaList);
					return false;
				}
			});
			return true;
		}
		else
		{
			// An empty list still reaches the scene, so it can show an empty Facebook list rather
			// than wait for data that will never come.
			List<FriendSchema> nullFriendSchemaList = new List<FriendSchema>();
			FriendScene.Instance.OnShowFacebookFriendList(nullFriendSchemaList);
			return false;
		}
	}

	private static bool OnResponse(ResponseType responseType2, JsonData data2)
	{
		if (responseType2 == ResponseType.OK)
		{
			List<FriendSchema> friendSchemaList = new List<FriendSchema>();
			if (data2.IsArray)
			{
				friendSchemaList = Serialize.deserializeListFromJson<FriendSchema>(data2);
			}
			FriendScene.Instance.OnShowFacebookFriendList(friendSchemaList);
			return true;
		}
		else
		{
			List<FriendSchema> nullFriendSchemaList = new List<FriendSchema>();
			FriendScene.Instance.OnShowFacebookFriendList(nullFriendSchemaList);
			return false;
		}
	}
}
