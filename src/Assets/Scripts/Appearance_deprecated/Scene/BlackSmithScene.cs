/*
 * Runs the blacksmith scene. After loading, Invalidate picks the main monster from
 * TrainingCenterSceneParams and falls back to the team avatar if none is set. It then builds a
 * team iterator that skips offering races and races missing from balance data, positions the
 * iterator at that monster, and refreshes the craft list, equipment info and monster overview.
 * Moving to the previous or next monster writes the choice back to the params and refreshes again.
 * SelectMonster hands off to the monster selection scene.
 */
using Core;

public class BlackSmithSceneParam : SceneParam
{
	public ItemKindType itemKindType = ItemKindType.Weapon;
}

public class BlackSmithScene : UnifiedSceneBase
{
	public CurrentEquipInfoWidget EquipInfoWidget;
	public MonsterOverviewWidget MonsterInfoWidget;
	public CraftItemListWidget CraftItemListWidget;
	public BattlePowerUpWidget BattlePowerUpWidget;

	private mgMonsterTeamIterator _teamIterator;

	public override SceneType SceneType
	{
		get { return global::SceneType.BlackSmith; }
	}

	  static BlackSmithScene _instance;
	  /// <summary>
	  /// The instance is found with FindObjectOfType on first use and cached; a destroyed scene
	  /// compares equal to null in Unity, so it is searched for again.
	  /// </summary>
	  public static BlackSmithScene Instance
	  {
		get
		{
		  if (_instance != null) return _instance;

		  _instance = FindObjectOfType(typeof(BlackSmithScene)) as BlackSmithScene;
					return _instance;
			}
	  }

	protected override void OnPreLoad()
	{
	}

	/// <summary>
	/// The Indirect methods let outside callers trigger the protected lifecycle hooks.
	/// </summary>
	public void OnPreLoadIndirect()
	{
		OnPreLoad();
	}

	protected override void OnPostLoad()
	{
		Invalidate();

		//! 대장간 씬이 로드됬을 때, 체크,실행
		GameEventManager.Instance.CheckAndRun();
	}

	public void OnPostLoadIndirect()
	{
		OnPostLoad();
	}

	protected override void OnClose()
	{
		this.MonsterInfoWidget.MonsterInfoWidget.modelViewer.Cleanup();
	}

	public void OnCloseIndirect()
	{
		OnClose();
	}

	public void Invalidate()
	{
        // When no main monster is selected, the avatar is chosen and written back, so other scenes
        // reading these params see the same selection.
        TrainingCenterSceneParams param = SceneParam.Instance<TrainingCenterSceneParams>();
        MonsterInfo info = param.GetSelectedMonster(SelectTrainingMonsterType.MainMonster);
        if (info == null)
        {
	        info = Session.Instance.teamInfo.getAvatar();
	        param.SelectMonster(SelectTrainingMonsterType.MainMonster, info);
        }
		
		_teamIterator = Session.Instance.teamInfo.getIterator();

		// 카탈로그몬스터는 등장시키지 않는다.
		_teamIterator.Filter = (monsterInfo) =>
		{
			// Returning true marks a monster to skip: its race is missing from the balance data or
			// is flagged as an offering.
			var raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(monsterInfo.raceType);
			if (raceInfo == null || raceInfo.isOffering == true)
			{
				return true;
			}
			return false;
		};
		
        // The filter is installed before Seek, so it is in place for every later move of this
        // iterator.
        _teamIterator.Seek(info);

		CraftItemListWidget.Invalidate();
		EquipInfoWidget.Invalidate();
		MonsterInfoWidget.Set(info);

        BattlePowerUpWidget.gameObject.SetActive(false);
    }

	private void MovePrevMonster()
	{
        // Each move goes through the params and then a full Invalidate, which builds a fresh
        // iterator and seeks it to the stored monster.
        MonsterInfo info = _teamIterator.MovePrev();
		SceneParam.Instance<TrainingCenterSceneParams>().SelectMonster(SelectTrainingMonsterType.MainMonster, info);
		Invalidate();
	}

	private void MoveNextMonster()
	{
		MonsterInfo info = _teamIterator.MoveNext();
        SceneParam.Instance<TrainingCenterSceneParams>().SelectMonster(SelectTrainingMonsterType.MainMonster, info);
        Invalidate();
	}

	private void SelectMonster()
	{
		SelectTrainingMonsterSceneParams param = SceneParam.Instance<SelectTrainingMonsterSceneParams>();
		param.SelectType = SelectTrainingMonsterType.MainMonster;
		SceneLoader.Instance.Load(SceneType.SelectTrainingMonster);
	}
}
