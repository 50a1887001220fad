/*
 * Drives the skill learning scene for one monster. Invalidate resolves the main monster from the
 * training center scene params, falling back to the team avatar. It then positions a team iterator
 * on that monster and refreshes the overview and SkillLearnMainWidget. Stepping to the previous or
 * next monster writes the choice back into the scene params before calling Invalidate, which reads
 * it from there again.
 */
using UnityEngine;
using Core;

public class SkillLearnScene : UnifiedSceneBase
{
	static SkillLearnScene _instance;
	
	public MonsterOverviewWidget MonsterInfo;
	public SkillLearnMainWidget MainWidget;
	public BattlePowerUpWidget BattlePowerUpWidget;
	
	MonsterInfo _monsterInfo;
	
	mgMonsterTeamIterator _teamIterator;
	
	public override SceneType SceneType
	{
		get
		{
			return SceneType.SkillLearn;
		}
	}
	
	public static SkillLearnScene Instance
	{
		get
		{
			if (_instance == null)
			{
				// Searches the scene while the cache is null and keeps the result, so a missing
				// instance is searched for again on each access.
				_instance = FindObjectOfType(typeof(SkillLearnScene)) as SkillLearnScene;
			}
			
			return _instance;
		}
	}
	
	public void OnPreLoadIndirect()
	{
		OnPreLoad();
	}
	
	protected override void OnPreLoad ()
	{
	}
	
	public void OnPostLoadIndirect()
	{
		OnPostLoad();
	}
	
	protected override void OnPostLoad()
	{
		Invalidate();
		GameEventManager.Instance.CheckAndRun();
	}
	
	public void OnCloseIndirect()
	{
		OnClose();
	}
	
	protected override void OnClose ()
	{
		MonsterInfo.MonsterInfoWidget.modelViewer.Cleanup();
	}
	
	public void Invalidate()
	{
		TrainingCenterSceneParams ssp = SceneParam.Instance<TrainingCenterSceneParams>();
		
		MonsterInfo monsterInfo = ssp.GetSelectedMonster(SelectTrainingMonsterType.MainMonster);
		
		if (monsterInfo == null)
		{
			// With no selected monster, the team avatar is used and stored back, so
			// MainWidget.Invalidate, which reads the same params, finds a monster.
			monsterInfo = Session.Instance.teamInfo.getAvatar();
			ssp.SelectMonster(SelectTrainingMonsterType.MainMonster, monsterInfo);
		}
		
		_monsterInfo = monsterInfo;
		
		_teamIterator = Session.Instance.teamInfo.getIterator();
		// Returns true for monsters whose race info is missing or marked isOffering.
		_teamIterator.Filter = delegate(MonsterInfo info) {
			Core.MonsterRaceInfo mri = BalanceManager.getMonsterParameter().findRaceInfo(info.raceType);
			if (mri == null || mri.isOffering == true) return true;
			
			return false;
		};
		
		_teamIterator.Seek(monsterInfo);
		MonsterInfo.Set(_monsterInfo);
		
		MainWidget.Invalidate(true);
		
		BattlePowerUpWidget.gameObject.SetActive(false);
	}
	
	void MovePrevMonster()
	{
		MonsterInfo monsterInfo = _teamIterator.MovePrev();
		_monsterInfo = monsterInfo;
		
		SceneParam.Instance<TrainingCenterSceneParams>().SelectMonster(SelectTrainingMonsterType.MainMonster, monsterInfo);
		
		Invalidate();
	}
	
	void MoveNextMonster()
	{
		MonsterInfo monsterInfo = _teamIterator.MoveNext();
		_monsterInfo = monsterInfo;
		
		SceneParam.Instance<TrainingCenterSceneParams>().SelectMonster(SelectTrainingMonsterType.MainMonster, monsterInfo);
		
		Invalidate();
	}
	
	void SelectMonster()
	{
		SelectTrainingMonsterSceneParams stmsp = SceneParam.Instance<SelectTrainingMonsterSceneParams>();
		
		stmsp.SelectType = SelectTrainingMonsterType.MainMonster;

		SceneLoader.Instance.Load(SceneType.SelectTrainingMonster);
	}
}
