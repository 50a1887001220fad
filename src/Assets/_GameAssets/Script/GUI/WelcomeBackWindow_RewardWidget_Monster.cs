/*
 * Shows a rewarded monster through MonsterInfoWidget; Destroy clears the widget by passing null.
 */
using UnityEngine;
using Core;

public class RewardWidget_Monster : MonoBehaviour
{
    public MonsterInfoWidget InfoWidget;
    
    public void Set(MonsterInfo monsterInfo)
    {
        InfoWidget.Set(monsterInfo);
    }
    
    public void Destroy()
    {
        InfoWidget.Set(null);
    }
}
