/*
 * Shows a store window for one mode, lists its slots as cards and keeps them in step with the
 * server. Show fetches store info, loads the mode's prefab, records it in the static ActiveWindow
 * and calls Init. Init stores the state, balance and next refresh time and builds the cards
 * through Invalidate. Invalidate rebuilds the grid for the current category and restarts a
 * one-second timer that refetches the store once the refresh time passes; a paid refresh asks for
 * confirmation first. Both refresh paths replace the stored state and rebuild the cards.
 * ApplyResponse is static, so item cards can apply a purchase response to the session's balances
 * and inventory.
 */
using System;
using Core;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public class SpecialStoreWindow : MonoBehaviour
{
    /// <summary>
    /// The numeric value is sent to the server as the store mode and also indexes states here and
    /// panelDescs in the item cards, so reordering the members changes all three.
    /// </summary>
    public enum Mode
    {
        Colosseum,
        Survival,
        Guild,
        Special
    }
    
    /// <summary>
    /// Only one window is tracked at a time: Show closes the current one first, and Close clears
    /// this field.
    /// </summary>
    public static SpecialStoreWindow ActiveWindow;
    
    public GameObject itemPrefab;
    public UIGrid grid;
    public GameObject[] states;
    public UILabel labelRemainTime;
    public UILabel labelColosseumCoin;
    
    public static void Show(Mode mode, SpecialStoreWindowCallback callback)
    {
        if (ActiveWindow != null)
        {
            ActiveWindow.Close();
        }
        
        // The prefab is loaded only after an OK response; on any other response nothing opens, and
        // the previous window has already been closed.
        GameClient.Instance.GetStoreInfos((int)mode,
                                          delegate(ResponseType responseType, LitJson.JsonData data)
        {
            if (responseType == ResponseType.OK) {
                StoreStateSchema storeState = Serialize.deserializeFromJson<StoreStateSchema>(data["storeInfo"]);
                StoreBalanceSchema storeBalance = Serialize.deserializeFromJson<StoreBalanceSchema>(data["balance"]);
                // Kept as the refresh deadline and later compared with
                // TimeUtil.GetCurrentServerTick in InvalidateRefreshTimer.
                long nextRefreshTime = (long)data["nextRefreshTime"];
                
                string path = string.Empty;
                switch (mode) {
                    case Mode.Special: path = "Ui/_Prefab/Shop/Shop_Prefab"; break;
                    case Mode.Colosseum: path = "Ui/_Prefab/Shop/ColosseumShop_Prefab"; break;
                    case Mode.Guild: break;
                    case Mode.Survival: break;
                }
                
                GameObject windowObj = ResourceManager.LoadByPath(path);
                SpecialStoreWindow window = windowObj.GetComponent<SpecialStoreWindow>();
                
                UIUtil.AttachToCamera(windowObj);
                windowObj.transform.localPosition = Vector3.zero;
                windowObj.transform.localScale = Vector3.one;
                
                // ActiveWindow is set before Init, so anything Init triggers already sees this
                // window.
                ActiveWindow = window;
                window.Init(mode, storeState, storeBalance, nextRefreshTime, callback);
                                              
                // The callback returns true only for an OK response.
                return true;
            }
            return false;
        });
    }
    
    public static void Hide()
    {
        if (ActiveWindow != null)
        {
            ActiveWindow.Close();
        }
    }
    
    private SpecialStoreWindowCallback resultCallback;
    
    private Mode _mode;
    /// <summary>
    /// Selects which block of 100 slot indexes is shown; it starts at 0 when the window opens.
    /// </summary>
    private int _category = 0;
    private StoreStateSchema _storeState;
    private StoreBalanceSchema _storeBalance;
    private long _nextRefreshTime;
    
    public Mode CurrentMode
    {
        get
        {
            return this._mode;
        }
    }
    
    public StoreStateSchema StoreState
    {
        get
        {
            return this._storeState;
        }
    }
    
    public StoreBalanceSchema Storebalance
    {
        get
        {
            return this._storeBalance;
        }
    }
    
    private void Init(Mode mode, StoreStateSchema storeState, StoreBalanceSchema storeBalance, long nextRefreshTime, SpecialStoreWindowCallback cb)
    {
        this.resultCallback = cb;
        this._mode = mode;
        this._storeState = storeState;
        this._storeBalance = storeBalance;
        this._nextRefreshTime = nextRefreshTime;
        
        // Must be looked up before Invalidate, which resets this panel when it exists.
        this.dragePanel = this.grid.transform.parent.gameObject.GetComponent<UIDraggablePanel>();
        
        this.Invalidate();
        
        // Raises the info bar; Close undoes this with RestoreInfoBarToBack.
        InfoBar.VisibleInfoBar.PopInfoBarToFront(-400);
        
        if (this.labelColosseumCoin != null)
        {
            // The coin count is formatted with group separators, e.g. 12345 shows as "12,345"
            // under an English culture.
            this.labelColosseumCoin.text = Session.Instance.teamInfo.coloCoin.ToString("N0");
        }
    }
    
    /// <summary>
    /// Restores the info bar, resets the scroll of active panels, runs the caller's callback, then
    /// clears ActiveWindow and destroys the object.
    /// </summary>
    private void Close()
    {
        InfoBar.VisibleInfoBar.RestoreInfoBarToBack();
        
        UIDraggablePanel[] panels = this.GetComponentsInChildren<UIDraggablePanel>(true);
        foreach (UIDraggablePanel panel in panels)
        {
            // Only panels that are active in the hierarchy are reset.
            if (panel.gameObject.activeInHierarchy)
            {
                panel.ResetPosition();
            }
        }
        
        if (this.resultCallback != null) {
            this.resultCallback();
        }
        ActiveWindow = null;
        Destroy(this.gameObject);
    }
    
    private void RefreshStore()
    {
        this.DoRefreshStore(true, Localizer.LT("code.specialstorewindow.cs.2"));
    }
    
    /// <summary>
    /// paid selects a confirmed RefreshStore request over a plain GetStoreInfos. Both use one
    /// callback, which replaces the state, balance and refresh time, applies balances and rebuilds
    /// with repositioning. A null successMsg shows no notice.
    /// </summary>
    private void DoRefreshStore(bool paid, string successMsg)
    {
        GameRequestCallback callback = delegate(ResponseType responseType, LitJson.JsonData data)
        {
            if (responseType == ResponseType.OK)
            {
                this._storeState = Serialize.deserializeFromJson<StoreStateSchema>(data["storeInfo"]);
                this._storeBalance = Serialize.deserializeFromJson<StoreBalanceSchema>(data["balance"]);
                this._nextRefreshTime = (long)data["nextRefreshTime"];
                
                ApplyResponse(data);
                this.Invalidate(true);
                if (successMsg != null)
                {
                    NoticeWindow.Show(successMsg, NoticeWindow.NoticeType.Info);
                }
                
                return true;
            }
            return false;
        };
        
        if (paid)
        {
            // Builds the confirmation text: a heading line, the price in yellow between NGUI color
            // tags, a blank line, then the question; e.g. a gold price of 1500 is formatted as
            // "1,500" into the gold string.
            StringBuilder sb = new StringBuilder();
            sb.AppendLine( Localizer.LT("code.specialstorewindow.cs.3") );
            string szAmt = this._storeBalance.refreshPrice.ToString("N0");
            sb.Append("[FFFF00]");
            // An unknown price type leaves nothing between the color tags.
            switch (this._storeBalance.refreshPriceType)
            {
                case "crystal": sb.AppendFormat(Localizer.LT("code.specialstorewindow.cs.4"), szAmt); break;
                case "gold": sb.AppendFormat(Localizer.LT("code.specialstorewindow.cs.5"), szAmt); break;
                case "honorPoint": sb.AppendFormat(Localizer.LT("code.specialstorewindow.cs.6"), szAmt); break;
                case "coloCoin": sb.AppendFormat(Localizer.LT("code.specialstorewindow.cs.7"), szAmt); break;
                case "survCoin": sb.AppendFormat(Localizer.LT("code.specialstorewindow.cs.8"), szAmt); break;
                case "guildCoin": sb.AppendFormat(Localizer.LT("code.specialstorewindow.cs.9"), szAmt); break;
            }
            sb.AppendLine("[-]");
            sb.AppendLine();
            sb.Append( Localizer.LT("code.specialstorewindow.cs.1") );
            MessageWindow.Show(sb.ToString(), delegate(MessageWindowResultType result)
            {
                if (result == MessageWindowResultType.YES)
                {
                    // The paid request is sent only when the player answers YES.
                    GameClient.Instance.RefreshStore((int)this._mode, callback);
                }
            });
        }
        else
        {
            GameClient.Instance.GetStoreInfos((int)this._mode, callback);
        }
    }
    
    private UIDraggablePanel dragePanel;
    
    /// <summary>
    /// Rebuilds every card from _storeState for the current mode and category, lays out the grid,
    /// shows the mode's state object and restarts the refresh timer; repositonZ also asks
    /// PopUpHelper to reposition each new card.
    /// </summary>
    private void Invalidate(bool repositonZ=false)
    {
        // clear
        UnityHelper.DestroyAllChilds(this.grid.gameObject);
        
        const int kGotchaSpecialCategory = 1;
        // Copied so the extra gotcha slot can be inserted without changing _storeState.slots.
        List<StoreSlotSchema> slotList = new List<StoreSlotSchema>(_storeState.slots);
        if (_mode == Mode.Special && _category == kGotchaSpecialCategory)
        {
            // Local slot that is added only for Special mode in category 1; it has idx -1, and its
            // price comes from the balance tables.
            StoreSlotSchema gotchaSlot = new StoreSlotSchema();
            gotchaSlot.contentType = "honorGotcha";
            gotchaSlot.priceType = "honorPoint";
            gotchaSlot.price = Core.BalanceManager.getMonsterParameter().honorPointRangeRouletteInfo.price;
            gotchaSlot.idx = -1;
            slotList.Insert(0, gotchaSlot);
        }
        
        // re-generate cards
        int selectedBegin = this._category * 100;
        int selectedEnd = selectedBegin + 100;
        int slotCount = 0;
        foreach (StoreSlotSchema slot in slotList)
        {
            if (slot.idx < selectedBegin || slot.idx >= selectedEnd)
            {
                continue;
            }       
            GameObject itemObj = Instantiate(this.itemPrefab) as GameObject;
            SpecialStoreItemWidget item = itemObj.GetComponent<SpecialStoreItemWidget>();
            bool soldOut = false;
            // A slot counts as sold out when its idx appears in purchasedList.
            foreach (int idx in _storeState.purchasedList)
            {
                if (slot.idx == idx)
                {
                    soldOut = true;
                    break;
                }
            }
            item.Set((int)this._mode, slot, soldOut);
            NGUITools.AddChildInstance(this.grid.gameObject, itemObj);
            itemObj.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            if (repositonZ)
            {
                // A PopUpHelper must be on this window's object whenever repositonZ is true.
                base.gameObject.GetComponent<PopUpHelper>().Reposition(itemObj);
            }
                
            ++slotCount;
        }
        
        // init grid
        this.grid.arrangement = UIGrid.Arrangement.Horizontal;
        // Horizontal lines of (n+1)/2 cards give two rows, e.g. 7 cards give 4 per line, so rows
        // of 4 and 3.
        this.grid.maxPerLine = (slotCount+1) / 2;
        this.grid.repositionNow = true;
        
        if (this.dragePanel != null)
        {
            this.dragePanel.ResetPosition();
        }
        
        // Only the state object at the index of the current mode stays active.
        for (int i = 0; i < this.states.Length; i++)
        {
            this.states[i].SetActive( i == (int)_mode );
        }
        
        // Stopping the coroutine by name before starting it keeps a single timer running across
        // repeated Invalidate calls.
        this.StopCoroutine("UpdateRefreshTimer");
        InvalidateRefreshTimer();
        this.StartCoroutine("UpdateRefreshTimer");
    }
    
    /// <summary>
    /// Updates the remaining-time label and returns true while the refresh time is still in the
    /// future.
    /// </summary>
    private bool InvalidateRefreshTimer()
    {
        // Holds the time left until the refresh; a positive value means the refresh time has not
        // been reached.
        long elapsedTime = this._nextRefreshTime - TimeUtil.GetCurrentServerTick();
        labelRemainTime.text = TimeUtil.GetSpecifiedTimeString(this._nextRefreshTime);
        
        return (elapsedTime > 0);
    }
    
    /// <summary>
    /// Checks once a second. On the first tick after the refresh time it refetches the store
    /// without payment or a message and ends, and the Invalidate that follows the refetch starts a
    /// new timer.
    /// </summary>
    IEnumerator UpdateRefreshTimer()
    {
        for (; ; )
        {
            if (!InvalidateRefreshTimer())
            {
                this.DoRefreshStore(false, null);
                break;
            }
            yield return new WaitForSeconds(1);
        }
    }
    
    /// <summary>
    /// Each ChangeToCategory method sets the block index and rebuilds the cards without
    /// repositioning.
    /// </summary>
    private void ChangeToCategory0()
    {
        this._category = 0;
        this.Invalidate();
    }
    
    private void ChangeToCategory1()
    {
        this._category = 1;
        this.Invalidate();
    }
    
    private void ChangeToCategory2()
    {
        this._category = 2;
        this.Invalidate();
    }
        
    /// <summary>
    /// Copies each currency or energy field only when the response contains it, so missing keys
    /// leave the session values as they were. An added item is applied as a one-item reward list,
    /// and an added monster is flagged new, added and refreshed. The info bar is refreshed in every
    /// case.
    /// </summary>
    public static void ApplyResponse(LitJson.JsonData data)
    {
        if (data.Contains("gold"))
        {
            Session.Instance.teamInfo.gold = (int)data["gold"];
        }
        
        if (data.Contains("crystal"))
        {
            Session.Instance.teamInfo.crystal = (int)data["crystal"];
        }
        
        if (data.Contains("honorPoint"))
        {
            Session.Instance.teamInfo.honorPoint = (int)data["honorPoint"];
        }
        
        if (data.Contains("coloCoin"))
        {
            Session.Instance.teamInfo.coloCoin = (int)data["coloCoin"];
        }
        
        if (data.Contains("survCoin"))
        {
            Session.Instance.teamInfo.survCoin = (int)data["survCoin"];
        }
        
        if (data.Contains("guildCoin"))
        {
            Session.Instance.teamInfo.guildCoin = (int)data["guildCoin"];
        }
        
        if (data.Contains("curEnergy"))
        {
            Session.Instance.teamInfo.curEnergy = (int)data["curEnergy"];
        }
        
        if (data.Contains("lastUseEnergyTime"))
        {
            Session.Instance.teamInfo.lastUseEnergyTime = (long)data["lastUseEnergyTime"];
        }
        
        if (data.Contains("addedItem"))
        {
            ItemSchema itemSchema = Serialize.deserializeFromJson<ItemSchema>(data["addedItem"]);
            List<ItemSchema> itemRewards = new List<ItemSchema>();
            itemRewards.Add(itemSchema);
            Session.Instance.applyItemRewards(itemRewards);
        }
        
        if (data.Contains("addedMonster"))
        {
            MonsterInfo monster = Serialize.deserializeFromJson<MonsterInfo>(data["addedMonster"]);
            monster.isNew = true;
            Session.Instance.teamInfo.addMonster(monster, true);
            Session.Instance.teamInfo.refreshMonster(monster._id);
        }
        
        InfoBar.Refresh();
    }

	/// <summary>
	/// Closes this window, which also runs its result callback, then opens the limited store with
	/// an empty callback.
	/// </summary>
	public void ShowEventShop()
	{
        Close();
        LimitedStoreWindow.Show(delegate
        {
        });
	}
}
