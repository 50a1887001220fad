/*
 * A daily quest scene that shows its list before loading ends and runs pending game events
 * afterwards; Instance searches the scene each time and gives null if none exists.
 */
using UnityEngine;

public class DailyQuestScene : UnifiedSceneBase
{
	public override SceneType SceneType { get { return SceneType.DailyQuest; } }

	public AchievementListWidget List;

	public static DailyQuestScene Instance
	{
		get
		{
			DailyQuestScene instance = (DailyQuestScene)FindObjectOfType(typeof(DailyQuestScene));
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
}
