/*
 * Popup that shows one of three player rankings (battle power, collection or stage), chosen by the
 * string in curRankType. Each type keeps its own cached rows, timestamp, own rank and own value in
 * separate fields. GetRankInfoAndRefresh asks GameClient for the current type with that type's
 * timestamp. The callback stores whatever the response contains under the type named by its
 * reqType, and RefreshList then rebuilds the grid for curRankType from the cache. Show loads the
 * panel and calls Init, which publishes the static instance and makes the first request for the
 * default battle-power type.
 */
using UnityEngine;
using System.Collections.Generic;

using LitJson;

public class PlayerRankListPanel : MonoBehaviour
{
    /// <summary>
    /// Set by Init and cleared by Close, so Instance is null before a panel is initialised and
    /// after it closes.
    /// </summary>
    public static PlayerRankListPanel instance;
    public UIGrid ranklist;
    public GameObject battleItemPrefab;
    public GameObject collectionItemPrefab;
    public GameObject stageItemPrefab;
    public UILabel selfInfoText;

    /// <summary>
    /// Each list stays null until a response for its type carries datas; until then RefreshList
    /// draws no rows for that type.
    /// </summary>
    private List<BattlePowerRankSchema> battleRankList;
    private List<CollectionRankSchema> collectionRankList;
    private List<StageRankSchema> stageRankList;

    private UIDraggablePanel dragePanel;

    /// <summary>
    /// Last timestamp the server sent for each type, sent back with the next request of the same
    /// type; 0 before any response.
    /// </summary>
    private long battlepowertimestamp = 0;
    private long collectiontimestamp = 0;
    private long stagetimestammp = 0;

    private int selfbattlepower = 0;
    /// <summary>
    /// -1 means not ranked and selects the unranked summary text; each rank field starts at -1 and
    /// afterwards keeps the last rank received.
    /// </summary>
    private int selfbattleRank = -1;
    /// <summary>
    /// Chooses both the type that is requested and the cache that RefreshList draws; responses are
    /// matched against the same three strings through reqType.
    /// </summary>
    private string curRankType = "battlePowerType";

    private int selfCollectNum = 0;
    private int selfCollectRank = -1;

    private int selfStageNum = 0;
    private int selfStageRank = -1;

    public static PlayerRankListPanel Instance
    {
        get
        {
            return instance;
        }
    }
    /// <summary>
    /// The object returned by ResourceManager.LoadByPath is used directly as the panel. It is
    /// attached to the camera, its local position and scale are reset, Init runs, and it is
    /// attached again before an optional PopUpHelper repositions it.
    /// </summary>
    public static void Show()
    {

        GameObject prefab = ResourceManager.LoadByPath("Ui/_Prefab/RankList/PlayerRankPanel");
        var panel = prefab.GetComponent<PlayerRankListPanel>();
        UIUtil.AttachToCamera(prefab);
        prefab.transform.localPosition = Vector3.zero;
        prefab.transform.localScale = Vector3.one;
        panel.Init();
        UIUtil.AttachToCamera(prefab);
        PopUpHelper popupHelper = panel.GetComponent<PopUpHelper>();
        if (popupHelper != null)
        {
            popupHelper.Reposition();
        }
    }

    void Init()
    {
        instance = this;
        dragePanel = ranklist.gameObject.GetComponent<UIDraggablePanel>();

        GetRankInfoAndRefresh();
    }

    /// <summary>
    /// Clearing instance before Destroy keeps Instance from handing out a panel that is being
    /// destroyed.
    /// </summary>
    private void Close()
    {
        instance = null;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// A tab switch only changes the type and requests it again with that type's stored timestamp;
    /// the grid keeps the previous rows until the response triggers RefreshList.
    /// </summary>
    private void ChangeToBattlePower()
    {
        curRankType = "battlePowerType";
        GetRankInfoAndRefresh();
    }

    private void ChangeToCollection()
    {
        curRankType = "collectionType";
        GetRankInfoAndRefresh();
    }

    private void ChangeToStage()
    {
        curRankType = "stageType";
        GetRankInfoAndRefresh();
    }

    private void GetRankInfoAndRefresh()
    {
        // Routes by the response's reqType, not by curRankType, so a late reply for another tab
        // still updates that tab's cache while RefreshList redraws the current one. Returns true
        // only for OK responses; any other response leaves every cache untouched.
        GameRequestCallback cb = delegate(ResponseType repsonseType, JsonData data)
        {
            if (repsonseType == ResponseType.OK)
            {
                bool isNeedRefresh = data.GetBool("isNeedRefresh");
                string reqType = data.OptString("reqType", null);

                if (reqType == "battlePowerType")
                {
                    battlepowertimestamp = data.OptLong("timestamp", 0);
                    // Every key is optional. A missing datas keeps the cached rows and a missing
                    // rank or num keeps the old values, so a reply with only a timestamp redraws
                    // the previous list.
                    if (data.Contains("datas"))
                    {
                        battleRankList = Serialize.deserializeListFromJson<BattlePowerRankSchema>(data["datas"]);
                        // Rows are ordered by _id, which each row item also prints as its rank
                        // number.
                        battleRankList.Sort(SortBattleList);
                    }
                    if (data.Contains("rank"))
                    {
                        selfbattleRank = data.OptInt("rank", 0);
                    }
                    if (data.Contains("num"))
                    {
                        selfbattlepower = data.OptInt("num", 0);
                    }
                    RefreshList();
                }
                else if (reqType == "collectionType")
                {
                    collectiontimestamp = data.OptLong("timestamp", 0);
                    if (data.Contains("datas"))
                    {
                        collectionRankList = Serialize.deserializeListFromJson<CollectionRankSchema>(data["datas"]);
                        collectionRankList.Sort(SortCollectList);
                    }
                    if (data.Contains("rank"))
                    {
                        selfCollectRank = data.OptInt("rank", 0);
                    }
                    if (data.Contains("num"))
                    {
                        selfCollectNum = data.OptInt("num", 0);
                    }
                    RefreshList();
                }
                else if (reqType == "stageType")
                {
                    stagetimestammp = data.OptLong("timestamp", 0);
                    if (data.Contains("datas"))
                    {
                        stageRankList = Serialize.deserializeListFromJson<StageRankSchema>(data["datas"]);
                        stageRankList.Sort(SortStageList);
                    }
                    if (data.Contains("rank"))
                    {
                        selfStageRank = data.OptInt("rank", 0);
                    }
                    if (data.Contains("num"))
                    {
                        selfStageNum = data.OptInt("num", 0);
                    }
                    RefreshList();
                }

                return true;
            }
            return false;
        };
        // Sends 0 until a response for the type has been stored, and also sends 0 when curRankType
        // matches none of the three strings.
        long timestamp = 0;
        if (curRankType == "battlePowerType")
        {
            timestamp = battlepowertimestamp;
        }
        else if (curRankType == "collectionType")
        {
            timestamp = collectiontimestamp;
        }
        else if (curRankType == "stageType")
        {
            timestamp = stagetimestammp;
        }

        GameClient.Instance.GetRankingList(curRankType, timestamp, cb);
    }

    private void RefreshList()
    {
        // Existing rows are always destroyed first, so rows never pile up across redraws or tab
        // switches.
        UnityHelper.DestroyAllChilds(ranklist.gameObject);
        if (curRankType == "battlePowerType")
        {
            // The summary text is updated even when no list has been cached yet.
            if (selfbattleRank == -1)
            {
                selfInfoText.text = "您当前未上榜，请再接再厉";
            }
            else
            {
                selfInfoText.text = string.Format("当前排名：{0}", selfbattleRank);
            }
            // With no cached list the method returns here, before the grid reposition and scroll
            // reset at the end.
            if (battleRankList == null)
                return;
            for (int i = 0; i < battleRankList.Count; ++i)
            {
                // Assigning parent keeps the world pose, so the local transform is reset to place
                // each row under the grid at unit scale.
                GameObject item = GameObject.Instantiate(battleItemPrefab) as GameObject;
                item.transform.parent = ranklist.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = Vector3.one;
                BattlePowerRankItem prefabItem = item.GetComponent<BattlePowerRankItem>();
                prefabItem.Set(battleRankList[i]);
            }
        }
        else if (curRankType == "collectionType")
        {
            if (selfCollectRank == -1)
            {
                selfInfoText.text = string.Format("当前佣兵收集：{0} 暂未上榜", selfCollectNum);
            }
            else
            {
                selfInfoText.text = string.Format("当前佣兵收集：{0} 排名{1}", selfCollectNum, selfCollectRank);
            }

            if (collectionRankList == null)
                return;
            for (int i = 0; i < collectionRankList.Count; ++i)
            {
                GameObject item = GameObject.Instantiate(collectionItemPrefab) as GameObject;
                item.transform.parent = ranklist.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = Vector3.one;
                CollectionRankItem prefabItem = item.GetComponent<CollectionRankItem>();
                prefabItem.Set(collectionRankList[i]);
            }
        }
        else if (curRankType == "stageType")
        {
            if (selfStageRank == -1)
            {
                selfInfoText.text = string.Format("当前闯关星级：{0} 暂未上榜", selfStageNum);
            }
            else
            {
                selfInfoText.text = string.Format("当前闯关星级：{0} 排名{1}", selfStageNum, selfStageRank);
            }

            if (stageRankList == null)
                return;
            for (int i = 0; i < stageRankList.Count; ++i)
            {
                GameObject item = GameObject.Instantiate(stageItemPrefab) as GameObject;
                item.transform.parent = ranklist.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = Vector3.one;
                StageRankItem prefabItem = item.GetComponent<StageRankItem>();
                prefabItem.Set(stageRankList[i]);
            }
        }
        // repositionNow has the grid lay out the new rows, and ResetPosition returns the scroll
        // view to its start; dragePanel is only set by Init.
        ranklist.repositionNow = true;
        dragePanel.ResetPosition();
    }

    /// <summary>
    /// Ascending comparison on _id, so ids 3, 1, 2 come out as 1, 2, 3; SortCollectList and
    /// SortStageList apply the same rule to their schemas.
    /// </summary>
    int SortBattleList(BattlePowerRankSchema a, BattlePowerRankSchema b)
    {
        if (a._id < b._id)
        {
            return -1;
        }
        if (a._id > b._id)
        {
            return 1;
        }
        return 0;
    }

    int SortCollectList(CollectionRankSchema a, CollectionRankSchema b)
    {
        if (a._id < b._id)
        {
            return -1;
        }
        if (a._id > b._id)
        {
            return 1;
        }
        return 0;
    }

    int SortStageList(StageRankSchema a, StageRankSchema b)
    {
        if (a._id < b._id)
        {
            return -1;
        }
        if (a._id > b._id)
        {
            return 1;
        }
        return 0;
    }
}
