/*
 * Fills a badge with the monster's name and level, its battle power inserted into a localized
 * format string, and its rating stars, and keeps the info for later reads.
 */
using UnityEngine;
using Core;

public class MonsterBadgeWidget : MonoBehaviour
{
    public UILabel labelName;				//몬스터 이름
    public UILabel labelBattlePower;		//전투력
    public GameObject ratingStars;			//별점
    public MonsterInfo monsterInfo;			//Monster Info

    public void Set(MonsterInfo info)
    {
        monsterInfo = info;
        labelName.text = MonsterDescTool.BuildNameWithLevel(info);
        labelBattlePower.text = string.Format(Localizer.LT("code.monsterbadgewidget.cs.1"), info.getBattlePower());
        MonsterDescTool.SetGrade(info, ratingStars, false);
    }
}
