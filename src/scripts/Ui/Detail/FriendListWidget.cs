/*
 * Shows a paged list of friends or social users, six per page, built from item prefabs, and runs
 * actions on the selected item. Load copies and sorts a source list, then calls Refresh. Refresh
 * works out the last page index and the empty state, then calls MovePage, which rebuilds the
 * visible items. Item buttons send their messages to this object: Select records the clicked item
 * and swaps the action buttons, and Add, Remove, Visit, SendMessage, Invite or Action then work on
 * that item. Successful Remove and Invite responses rebuild the list through Invalidate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Core;
using LitJson;

public class FriendListWidget : MonoBehaviour
{
    /// <summary>
    /// Page size for both the page count in Refresh and the slice that MovePage shows.
    /// </summary>
    private const int ItemCountPerPage = 6;

    public GameObject itemPrefab;
    public UILabel labelPage;

    public GameObject listRoot;
    public UIGrid list;

    public GameObject exist;
    public GameObject empty;
    
    /// <summary>
    /// Zero-based index of the last page, not a page count: 13 items give 2, meaning pages 0 to 2.
    /// </summary>
    private int _totalPage;
    private int _currentPage;
    /// <summary>
    /// Holds FriendSchema or SocialUser entries, depending on which Load overload filled it. It
    /// stays null until the first Load, and until then Refresh does nothing.
    /// </summary>
    private List<object> _friendList;
    /// <summary>
    /// Set by Select and cleared on every page move, because MovePage destroys the items it could
    /// point to.
    /// </summary>
    private GameObject _selectedItem;

    /// <summary>
    /// Action does nothing while ActionTarget is null; otherwise it sends ActionFunctionName to
    /// this target.
    /// </summary>
    public GameObject ActionTarget { private get; set; }
    public string ActionFunctionName { private get; set; }

    /// <summary>
    /// In each pair, element 0 is shown only while an item is selected and element 1 otherwise.
    /// MovePage and Select toggle them and skip empty slots.
    /// </summary>
    public GameObject[] buttonAction1 = new GameObject[2];
    public GameObject[] buttonAction2 = new GameObject[2];
    /// <summary>
    /// When true, Invalidate reloads from the session's friend list. When false, it only re-renders
    /// the list that was last loaded.
    /// </summary>
    public bool showDefaultFriendList = true;

    /// <summary>
    /// Every enable rebuilds the list and also refreshes the scene's friend counter label.
    /// </summary>
    void OnEnable()
    {
        Invalidate();
        FriendScene.Instance.InvalidateFriendNum();
    }

    void Invalidate()
    {
        if (showDefaultFriendList)
        {
            Load(Session.Instance.teamInfo.friendList);
        }
        else
        {
            Refresh();
        }
    }

    public void Load(IEnumerable<FriendSchema> friendList)
    {
        _friendList = new List<object>();
        foreach (FriendSchema item in friendList)
        {
            _friendList.Add(item);
        }

        // Puts the most recent lastPlayDate first and sinks 0 (never played) to the end; equal
        // dates are ordered by name. For example, dates 5, 0, 9 become 9, 5, 0.
        _friendList.Sort(delegate(object a, object b)
        {
            FriendSchema friend_a = a as FriendSchema;
            FriendSchema friend_b = b as FriendSchema;
            if (friend_a.lastPlayDate == friend_b.lastPlayDate)
            {
                return friend_a.name.CompareTo(friend_b.name);
            }

            if (friend_a.lastPlayDate == 0)
            {
                return 1;
            }

            if (friend_b.lastPlayDate == 0)
            {
                return -1;
            }

            return friend_b.lastPlayDate.CompareTo(friend_a.lastPlayDate);
        });

        // A newly loaded list always starts on the first page.
        _currentPage = 0;

        Refresh();
    }
    public void Load(IEnumerable<SocialUser> userList)
    {
        _friendList = new List<object>();
        foreach (SocialUser item in userList)
        {
            _friendList.Add(item);
        }

        // Social users carry no play date, so they are ordered only by nickname.
        _friendList.Sort(delegate(object a, object b)
        {
            SocialUser user_a = a as SocialUser;
            SocialUser user_b = b as SocialUser;
            return user_a.Nickname.CompareTo(user_b.Nickname);
        });

        _currentPage = 0;

        Refresh();
    }

    /// <summary>
    /// Loading an empty list makes Refresh show the empty placeholder, and the page label reads
    /// 1/1.
    /// </summary>
    public void Clear()
    {
        Load(new List<FriendSchema>());
    }

    public void Refresh()
    {
        if (_friendList == null)
        {
            return;
        }

        // The empty/exist toggle is optional; widgets that lack either object skip it.
        if (this.exist != null && this.empty != null)
        {
            if (_friendList.Count == 0)
            {
                this.empty.SetActive(true);
                this.exist.SetActive(false);
            }
            else
            {
                this.exist.SetActive(true);
                this.empty.SetActive(false);
            }
        }

        // Count divided by 6, minus one when the count divides evenly, gives the last page index:
        // 12 items give 2 - 1 = 1, and 13 give 2. Zero items would give -1, which the check below
        // raises to 0 so that one empty page still shows.
        _totalPage = _friendList.Count / ItemCountPerPage;

        if (_friendList.Count % ItemCountPerPage == 0)
        {
            _totalPage--;
        }

        if (_totalPage < 0)
        {
            _totalPage = 0;
        }

        // Re-shows the current page; MovePage clamps it if the list has shrunk, e.g. after an
        // invite removed the only item on the last page.
        MovePage(_currentPage);
    }

    void MovePrevPage()
    {
        _currentPage--;

        // Going back from the first page wraps to the last one; MoveNextPage wraps the other way.
        if (_currentPage < 0)
        {
            _currentPage = _totalPage;
        }

        MovePage(_currentPage);
    }

    void MoveNextPage()
    {
        _currentPage++;

        if (_currentPage > _totalPage)
        {
            _currentPage = 0;
        }

        MovePage(_currentPage);
    }

    void MovePage(int pageNo)
    {
        // The selection is reset together with the buttons, because the items it could refer to
        // are destroyed below.
        _selectedItem = null;
        
        if (buttonAction1[0])
        {
            buttonAction1[0].SetActive(false);
        }

        if (buttonAction1[1])
        {
            buttonAction1[1].SetActive(true);
        }
        
        if (buttonAction2[0])
        {
            buttonAction2[0].SetActive(false);
        }
        
        if (buttonAction2[1])
        {
            buttonAction2[1].SetActive(true);
        }

        // Old item objects are removed before the new page is built, so the grid holds only this
        // page's slice.
        UnityHelper.DestroyAllChilds(this.list.gameObject);

        // The clamp keeps a stale page index valid. The label is one-based: index 1 with a last
        // index of 2 reads 2/3.
        _currentPage = Mathf.Clamp(pageNo, 0, _totalPage);
        labelPage.text = (_currentPage + 1) + "/" + (_totalPage + 1);

        // Page 2, for example, covers entries 12 to 17, with endNo cut down to Count on a short
        // last page.
        int beginNo = _currentPage * ItemCountPerPage;
        int endNo = beginNo + ItemCountPerPage;

        if (endNo > _friendList.Count)
        {
            endNo = _friendList.Count;
        }

        for (int i = beginNo; i < endNo; i++)
        {
            GameObject item = NGUITools.AddChild(this.list.gameObject, itemPrefab);

            MonoBehaviour script = null;

            // The prefab decides the item type: FriendItemWidget for friends,
            // InviteFriendItemWidget for social users. Each Set receives the raw list entry.
            if (item.GetComponent<FriendItemWidget>())
            {
                FriendItemWidget widget = item.GetComponent<FriendItemWidget>();
                widget.Set(_friendList[i]);
                
                script = widget;
            }
            else if (item.GetComponent<InviteFriendItemWidget>())
            {
                InviteFriendItemWidget widget = item.GetComponent<InviteFriendItemWidget>();
                widget.Set(_friendList[i]);
                
                script = widget;
            }
            
            // Using the list transform as the radio root makes the items one radio group, so
            // checking one unchecks the rest. Pointing the button message at this object delivers
            // item clicks to this widget.
            if (script != null)
            {
                script.GetComponent<UICheckbox>().radioButtonRoot = this.list.transform;
                script.GetComponent<UIButtonMessage>().target = gameObject;
            }
        }

        // Asks the grid to lay out the newly added children.
        this.list.repositionNow = true;
    }

    /// <summary>
    /// Receives the clicked item object and switches the action buttons to their selected state.
    /// </summary>
    void Select(GameObject obj)
    {
        _selectedItem = obj;

        if (buttonAction1[0])
        {
            buttonAction1[0].SetActive(true);
        }

        if (buttonAction1[1])
        {
            buttonAction1[1].SetActive(false);
        }

        if (buttonAction2[0])
        {
            buttonAction2[0].SetActive(true);
        }

        if (buttonAction2[1])
        {
            buttonAction2[1].SetActive(false);
        }
    }

    void Action(GameObject obj)
    {
        // Forwards the selected item to the target, or null if nothing has been picked on this
        // page.
        if(ActionTarget != null)
        {
            ActionTarget.SendMessage(ActionFunctionName, _selectedItem);
        }
    }

    /// <summary>
    /// Sends a friend request using the selected friend item's name; the success notice appears
    /// only on an OK response.
    /// </summary>
    void Add()
    {
        FriendItemWidget itemWidget = _selectedItem.GetComponent<FriendItemWidget>();

        if (!_selectedItem || !itemWidget)
        {
            return;
        }

        GameRequestCallback callback = (responseType, response) =>
        {
            if (responseType == ResponseType.OK)
            {
                NoticeWindow.Show(Localizer.LT("code.friendlistwidget.cs.1"), NoticeWindow.NoticeType.Info);

                return true;
            }

            return false;
        };

        GameClient.Instance.RequestFriend(itemWidget.FriendInfo.name, callback);
    }

    void Remove()
    {
        FriendItemWidget itemWidget = _selectedItem.GetComponent<FriendItemWidget>();

        if (!_selectedItem || !itemWidget)
        {
            return;
        }

        FriendSchema friend = itemWidget.FriendInfo;
        
        // Removal is blocked while the friend's help cooldown runs. The elapsed ticks since
        // lastHelpTime are compared with helperUseDelay, or with mentorUseDelay when this friend
        // is the current mentor. The notice shows the time still remaining.
        if (friend != null)
        {
            long radioElaspedTime = TimeUtil.GetCurrentServerTick() - friend.lastHelpTime;

            int delay = BalanceManager.getTeamParameter().helperUseDelay;

            if (friend.name == Session.Instance.teamInfo.mentor)
            {
                delay = BalanceManager.getTeamParameter().mentorUseDelay;
            }

            if (radioElaspedTime < delay)
            {
                string text = string.Format(Localizer.LT("code.friendlistwidget.cs.2"), TimeUtil.GetRemainTimeString(delay - radioElaspedTime, false));
                NoticeWindow.Show(text, NoticeWindow.NoticeType.Error);
                
                return;
            }
        }

        // Removal asks for confirmation first. Only a Yes answer followed by an OK server response
        // changes the session's friend list.
        MessageWindow.Show(string.Format(Localizer.LT("code.friendlistwidget.cs.3"), itemWidget.TeamName), delegate(MessageWindowResultType result)
            {
                if (result == MessageWindowResultType.Yes)
                {
                    GameClient.Instance.RemoveFriend(itemWidget.TeamName, delegate(ResponseType responseType, JsonData response)
                    {
                        if (responseType == ResponseType.OK)
                        {
                            Session.Instance.teamInfo.removeFriend(itemWidget.TeamName);

                            // Invalidate rebuilds this list and InvalidateFriendNum updates the
                            // scene's count label, so both match the shortened session list.
                            Invalidate();
                            FriendScene.Instance.InvalidateFriendNum();

                            NoticeWindow.Show(Localizer.LT("code.friendlistwidget.cs.4"), NoticeWindow.NoticeType.Info);

                            return true;
                        }

                        return false;
                    });
                }
            });
    }

    void Visit()
    {
        FriendItemWidget item = _selectedItem.GetComponent<FriendItemWidget>();
        if (!_selectedItem || !item)
        {
            return;
        }

        // Saving the current tab in LastMenu lets FriendScene.OnPostLoad reopen that tab when the
        // scene loads again after the camp visit.
        FriendSceneParam param = SceneParam.Instance<FriendSceneParam>();
        param.LastMenu = FriendScene.Instance.CurrentMenu;

        FriendCampSceneParam csp = SceneParam.Instance<FriendCampSceneParam>();
        csp.TeamName = item.TeamName;
        csp.TacticsType = TeamInfoTacticsType.Main;
        SceneLoader.Instance.Load(SceneType.FriendCamp);
    }

    /// <summary>
    /// Opens the message composer addressed to the selected friend. The recipient is empty when
    /// nothing is selected or the item is not a friend item.
    /// </summary>
    void SendMessage()
    {
        string nickname = string.Empty;
        
        if (_selectedItem != null)
        {
            FriendItemWidget item = _selectedItem.GetComponent<FriendItemWidget>();

            if (item != null)
            {
                nickname = item.FriendInfo.name;
            }
        }
        
        MessageWriteWindow.Show(nickname);
    }

    void Invite()
    {
        InviteFriendItemWidget itemWidget = _selectedItem.GetComponent<InviteFriendItemWidget>();

        if (!_selectedItem || !itemWidget)
        {
            return;
        }
        
        // Nothing happens unless the social login is active; the invite message goes out through
        // the social service first.
        if (SocialManager.Default.IsLoggedIn)
        {
            string message = Localizer.LT("code.friendlistwidget.cs.5");
            SocialManager.Default.SendMessage(
                itemWidget.UserId,
                message,
                delegate(int err)
            {
                // On a successful send (error code 0), the invite is recorded either through the
                // server or, in offline mode, locally.
                if (err == 0)
                {
                    if (Session.Instance.OfflineMode == false)
                    {
                        GameRequestCallback f = (responseType, data) =>
                        {
                            if (responseType == ResponseType.OK)
                            {
                                // The server response may carry updated achievements; these are
                                // applied to the session before the request date is stored.
                                JsonData achievements = data.OptArray("updatedAchievements", null);
                                if (achievements != null)
                                {
                                    List<AchievementSchema> updatedAchievements = Serialize.deserializeListFromJson<AchievementSchema>(achievements.ToJson(false));
                                    Session.Instance.ApplyUpdatedAchievements(updatedAchievements);
                                }
                                
                                
                                Session.Instance.UpdateInviteFacebookFriendReqDate(data);

                                // The invited user is dropped from the list and the page is
                                // rebuilt, so that user disappears from this view.
                                _friendList.Remove(itemWidget.SocialUser);
                                Invalidate();

                                return true;
                            }

                            return false;
                        };

                        GameClient.Instance.InviteFacebookFriend(itemWidget.UserId, f);
                    }
                    else
                    {
                        // Offline mode builds a record with socialId and reqDate, set to the
                        // current server tick, and passes it to the same session update that the
                        // online path uses.
                        JsonData obj = new JsonData();
                        obj["socialId"] = itemWidget.UserId;

                        obj["reqDate"] = TimeUtil.GetCurrentServerTick();
                        Session.Instance.UpdateInviteFacebookFriendReqDate(obj);

                        _friendList.Remove(itemWidget.SocialUser);
                        Invalidate();
                    }
                    
                    return true;
                }

                return false;
            });
        }
    }
}
