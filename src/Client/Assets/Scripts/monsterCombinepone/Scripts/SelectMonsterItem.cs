/*
 * One row of the monster selection grid, showing the monster's portrait, grade stars, name and
 * level, plus a lock sprite that follows isLocked.
 */
using UnityEngine;
using Core;

public class SelectMonsterItem : MonoBehaviour 
{
	public MonsterPortraitWidget Portrait;
	public GameObject GradeStars;
	public GameObject LockSprite;
	public UILabel MonsterName;
	public UILabel MonsterLevel;

	private MonsterInfo _monsterInfo;
	private bool _isLocked;
	
	public void Set(MonsterInfo monsterInfo,bool isLocked)
	{
		_monsterInfo = monsterInfo;
		_isLocked = isLocked;
		// A null monster leaves the portrait and labels unchanged, while the lock sprite is still
		// updated.
		if (_monsterInfo != null)
		{
			Portrait.Set(_monsterInfo.raceType, _monsterInfo.roleType);
			MonsterDescTool.SetGrade(_monsterInfo.grade, GradeStars);
			MonsterName.text = MonsterDescTool.getName(_monsterInfo);
			MonsterLevel.text = "Lv."+_monsterInfo.level;
		}

		if (_isLocked)
		{
			LockSprite.SetActive(true);
		}
		else
		{
			LockSprite.SetActive(false);
		}
	}
	public MonsterInfo MonsterInfo {get {return _monsterInfo; }}
	public bool IsLocked {get {return _isLocked; }}
}
