/*
 * Popup that searches for a mentor by team name. Find looks the name up on the server and closes
 * this window straight away. On success, it opens AddMentorWindow with the same callback, which
 * then reports the outcome.
 */
using UnityEngine;
using Core;
using LitJson;

public class FindMentorWindow : MonoBehaviour
{
    public UILabel labelTeamNameLength;
    public UIInput inputTeamName;
    public UILabel labelLevelLimit;

    private SelectMentorWindowCallback _callback;
    private static FindMentorWindow _instance;
    public static FindMentorWindow Instance
    {
        get
        {
            return _instance;
        }
    }

    public static void Show(SelectMentorWindowCallback callback)
    {
        GameObject obj = ResourceManager.LoadByPath("Ui/_Prefab/Friend/FindMentorWindow_Prefab");
        UIUtil.AttachToCamera(obj);
        // The callback is attached after the prefab is created.
        obj.GetComponent<FindMentorWindow>()._callback = callback;
    }

    void Start()
    {
        _instance = this;

        // Shows the minimum mentor level and the allowed team name length.
        this.labelLevelLimit.text = string.Format(Localizer.LT("code.findmentorwindow.cs.1"), BalanceManager.getTeamParameter().mentorSystemInfo.minMentorLevel);

        this.labelTeamNameLength.text = string.Format(Localizer.LT("code.findmentorwindow.cs.2"),
            BalanceManager.getTeamParameter().minTeamNameLength,
            BalanceManager.getTeamParameter().maxTeamNameLength);
    }

    void Find()
    {
        string teamName = this.inputTeamName.text;

        // The player's own team name is rejected before any request is sent.
        if (teamName == Session.Instance.TeamName)
        {
            NoticeWindow.Show(Localizer.LT("code.findmentorwindow.cs.3"), NoticeWindow.NoticeType.Error);

            return;
        }

        GameClient.Instance.FindFriendInfo(teamName, delegate(ResponseType responseType, JsonData response)
        {
            switch (responseType)
            {
                case ResponseType.OK:
                    {
                        FriendSchema friend = Serialize.deserializeFromJson<FriendSchema>(response["friendInfo"]);
                        AddMentorWindow.Show(friend, _callback);
                        return true;
                    }
                // Bad requests and server errors show an error notice and report false. Other
                // response types return false without calling the callback.
                case ResponseType.BadRequest:
                case ResponseType.ServerError:
                    {
                        NoticeWindow.Show(Localizer.LT("code.findmentorwindow.cs.4"), delegate() { }, NoticeWindow.NoticeType.Error);
                        _callback(false);
                        return true;
                    }
            }

            return false;
        });

        _instance = null;
        GameObject.Destroy(gameObject);
    }

    void Close()
    {
        // Closing reports false to the callback.
        _instance = null;
        GameObject.Destroy(gameObject);
        _callback(false);
    }
}
