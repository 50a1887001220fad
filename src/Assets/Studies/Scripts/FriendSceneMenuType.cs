/// <summary>
/// Friend scene tabs; Max is 4, the tab count, with None after it.
/// </summary>
public enum FriendSceneMenuType
{
	FriendList = 0,
	AddFriend,
	InviteFriend,
	Recommend,
	Max,
	None
}
