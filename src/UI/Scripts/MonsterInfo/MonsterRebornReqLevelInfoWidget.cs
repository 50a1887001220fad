/*
 * Shows the reborn requirements from balance data, a grade and a strengthen level, each with an
 * enough or can't marker comparing them against the given monster.
 */
using Core;
using UnityEngine;

public class MonsterRebornReqLevelInfoWidget : MonoBehaviour 
{
	public GameObject RootReqLevel;
	public GameObject RootReqStrengthenLevel;

	public UILabel LabelReqLevel;
	public UILabel LabelReqStrengthenLevel;

	public GameObject[] LevelState = new GameObject[2];
	public GameObject[] StrengthenState = new GameObject[2];
	
	public void Invalidate(MonsterInfo info)
	{
		gameObject.SetActive(true);
		RootReqLevel.SetActive(true);
		RootReqStrengthenLevel.SetActive(true);

		int reqLevel = BalanceManager.getMonsterParameter().rebornInfo.reqGrade;
		int reqStrengthenLevel = BalanceManager.getMonsterParameter().rebornInfo.reqStrengthenLevel;

		// Grades are shown one-based, so a reqGrade of 4 displays as 5; a strengthen requirement
		// of zero uses its own text instead.
		LabelReqLevel.text = string.Format(Localizer.LT("code.monsterrebornreqlevelinfowidget.cs.1"), reqLevel + 1);
		LabelReqStrengthenLevel.text = reqStrengthenLevel > 0 ? string.Format(Localizer.LT("code.monsterrebornreqlevelinfowidget.cs.2"), reqStrengthenLevel) : Localizer.LT("code.monsterrebornreqlevelinfowidget.cs.3");

		// levelState - 0 : Enough, 1 : Can't
		LevelState[0].SetActive(info.grade >= reqLevel);
		LevelState[1].SetActive(info.grade < reqLevel);

		StrengthenState[0].SetActive(info.strengthenLevel >= reqStrengthenLevel);
		StrengthenState[1].SetActive(info.strengthenLevel < reqStrengthenLevel);
	}	
}
