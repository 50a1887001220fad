/*
 * Draws a grade on this widget's own game object through MonsterDescTool, from a plain number or
 * from an info.
 */
using UnityEngine;
using Core;

public class MonsterGradeWidget : MonoBehaviour {
    public void Set(int grade)
    {
        MonsterDescTool.SetGrade(grade, this.gameObject);
    }

    public void Set(MonsterInfo monsterInfo)
    {
        MonsterDescTool.SetGrade(monsterInfo.grade, this.gameObject);
    }
}
