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

		int currentDay;
		if (SceneLoader.Instance.PrevSceneType == SceneType.Login && Session.Instance.ShouldGetDailyReward(out currentDay))
		{
			DailyRewardWindow.Show(CheckMailNow);
		}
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
}
