/*
 * Shows the battle helper's team as a friend entry and offers to send that team a friend request.
 * The helper data comes from the current battle scene's parameters. On a successful request the
 * window hides and shows a notice, and closing that notice runs Close, which destroys the window
 * and then fires the caller's callback.
 */
using UnityEngine;
using LitJson;


public class HelperAddWindow : MonoBehaviour {

    private static HelperAddWindow instance;
    private HelperAddWindowCallback _callback;

    public FriendItemWidget friendItemWidget;

    public static HelperAddWindow Instance { get { return instance; } }

    public static void Show(HelperAddWindowCallback callback)
    {
        GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/_BattleHelper/BattleHelperAdd_Prefab");
        HelperAddWindow window = go.GetComponent<HelperAddWindow>();
        UIUtil.AttachToCamera(go);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        window.ShowWindow(callback);
    }

    void ShowWindow(HelperAddWindowCallback cb)
    {
        _callback = cb;

        HelperInfo helperInfo = BattleScene.Instance.param.helperInfo;
        // FriendSchema is filled only to feed the widget; the long helper fields are cast down to
        // int.
        FriendSchema dummy = new FriendSchema();
        dummy.name = helperInfo.teamName;
        dummy.level = (int)helperInfo.teamLevel;
        dummy.teamBattlePower = (int)helperInfo.teamBattlePower;
        dummy.avatar = helperInfo.avatar;

        friendItemWidget.Set(dummy);

        instance = this;
    }

    void AddHelperToFriendList()
    {

        string helperTeamName = BattleScene.Instance.param.helperInfo.teamName;

        // The team name is captured before the request, so the notice text does not depend on the
        // battle scene state when the reply arrives.
        GameRequestCallback cb = (responseType, data) =>
        {
            if (responseType == ResponseType.OK)
            {
                // The window is hidden rather than destroyed here; Close is passed to the notice
                // and destroys it once the notice is dismissed.
                this.gameObject.SetActive(false);
                string noticeMsg = string.Format(Localizer.LT("code.helperaddwindow.cs.1"), helperTeamName);
                NoticeWindow.Show(noticeMsg, Close, NoticeWindow.NoticeType.Info);
                return true;
            }
            return false;
        };
        GameClient.Instance.RequestFriend(helperTeamName, cb);
    }

    public void Close()
    {
        instance = null;
        Destroy(this.gameObject);
        // Unity defers Destroy until the end of the frame, so the callback still runs while this
        // object exists.
        _callback();
    }

}
