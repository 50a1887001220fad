/*
 * Fills one collection cell for a monster race with a portrait, grade stars, a not-collected mark
 * and a max-level achievement mark. MonsterInfo builds a sample monster of that race at its
 * grade's max level on first access and keeps it after that.
 */
using UnityEngine;
using Core;

public class MonsterCollectionItemWidget : MonoBehaviour {
	public MonsterPortraitWidget Portrait;
	public GameObject GradeStars;
    public GameObject NotCollected;
    public GameObject AchieveMaxLevel;

	private int _raceType;
	private MonsterInfo _monsterInfo;
	public MonsterInfo MonsterInfo {
		get {
			if(_monsterInfo == null){
				MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter ().findRaceInfo (_raceType);
				int maxLevel = BalanceManager.getMonsterParameter ().getMaxMonsterLevel (raceInfo.grade);
				_monsterInfo = Core.Sandbox.generatorMonsterEx (-1, _raceType, maxLevel);
				_monsterInfo.maxLevel = maxLevel;
			}
			return _monsterInfo;
		}
	}
	
	public void Set(MonsterRaceInfo raceInfo){
		this._raceType = raceInfo.type;
		this.Portrait.Set(raceInfo.type, raceInfo.roleType);
		MonsterDescTool.SetGrade(raceInfo.grade, GradeStars);
        this.NotCollected.SetActive(!Session.Instance.teamInfo.isCollectedMonster(raceInfo.type));
        AchievementInfo levelAchievementInfo = BalanceManager.getAchievementTable().findMaxLevel(raceInfo.type);
        // Races with no max-level achievement entry never show the mark.
        if (levelAchievementInfo == null) {
            this.AchieveMaxLevel.SetActive(false);
        }
        else if (Session.Instance.teamInfo.isCompletedAchievement(levelAchievementInfo.id)) {
            this.AchieveMaxLevel.SetActive(true);
            this.NotCollected.SetActive(false);
        }
        else {
            this.AchieveMaxLevel.SetActive(false);
        }
	}
}
