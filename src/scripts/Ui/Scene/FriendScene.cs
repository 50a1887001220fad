/*
 * Drives the friends scene: a side menu switches between four tab panels, and three
 * FriendListWidget result panels show search, social-friend and invitable-user results. After
 * loading, it fetches the friend list from the server and stores it in the session. It then opens
 * either the tab saved in FriendSceneParam.LastMenu or the friend list tab. Other widgets reach it
 * through the static Instance to refresh the friend counter or to show results.
 */
using System.Collections.Generic;
using UnityEngine;
using Core;
using LitJson;

/// <summary>
/// Values 0 to 3 also serve as indexes into menuContext and the side menu; None marks that no tab
/// is saved.
/// </summary>
public enum FriendSceneMenuType
{
    FriendList = 0,
    AddFriend = 1,
    InviteFriend = 2,
    Recommend = 3,

    None = 9999
}

public class FriendScene : UnifiedSceneBase
{
    /// <summary>
    /// Filled on first access by searching the loaded objects, so Instance is null if no
    /// FriendScene exists.
    /// </summary>
    private static FriendScene _instnace;
    public static new FriendScene Instance
    {
        get
        {
            if (_instnace == null)
            {
                _instnace = (FriendScene)FindObjectOfType(typeof(FriendScene));
            }

            return _instnace;
        }
    }

    public SideMenuWidget menu;
    public GameObject[] menuContext;
    public FriendListWidget friendList;
    public UILabel labelFriendNum;
    public FriendListWidget findFriendResult;
    public FriendListWidget addFriendResult;
    public FriendListWidget inviteFriendResult;

    private FriendSceneMenuType _currentMenu;

    public override SceneType SceneType
    {
        get
        {
            return SceneType.Friend;
        }
    }

    public FriendSceneMenuType CurrentMenu
    {
        get
        {
            return _currentMenu;
        }
    }

    protected override void OnPreLoad()
    {
    }

    protected override void OnPostLoad()
    {
        GameRequestCallback f = (responseType, response) =>
        {
            if (responseType == ResponseType.OK)
            {
                List<FriendSchema> friends = Serialize.deserializeListFromJson<FriendSchema>(response["friendInfoList"]);
                Session.Instance.teamInfo.friendList = friends;

                FriendSceneParam param = SceneParam.Instance<FriendSceneParam>();
                // LastMenu is reset to None after use, so a saved tab is restored only on the next
                // load.
                if (param.LastMenu != FriendSceneMenuType.None)
                {
                    SelectMenu(param.LastMenu);
                    param.LastMenu = FriendSceneMenuType.None;
                    friendList.Load(Session.Instance.teamInfo.friendList);

                    InvalidateFriendNum();
                }
                else
                {
                    SelectMenu(FriendSceneMenuType.FriendList);
                    friendList.Load(Session.Instance.teamInfo.friendList);

                    InvalidateFriendNum();
                }

                return true;
            }

            return false;
        };

        GameClient.Instance.GetFriendInfoList(f);
    }

    protected override void OnClose()
    {
    }

    void SelectFriendList()
    {
        SelectMenu(FriendSceneMenuType.FriendList);
    }

    void SelectAddFriend()
    {
        SelectMenu(FriendSceneMenuType.AddFriend);
    }

    void SelectRecommend()
    {
        SelectMenu(FriendSceneMenuType.Recommend);
    }

    void SelectInviteFriend()
    {
        SelectMenu(FriendSceneMenuType.InviteFriend);
    }

    void SelectMenu(FriendSceneMenuType menuType)
    {
        _currentMenu = menuType;
        menu.Select((int)menuType);

        // Shows only the panel whose index matches the menu value; None matches no index, so every
        // panel is hidden.
        for (int i = 0; i < 4; i++)
        {
            menuContext[i].SetActive(i == (int)menuType);
        }

        // Switching tabs always empties and hides all three result panels.
        findFriendResult.Clear();
        findFriendResult.gameObject.SetActive(false);
        
        addFriendResult.Clear();
        addFriendResult.gameObject.SetActive(false);
        
        inviteFriendResult.Clear();
        inviteFriendResult.gameObject.SetActive(false);
    }
    
    public void InvalidateFriendNum()
    {
        // The label reads current/max, e.g. 12/30, with the maximum derived from the team level.
        int currentFriendNum = Session.Instance.teamInfo.friendList.Count;
        int maxFriendNum = BalanceManager.getTeamParameter().calcMaxFriendNum(Session.Instance.teamInfo.level);

        this.labelFriendNum.text = string.Format("{0}/{1}", currentFriendNum, maxFriendNum);
    }

    /// <summary>
    /// A null search result becomes an empty list, so the result panel shows its empty state. The
    /// AddFriend panel and the main friend list are hidden while the result shows.
    /// </summary>
    public void OnFindFriendCompleted(FriendSchema friend)
    {
        List<FriendSchema> list = new List<FriendSchema>();

        if (friend != null)
        {
            list.Add(friend);
        }

        menuContext[(int)FriendSceneMenuType.AddFriend].SetActive(false);
        this.findFriendResult.gameObject.SetActive(true);
        this.findFriendResult.Load(list);
        this.friendList.gameObject.SetActive(false);
    }
    
    public void OnShowFacebookFriendList(List<FriendSchema> friends)
    {
        menuContext[(int)FriendSceneMenuType.AddFriend].SetActive(false);
        this.addFriendResult.gameObject.SetActive(true);
        this.addFriendResult.Load(friends);
    }
    
    public void OnShowFacebookInvitableFriendList(List<SocialUser> friends)
    {
        // Index 2 is the InviteFriend panel.
        menuContext[2].SetActive(false);
        this.inviteFriendResult.gameObject.SetActive(true);
        this.inviteFriendResult.Load(friends);
    }

    void ShowMentoringInfo()
    {
        MentoringInfoWindow.Show();
    }

    void ShowFindFriendWindow()
    {
        FindFriendWindow.Show();
    }
}
