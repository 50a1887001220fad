/*
 * Holds one gacha unit for an item info row and shows it through the row's ReqItemWidget with a
 * count of 1.
 */
using UnityEngine;

public class LimitedStoreItemInfoWindowItem : MonoBehaviour
{
    private UnitInfo _unitInfo;
   
    public UnitInfo UnitInfo
    {
        get { return _unitInfo; }
    }

    public void Set( UnitInfo unitInfo )
    {
        _unitInfo = unitInfo;
        ReqItemWidget reqItemWidget = this.gameObject.GetComponent<ReqItemWidget>();
        reqItemWidget.SetAsSalvage(unitInfo.itemType, 1, false);
    }
}
