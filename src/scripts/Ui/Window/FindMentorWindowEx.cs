/*
 * Window listing recommended mentors. Init waits for the opening tween to finish, then either
 * shows a list cached before a camp visit or fetches one from the server. LoadList builds the
 * rows, whose clicks come back as Select. With a row selected, the player can request that mentor
 * through AddMentorWindow or visit the mentor's camp; FindbyName switches to FindMentorWindow.
 * When this window was opened without a callback, cancelling the follow-up window reopens it
 * through Show(null).
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class FindMentorWindowEx : MonoBehaviour
{
    public UIGrid MentorList;
    public GameObject ListItemPrefab;

    public UILabel LabelIntroduceMsg;
    public GameObject ButtonVisit;

    /// <summary>
    /// Kept so that Visit can cache it in FriendSceneParam for the return trip.
    /// </summary>
    private List<FriendSchema> _recommendMentorList;
    private FriendItemWidget _selectedItem;
    private SelectMentorWindowCallback _callback;
    private static FindMentorWindowEx _instance;
    public static FindMentorWindowEx Instance
    {
        get
        {
            return _instance;
        }
    }

    public static void Show(SelectMentorWindowCallback callback)
    {
        GameObject obj = ResourceManager.LoadByPath("Ui/_Prefab/Friend/FindMentorWindowEx_Prefab");
        UIUtil.AttachToCamera(obj);
        obj.GetComponent<FindMentorWindowEx>()._callback = callback;
    }

    void Start()
    {
        FriendSceneParam param = SceneParam.Instance<FriendSceneParam>();
        // Clears the flag that asked for this window to reopen, so the request is used up.
        param.ReservedShowFindMentorWindow = false;

        _instance = this;

        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        // Drop to next frame if this window design by ngui widget editor.
        TweenScale tween = this.GetComponentInChildren<TweenScale>();

        // Loading is deferred until the scale tween stops, checked once per frame.
        if (tween != null)
        {
            while(tween.enabled)
            {
                yield return null;
            }
        }

        FriendSceneParam param = SceneParam.Instance<FriendSceneParam>();

        // A cached list is used once and then dropped, so the next opening fetches fresh data.
        if (param.CachedRecommendMentorList != null && param.CachedRecommendMentorList.Count > 0)
        {
            LoadList(param.CachedRecommendMentorList);
            param.CachedRecommendMentorList = null;
        }
        else
        {
            // 캐싱된 멘토 목록이 없으면 새로 조회
            GameClient.Instance.GetRecommendMentorList(delegate(ResponseType responseType, JsonData response)
            {
                if (responseType != ResponseType.OK)
                {
                    return false;
                }

                // A missing mentorInfoList is treated as an empty array.
                JsonData infoList = response.OptArray("mentorInfoList", new JsonData(JsonType.Array));

                List<FriendSchema> friendsSchemaList = Serialize.deserializeListFromJson<FriendSchema>(infoList);

                // An empty result gets the dummy mentor as a placeholder, unless the team's mentor
                // already is the dummy.
                if (friendsSchemaList.Count == 0 && Session.Instance.teamInfo.mentor != FriendSchema.dummyName)
                {
                    // 추천 멘토가 없으면 더미 추가
                    friendsSchemaList.Add(FriendSchema.dummy);
                }

                LoadList(friendsSchemaList);

                return true;
            });
        }
    }

    void LoadList(List<FriendSchema> list)
    {
        _recommendMentorList = list;

        UnityHelper.DestroyAllChilds(MentorList.gameObject);
        MentorList.repositionNow = true;

        foreach (FriendSchema friend in list)
        {
            GameObject obj = NGUITools.AddChild(MentorList.gameObject, ListItemPrefab);

            if (obj != null)
            {
                FriendItemWidget itemWidget = obj.GetComponent<FriendItemWidget>();
                itemWidget.Set(friend);

                UIButtonMessage unitMessage = itemWidget.GetComponent<UIButtonMessage>();
                // Each row's click calls Select on this window, and sharing the grid as the radio
                // root lets only one row stay checked.
                unitMessage.functionName = "Select";
                unitMessage.target = this.gameObject;

                itemWidget.GetComponent<UICheckbox>().radioButtonRoot = MentorList.transform;
            }
        }

        // Starts with nothing selected, which hides the visit button.
        Select(null);
    }

    void Close()
    {
        Close(false);
    }

    void Close(bool force)
    {
        // Without force, a window opened with no callback refuses to close and shows a notice.
        // Force is used when another window is about to replace this one.
        if (!force && _callback == null)
        {
            NoticeWindow.Show(Localizer.LT("code.findmentorwindowex.cs.1"), NoticeWindow.NoticeType.Error);

            return;
        }

        _instance = null;
        GameObject.Destroy(gameObject);
    }

    void FindbyName()
    {
        // A team that already has a mentor cannot search by name.
        if (!string.IsNullOrEmpty(Session.Instance.teamInfo.mentor))
        {
            NoticeWindow.Show(Localizer.LT("code.findmentorwindowex.cs.2"), NoticeWindow.NoticeType.Error);
            return;
        }

        this.Close(true);

        if (_callback != null)
        {
            FindMentorWindow.Show(_callback);
        }
        else
        {
            // Without a caller's callback, cancelling the name search reopens this list.
            FindMentorWindow.Show(delegate(bool select)
            {
                if (select == false)
                {
                    Show(null);
                }
            });
        }
    }

    void Select(GameObject obj)
    {
        if (obj == null)
        {
            _selectedItem = null;
        }
        else
        {
            _selectedItem = obj.GetComponent<FriendItemWidget>();
        }

        if (_selectedItem != null)
        {
            // The introduction label falls back to a default text when the selected mentor has
            // none, and to another text when nothing is selected.
            if (string.IsNullOrEmpty(_selectedItem.FriendInfo.introduceMsg))
            {
                this.LabelIntroduceMsg.text = Localizer.LT("code.findmentorwindowex.cs.3");
            }
            else
            {
                this.LabelIntroduceMsg.text = _selectedItem.FriendInfo.introduceMsg;
            }

            this.ButtonVisit.SetActive(true);
        }
        else
        {
            this.ButtonVisit.SetActive(false);
            this.LabelIntroduceMsg.text = Localizer.LT("code.findmentorwindowex.cs.4");
        }
    }

    void Request()
    {
        if (_selectedItem == null)
        {
            return;
        }

        // Closes this window and hands the selected mentor to AddMentorWindow. When there was no
        // caller's callback, a false result reopens this list.
        this.Close(true);

        if (_callback != null)
        {
            AddMentorWindow.Show(_selectedItem.FriendInfo, _callback);
        }
        else
        {
            AddMentorWindow.Show(_selectedItem.FriendInfo, delegate(bool select)
            {
                if (select == false)
                {
                    Show(null);
                }
            });
        }
    }

    void Visit()
    {
        if (_selectedItem == null)
        {
            return;
        }

        // The dummy placeholder has no camp to visit.
        if (_selectedItem.TeamName == FriendSchema.dummyName)
        {
            NoticeWindow.Show(Localizer.LT("code.findmentorwindowex.cs.5"), NoticeWindow.NoticeType.Error);
            return;
        }

        FriendSceneParam param = SceneParam.Instance<FriendSceneParam>();
        // These are saved for the return from the camp, where Init reuses the cached list instead
        // of fetching it again.
        param.ReservedShowFindMentorWindow = true;
        param.CachedRecommendMentorList = _recommendMentorList;

        FriendCampSceneParam csp = SceneParam.Instance<FriendCampSceneParam>();
        csp.TeamName = _selectedItem.TeamName;
        csp.TacticsType = TeamInfoTacticsType.Main;
        SceneLoader.Instance.Load(SceneType.FriendCamp);
    }
}
