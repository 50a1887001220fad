/*
 * Passes a transcend cost item's type and amount straight to the ReqItemWidget it holds.
 */
using UnityEngine;
using Core;

public class MonsterTranscendCostItemWidget : MonoBehaviour
{
    public ReqItemWidget ReqItemWidget;

    public void Set(int itemType, int itemAmount)
    {
        ReqItemWidget.Set(itemType, itemAmount);
    }
}
