/*
 * Shows one ranked monster: portrait by race and role, battle power, a yellow LV label and grade
 * stars, with the attribute mark always switched on.
 */
using UnityEngine;

public class MonsterRankIcon : MonoBehaviour
{
	public MonsterPortraitWidget Portrait;
	public GameObject GradeStar;
	public GameObject AttrMark;
    private MonsterInfoForRankSchema monsterInfo;

	public void Set(MonsterInfoForRankSchema info)
    {
        monsterInfo = info;
        Portrait.Set(monsterInfo.raceType, monsterInfo.roleType);
        // ColorPack picks the number's colour from the battle power value itself.
        Portrait.SetNumber(monsterInfo.battlePower, ColorPack.Instance.GetColor(monsterInfo.battlePower));
        Portrait.SetText(string.Format("LV.{0}", monsterInfo.level), Color.yellow);

		MonsterDescTool.SetGrade(monsterInfo.grade, GradeStar);
		AttrMark.SetActive(true);
	}
}
