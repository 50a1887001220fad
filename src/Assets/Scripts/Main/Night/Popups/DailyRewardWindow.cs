/*
 * Builds the daily login reward popup and claims today's reward. Show loads the prefab, attaches
 * it to the UI camera and calls ShowWindow, which creates one widget per day in the balance table
 * and marks days as today or received. RequestGetReward asks the server to claim the current day.
 * On success it syncs time, stores new mails, updates the session, plays the stamp animation on
 * todayWidget, and then opens a reward window whose close action closes this popup. Close clears
 * the static instance, runs the callback stored by ShowWindow and destroys the popup.
 */
using System;
using UnityEngine;
using Core;
using LitJson;

public delegate void DailyRewardWindowCallback();

public class DailyRewardWindow : MonoBehaviour 
{
	static DailyRewardWindow instance;
	
	public static DailyRewardWindow Instance {
		get { return instance; }
	}

	public UIGrid grid;
	public GameObject gridItemPrefab;

	public static void Show(DailyRewardWindowCallback callback) {
		GameObject obj = ResourceManager.LoadByPath("Ui/_Prefab/Login_Reward/Login_Reward_Prefab");

		DailyRewardWindow w = obj.GetComponent<DailyRewardWindow>();

		UIUtil.AttachToCamera(obj);

		obj.transform.localPosition = Vector3.zero;
		obj.transform.localScale = Vector3.one;
		
		w.ShowWindow(callback);
	}

	void ShowWindow(DailyRewardWindowCallback cb) {

        // The greeting voice plays only when the team is above level 1 and the previous scene was
        // the login scene.
        if (Session.Instance.teamInfo.level > 1 && SceneLoader.Instance.PrevSceneType == SceneType.Login)
        {
            RoanSoundPack.Instance.PlayVoice(RoanSoundPack.VoiceType.Greeting);
		}
		
		resultCallback = cb;

		todayWidget =  null;

		int maxNo = BalanceManager.getDailyRewardTable().getMaxDailyReward();

		int currentDay;
		bool shouldGetToday = Session.Instance.ShouldGetDailyReward(out currentDay);
		
		// Days run from 1 to maxNo inclusive; a day with no table row is skipped and gets no
		// widget.
		for (int i = 1; i <= maxNo; i++) {
			DailyRewardInfo info = BalanceManager.getDailyRewardTable().find(i);
			if (info == null) {
				continue;
			}
			
			GameObject obj = NGUITools.AddChild(grid.gameObject, gridItemPrefab);
			
			DailyRewardItemWidget todayItemWidget = obj.GetComponent<DailyRewardItemWidget>();
			if (todayItemWidget != null) {
				bool today = false;
				bool get   = false;
				
				// Example with currentDay 3: days 1 and 2 show as received and day 3 as today. Day
				// 3 is also marked received only when shouldGetToday is false, meaning it was
				// already claimed.
				if (i == currentDay) {
					today = true;
				}

				if (i < currentDay) {
					get = true;
				}

				if (i == currentDay && !shouldGetToday) {
					get = true;
				}


				todayItemWidget.Set(info, today, get);
				if (today) {
					// todayWidget stays null if no table row matches currentDay; RequestGetReward
					// later plays the stamp animation on it.
					todayWidget = todayItemWidget;
				}
			}
		}

		grid.Reposition();

		// instance is published only after the grid has been built.
		instance = this;
	}

	private void RequestGetReward() {

		int currentDay;
		// The claim state is read again here rather than reused from ShowWindow; if it is not
		// claimable, the else branch closes the popup and shows an error notice.
		bool shouldGetToday = Session.Instance.ShouldGetDailyReward(out currentDay);
		if (shouldGetToday) {
			// request
			
			GameRequestCallback gameCb = (ResponseType responseType, JsonData data) => {
				if (responseType == ResponseType.OK) {
					// The response's curTick is used to resync the client clock with the server.
					long curTick = (long)data["curTick"];
					TimeManager.Instance.SyncTick(curTick);

					if (data.Contains("newMails")) {
						JsonData mailsData = data["newMails"];
						for (int i = 0; i < mailsData.Count; ++i) {
							JsonData mailData = mailsData[i];
							MailSchema mail = Serialize.deserializeFromJson<MailSchema>(mailData);
							if (mail != null) {
								Session.Instance.teamInfo.mailList.Add(mail);
							}
						}
						// Mails are sorted once after all new ones are added, not after each
						// insert.
						Session.Instance.teamInfo.sortMailByTime();
					}

					if (data.Contains("dailyReward")) {

						// currentDay was read before the request, so this is the row of the day
						// just claimed, looked up before the session is updated below.
						Core.DailyRewardInfo rewardInfo = BalanceManager.getDailyRewardTable().find(currentDay);
						
						JsonData body = data["dailyReward"];
						Session.Instance.UpdateDailyRewardInfoFromJson(body);
						Session.Instance.ApplyGiftRewardFromJson(body);

						InfoBar.Refresh();

						// Input is blocked for the duration of the stamp animation and unblocked
						// once the reward window has been opened.
						UIBlocker.Block();
						todayWidget.PlayStampAnimation(delegate() {
							
							// show reward
							if (rewardInfo.reward.gold > 0) {
								RewardWindow.Show_Gold(rewardInfo.reward.gold, Close);
							} else 	if (rewardInfo.reward.crystal > 0) {
								RewardWindow.Show_Crystal(rewardInfo.reward.crystal, Close);
							} else 	if (rewardInfo.reward.honorPoint > 0) {
								RewardWindow.Show_HonorPointToMail(Close);
							} else 	if (rewardInfo.reward.energy > 0) {
								RewardWindow.Show_EnergyToMail(Close);
							} else 	if (rewardInfo.reward.fastPlay > 0) {
								RewardWindow.Show_FastPlay(rewardInfo.reward.fastPlay, Close);
							} else 	if (rewardInfo.reward.itemType != -1) {
								RewardWindow.Show_ItemToMail(rewardInfo.reward.itemType, Close);
							} else 	if (rewardInfo.reward.monsterGrade != -1) {
								RewardWindow.Show_MonsterToMail(rewardInfo.reward.monsterGrade, Close);
							}
							
							UIBlocker.Unblock();
							
						});
					}

					return true;
				} else {
					return false;
				}
			};
			
			GameClient.Instance.GetDailyReward(gameCb);

		} else {
			// The popup closes before the error notice appears, so resultCallback runs first.
			Close();
			string MsgCantReward = Localizer.LT("code.dailyrewardwindow.cs.1");
			NoticeWindow.Show(MsgCantReward, NoticeWindow.NoticeType.Error);
		}
	}

	private DailyRewardItemWidget todayWidget;

	private DailyRewardWindowCallback resultCallback;
	
	private void Close() {
		// Clearing instance first means Instance already returns null while resultCallback runs.
		instance = null;

		resultCallback();
		
		DestroyObject(gameObject);
	}
}
