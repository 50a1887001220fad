/*
 * Settings screen that copies PlayerPrefs and LocalSaveData into checkboxes, writes changes back
 * and re-applies them through Option.Apply; it also starts logout and account deletion. Start
 * loads each saved flag into a private field and its toggle. Each toggle handler updates the
 * field, writes the pref and calls Option.Apply, and Close writes all four flags again, saves
 * PlayerPrefs and applies once more before destroying the window. Account deletion chains a guild
 * membership check, a confirmation whose Yes button stays disabled through a ten-second countdown,
 * a server account-limit check, a second confirmation and finally the delete request. Show and
 * Start set the static instance, and Close clears it.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;


public class OptionWindow : MonoBehaviour {
    static OptionWindow instance;

    delegate void PreCheckBeforeDeleteAccountCallback();

    public UILabel labelUserId;
    public UICheckbox toggleMusic;
    public UICheckbox toggleSoundFx;
    public UICheckbox toggleConserveBattery;
    public UICheckbox toggleNotification;
    public UICheckbox toggleGraphicHigh;
    public UICheckbox toggleGraphicMedium;
    public UICheckbox toggleGraphicLow;
    
    /// <summary>
    /// Cached copies of the saved flags. Close writes these fields, not the checkboxes, back to
    /// PlayerPrefs.
    /// </summary>
    bool _conserveBattery;
    bool _muteMusic;
    bool _muteSoundFx;
    bool _notification;
    /// <summary>
    /// Holds 0, 1 or 2, matching the low, medium and high toggles. The value is stored in
    /// LocalSaveData, and Option.Apply passes it to QualitySettings.
    /// </summary>
    int _graphicQuality;
    /// <summary>
    /// Tap counter for ToggleShowFps. Nothing resets it while the window is alive.
    /// </summary>
    int _toggleShowFpsCount = 0;


    /// <summary>
    /// Set while the delete confirmation is counting down. WaitForConfirmDelay and the non-Yes
    /// branch clear it once the Yes button is enabled again.
    /// </summary>
    MessageWindow deleteConfirmWindow;

    public static OptionWindow Instance {
        get { return instance; }
    }


    public static void Show() {
        // An OptionWindow that is already open is reused instead of loading a second prefab.
        OptionWindow window = FindObjectOfType(typeof(OptionWindow)) as OptionWindow;
        if(window == null) {
            var prefab = ResourceManager.LoadByPath("Ui/_Prefab/OptionWindow");
            UIUtil.AttachToCamera(prefab);
            window = prefab.GetComponent<OptionWindow>();
        }
        OptionWindow.instance = window;
    }

    void Start() {
        labelUserId.text = Session.Instance.UserId;

        this._conserveBattery = (PlayerPrefs.GetInt("ConserveBattery") == 1) ? true : false;
        toggleConserveBattery.isChecked = this._conserveBattery;

        this._muteSoundFx = (PlayerPrefs.GetInt("MuteSoundFx") == 1) ? true : false;
        // The sound and music toggles show the inverse of the stored mute flags, so checked means
        // audible.
        toggleSoundFx.isChecked = !this._muteSoundFx;

        this._muteMusic = (PlayerPrefs.GetInt("MuteMusic") == 1) ? true : false;
        toggleMusic.isChecked = !this._muteMusic;

        this._notification = (PlayerPrefs.GetInt("Notification") == 1) ? true : false;
        // The notification toggle is also shown inverted from its stored flag, and
        // ToggleNotification inverts it again when it writes the flag back.
        toggleNotification.isChecked = !this._notification;


        this._graphicQuality = LocalSaveData.GraphicQuality;
        this.InvalidateGraphicQualityUI();

        OptionWindow.instance = this;
    }


    /// <summary>
    /// Exactly one toggle is checked for the values 0, 1 or 2. Any other stored value leaves all
    /// three unchecked.
    /// </summary>
    void InvalidateGraphicQualityUI() {
        this.toggleGraphicHigh.isChecked = (this._graphicQuality == 2);
        this.toggleGraphicMedium.isChecked = (this._graphicQuality == 1);
        this.toggleGraphicLow.isChecked = (this._graphicQuality == 0);
    }


    void SetGraphicQualityHigh() {
        // The level is saved before Option.Apply because Apply reads it from LocalSaveData.
        this._graphicQuality = 2;
        LocalSaveData.GraphicQuality = this._graphicQuality;
        Option.Apply();
        this.InvalidateGraphicQualityUI();
    }


    void SetGraphicQualityMedium() {
        this._graphicQuality = 1;
        LocalSaveData.GraphicQuality = this._graphicQuality;
        Option.Apply();
        this.InvalidateGraphicQualityUI();
    }


    void SetGraphicQualityLow() {
        this._graphicQuality = 0;
        LocalSaveData.GraphicQuality = this._graphicQuality;
        Option.Apply();
        this.InvalidateGraphicQualityUI();
    }


    void ToggleMusic() {
        // The mute pref is written before Option.Apply because Apply reads PlayerPrefs, not these
        // fields.
        this._muteMusic = !this.toggleMusic.isChecked;
        PlayerPrefs.SetInt("MuteMusic", this._muteMusic ? 1 : 0);
        Option.Apply();
    }


    void ToggleSoundFX() {
        this._muteSoundFx = !this.toggleSoundFx.isChecked;
        PlayerPrefs.SetInt("MuteSoundFx", this._muteSoundFx ? 1 : 0);
        Option.Apply();
    }

    void ToggleConserveBattery() {
        // Unlike the sound toggles, checked here means the flag is on, which gives the 20 fps cap
        // in Option.Apply.
        this._conserveBattery = this.toggleConserveBattery.isChecked;
        PlayerPrefs.SetInt("ConserveBattery", this._conserveBattery ? 1 : 0);
        Option.Apply();
    }


    void ToggleNotification() {
        this._notification = !this.toggleNotification.isChecked;
        // The push setting is sent with a callback that accepts every response, and the local pref
        // is written whatever the result.
        GameClient.Instance.SetPushActive(this._notification, delegate(ResponseType responseType, JsonData data) {
            return true;
        });

        PlayerPrefs.SetInt("Notification", this._notification ? 1 : 0);
        Option.Apply();
    }


    /// <summary>
    /// Static, so it can run without an open window. After the player confirms, the team is left
    /// first; whatever the response, that callback shows an exclusive progress window and installs
    /// the SDK logout handler. The handler hides the progress window, then clears account info on
    /// code 0 or shows an error otherwise.
    /// </summary>
    public static void DoLogout() {
        string msg = Localizer.LT("code.optionwindow.cs.15");
        MessageWindow.Show(msg, delegate(MessageWindowResultType result) {
            if(result == MessageWindowResultType.Yes) {
                GameClient.Instance.LeaveTeam(delegate(ResponseType responseType, JsonData data) {

                    // show progress window
                    var prog = ProgressWindow.ShowExclusive(Localizer.LT("code.optionwindow.cs.16"));


                    // set callback
                    BrivoRix.Unity3d.SdkU3d.onLogoutDone = delegate(int code, string ntData) {

                        // dismiss progress window
                        ProgressWindow.HideExclusive(prog);

                        if(code == 0) {
                            GameClient.Instance.LogoutWithClearAccountInfo();
                        } else {
                            NoticeWindow.Show(Localizer.LT("code.optionwindow.cs.17"), NoticeWindow.NoticeType.Error);
                        }
                    };

                    // request logout to SDK Server
                    if(BrivoRix.Unity3d.SdkU3d.getChannel() == "360_assistant" ||
                        BrivoRix.Unity3d.SdkU3d.getChannel() == "oppo" ||
                        BrivoRix.Unity3d.SdkU3d.getChannel() == "xiaomi_app"
						) {
                        ProgressWindow.HideExclusive(prog);
                        GameClient.Instance.LogoutWithClearAccountInfo();
                    } else {
                        BrivoRix.Unity3d.SdkU3d.ntLogout();
                    }

                    return true;
                });
            }
        });
    }


    void LogoutFacebook() {
        // Forwards straight to the shared logout flow.
        DoLogout();
    }


    /// <summary>
    /// Counts down from 10 to 1 and updates the message once a second through the localized format:
    /// the first text uses 10, and after ten waits counter reaches 0. It then shows the final text,
    /// enables Yes again and drops the reference.
    /// </summary>
    IEnumerator WaitForConfirmDelay() {
        string preMsg = Localizer.LT("code.optionwindow.cs.2");

        string msg = string.Empty;
        int counter = 10;
        while(counter > 0) {
            msg = preMsg + string.Format(Localizer.LT("code.optionwindow.cs.3"), counter--);
            this.deleteConfirmWindow.SetMessage(msg);
            yield return new WaitForSeconds(1f);
        }

        msg = preMsg + Localizer.LT("code.optionwindow.cs.4");
        this.deleteConfirmWindow.SetMessage(msg);
        this.deleteConfirmWindow.UnblockYesButton();
        this.deleteConfirmWindow = null;
    }

    void PreCheckBeforeDeleteAccount(PreCheckBeforeDeleteAccountCallback callback) {
        // With no guild, the check passes straight to the callback. Otherwise the member list is
        // fetched, and deletion is refused if a member's teamName equals this team's _id. A non-OK
        // response never runs the callback.
        if(string.IsNullOrEmpty(Session.Instance.teamInfo.joinGuildName)) {
            callback();
            return;
        }

        GameRequestCallback guildCallback = delegate(ResponseType responseType, JsonData data) {
            if(responseType == ResponseType.OK) {
                List<GuildMemberInfo> guildMemberInfos = Serialize.deserializeListFromJson<GuildMemberInfo>(data["memberInfos"]);
                GuildMemberInfo me = guildMemberInfos.Find(m=> { return m.teamName == Session.Instance.teamInfo._id; });
                if(me != null) {
                    NoticeWindow.Show(Localizer.LT("Error_CantRemoveGuildMemberAccount"), NoticeWindow.NoticeType.Error);
                    return true;
                }

                
                callback();
                return true;
            }
            return false;
        };
        GameClient.Instance.GuildGetMemberInfos(Session.Instance.teamInfo.joinGuildName, guildCallback);
    }

    void DeleteAccount() {
        PreCheckBeforeDeleteAccount(delegate() {
            
            // The first confirmation opens with an empty message because the coroutine fills it in
            // every second. Yes is blocked before the coroutine starts, so it cannot be pressed
            // during the countdown.
            this.deleteConfirmWindow = MessageWindow.Show(string.Empty, delegate(MessageWindowResultType result) {
                if(result == MessageWindowResultType.Yes) {

                    GameClient.Instance.CheckCreateAccountLimitInGame(delegate(ResponseType ccalResponseType, JsonData ccalData) {
                        string msg = string.Empty;
                        // The wording of the second prompt depends on the account-limit check, but
                        // the player can confirm in either case.
                        if(ccalResponseType == ResponseType.OK) {
                            msg = Localizer.LT("code.optionwindow.cs.5");
                        } else {
                            msg = Localizer.LT("code.optionwindow.cs.6");
                        }


                        MessageWindow.Show(msg, delegate(MessageWindowResultType result2) {
                            if(result2 == MessageWindowResultType.Yes) {
                                // The credentials for the delete request come from local save
                                // data.
                                string userId = LocalSaveData.UserID;
                                string userPassword = LocalSaveData.UserPassword;
                                GameClient.Instance.DeleteAccount(userId, userPassword, delegate(ResponseType responseType, JsonData response) {
                                    if(responseType == ResponseType.OK) {
                                        LocalSaveData.UserID = string.Empty;  // Log-in 하는데, 아이디가 비밀번호가 남아있는 것이  화면상 좋아보이지 않아서....
                                        LocalSaveData.UserPassword = string.Empty;
                                        // On success, local progress and preference data are reset
                                        // as well. The closing notice's callback then logs out and
                                        // clears account info.
                                        LocalSaveData.LastMailCheckTimeTick = 0;
                                        LocalSaveData.WorldMapCursor.StageId = 0;
                                        LocalSaveData.WorldMapCursor.LevelIdx = 0;
                                        LocalSaveData.SaveWorldMapCursor();
                                        LocalSaveData.ClearWorldMapCursor();
                                        LocalSaveData.CostumeType = 0;
                                        LocalSaveData.IsReviewPageOpened = false;
                                        LocalSaveData.DontShowEventImagesToday = false;
                                        LocalSaveData.DontShowGuideToTheVictoryToday = false;

                                        LocalSaveData.IsEulaAgreed = false;

                                        NoticeWindow.Show(Localizer.LT("code.optionwindow.cs.7"), new NoticeWindowCloseCallback(GameClient.Instance.LogoutWithClearAccountInfo), NoticeWindow.NoticeType.Info);
                                        return true;
                                    }
                                    return false;
                                });
                            }
                        });
                        return true;
                    });
                }
                else {
                    // Any answer other than Yes stops the countdown by name, which works because
                    // it was started with the string overload. Yes is enabled again only if the
                    // countdown had not already finished.
                    this.StopCoroutine("WaitForConfirmDelay");
                    if(this.deleteConfirmWindow != null) {
                        this.deleteConfirmWindow.UnblockYesButton();
                        this.deleteConfirmWindow = null;
                    }
                }
            });
            this.deleteConfirmWindow.BlockYesButton();
            this.StartCoroutine("WaitForConfirmDelay");
        });
    }

    void OpenCafePage() {
    }

    void ChangePassword() {
        // Accounts that still need setup go to SetupAccountWindow with an empty completion
        // callback; all others get the password change window.
        if(SetupAccountWindow.ShouldSetupAccount()) {
            SetupAccountWindow.Show(delegate() { });
        } else {
            ChangePasswordWindow.Show();
        }
    }

    public void Close() {
        // All four flags are written from the cached fields and flushed with PlayerPrefs.Save
        // before the final Option.Apply.
        PlayerPrefs.SetInt("ConserveBattery", this._conserveBattery ? 1 : 0);
        PlayerPrefs.SetInt("MuteMusic", this._muteMusic ? 1 : 0);
        PlayerPrefs.SetInt("MuteSoundFx", this._muteSoundFx ? 1 : 0);
        PlayerPrefs.SetInt("Notification", this._notification ? 1 : 0);

        PlayerPrefs.Save();

        Option.Apply();

        OptionWindow.instance = null;
        Destroy(gameObject);
    }

    void ToggleShowFps() {
        ++this._toggleShowFpsCount;
        // The check runs after the increment, so the eleventh tap turns on Option.ShowFps, and
        // later taps keep it on.
        if (this._toggleShowFpsCount > 10) {
            Option.ShowFps = true;
        }
    }

    void Update() {
        if(!this.gameObject.activeSelf)
            return;

        // While active, the window closes itself in any frame where an exclusive touch is present.
        if(UITouch.HasAnyExclusive()) {
            Close();
        }
    }
}
