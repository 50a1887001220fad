/*
 * Shows what salvaging an item yields: the result item's name, the gold cost, a description with
 * the configured return rate, and a sorted, scrollable grid of the items returned. The Salvage
 * action only invokes the caller's callback, so the salvage itself is handled by the caller.
 * Closing clears the static Instance and destroys the window.
 */
using UnityEngine;
using Core;
using LitJson;
using System.Collections.Generic;

public class ItemSalvageWindow : MonoBehaviour
{
    public delegate void ItemSalvageWindowCallback();

    private static ItemSalvageWindow instance;
    public static ItemSalvageWindow Instance { get { return instance; } }

    public UILabel LabelItemName;
    public UILabel LabelCostGold;
    public UILabel LabelDesc;
    public GameObject CostItemInfoPrefab;
    public UIGrid Grid;

    private Core.CraftInfo _salvageInfo;
    private ItemSalvageWindowCallback _callback;

    /// <summary>
    /// Returns the window so the caller can keep a reference to it. If the prefab has no
    /// ItemSalvageWindow component, Init is skipped and null is returned.
    /// </summary>
    public static ItemSalvageWindow Show( Core.CraftInfo salvageInfo, ItemSalvageWindowCallback callback )
    {
        GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/Item/ItemDegradationWindow");
        ItemSalvageWindow window = go.GetComponent<ItemSalvageWindow>();
        UIUtil.AttachToCamera(go);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;

        if (window != null)
        {
            window.Init(salvageInfo, callback);
        }
        return window;
    }

    void Init( Core.CraftInfo salvageInfo, ItemSalvageWindowCallback cb )
    {
        _salvageInfo = salvageInfo;
        _callback = cb;

        LabelItemName.text = ItemDescTool.BuildName(salvageInfo.resultItemType, salvageInfo.resultItemLevel, false);
        LabelCostGold.text = salvageInfo.costGold.ToString();
        LabelDesc.text = string.Format(Localizer.LT("code.itemsalvagewindow.cs.1"), BalanceManager.getItemTable().salvageCostReturnRate);

        // The cost items are copied into a new list before sorting, so salvageInfo.costItems keeps
        // its original order.
        List<Tuple2> craftItems = new List<Tuple2>(salvageInfo.costItems);
        CraftItemUtil.SortCraftInfoCostItems(craftItems);

        foreach(Tuple2 salvageItem in craftItems) {
            GameObject go = UnityEngine.Object.Instantiate(CostItemInfoPrefab) as GameObject;
            if (go) {
                ReqItemWidget widget = go.GetComponent<ReqItemWidget>();
                // Each entry passes the tuple's x and y to the widget.
                widget.SetAsSalvage(salvageItem.x, salvageItem.y, true);
                go.transform.parent = Grid.transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;
                // Each entry takes the grid's layer so it is drawn with the rest of the grid.
                go.layer = Grid.gameObject.layer;

                UIDragPanelContents dragPanel = go.GetComponent<UIDragPanelContents>();
                if (dragPanel != null) {
                    // Links the entry to the draggable panel on the grid's parent, so dragging
                    // over an entry scrolls the list.
                    dragPanel.draggablePanel = Grid.transform.parent.GetComponent<UIDraggablePanel>();
                }
            }
        }

        // Tells the grid to lay out the newly added children.
        Grid.repositionNow = true;

        instance = this;
    }

    void Salvage()
    {
        // Only notifies the caller. The window stays open until Close is called.
        _callback();
    }

    public void Close()
    {
        instance = null;
        Destroy(this.gameObject);
    }
}
