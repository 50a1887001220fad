/*
 * Fills one enemy entry with a race portrait, the level as text and grade stars.
 */
using UnityEngine;

public class ExplorerMonsterWidget : MonoBehaviour
{
    public MonsterPortraitWidget MonsterPortraitWidget;
    public UILabel LV;
    public MonsterGradeWidget GradeStars;
    
    public void Set(int raceType, int grade, int level) {
        MonsterPortraitWidget.Set(raceType, -1);
        LV.text = level.ToString();
        GradeStars.Set(grade);
    }
}
