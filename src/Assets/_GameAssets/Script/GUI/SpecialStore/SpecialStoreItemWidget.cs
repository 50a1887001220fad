/*
 * Renders one store slot as a card and handles its purchase. Set is the entry point: it stores the
 * slot and the sold-out flag, switches on only the content, price and panel objects that match the
 * slot, fills the labels, and binds the card's button so a click reaches BuySpecialStoreItem. A
 * purchase asks for confirmation, then sends a request through GameClient with the active
 * SpecialStoreWindow's mode and revision. On success it updates balances, the window's purchased
 * list and this card's sold-out look. The marker and the gray tint both come from
 * InvalidateSoldOut, which reads the two fields Set wrote.
 */
using System;
using Core;
using UnityEngine;

public class SpecialStoreItemWidget : MonoBehaviour
{
    /// <summary>
    /// Inspector entry that pairs a slot content type with the UI branch shown for it; either label
    /// may be left unset, and itemIcon is used only for item and monster content.
    /// </summary>
    [Serializable]
    public class ContentDesc
    {
        public string contentType;
        public UILabel labelContent;
        public UILabel labelName;
        public GameObject switcher;
        public ItemIconWidget itemIcon;
    }
    
    [Serializable]
    public class PriceDesc
    {
        public string priceType;
        public GameObject switcher;
    }
    
    /// <summary>
    /// Inspector entry giving one layout root; Set matches its position in panelDescs against the
    /// mode it receives.
    /// </summary>
    [Serializable]
    public class PanelDesc
    {
        public string mode;
        public GameObject root;
    }
    
    public ContentDesc[] contentDescs;
    public PriceDesc[] priceDescs;
    public PanelDesc[] panelDescs;
    public UILabel labelPrice;
    public GameObject goSoldOut;
    
    /// <summary>
    /// Captured by Set and read later by the buy handler, CurrentContentDesc and InvalidateSoldOut.
    /// </summary>
    private StoreSlotSchema _slot;
    
    private bool _soldOut;
    
    public void Set(int mode, StoreSlotSchema slot, bool soldOut)
    {
        this._slot = slot;
        this._soldOut = soldOut;
        
        // content
        foreach (SpecialStoreItemWidget.ContentDesc desc in this.contentDescs)
        {
            // Every entry whose type equals the slot's is switched on and filled, and all others
            // are hidden, so reusing a card for another slot leaves no old branch visible.
            if (desc.contentType == slot.contentType)
            {
                desc.switcher.SetActive(true);
                
                string strContent = string.Empty;
                string strName = string.Empty;
                
                // A content type with no case here leaves both strings empty, so the labels are
                // cleared.
                switch (slot.contentType)
                {
                    case "gold":
                        strName = Localizer.LT("code.specialstoreitemwidget.cs.2");
                        strContent = "+" + slot.contentValue1;
                        break;
                    
                    case "energy":
                        strName = Localizer.LT("code.specialstoreitemwidget.cs.3");
                        strContent = "+" + slot.contentValue1;
                        break;
                    
                    case "item":
                        strName = ItemDescTool.BuildName(slot.contentValue1);
                        strContent = "+" + slot.contentValue2;
                        desc.itemIcon.Set(slot.contentValue1);
                        break;
                    
                    case "monster":
                        {
                            strName = MonsterDescTool.BuildRaceName(slot.contentValue2);
                            strContent = string.Empty;
                            
                            desc.itemIcon.Set(1000000 + slot.contentValue2);
                            break;
                        }
                    
                    case "honorGotcha":
                        {
                            strName = Localizer.LT("ui.shop_prefab.shop.menu_honor.list.grid.[00]button_honor_mercbuy.label2");
                            strContent = Localizer.LT("ui.shop_prefab.shop.menu_honor.list.grid.[00]button_honor_mercbuy.label1");
                            break;
                        }
                }
                
                // Labels are optional per entry, so each one is null-checked before writing.
                if (desc.labelContent != null)
                {
                    desc.labelContent.text = strContent;
                }
                
                if (desc.labelName != null)
                {
                    desc.labelName.text = strName;
                }
            }
            else
            {
                desc.switcher.SetActive(false);
            }
        }
        
        // price
        this.labelPrice.text = string.Format("-{0}", slot.price);
        // The price label reads as a deduction, e.g. price 300 shows "-300"; only the marker for
        // the slot's price type stays on.
        foreach (SpecialStoreItemWidget.PriceDesc desc in this.priceDescs)
        {
            if (desc.priceType == slot.priceType)
            {
                desc.switcher.SetActive(true);
            }
            else
            {
                desc.switcher.SetActive(false);
            }
        }
        
        GameObject root = null;
        // Picks the root whose index in panelDescs equals mode, e.g. mode 0 (Colosseum) picks the
        // first entry.
        for (int i = 0; i < this.panelDescs.Length; i++)
        {
            PanelDesc desc = this.panelDescs[i];
            if (i == mode)
            {
                root = desc.root;
                break;
            }
        }
        
        // Only the chosen root stays active; every other child of the same parent is hidden.
        for (int i = 0; i < root.transform.parent.childCount; i++)
        {
            Transform child = root.transform.parent.GetChild(i);
            child.gameObject.SetActive(child.gameObject == root);
        }
        
        // sold out
        InvalidateSoldOut();
        
        // buy button
        UIUtil.BindButtonMessage(this.gameObject, this.gameObject, "BuySpecialStoreItem");
        
        // CashStoreItemWidget is optional on this prefab; when present, its bonus label is
        // switched off.
        CashStoreItemWidget csiw = GetComponent<CashStoreItemWidget>();
        if (csiw != null)
        {
            csiw.BonusLabel.enabled = false;    // have to off bonus label
        }
    }
    
    private void BuySpecialStoreItem()
    {
        // honorGotcha slots are handed to GoToHonorPub before the sold-out check and without a
        // confirmation.
        if (this._slot.contentType == "honorGotcha")
        {
            this.GoToHonorPub();
            return;
        }
        
        // A sold-out card only shows an error notice and sends no request.
        if (this._soldOut)
        {
            NoticeWindow.Show(Localizer.LT("code.specialstoreitemwidget.cs.4"), NoticeWindow.NoticeType.Error);
            return;
        }
        MessageWindow.Show(Localizer.LT("code.specialstoreitemwidget.cs.1"), delegate(MessageWindowResultType result)
        {
            if (result == MessageWindowResultType.YES)
            {
                // The window is captured when the player confirms, and the response callback later
                // updates that window's purchased list.
                var store = SpecialStoreWindow.ActiveWindow;
                GameRequestCallback callback = delegate(ResponseType responseType, LitJson.JsonData data)
                {
                    if (responseType == ResponseType.OK)
                    {
                        // ApplyResponse copies the returned balances and granted goods into the
                        // session before the card is marked.
                        SpecialStoreWindow.ApplyResponse(data);
                        this._soldOut = true;
                        // Recording the idx keeps this slot sold out when Invalidate rebuilds the
                        // cards, because Invalidate takes soldOut from purchasedList.
                        store.StoreState.purchasedList.Add(this._slot.idx);
                        this.InvalidateSoldOut();
                        
                        NoticeWindow.Show(Localizer.LT("code.specialstoreitemwidget.cs.5"), NoticeWindow.NoticeType.Error);
                        return true;
                    }
                    return false;
                    
                };
                GameClient.Instance.BuyStoreProduct((int)store.CurrentMode, store.StoreState.revisionId, this._slot.idx, callback);
            }
        });
    }
    
    /// <summary>
    /// Returns the first entry whose type matches the current slot, or null before Set has run or
    /// when no entry matches.
    /// </summary>
    private ContentDesc CurrentContentDesc
    {
        get
        {
            if (this._slot == null)
            {
                return null;
            }
            foreach (SpecialStoreItemWidget.ContentDesc desc in this.contentDescs)
            {
                if (desc.contentType == this._slot.contentType)
                {
                    return desc;
                }
            }
            return null;
        }
    }
    
    /// <summary>
    /// Brings the marker and the tint in line with _soldOut; Set and the buy callback both call it
    /// after setting the flag.
    /// </summary>
    private void InvalidateSoldOut()
    {
        this.goSoldOut.SetActive( this._soldOut );
        
        // tint
        ContentDesc desc = CurrentContentDesc;
        if (desc != null)
        {
            // Inactive children are included, so hidden widgets are tinted too; every widget under
            // the matching branch turns gray when sold out and white otherwise.
            UIWidget[] widgets = desc.switcher.GetComponentsInChildren<UIWidget>(true);
            foreach (UIWidget widget in widgets)
            {
                widget.color = this._soldOut ? Color.gray : Color.white;
            }
        }
    }
    
    private void GoToHonorPub()
    {
    }
}
