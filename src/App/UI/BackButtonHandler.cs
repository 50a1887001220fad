/*
 * Turns the Escape key, which Unity also reports for the Android back button, into one
 * context-sensitive back action per press. A single persistent instance polls the key in Update
 * and runs OnBackButton when the key is released. OnBackButton first refuses while input is
 * blocked or a scene is loading or switching. It then closes the first open window in a fixed
 * priority list, and otherwise performs the current scene's back behaviour, such as pausing a
 * battle, leaving a screen or asking to quit. OnApplicationPause separately pauses a running
 * battle when the app is sent to the background.
 */
using UnityEngine;
using System.Collections.Generic;

public class BackButtonHandler : MonoBehaviour
{
    /// <summary>
    /// Holds the most recent handler. Awake replaces it, so only one handler survives across scene
    /// loads.
    /// </summary>
    static BackButtonHandler instance = null;

    /// <summary>
    /// A newly created handler destroys the previous handler's whole GameObject and takes its
    /// place, so the newest copy wins rather than the oldest. DontDestroyOnLoad keeps it alive when
    /// scenes change.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            Destroy(instance.gameObject);
        }

        DontDestroyOnLoad(this.gameObject);

        instance = this;
    }

    /// <summary>
    /// True between the Escape press and its release. It makes each press fire exactly once, on
    /// key-up.
    /// </summary>
    bool isBackButtonPressed = false;

    void Update()
    {
        // The action runs on release rather than on press. A key-up without a key-down seen first
        // does nothing.
        if (!isBackButtonPressed && Input.GetKeyDown(KeyCode.Escape))
        {
            isBackButtonPressed = true;
        }

        else if (isBackButtonPressed && Input.GetKeyUp(KeyCode.Escape))
        {
            // The flag is cleared after the handler returns, so it is reset even when OnBackButton
            // bails out early.
            OnBackButton();
            isBackButtonPressed = false;
        }
    }

    /// <summary>
    /// Each step either acts and returns or falls through, so one press affects only one thing.
    /// Earlier checks win when several windows are open at once, so changing the order changes
    /// which window a press closes.
    /// </summary>
    void OnBackButton()
    {
		// These guards drop the press entirely while input is held exclusively, the UI is blocked,
		// a scene is loading, or the unified scene manager is switching.
		if (UITouch.HasAnyExclusive())
		{
			return;
		}

        if(UIBlocker.IsBlocked())
        {
            return;
        }

        if(SceneLoader.Instance.Loading)
        {
            return;
        }

        // The manager may be absent, and a null manager counts as not switching.
        UnifiedSceneManager manager = UnifiedSceneManager.Instance;
        if (manager != null && manager.Switching)
        {
            return;
        }

        // For Progress
        PopUpHelper[] popUpHelpers = GameObject.FindObjectsOfType<PopUpHelper>();
        // Any popup whose order is Progress swallows the press, so a progress popup on screen
        // cannot be dismissed with back.
        if (popUpHelpers != null)
        {
            foreach (PopUpHelper popUpHelper in popUpHelpers)
            {
                if (popUpHelper.order == PopUpHelper.Order.Progress)
                {
                    return;
                }
            }
        }

        // NoticeWindow
        NoticeWindow noticeWindow = GameObject.FindObjectOfType<NoticeWindow>();
        // The notice window is closed only while it reports itself active. An inactive notice
        // window found in the scene falls through.
        if (noticeWindow != null && noticeWindow.IsActive)
        {
            noticeWindow.Close();
            return;
        }

        // MessageWindow
        MessageWindow messageWindow = GameObject.FindObjectOfType<MessageWindow>();
        // An open message window is answered with No, so back on a confirmation acts like
        // declining it.
        if (messageWindow != null)
        {
            messageWindow.No();
            return;
        }

        // Manual
        ManualWidget manu = GameObject.FindObjectOfType<ManualWidget>();
        // The manual reacts only while its image is showing, and goes through the same handler as
        // a click.
        if (manu != null
            && manu.Image.gameObject.activeSelf == true)
        {
            manu.OnClick();
            return;
        }

        // AccountConfirmWindow
        if (AccountConfirmWindow.Instance != null)
        {
            // From here on, each window is detected through a static Instance or ActiveWindow that
            // is non-null. Account and login dialogs are cancelled rather than closed.
            AccountConfirmWindow.Instance.Cancel();
            return;
        }

		// SetupAccountWindow
		if (SetupAccountWindow.Instance != null)
		{
			SetupAccountWindow.Instance.Cancel();
			return;
		}

		// ChangePasswordWindow
		if (ChangePasswordWindow.Instance != null)
		{
			ChangePasswordWindow.Instance.Close();
			return;
		}

		// CreateAccountWindow
		if (CreateAccountWindow.Instance != null)
		{
			CreateAccountWindow.Instance.Cancel();
			return;
		}

		// LoginAccountWindow
		if (LoginAccountWindow.Instance != null)
		{
			LoginAccountWindow.Instance.Cancel();
			return;
		}

		// NormalLoginMethodWindow
		if (NormalLoginMethodWindow.Instance != null)
		{
			NormalLoginMethodWindow.Instance.Cancel();
			return;
		}


        // OptionWindow
        if(OptionWindow.Instance != null)
        {
            OptionWindow.Instance.Close();
            return;
        }

		// Coupon
		if(CouponWindow.Instance != null)
		{
			CouponWindow.Instance.Close();
			return;
		}

        // CASHStoreEventInfoWindow
        if (CashStoreEventInfoWindow.Instance != null)
        {
            CashStoreEventInfoWindow.Instance.Close();
            return;
        }

        // CASHStoreWindow
        if (CashStoreWindow.ActiveWindow != null)
        {
            // Store windows are hidden through static methods instead of an instance close.
            CashStoreWindow.Hide();
            return;
        }

        // SpecialStoreWindow
        if (SpecialStoreWindow.ActiveWindow != null)
        {
            SpecialStoreWindow.Hide();
            return;
        }

		// TreasureBoxRewardWindow
		if(TreasureBoxRewardWindow.Instance != null)
		{
			TreasureBoxRewardWindow.Instance.Close();
			return;
		}

		// AnnouncementWindow
		if(AnnouncementWindow.Instance != null)
		{
			AnnouncementWindow.Instance.Close();
			return;
		}

        // ChatHelpWindow
        if (ChatHelpWindow.Instance != null)
        {
            ChatHelpWindow.Instance.Close();
            return;
        }

        // ChatWindow
        ChatWindow chatWindow = ChatWindow.Instance;
        if (chatWindow != null)
        {
            // The chat window is hidden, not closed.
            chatWindow.Hide();
            return;
        }

        // ItemSellWindow
        if (ItemSellWindow.Instance != null)
        {
            ItemSellWindow.Instance.Close();
            return;
        }

        // ItemBuyWindow
        if (ItemBuyWindow.Instance != null)
        {
            ItemBuyWindow.Instance.Close();
            return;
        }

        // ItemSalvageWindow
        if (ItemSalvageWindow.Instance != null)
        {
            ItemSalvageWindow.Instance.Close();
            return;
        }

        // ItemContextWindow
        if (ItemContextWindow.Instance != null)
        {
            ItemContextWindow.Instance.Close();
            return;
        }

        // LimitedStoreMercInfoWindow
        if (LimitedStoreMercInfoWindow.Instance != null)
        {
            // The limited store's info popups are checked before the store itself. Back therefore
            // closes the detail first and the store on the next press.
            LimitedStoreMercInfoWindow.Instance.Close();
            return;
        }

        // LimitedStoreItemInfoWindow
        if (LimitedStoreItemInfoWindow.Instance != null)
        {
            LimitedStoreItemInfoWindow.Instance.Close();
            return;
        }

        // LimitedStoreWindow
        if (LimitedStoreWindow.ActiveWindow != null)
        {
            LimitedStoreWindow.Hide();
            return;
        }

        // GuildStoreWindow
        if (GuildStoreWindow.ActiveWindow != null)
        {
            GuildStoreWindow.Hide();
            return;
        }

		// GuildNoticeWindow
		if (GuildNoticeWindow.Instance != null)
		{
			GuildNoticeWindow.Instance.Close();
			return;
		}

		// GuildSearchWindow
		if (GuildSearchWindow.Instance != null)
		{
			GuildSearchWindow.Instance.Close();
			return;
		}

        // GuildInviteMessageWindow
        if (GuildInviteMessageWindow.Instance != null)
        {
            GuildInviteMessageWindow.Instance.Close();
            return;
        }

        // GuildRankWindow
        if (GuildRankWindow.Instance != null)
        {
            GuildRankWindow.Instance.Close();
            return;
        }

		// ChangeGuildNoticeWindow
		if (ChangeGuildNoticeWindow.Instance != null)
		{
			ChangeGuildNoticeWindow.Instance.Close();
			return;
		}

        // ChangeGuildJoinOptionWindow
        if (ChangeGuildJoinOptionWindow.Instance != null)
        {
            ChangeGuildJoinOptionWindow.Instance.Close();
            return;
        }

        // ChangeGuildMemberRoleWindow
        if (ChangeGuildMemberRoleWindow.Instance != null)
        {
            ChangeGuildMemberRoleWindow.Instance.Close();
            return;
        }

        // GuildMemberInviteWindow
        if (GuildMemberInviteWindow.Instance != null)
        {
            GuildMemberInviteWindow.Instance.Close();
            return;
        }
		
        // GuildCreateResultWindow
        if (GuildCreateResultWindow.Instance != null)
        {
            // The creation result is checked before the creation window, so back dismisses the
            // result before the form beneath it.
            GuildCreateResultWindow.Instance.Close();
            return;
        }

		// GuildCreateWindow
		if (GuildCreateWindow.Instance != null)
		{
			GuildCreateWindow.Instance.Close();
			return;
		}

		// GuildGoldDepositWindow
		if (GuildGoldDepositWindow.Instance != null)
		{
			GuildGoldDepositWindow.Instance.Close();
			return;
		}

		// BattleModeSelectWindow
		if(SceneLoader.Instance.CurrentSceneType == SceneType.Camp
			&& MainScene.Instance.battleModeSelectWindow.gameObject.activeSelf)
		{
			// The scene check is evaluated first, so MainScene.Instance is only dereferenced in
			// the Camp scene.
			MainScene.Instance.battleModeSelectWindow.Close();
			return;
		}

		// FacebookLoginWindow
		if(FacebookLoginWindow.Instance != null)
		{
			FacebookLoginWindow.Instance.Close();
			return;
		}

        // Battle
        if (SceneLoader.Instance.CurrentSceneType == SceneType.Battle
            && BattlePlayer.Instance.HelperCallWidget.gameObject.activeSelf)
        {
            // Same pattern as Camp: the helper-call widget is only examined while a battle scene
            // is current.
            BattlePlayer.Instance.HelperCallWidget.Close();
            return;
        }

        // HelperAddWindow
        if (HelperAddWindow.Instance != null)
        {
            HelperAddWindow.Instance.Close();
            return;
        }
        
        // RewardWindow
        if (RewardWindow.Instance != null)
        {
            RewardWindow.Instance.Close();
            return;
        }

		// RaidRewardWindow
		if (RaidRewardWindow.Instance != null)
		{
			RaidRewardWindow.Instance.Close();
			return;
		}

        // MailWindow
        if (MailWindow.Instance != null)
        {
            MailWindow.Instance.Close();
            return;
        }
        // 정보보기
        if (RaidRewardInfoWindow.Instance != null)
        {
            RaidRewardInfoWindow.Instance.Close();
            return;
        }

        // FindFriendWindow
        if (FindFriendWindow.Instance != null)
        {
            FindFriendWindow.Instance.Close();
            return;
        }

        // MenteeLevelUpRewardInfoWindow
        if (MenteeLevelUpRewardInfoWindow.Instance != null)
        {
            MenteeLevelUpRewardInfoWindow.Instance.Close();
            return;
        }

		// EventImageWindow
		if(EventImageWindow.Instance != null)
		{
			// The event image window goes through CloseIndirect with true instead of Close.
			EventImageWindow.Instance.CloseIndirect(true);
			return;
		}

        // IapEventImageWindow
        if (IapEventImageWindow.Instance != null)
        {
            IapEventImageWindow.Instance.Close();
            return;
        }

        // AchievementInfoWidget
        if (AchievementInfoWidget.Instance != null)
        {
            AchievementInfoWidget.Instance.Close();
            return;
        }

        // DialogWidget
        if (DialogWidget.Instance != null)
        {
            // The dialog widget handles back itself rather than being closed from here.
            DialogWidget.Instance.OnBackButton();
            return;
        }

        // MailAddFriendWindow
        if (MailAddFriendWindow.Instance != null)
        {
            // Friend and mentee request windows treat back as rejecting the request.
            MailAddFriendWindow.Instance.Reject();
            return;
        }

        // MailAddMenteeWindow
        if (MailAddMenteeWindow.Instance != null)
        {
            MailAddMenteeWindow.Instance.Reject();
            return;
        }

        // MessageReadWindow
        if (MessageReadWindow.Instance != null)
        {
            MessageReadWindow.Instance.Close();
            return;
        }

        // MessageWriteWindow
        if (MessageWriteWindow.Instance != null)
        {
            MessageWriteWindow.Instance.Close();
            return;
        }

        // IntroduceMsgWindow
        if (IntroduceMsgWindow.Instance != null)
        {
            IntroduceMsgWindow.Instance.Close();
            return;
        }

        // EditTacticsConfirmWindow
        if (EditTacticsConfirmWindow.Instance != null)
        {
            EditTacticsConfirmWindow.Instance.Close();
            return;
        }

        // ColosseumRankWindow
        if (ColosseumRankWindow.Instance != null)
        {
            ColosseumRankWindow.Instance.Close();
            return;
        }

        // ColosseumRuleHelpWindow
        if (ColosseumRuleHelpWindow.Instance != null)
        {
            ColosseumRuleHelpWindow.Instance.Close();
            return;
        }

        // FindMentorWindow
        if (FindMentorWindow.Instance != null)
        {
            // These windows block back entirely. While any of them is open, the press does nothing
            // and the scene-level action below is skipped.
            return;
        }

        // FindMentorWindowEx
        if (FindMentorWindowEx.Instance != null)
        {
            return;
        }

        // DailyRewardWindow
        if (DailyRewardWindow.Instance != null)
        {
            return;
        }

        // EULA window
        if (EulaWindow.Instance != null)
        {
            return;
        }

        // CreateAccountLimitNodiceWindow
        if (CreateAccountLimitNoticeWindow.Instance != null)
        {
            return;
        }

        // EventWindow
        if (GameEventManager.Instance.IsRunning)
        {
            // A running game event also suppresses back.
            return;
        }

        ///////////////////////////////////////////////
        /// SCENE
        if (SceneLoader.Instance.CurrentSceneType == SceneType.Battle)
        {
			// Outside replays, an unstarted battle exits, the defeat menu goes to the report, and
			// a running world toggles pause. In a replay, back exits the replay.
			if(!BattleScene.Instance.param.replayMode)
			{
	            if (!BattleScene.Instance.param.isStarted)
	            {
	                BattlePlayer.Instance.Exit();
	            }
	            else if (BattlePlayer.Instance.DefeatMenu.activeSelf)
	            {
	                BattlePlayer.Instance.GoToReport();
	            }
	            else if (BattleScene.Instance.world.isStarted)
	            {
                    // Back pauses a running battle. When the battle is already paused, back
                    // resumes it at the speed in effect, checking triple fast before fast, so
                    // triple fast wins if both flags are set. If the battle has started but its
                    // world has not, the press does nothing.
                    if (!BattleScene.Instance.paused)
	                {
	                    BattlePlayer.Instance.GameMenu.SetCheckedPause();
	                    BattleScene.Instance.Pause();
	                }
	                else if(BattleScene.Instance.tribleFastMode)
	                {
                        BattlePlayer.Instance.GameMenu.SetTribleFast();
                        BattleScene.Instance.ChangeToTribleFastMode();

	                }
	                else if (BattleScene.Instance.fastMode)
	                {
	                    BattlePlayer.Instance.GameMenu.SetCheckedFast();
	                    BattleScene.Instance.ChangeToFastMode();
	                }
	                else
	                {
	                    BattlePlayer.Instance.GameMenu.SetCheckedPlay();
	                    BattleScene.Instance.ChangeToNormalMode();
	                }
	            }
			}
			else
			{
				BattleReplayer.Instance.ExitReplay();
			}
        }

        else if (SceneLoader.Instance.CurrentSceneType == SceneType.Gotcha)
        {
            // While the achievement blocker is active in the Gotcha scene, back is ignored.
            if (!GotchaScene.Instance.AchivementGotchaBlocker.activeSelf)
            {
                GotchaScene.Instance.BackToPrev();
            }
        }

        else if (SceneLoader.Instance.CurrentSceneType == SceneType.Gotcha10)
        {
            Gotcha10Scene.Instance.BackToPrev();
        }
        else if(SceneLoader.Instance.CurrentSceneType == SceneType.Camp)
        {
            // In Camp, back offers to quit. If the SDK reports the exit-view feature, its exit
            // view is opened and its callback is assigned; otherwise a localized yes/no message
            // asks. Both paths call LeaveTeam before quitting, and the exit-view callback ignores
            // its code and message arguments.
            if ((BrivoRix.Unity3d.SdkU3d.hasFeature("FEATURE_EXIT_VIEW")))
            {
                BrivoRix.Unity3d.SdkU3d.ntOpenExitView();
                BrivoRix.Unity3d.SdkU3d.onEixtView = delegate(int code, string msg)
                {
                    GameClient.Instance.LeaveTeam(delegate(ResponseType responseType, LitJson.JsonData data)
                    {
                        AppHelper.Quit();
                        // The response callback quits whatever response type and data it receives,
                        // then returns true.
                        return true;
                    });
				};
			}
            else
            {
                MessageWindow.Show(Localizer.LT("code.backbuttonhandler.cs.1"), delegate(MessageWindowResultType result)
                {
                    if (result == MessageWindowResultType.Yes)
                    {
                        GameClient.Instance.LeaveTeam(delegate(ResponseType responseType, LitJson.JsonData data)
                        {
                            AppHelper.Quit();
                            return true;
                        });
                    }
                });
            }
        }
        else if (SceneLoader.Instance.CurrentSceneType == SceneType.Login)
        {
            // Login works like Camp but quits directly, with no LeaveTeam call.
            if (BrivoRix.Unity3d.SdkU3d.hasFeature("FEATURE_EXIT_VIEW"))
            {
                BrivoRix.Unity3d.SdkU3d.ntOpenExitView();
                BrivoRix.Unity3d.SdkU3d.onEixtView = delegate(int code, string msg)
                {
                    AppHelper.Quit();
                };
            }
            else
            {
                MessageWindow.Show(Localizer.LT("code.backbuttonhandler.cs.1"), delegate(MessageWindowResultType result)
                {
                    if (result == MessageWindowResultType.Yes)
                    {
                        AppHelper.Quit();
                    }
                });
            }
        }

        else if (SceneLoader.Instance.CurrentSceneType == SceneType.BattleReport)
        {
            // The report scene peels back layers: the level-up notice first, then the exit
            // button's Back, then the reward widget's own handler. If none is active, the press
            // does nothing.
            if(BattleReportScene.Instance.rewardWidget.gameObject.activeSelf == true
                && BattleReportScene.Instance.rewardWidget.LevelUpNotify.gameObject.activeSelf == true)
            {
                BattleReportScene.Instance.rewardWidget.CloseLevelUpNotify();
            }
            else if (BattleReportScene.Instance.buttonExit.activeSelf == true)
            {
                BattleReportScene.Instance.Back();
            }
            else if(BattleReportScene.Instance.rewardWidget.gameObject.activeSelf == true)
            {
                BattleReportScene.Instance.rewardWidget.OnBackButton();
            }
        }

        else if (SceneLoader.Instance.CurrentSceneType == SceneType.Tactics)
        {
            // Open tactics side panels and the change-info window close one per press before the
            // scene itself goes back.
            if (TacticsScene.Instance.personalTacticsLeft.gameObject.activeSelf)
            {
                TacticsScene.Instance.personalTacticsLeft.Close();
            }
            else if (TacticsScene.Instance.personalTacticsRight.gameObject.activeSelf)
            {
                TacticsScene.Instance.personalTacticsRight.Close();
            }
            else if (TacticsScene.Instance.changeInfoWindow.activeSelf)
            {
                TacticsScene.Instance.CloseChangeInfoWindow();
            }
            else
            {
                TacticsScene.Instance.BackToPrev();
            }
        }

        else if (SceneLoader.Instance.CurrentSceneType == SceneType.Mail)
        {
            MailScene.Instance.BackToPrev();
        }

        else if (SceneLoader.Instance.CurrentSceneType == SceneType.TeamInfo)
        {
            TeamInfoScene.Instance.BackToPrev();
        }

        else if (SceneLoader.Instance.CurrentSceneType == SceneType.TrainingCenter)
        {
            TrainingCenterScene.Instance.BackToPrev();
        }

        else if (SceneLoader.Instance.CurrentSceneType == SceneType.MonsterList)
        {
            MonsterListScene.Instance.BackToPrev();
        }

        else if (SceneLoader.Instance.CurrentSceneType == SceneType.Bag)
        {
            BagScene.Instance.BackToPrev();
        }

        else if (SceneLoader.Instance.CurrentSceneType == SceneType.TreasureBox)
        {
            TreasureBoxScene.Instance.BackToPrev();
        }

        else if (SceneLoader.Instance.CurrentSceneType == SceneType.MonsterCollection)
        {
            // Open filters close before the collection scene is left.
            if (MonsterCollectionScene.Instance.List.RoleFilter.gameObject.activeSelf)
            {
                MonsterCollectionScene.Instance.List.RoleFilter.Close();
            }
            else if (MonsterCollectionScene.Instance.List.MagicAttrFilter.gameObject.activeSelf)
            {
                MonsterCollectionScene.Instance.List.MagicAttrFilter.Close();
            }
            else
            {
                SceneLoader.Instance.BackToPrev();
            }
        }

        else if (SceneLoader.Instance.CurrentSceneType == SceneType.Intro)
        {
            // nothing to do
        }

        else if (SceneLoader.Instance.CurrentSceneType == SceneType.SelectTrainingMonster)
        {
            // Goes back to the training center specifically, rather than through the generic
            // previous-scene path.
            SelectTraingMonsterScene.Instance.BackToTrainingCenter();
        }

        else if (SceneLoader.Instance.CurrentSceneType == SceneType.WorldMap)
        {
            SceneLoader.Instance.BackToPrev();
        }

		else if (SceneLoader.Instance.CurrentSceneType == SceneType.Guild)
		{
			GuildScene.Instance.BackToPrev();
		}
        ///////////////////////////////////////////////////

        else
        {
            // Any scene not listed above uses the scene loader's generic back.
            SceneLoader.Instance.BackToPrev();
        }
    }

    /// <summary>
    /// Only the move to background is handled. A started battle that is not showing the defeat menu
    /// and whose world is running gets paused, as a back press would do. A call with pauseStatus
    /// false resumes nothing.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus == true && SceneLoader.Instance.CurrentSceneType == SceneType.Battle)
        {
            /////////////////////////////////////////////

			if(!BattleScene.Instance.param.replayMode)
			{
	            if (!BattleScene.Instance.param.isStarted)
	            {
	                // nothing to do
	            }
	            else if (BattlePlayer.Instance.DefeatMenu.activeSelf)
	            {
	                // nothing to do
	            }
	            else
	            {
	                {
	                    if (BattleScene.Instance.world.isStarted && BattleScene.Instance.paused == false)
	                    {
	                        BattlePlayer.Instance.GameMenu.SetCheckedPause();
	                        BattleScene.Instance.Pause();
	                    }
	                }
	            }
			}

			else
			{
				// In a replay, the pause toggle is checked so the replay controls match the paused
				// scene.
				BattleReplayer.Instance.buttonPause.isChecked = true;
				BattleScene.Instance.Pause();
			}
			
            /////////////////////////////////////////////
        }
    }
}
