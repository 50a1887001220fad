/*
 * Fills a detail panel for an item. The two-argument Select shows the current item's description
 * next to the crafted result's description and a list of required materials. The one-argument
 * Select shows only the current description and hides the comparison parts. Both mark Grid for
 * repositioning and, while the object is active in the hierarchy, start a coroutine that waits one
 * frame and then clamps the scroll panel to its bounds. Unselect, and an itemType of -1 in the
 * single-item Select, hide all four sections.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core;

// 보유중인 장비를 상세 설명 표시
public class CraftItemDescWidget : MonoBehaviour
{
    public GameObject ReqItemPrefab;
    public UIGrid Grid;

    public UILabel LabelCurrentStat;
    public UILabel LabelNextStat;
    public GameObject Arrow;
    public UIGrid ReqItemList;

    public void Select(ItemSchema curItem, CraftInfo craftInfo)
    {
        LabelCurrentStat.transform.parent.gameObject.SetActive(true);
        LabelNextStat.transform.parent.gameObject.SetActive(true);
        Arrow.SetActive(true);
        ReqItemList.transform.parent.gameObject.SetActive(true);

        Grid.repositionNow = true;

        // An itemType of -1 marks an empty slot, so a localized placeholder replaces the built
        // description; otherwise two line breaks pad the end of the text.
        LabelCurrentStat.text = (curItem.itemType == -1) ? Localizer.LT("code.craftitemdescwidget.cs.1") :
            string.Format("{0}{1}", ItemDescTool.BuildDesc(curItem.randSeed, curItem.itemType, curItem.itemLevel), "\n\n");

        LabelNextStat.text = string.Format("{0}{1}", ItemDescTool.BuildDesc(craftInfo), "\n\n");

        // Old requirement entries are destroyed before new ones are added, so repeated selections
        // don't pile up children under the list.
        UnityHelper.DestroyAllChilds(ReqItemList.gameObject);
        ReqItemList.repositionNow = true;

        // The list is copied so that sorting leaves the order of craftInfo.costItems itself
        // untouched.
        List<Tuple2> SortedCraftInfoCostItems = new List<Tuple2>(craftInfo.costItems);

        CraftItemUtil.SortCraftInfoCostItems(SortedCraftInfoCostItems);

        foreach (var item in SortedCraftInfoCostItems)
        {
            // Entries whose y is zero or less get no widget; x and y go to ReqItemWidget.Set as
            // they are.
            if (item.y <= 0)
                continue;

            GameObject obj = NGUITools.AddChild(ReqItemList.gameObject, ReqItemPrefab);
            ReqItemWidget reqWidget = obj.GetComponent<ReqItemWidget>();
            reqWidget.Set(item.x, item.y);
        }

        // Unity cannot start a coroutine on an inactive object, hence the check; when inactive,
        // the bounds are simply not clamped.
        if (this.gameObject.activeInHierarchy)
            StartCoroutine(RestrictWithinBounds());
    }

    public void Select(Core.ItemSchema curItem)
    {
        if(curItem.itemType == -1)
        {
            ChangeToNotSelectState();
            return;
        }

        UIDraggablePanel dragPanel = GetComponent<UIDraggablePanel>();
        if (dragPanel != null)
        {
            // The scroll position is reset to the top before the content is swapped, so a long
            // previous description doesn't leave the view scrolled down.
            dragPanel.verticalScrollBar.scrollValue = 0;
        }

        LabelCurrentStat.transform.parent.gameObject.SetActive(true);
        LabelNextStat.transform.parent.gameObject.SetActive(false);
        Arrow.SetActive(false);
        ReqItemList.transform.parent.gameObject.SetActive(false);

        Grid.repositionNow = true;

        LabelCurrentStat.text = string.Format("{0}{1}", ItemDescTool.BuildDesc(
            curItem.randSeed, curItem.itemType, curItem.itemLevel), "\n");

        if (this.gameObject.activeInHierarchy)
            StartCoroutine(RestrictWithinBounds());
    }

    private IEnumerator RestrictWithinBounds()
    {
        // Waiting one frame lets the pending grid reposition and label changes apply before the
        // panel measures its bounds.
        yield return null;
        UIDraggablePanel clipPanel = GetComponentInChildren<UIDraggablePanel>();
        if (clipPanel != null)
            clipPanel.RestrictWithinBounds(false);
    }

    public void Unselect()
    {
        ChangeToNotSelectState();
    }

    void ChangeToNotSelectState()
    {
        LabelCurrentStat.transform.parent.gameObject.SetActive(false);
        LabelNextStat.transform.parent.gameObject.SetActive(false);
        Arrow.SetActive(false);
        ReqItemList.transform.parent.gameObject.SetActive(false);
    }
}
