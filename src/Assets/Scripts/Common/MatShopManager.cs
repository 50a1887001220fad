/*
 * Keeps the material shop's sales table and refresh timing in one singleton that survives scene
 * loads. ShouldRequestGetMaterialShopInfos reports whether the local clock has moved into a
 * different hour since the last request. RequestGetMaterialShopInfos stamps that time, fetches
 * from the server, stores the shop infos on the session team and keeps the sales table and next
 * refresh tick here, then runs the callback. FindSalesItem and CanBuyMaterials query the stored
 * table, optionally limited to the unlocked slots.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class MatShopManager : MonoBehaviour
{
    // 웹에서 재료 상점 정보를 받아와야할 시간
    long _nextMatShopRefreshTime = 0;

    // 재료상점의 가격/판매가능갯수 정보 테이블
    List<MatShopSalesItem> _matShopSalesTable = new List<MatShopSalesItem>();

    // 마지막으로 정보를 받아온 시간
    DateTime _lastRefreshTime = new DateTime(0);

    #region singleton
    /// <summary>
    /// Destroy does not clear this field, but Unity's overloaded equality makes a destroyed
    /// component compare equal to null, so the next Instance access finds or creates a new one.
    /// </summary>
    static MatShopManager mInstance = null;
    public static MatShopManager Instance {
        get {
            if(mInstance == null)
            {
                mInstance = FindObjectOfType(typeof (MatShopManager)) as MatShopManager;
                if (mInstance == null)
                {
                    GameObject obj = new GameObject("MatShopManager");
                    mInstance = obj.AddComponent<MatShopManager>();
                }
            }
            return mInstance;
        }
    }

    public static void Destroy() {
        if (mInstance != null) {
            Destroy(mInstance.gameObject);
        }
    }

    #endregion

    #region properties

    public List<MatShopSalesItem> MatShopSalesTable { get { return _matShopSalesTable; } }

    #endregion

    public MatShopSalesItem FindSalesItem(int itemType, bool includeLocked = true)
    {
        // Returns the first entry with a matching itemType. With includeLocked false the scan
        // stops at the unlocked slot count, so with 4 unlocked slots only indices 0 to 3 are
        // searched.
        for (int idx = 0; idx < _matShopSalesTable.Count; ++idx)
        {
            MatShopSalesItem matShopSalesItem = _matShopSalesTable[idx];

            if (!includeLocked && idx >= Session.Instance.teamInfo.GetCurMatShopSlotNum())
                break;
            if (itemType == matShopSalesItem.itemType)
                return matShopSalesItem;

        }
        return null;
    }

    #region MonoBehaviour

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    #endregion

    
    // 재료상점 정보를 새로 받아와야 할 때 true
    public bool ShouldRequestGetMaterialShopInfos()
    {
        DateTime now = DateTime.Now;

        long diff = now.Ticks - _lastRefreshTime.Ticks;
        long diffMinute = diff / TimeSpan.TicksPerMinute;

        // Any change of year, month, day or hour counts. Last 10:59 and now 11:00 gives true; last
        // 10:00 and now 10:59 gives false. The initial stamp is tick 0, so the first call returns
        // true.
        if (
            _lastRefreshTime.Year != now.Year ||
            _lastRefreshTime.Month != now.Month ||
            _lastRefreshTime.Day != now.Day ||
            _lastRefreshTime.Hour != now.Hour)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    public delegate void RequestCallback ();
    public void RequestGetMaterialShopInfos(RequestCallback callback) {
		// Stamped when the request is sent, so a reply that isn't OK still makes
		// ShouldRequestGetMaterialShopInfos return false for the rest of that hour.
		_lastRefreshTime = DateTime.Now;

        GameClient.Instance.GetMaterialShopInfos(delegate (ResponseType resonseType, LitJson.JsonData data) {
            // Only an OK reply stores anything and runs the callback.
            if (resonseType == ResponseType.OK) {
                // MatShopInfo
                List<MatShopInfoSchema> infos = Serialize.deserializeListFromJson<MatShopInfoSchema>(data["newMatShopInfos"].ToJson(false, true));
                long last = (long)data["newMatShopLastTime"];
                long next = (long)data["nextTime"];

                // matShopSalesTable
                List<MatShopSalesItem> matShopSalesTable = Serialize.deserializeListFromJson<MatShopSalesItem>(data["matShopSalesTable"].ToJson(false, true));
                Session.Instance.teamInfo.matShopInfos = infos;
                Session.Instance.teamInfo.matShopLastTime = last;
                _matShopSalesTable = matShopSalesTable;
                _nextMatShopRefreshTime = next;

                callback();

                return true;
            }

            return false;
        });
    }


    public long GetRemainTimeToRefresh() {
        // Server-tick difference; it becomes negative once the refresh time has passed, and before
        // any reply it is measured from zero.
        return _nextMatShopRefreshTime - TimeUtil.GetCurrentServerTick();
    }


    // Material Scrollview 에 재료가 삽입될 때 어떤 재료는 판매하지 않아서 누락될 수도 있다.
    // 그래서 추가구매 창에서는 구매하려는 재료의 갯수를 합해도 판매갯수가 넘는지를 체크해보고 Buy 버튼 활성화 시킨다
    public bool CanBuyMaterials(List<Core.Tuple2> materials, bool includeLocked = false, bool checkItemNum = false)
    {
        // Each tuple is an item type (x) and a quantity (y). Any type not on sale, within the
        // unlocked slots unless includeLocked is set, fails the check. With checkItemNum, an
        // itemNum of 5 with 3 already bought leaves 2, so a request for 3 fails. An empty list
        // returns true.
        foreach (Core.Tuple2 material in materials)
        {
            MatShopSalesItem salesItem = FindSalesItem(material.x, includeLocked);
            if (salesItem == null)
                return false;

            if (checkItemNum)
            {
                int boughtNum = Session.Instance.teamInfo.GetMatShopItemBoughtNum(material.x);
                if (salesItem.itemNum - boughtNum < material.y)
                    return false;
            }
        }
        return true;
    }



}
