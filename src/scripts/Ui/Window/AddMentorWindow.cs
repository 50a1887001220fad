/*
 * Confirmation popup for requesting a mentor. Show creates it from a prefab, displays the chosen
 * friend and stores a callback that later reports whether the request succeeded.
 */
using UnityEngine;
using LitJson;

public class AddMentorWindow : MonoBehaviour
{
    public FriendItemWidget friendItemWidget;

    private SelectMentorWindowCallback _callback;
    /// <summary>
    /// Set in ShowWindow and cleared when the window is destroyed.
    /// </summary>
    private static AddMentorWindow _instance;
    public static AddMentorWindow Instance
    {
        get
        {
            return _instance;
        }
    }

    public static void Show(FriendSchema friendInfo, SelectMentorWindowCallback callback)
    {
        GameObject obj = ResourceManager.LoadByPath("Ui/_Prefab/Friend/AddMentorWindow_Prefab");

        AddMentorWindow window = obj.GetComponent<AddMentorWindow>();

        UIUtil.AttachToCamera(obj);

        window.ShowWindow(friendInfo, callback);
    }

    void ShowWindow(FriendSchema friendInfo, SelectMentorWindowCallback cb)
    {
        _callback = cb;

        friendItemWidget.Set(friendInfo);

        _instance = this;
    }

    void RequestMentor()
    {
        string mentorTeamName = friendItemWidget.FriendInfo.name;

        // The window is destroyed right after the request is sent. The callback runs later from
        // the response: true on OK, false otherwise.
        GameClient.Instance.RequestMentoring(mentorTeamName, delegate(ResponseType responseType, JsonData response)
        {
            if (responseType == ResponseType.OK)
            {
                Session.Instance.teamInfo.mentor = mentorTeamName;
                // The dummy placeholder mentor is shown under its display name rather than its
                // internal name.
                string message = string.Format(Localizer.LT("code.addmentorwindow.cs.1"), mentorTeamName == FriendSchema.dummyName ? FriendSchema.dummyVisualName : mentorTeamName);
                NoticeWindow.Show(message, null, NoticeWindow.NoticeType.Info);

                if (_callback != null)
                {
                    _callback(true);
                }

                return true;
            }

            if (_callback != null)
            {
                _callback(false);
            }

            return false;
        });

        _instance = null;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Closing without requesting reports false to the callback.
    /// </summary>
    void Close()
    {
        if (_callback != null)
        {
            _callback(false);
        }

        _instance = null;
        Destroy(this.gameObject);
    }
}
