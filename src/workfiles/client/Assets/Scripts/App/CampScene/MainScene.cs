using System.Collections.Generic;
using UnityEngine;
using LitJson;

// 야영지(로비) 씬
public class MainScene : UnifiedSceneBase
{
	static MainScene _instance;
	public static MainScene Instance
	{
		get
		{
			if (_instance != null)
				return _instance;
			_instance = FindObjectOfType(typeof(MainScene)) as MainScene;
			return _instance;
		}
	}

	public BattleModeSelectWindow battleModeSelectWindow;
	public CombatSelectMenu combatSelectMenu;
	public BadgeWidget mailBadge;

	public override SceneType SceneType { get { return SceneType.Camp; } }

	protected override void OnPreLoad()
	{
		battleModeSelectWindow.Close();
		CampManager.Instance.LoadMyTeam();
		InvalidateMailBadge();
	}

	protected override void OnPostLoad()
	{
		CheckMailNow();

		if (GameEventManager.Instance.CheckAndRun())
			return;

		bool fromLogin = SceneLoader.Instance.PrevSceneType == SceneType.Login;
		CheckEventImages(delegate() {
			int currentDay;
			if (fromLogin && Session.Instance.ShouldGetDailyReward(out currentDay))
			{
				DailyRewardWindow.Show(CheckMailNow);
			}
		});
	}

	// 이벤트 이미지(공지 배너)를 한 시간에 한 번 보여준다. 오늘 보지 않기를 골랐으면 보이지 않는다.
	void CheckEventImages(EventImageWindowCallback callback)
	{
		int checkCount;
		if (LocalSaveData.DontShowEventImagesToday || !GameClient.Instance.ShouldCheckEventImage(out checkCount))
		{
			callback();
			return;
		}

		GameClient.Instance.GetEventImageUrlList(delegate(ResponseType responseType, JsonData data) {
			List<ServiceEventScheduleSchema> images = new List<ServiceEventScheduleSchema>();
			if (responseType == ResponseType.OK && data.IsArray)
			{
				for (int i = 0; i < data.Count; ++i)
				{
					ServiceEventScheduleSchema schedule = Serialize.deserializeFromJson<ServiceEventScheduleSchema>(data[i]);
					// eventImageType 2 는 상점(IAP)의 이미지
					if (schedule.eventType == (int)ServiceEventType.EventImage && !string.IsNullOrEmpty(schedule.data.eventImageUrl)
						&& schedule.data.eventImageType != 2)
					{
						images.Add(schedule);
					}
				}
			}

			if (images.Count > 0)
				EventImageWindow.Show(images.ToArray(), callback);
			else
				callback();
			return true;
		});
	}

	protected override void OnClose()
	{
		CampManager.Instance.Unload();
	}

	// 서버에 받지 않은 우편 개수를 물어 배지에 표시
	public void CheckMailNow()
	{
		GameClient.Instance.GetMailCount(delegate(ResponseType responseType, JsonData data) {
			if (responseType != ResponseType.OK)
				return false;

			mailBadge.Set((int)data["mailCount"]);
			return true;
		});
	}

	// 가지고 있는 우편 목록으로 배지를 갱신
	public void InvalidateMailBadge()
	{
		mailBadge.Set(Session.Instance.teamInfo.mailList.Count);
	}

	void ShowBattleMode()
	{
		battleModeSelectWindow.gameObject.SetActive(true);
	}

	void ShowCombatSelect()
	{
		combatSelectMenu.Open();
	}

	void ShowDailyRoulette()
	{
		DailyRouletteWindow.Show();
	}

	void ShowRanking()
	{
		PlayerRankListPanel.Show();
	}

	void ShowActivity()
	{
		ActivityPanel.Show();
	}
}
