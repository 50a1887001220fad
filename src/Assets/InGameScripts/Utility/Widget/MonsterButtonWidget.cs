/*
 * Keeps the given monster info and passes its race, role and grade to the child portrait and grade
 * widgets.
 */
using UnityEngine;
using Core;

public class MonsterButtonWidget : MonoBehaviour
{
    public MonsterPortraitWidget Portrait;
    public MonsterGradeWidget Grade;

    public MonsterInfo monsterInfo
    {
        get;
        private set;
    }

    public void Set(MonsterInfo info)
    {
        monsterInfo = info;
        Portrait.Set(info.raceType, info.roleType);
        Grade.Set(info.grade);
    }
}
