/*
 * Lets the player pick a friend: the list widget reports clicks to DoAction, which passes the
 * clicked friend to the action held in the scene parameters.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class FriendSelectScene : MonoBehaviour
{
	public FriendListWidget list;


	void Start()
	{
		list.ActionTarget = gameObject;
		// This string names the DoAction method below, so the two must be renamed together.
		list.ActionFunctionName = "DoAction";

		// Fresh friend data is requested only when the cached list is non-empty; with no friends
		// the widget is never loaded.
		if (Session.Instance.teamInfo.friendList.Count > 0)
		{
			GameRequestCallback responseCallback = (responseType, response) =>
			{
				if (responseType == ResponseType.OK)
				{
					List<FriendSchema> friends = Serialize.deserializeListFromJson<FriendSchema>(response["friendInfoList"]);
					Session.Instance.teamInfo.friendList = friends;
					list.Load(Session.Instance.teamInfo.friendList);
                    return true;
				}
                return false;
			};
			GameClient.Instance.GetFriendInfoList(responseCallback);
		}
	}

	void DoAction(GameObject obj)
	{
		var widget = obj.GetComponent<FriendItemWidget>();
		SceneParam.Instance<FriendSelectSceneParams>().action.Select(widget.FriendInfo);
	}
}
