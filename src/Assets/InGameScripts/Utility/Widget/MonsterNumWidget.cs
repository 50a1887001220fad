/*
 * Shows the owned monster count over the team's maximum as "count/max", refreshed each time the
 * object is enabled.
 */
using UnityEngine;

public class MonsterNumWidget : MonoBehaviour {
    public UILabel labelMonsterNum;
    void OnEnable()
    {
        Invalidate();
    }
    public void Invalidate()
    {
        labelMonsterNum.text = string.Format("{0}/{1}", Session.Instance.teamInfo.monsters.Count, Session.Instance.teamInfo.getMaxNumMonsters());
    }
}
