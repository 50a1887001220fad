/*
 * Shows a limited-time gacha event. It lists the event title, price, kind, active period and
 * per-team limit, plus a radio-button list of the possible items. The selected item's name and
 * description are shown in a details panel. Buying confirms the price, sends the request with the
 * event id, then applies the new crystal total and the rewards. Each reward is shown in turn, the
 * next window opening when the previous one is closed.
 */
using UnityEngine;
using Core;
using System.Collections.Generic;
using LitJson;

public class LimitedStoreItemInfoWindow : MonoBehaviour
{
    private static LimitedStoreItemInfoWindow instance;
    public static LimitedStoreItemInfoWindow Instance { get { return instance; } }
   
    public UILabel labelTitle;
    public UILabel labelEventType;
    public UILabel labelDesc;
    public UILabel labelPrice;

    public GameObject itemPrefab;
    public UIGrid grid;

    public GameObject stateNotSelected;
    public GameObject stateSelected;
    public UILabel labelItemName;
    public UILabel labelItemDesc;

    private ServiceEventScheduleSchema _evt;

    public static LimitedStoreItemInfoWindow Show(ServiceEventScheduleSchema evt)
    {
        GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/Shop/LimitedShop_DesignWindow_Prefab");
        LimitedStoreItemInfoWindow window = go.GetComponent<LimitedStoreItemInfoWindow>();
        UIUtil.AttachToCamera(go);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        window.ShowWindow(evt);
        return window;
    }

    void ShowWindow(ServiceEventScheduleSchema evt)
    {
        instance = this;

        _evt = evt;

        // The details panel starts empty. The first item in the loop below selects itself straight
        // away.
        stateNotSelected.SetActive(true);
        stateSelected.SetActive(false);

        labelTitle.text = LimitedStoreItemWidget.GetName(evt);
        // "N0" formats the price with group separators and no decimals.
        labelPrice.text = string.Format(Localizer.LT("code.cashstoreitemwidget.cs.10"), evt.data.gotchaRouletteInfo.price.ToString("N0"));

        // An event with a single unit gets its own label, whatever its event type. Event types
        // other than NormalItem and RareItem leave the label blank.
        if (evt.data.gotchaRouletteInfo.units.Count == 1)
        {
            labelEventType.text = Localizer.LT("code.limitedstoreiteminfowindow.cs.5");
        }
        else
        {
            if (evt.data.gotchaEventType == ServiceEventScheduleSchema.Data.GachaEventType.NormalItem)
            {
                labelEventType.text = Localizer.LT("code.limitedstoreiteminfowindow.cs.1");
            }
            else if (evt.data.gotchaEventType == ServiceEventScheduleSchema.Data.GachaEventType.RareItem)
            {
                labelEventType.text = Localizer.LT("code.limitedstoreiteminfowindow.cs.2");
            }
            else 
            {
                labelEventType.text = string.Empty;
            }
        }

        System.DateTime startDateTime = TimeUtil.ConvertToDateTime(evt.startDate);
        System.DateTime endDateTime = TimeUtil.ConvertToDateTime(evt.endDate);

        // Only when the limit equals 99999 is the format without a limit argument used. Otherwise
        // the limit is passed as the ninth format argument.
        if (evt.data.gotchaLimitPerTeam != 99999)
        {
            string limitFormat = Localizer.LT("code.limitedstoreiteminfowindow.cs.3");
            string limit = string.Format(limitFormat,
                    startDateTime.Year, startDateTime.Month, startDateTime.Day, startDateTime.Hour,
                    endDateTime.Year, endDateTime.Month, endDateTime.Day, endDateTime.Hour + (endDateTime.Minute > 0 ? 1 : 0), 
                    evt.data.gotchaLimitPerTeam);
            labelDesc.text = limit;
        }
        else
        {
            string limitFormat = Localizer.LT("code.limitedstoreiteminfowindow.cs.4");
            string limit = string.Format(limitFormat,
                    startDateTime.Year, startDateTime.Month, startDateTime.Day, startDateTime.Hour,
                    endDateTime.Year, endDateTime.Month, endDateTime.Day, endDateTime.Hour + (endDateTime.Minute > 0 ? 1 : 0));
            labelDesc.text = limit;
        }

        bool first = true;
        foreach (var unitInfo in evt.data.gotchaRouletteInfo.units)
        {
            GameObject go = Instantiate(itemPrefab) as GameObject;
            LimitedStoreItemInfoWindowItem slot = go.GetComponent<LimitedStoreItemInfoWindowItem>();
            slot.Set(unitInfo);
            UICheckbox checkbox = go.GetComponent<UICheckbox>();
            // Sharing the grid as the radio root means checking one entry unchecks the others.
            checkbox.radioButtonRoot = grid.transform;
            if (first)
            {
                // The first entry starts checked and fills the details panel, so the window never
                // opens with nothing selected.
                checkbox.startsChecked = true;
                checkbox.isChecked = true;
                Select(go);
                first = false;
            }
            // Clicking an entry calls Select on this window by name, passing the clicked object.
            UIUtil.BindButtonMessage(go, gameObject, "Select");
            NGUITools.AddChildInstance(grid.gameObject, go);
        }

        // The true argument includes inactive objects, so grids under hidden states are laid out
        // too.
        UIGrid[] uiGrids = GetComponentsInChildren<UIGrid>(true);
        if (uiGrids != null)
        {
            foreach (var g in uiGrids) g.repositionNow = true;
        }
    }

    public void Close()
    {
        instance = null;
        Destroy(gameObject);
    }

    void Select( GameObject selected )
    {
        stateNotSelected.SetActive(false);
        stateSelected.SetActive(true);
        LimitedStoreItemInfoWindowItem slot = selected.GetComponent<LimitedStoreItemInfoWindowItem>();
        // Name and description are built with level 0 for the unit's item type.
        labelItemName.text = ItemDescTool.BuildName(slot.UnitInfo.itemType, 0, true);
        labelItemDesc.text = ItemDescTool.BuildDesc(0, slot.UnitInfo.itemType, 0, null);
    }

    void Buy()
    {
        int price = _evt.data.gotchaRouletteInfo.price;

        string msg = string.Format(Localizer.LT("code.limitedstoreitemwidget.cs.3"), price.ToString("N0"), LimitedStoreItemWidget.GetName(_evt));

        MessageWindow.Show(msg, result =>
        {
            if (result == MessageWindowResultType.OkCancel_Ok)
            {
                GameClient.Instance.GotchaEventItem(_evt._id, (responseType, data) =>
                {
                    if (responseType == ResponseType.OK)
                    {
                        // The window is closed before the reply is applied. Destruction is
                        // deferred to the end of the frame, so _evt is still readable here.
                        Close();

                        int newCrystal = (int)data["newCrystal"];
                        Session.Instance.teamInfo.crystal = newCrystal;
                        InfoBar.Refresh();

                        List<Core.ItemSchema> rewards = Serialize.deserializeListFromJson<Core.ItemSchema>(data["addedItems"]);
                        // The list returned by applyItemRewards, not the raw server list, drives
                        // the reward windows.
                        List<Core.ItemSchema> addedItems = Session.Instance.applyItemRewards(rewards);

                        int idx = 0;
                        RewardWindow.RewardWindowCloseCallback cb = null;
                        // cb is declared first so the lambda can pass itself as each window's
                        // close callback. Example: with 3 items, cb shows item 0, closing that
                        // shows item 1, then item 2, and the fourth call returns.
                        cb = () =>
                        {
                            if (idx >= addedItems.Count)
                            {
                                return;
                            }
                            var item = addedItems[idx++];
                            RewardWindow.Show_Item(item.itemType, item.numItems, item.randSeed, cb);
                        };
                        cb();
                        return true;
                    }
                    return false;
                });
            }
        });
    }
}
