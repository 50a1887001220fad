/*
 * Shows the colosseum battle record popup. Show loads the panel prefab, attaches it to the UI
 * camera, resets its transform, calls Init and repositions it through an optional PopUpHelper.
 * Init registers the static instance and requests the records from the game server. The response
 * callback deserializes the list, and RefreshGrid rebuilds one ColosseumRecordItem per record
 * under the grid. Close clears the static instance and destroys the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class ColossumBattleReportPanel : MonoBehaviour {
    public UIGrid recordGrid;
    public GameObject recordItemPrefab;

    List<ColosseumBattleRecordSchema> recordList;

    public static ColossumBattleReportPanel instance;

    public static ColossumBattleReportPanel Instance
    {
        get { return instance; }
    }


    public static void Show()
    {
       GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/_Colosseum/ColosseumRecordPanel");
        ColossumBattleReportPanel panel = go.GetComponent<ColossumBattleReportPanel>();
        UIUtil.AttachToCamera(go);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        panel.Init();
        UIUtil.AttachToCamera(go);
        PopUpHelper helper = panel.GetComponent<PopUpHelper>();
        if(helper != null)
        {
            helper.Reposition(null);
        }

    }

    void Init()
    {
        instance = this;
        GetBattleReportAndRefresh();
    }

    void GetBattleReportAndRefresh()
    {
        // Returning true reports that the OK response was handled. On any other response type, the
        // record list and grid stay as they were.
        GameRequestCallback callback = (ResponseType repsonseType, LitJson.JsonData data) =>
        {
            if (repsonseType == ResponseType.OK)
            {
                recordList = Serialize.deserializeListFromJson<ColosseumBattleRecordSchema>(data["colosseumBattleRecord"]);
                RefreshGrid();
                return true;
            }
            else
            {
                return false;
            }
        };
        GameClient.Instance.GetColosseumBattleRecord(callback);
    }

    void RefreshGrid()
    {
        // Existing rows are destroyed first so a repeated refresh does not stack duplicate rows.
        // repositionNow then asks the grid to lay out the new children.
        UnityHelper.DestroyAllChilds(recordGrid.gameObject);
        for (int i = 0; i < recordList.Count; ++i)
        {
            GameObject itemGo = Instantiate(recordItemPrefab) as GameObject;
            itemGo.transform.parent = recordGrid.transform;
            itemGo.transform.localPosition = Vector3.zero;
            itemGo.transform.localRotation = Quaternion.identity;
            itemGo.transform.localScale = Vector3.one;
            ColosseumRecordItem itemComponent = itemGo.GetComponent<ColosseumRecordItem>();
            itemComponent.Set(recordList[i]);
        }
        recordGrid.repositionNow = true;
    }
    void Close()
    {
        instance = null;
        Destroy(gameObject);
    }
}
