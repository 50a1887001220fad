/*
 * List entry for one combine recipe: it shows the target race's portrait and grade stars, and
 * shows NotCombine when the team lacks a monster for any requirement.
 */
using UnityEngine;
public class MonsterCombineItemWidget : MonoBehaviour
{
	public MonsterPortraitWidget Portrait;
	public GameObject GradeStars;
	public GameObject NotCombine;
    public GameObject AchieveMaxLevel;
	
	private int _raceType;
	private MonsterCombineInfo _combineInfo;
	
	public void Set(MonsterCombineInfo combineInfo)
	{
		Core.MonsterRaceInfo raceInfo = Core.BalanceManager.getMonsterParameter().findRaceInfo(combineInfo.targetRaceId);
		if (raceInfo != null)
        {
		    _raceType = raceInfo.type;
		    Portrait.Set(raceInfo.type, raceInfo.roleType);
		    MonsterDescTool.SetGrade(raceInfo.grade, GradeStars);
            
            // noNeed stays true only if every required race and grade pair has at least one owned
            // match; needing race 5 at grade 2 and race 7 at grade 3 while owning only the first
            // turns NotCombine on.
            bool noNeed = true;
            for (int i = 0; i < combineInfo.needGrades.Count; i++)
            {
                int raceType = combineInfo.needRaceIDs[i];
                int grade = combineInfo.needGrades[i];
                var monsters = Session.Instance.teamInfo.findMonstersByRaceTypeAndGrade(raceType, grade);
                if (monsters.Count == 0)
                {
                    noNeed = false;
                    break;
                }
            }
            
		    NotCombine.SetActive(!noNeed);
        }
		_combineInfo = combineInfo;
	}
	
	public MonsterCombineInfo CombineInfo { get { return _combineInfo; } }
}
