/*
 * Holds one social account's id, nickname, picture URL and installed flag, all fixed at
 * construction, plus a TeamNames list that starts empty and that callers can change.
 */
using UnityEngine;
using System.Collections.Generic;

public class SocialUser {
    private string userId = string.Empty;
    private string nickname = string.Empty;
    private string profileImageUrl = string.Empty;
    private bool installed = false;

    #region Properties
    public string UserId {
        get { return userId; }
    }

    public string Nickname {
        get { return nickname; }
    }

    public string ProfileImageUrl {
        get { return profileImageUrl; }
    }

    public bool Installed {
        get { return installed; }
    }

	/// <summary>
	/// Returns the live list rather than a copy, so changes made through it change this user.
	/// </summary>
	public List<string> TeamNames {
		get { return teamNames; }
	}
	List<string> teamNames = new List<string>();

	#endregion // Properties

	#region Constructors
	public SocialUser(string userId, string nickname, string profileImageUrl, bool installed) {
		this.userId = userId;
		this.nickname = nickname;
		this.profileImageUrl = profileImageUrl;
		this.installed = installed;
	}
    #endregion // Constructors
}
