/*
 * A small popup for another player's name that offers to view their camp or send them a friend
 * request. Show reuses the open instance if there is one and loads the prefab only otherwise, so a
 * second call just replaces the displayed name. Both actions close the popup first. The stored
 * userNameStr, not the label text, is what the scene parameter and the friend request use.
 */
using LitJson;
using UnityEngine;

public class NoticeAddFriend : MonoBehaviour {
    static NoticeAddFriend _instance;

    public UILabel userName;
    private string userNameStr;


    public static NoticeAddFriend Instance {
        get { return _instance; }
    }

    public static void Show(string userName) {
        if(Instance == null) {
            var prefab = ResourceManager.LoadByPath("Ui/_Prefab/Chat/Notice_AddFriend_Prefab");
            _instance = UIUtil.AttachToCamera<NoticeAddFriend>(prefab);
        }
        Instance.SetUserName(userName);
    }


    public void SetUserName(string name) {
        this.userName.text = name;
        this.userNameStr = name;
    }

    void OnClickViewData() {
        Close();
        // Viewing another camp is refused during a battle with an error notice, and the popup is
        // already closed at that point.
        if (SceneLoader.Instance.CurrentSceneType == SceneType.Battle) {
            NoticeWindow.Show(Localizer.LT("code.chatwindow.cs.13"), NoticeWindow.NoticeType.Error);
            return;
        }
        // The target team and the main tactics type are set on the shared FriendCampSceneParam
        // before the scene load is requested.
        FriendCampSceneParam sceneParam = SceneParam.Instance<FriendCampSceneParam>();
        sceneParam.TeamName = this.userNameStr;
        sceneParam.TacticsType = TeamInfoTacticsType.Main;
        SceneLoader.Instance.Load(SceneType.FriendCamp, null);
    }

    void OnClickAddFriend() {
        Close();
        GameRequestCallback callback = delegate(ResponseType responseType, JsonData response) {
            if(responseType == ResponseType.OK) {
                NoticeWindow.Show(Localizer.LT("code.friendlistwidget.cs.1"), NoticeWindow.NoticeType.Info);
                return true;
            }
            return false;
        };
        // The request sends the stored name. Only an OK response shows the success notice and
        // returns true.
        GameClient.Instance.RequestFriend(this.userNameStr, callback);
    }

    void Close() {
        _instance = null;
        Destroy(this.gameObject);
    }

}
