/*
 * Material entry for one required race and grade. Set draws the portrait and stars and shows
 * CheckSpr when the team owns a match. SetMonsterInfo overlays the picked monster, hiding both
 * markers and showing its grade.
 */
using UnityEngine;
using Core;

public class MonsterCombineMaterialWidget : MonoBehaviour
{
	public MonsterPortraitWidget Portrait;
	public GameObject GradeStars;
	public GameObject NotCollected;
	public GameObject CheckSpr;

	private MonsterRaceInfo _raceInfo;
	private MonsterInfo _monsterInfo;

	public void Set(MonsterRaceInfo raceInfo)
	{
		_raceInfo = raceInfo;
		Portrait.Set(raceInfo.type, raceInfo.roleType);
		MonsterDescTool.SetGrade(raceInfo.grade, GradeStars);
		if (Session.Instance.teamInfo.findMonstersByRaceTypeAndGrade(raceInfo.type,raceInfo.grade).Count > 0)
		{
			CheckSpr.SetActive(true);
		}
		else
		{
			CheckSpr.SetActive(false);
		}
	}

	public void SetMonsterInfo(MonsterInfo monsterInfo)
	{
		_monsterInfo = monsterInfo;
		if (_monsterInfo != null)
		{
			CheckSpr.SetActive(false);
			NotCollected.SetActive(false);
			MonsterDescTool.SetGrade(_monsterInfo.grade, GradeStars);

		}
		else
		{
			// A null pick shows NotCollected but leaves CheckSpr as Set left it.
			NotCollected.SetActive(true);
		}
	}
	public MonsterRaceInfo RaceInfo { get { return _raceInfo; }}
}
