/*
 * Shows how many invites have been sent and opens the list of social friends who can be invited.
 */
using System.Collections.Generic;
using UnityEngine;

public class InviteFriendWidget : MonoBehaviour
{
    public UILabel labelInvitedFriendNum;
    
    void OnEnable()
    {
        this.labelInvitedFriendNum.text = Session.Instance.teamInfo.inviteList.Count.ToString();
    }
    
    void ShowFacebookInvitableFriendList()
    {
        if (SocialManager.Default.IsLoggedIn)
        {
            List<SocialUser> friends = new List<SocialUser>();
            var allSocialFriens = SocialManager.Default.Friends;
            
            foreach (var info in allSocialFriens)
            {
                // Lists only friends who do not have the game installed and whom the session still
                // allows to be invited.
                if (!info.Installed && Session.Instance.canInviteFacebookFriend(info.UserId))
                {
                    friends.Add(info);
                }
            }
            
            FriendScene.Instance.OnShowFacebookInvitableFriendList(friends);
        }
        else
        {
            // Without a social login, a login window opens first, and the list is retried once the
            // login has succeeded.
            FacebookLoginWindow.Show(delegate()
            {
                if (SocialManager.Default.IsLoggedIn)
                {
                    ShowFacebookInvitableFriendList();
                }
            });
        }
    }
}
