/*
 * Opens the tabbed guild store popup. Show closes any open window and fetches the item list from
 * the server. Only a non-empty list loads the prefab, records it in ActiveWindow, binds each
 * GuildStoreItemWidget to its schema and selects the initial tab. Item widgets use ActiveWindow to
 * refresh the coin label, and Close clears it.
 */
using Core;
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class GuildStoreWindow : MonoBehaviour
{
    public enum ViewType
    {
        Item = 0,
        Gold,
        Max
    }
    
    [System.Serializable] public class TabViewConfig
    {
        public GameObject view;
        public UICheckbox button;
    }
    
    public delegate void GetGuildStoreInfoListCallback(List<CashStoreItemSchema> list);
    
    public UILabel labelGuildCoin;
    
    /// <summary>
    /// Indexed by ViewType, so Item uses element 0 and Gold element 1; Max sets the length.
    /// </summary>
    public TabViewConfig[] tabViews = new TabViewConfig[(int)ViewType.Max];

    public static GuildStoreWindow ActiveWindow;

    public static void Show(ViewType initialViewType = ViewType.Item)
    {
        if (ActiveWindow != null)
        {
            ActiveWindow.Close();
        }

        GetGuildStoreInfoList((List<CashStoreItemSchema> list) =>
        {
            if (list != null && list.Count > 0)
            {
                var resource = ResourceManager.LoadByPath("Ui/_Prefab/_Guild/GuildShop_Prefab");
                var window = resource.GetComponent<GuildStoreWindow>();
                
                UIUtil.AttachToCamera(resource);
                
                // Position and scale are reset after attaching so the window sits at the parent's
                // origin at unit scale.
                resource.transform.localPosition = Vector3.zero;
                resource.transform.localScale = Vector3.one;

                ActiveWindow = window;

                window.Init(list);
                window.ChangeView(initialViewType);
            }
        });
    }

    public static void Hide()
    {
        if (ActiveWindow != null)
        {
            ActiveWindow.Close();
        }
    }

    /// <summary>
    /// On OK, an array response becomes a list with null entries skipped, and a non-array response
    /// gives null. On any other response the callback is never invoked, so Show opens nothing.
    /// </summary>
    public static void GetGuildStoreInfoList(GetGuildStoreInfoListCallback callback)
    {
        GameRequestCallback requestCallback = new GameRequestCallback(delegate (ResponseType responseType, JsonData data)
        {
            if (responseType == ResponseType.OK)
            {
                if (data.IsArray)
                {
                    List<CashStoreItemSchema> tempList = new List<CashStoreItemSchema>();

                    for (int i = 0; i < data.Count; ++i)
                    {
                        JsonData item = data[i];
                        
                        if (item != null)
                        {
                            CashStoreItemSchema schema = Serialize.deserializeFromJson<CashStoreItemSchema>(item);
                            tempList.Add(schema);
                        }
                    }

                    callback(tempList);
                }
                else
                {
                    callback(null);
                }

                return true;
            }

            return false;
        });

        GameClient.Instance.GetGuildStoreItemList(requestCallback);
    }

    /// <summary>
    /// Each widget, inactive ones included, takes the first schema with an equal productId and is
    /// shown; widgets with no match are hidden. The grids then reflow around the hidden entries.
    /// </summary>
    private void Init(List<CashStoreItemSchema> list)
    {
        GuildStoreItemWidget[] widgets = GetComponentsInChildren<GuildStoreItemWidget>(true);

        if (widgets != null)
        {
            foreach (GuildStoreItemWidget widget in widgets)
            {
                bool widgetIsActive = false;

                foreach (CashStoreItemSchema schema in list)
                {
                    if (schema.productId.CompareTo(widget.productId) == 0)
                    {
                        widget.SetSchema(schema);
                        widgetIsActive = true;

                        break;
                    }
                }

                widget.gameObject.SetActive(widgetIsActive);
            }
        }

        UIGrid[] grids = GetComponentsInChildren<UIGrid>(true);

        if (grids != null)
        {
            foreach (UIGrid grid in grids)
            {
                grid.repositionNow = true;
            }
        }
        
        RefreshGuildCoin();
    }

    /// <summary>
    /// Active draggable panels are scrolled back to their start before the window is destroyed.
    /// </summary>
    private void Close()
    {
        UIDraggablePanel[] panels = GetComponentsInChildren<UIDraggablePanel>(true);
        
        foreach (UIDraggablePanel panel in panels)
        {
            if (panel.gameObject.activeInHierarchy)
            {
                panel.ResetPosition();
            }
        }

        ActiveWindow = null;

        Destroy(gameObject);
    }

    /// <summary>
    /// Reads the balance from GuildScene's shared GuildInfo, which Buy updates after a purchase.
    /// </summary>
    public void RefreshGuildCoin()
    {
    	labelGuildCoin.text = GuildScene.Instance.GuildInfo.guildCoin.ToString();
    }

    private void ChangeToItemView()
    {
        ChangeView(ViewType.Item);
    }

    private void ChangeToGoldView()
    {
        ChangeView(ViewType.Gold);
    }

    /// <summary>
    /// Only the tab whose index equals view is shown and checked. For Gold (1), tabViews[1] becomes
    /// active and tabViews[0] is hidden and unchecked. A null view or button skips that part for
    /// its entry.
    /// </summary>
    private void ChangeView(ViewType view)
    {
        UIDraggablePanel[] panels = GetComponentsInChildren<UIDraggablePanel>(true);
        
        foreach (UIDraggablePanel panel in panels)
        {
            if (panel.gameObject.activeInHierarchy)
            {
                panel.ResetPosition();
            }
        }

        for (int i = 0; i < tabViews.Length; ++i)
        {
            TabViewConfig config = tabViews[i];

            if (config.view != null)
            {
                config.view.SetActive(i == (int)view ? true : false);
            }
            
            if (config.button != null)
            {
                config.button.isChecked = i == (int)view ? true : false;
            }
        }
    }

    /// <summary>
    /// Shows a localized error notice instead of opening a history view.
    /// </summary>
    private void ShowPurchaseHistory()
    {
        NoticeWindow.Show(Localizer.LT("code.guildstorewindow.cs.1"), NoticeWindow.NoticeType.Error);
    }
}
