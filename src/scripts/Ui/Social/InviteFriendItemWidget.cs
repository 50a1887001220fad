/*
 * Shows one invitable social user as a row: Set stores the user, shows the nickname and starts
 * loading the profile picture in a coroutine.
 */
using UnityEngine;
using System.Collections;

public class InviteFriendItemWidget : MonoBehaviour
{
    public UILabel labelNickname;
    public UITexture texProfile;
    
    private SocialUser socialUser;
    
    public SocialUser SocialUser
    {
        get
        {
            return this.socialUser;
        }
    }
    
    /// <summary>
    /// Nickname and UserId need a prior Set with a SocialUser, because socialUser starts out null.
    /// </summary>
    public string Nickname
    {
        get
        {
            return this.socialUser.Nickname;
        }
    }
    
    public string UserId
    {
        get
        {
            return this.socialUser.UserId;
        }
    }
    
    public IEnumerator LoadProfileImage(string url, UITexture target)
    {
        WWW www = new WWW(url);
        
        yield return www;
        
        // The texture object is activated only when the download succeeded; on an error it is left
        // as it was.
        if (string.IsNullOrEmpty(www.error) && www.texture != null)
        {
            target.gameObject.SetActive(true);
            target.mainTexture = www.texture;
        }
    }
    
    public void Set(object user)
    {
        // An entry of any other type is ignored and leaves the row unchanged.
        if (user is SocialUser)
        {
            this.socialUser = (SocialUser)user;
        }
        else
        {
            return;
        }
        
        if (this.labelNickname != null)
        {
            this.labelNickname.text = this.socialUser.Nickname;
        }
        
        if (this.texProfile != null && !string.IsNullOrEmpty(this.socialUser.ProfileImageUrl))
        {
            string url = this.socialUser.ProfileImageUrl.Replace("https://", "http://");
            StartCoroutine(LoadProfileImage(url, this.texProfile));
        }
    }
}
