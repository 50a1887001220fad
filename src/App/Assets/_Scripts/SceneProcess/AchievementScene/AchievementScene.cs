/*
 * A scene that shows the achievement list before loading ends, runs pending game events after
 * loading, and shows or hides a team level-up popup on request. Instance searches the scene on
 * every access and gives null when no such object exists.
 */
using UnityEngine;

public class AchievementScene : UnifiedSceneBase
{
	public override SceneType SceneType { get { return SceneType.Achievement; } }

	public AchievementListWidget List;
	public TeamLevelUpNotifyWidget LevelUpNotify;

	public static AchievementScene Instance
	{
		get
		{
			AchievementScene instance = (AchievementScene)FindObjectOfType(typeof(AchievementScene));
			return instance;
		}
	}

	protected override void OnPreLoad()
	{
		List.Show();
	}

	protected override void OnPostLoad()
	{
		GameEventManager.Instance.CheckAndRun();
	}

	protected override void OnClose()
	{
	}

	public void ShowLevelUpNotiy(Core.Reward.ExpInfo teamExp)
	{
		UISoundPack.Instance.PlaySound(UISoundType.LevelUpTeam);
        this.LevelUpNotify.Show(null, teamExp);
	}

	public void CloseLevelUpNotify()
	{
		LevelUpNotify.gameObject.SetActive(false);
        // Resets the static wait flag on AchievementListWidget, which all list widgets share, once
        // the popup is hidden.
        AchievementListWidget.wait = false;
	}
}
