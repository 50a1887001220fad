/*
 * Lets the player pick how many of one material-shop item to buy, shows the total price and its
 * currency, and confirms before sending the purchase. Init caps the amount from the shop's stock
 * minus what the team has already bought. SetBuyAmt keeps the amount, labels and price in step.
 * The static Buy sends the request and applies its result to the session.
 */
using UnityEngine;
using Core;
using LitJson;
using System.Collections.Generic;

public class ItemBuyWindow : MonoBehaviour
{
    public delegate void ItemBuyWindowCallback();

    private static ItemBuyWindow instance;

    public ItemIconWidget ItemIcon;
    public UILabel LabelItemName;
    public UILabel LabelCurNum;
    public UILabel LabelMaxNum;
    public UILabel LabelBuyPrice;
    public GameObject IconGold;
    public GameObject IconCrystal;
    public UIInput InputAmount;

    private Core.ItemSchema _item;
    private int _buyAmt;
    private int _buyPrice;
    /// <summary>
    /// Upper bound for the chosen amount; Init overwrites it before any use.
    /// </summary>
    private int _maxBuyAmt = 99;

    private ItemBuyWindowCallback _callback;

    public static ItemBuyWindow Instance { get { return instance; } }

    public static void Show( Core.ItemSchema item, ItemBuyWindowCallback callback )
    {
        GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/Item/ItemBuyWindow");
        ItemBuyWindow window = go.GetComponent<ItemBuyWindow>();
        UIUtil.AttachToCamera(go);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        window.Init( item, callback );
    }

    void Init( Core.ItemSchema item, ItemBuyWindowCallback cb )
    {
        _item = item;
        _callback = cb;

        MatShopSalesItem saleItem = MatShopManager.Instance.FindSalesItem(_item.itemType, true);
        if (saleItem != null)
        {
            int numBought = Session.Instance.teamInfo.GetMatShopItemBoughtNum(_item.itemType);
            // Remaining stock, capped at 20 per purchase. Example: itemNum 30 with 5 already
            // bought gives 25, shown as "/20". If the shop has no matching entry the cap is 0.
            _maxBuyAmt = saleItem.itemNum - numBought;
            if (_maxBuyAmt > 20)
            {
                _maxBuyAmt = 20;
            }
        }
        else
        {
            _maxBuyAmt = 0;
        }

        LabelItemName.text = ItemDescTool.BuildName(item.itemType, item.itemLevel, true);
        ItemIcon.Set(_item.itemType);
        LabelMaxNum.text = string.Format("/{0}", _maxBuyAmt);

        SetBuyAmt(1);

        instance = this;
    }

    void SetBuyAmt(int amt)
    {
        // Example: with a cap of 20, an amount of 25 becomes 20.
        amt = Mathf.Clamp(amt, 1, _maxBuyAmt);
        _buyAmt = amt;

        InputAmount.text = _buyAmt.ToString();
        LabelCurNum.text = _buyAmt.ToString();

        MatShopSalesItem saleItem = MatShopManager.Instance.FindSalesItem(_item.itemType, true);
        if (saleItem != null)
        {
            // Only "gold" and "crystal" are handled. For any other currency the price and icons
            // keep their previous values. Example: price 50 at amount 3 gives 150.
            if (saleItem.currency == "gold")
            {
                _buyPrice = saleItem.price * _buyAmt;
                IconGold.SetActive(true);
                IconCrystal.SetActive(false);
            }
            else if (saleItem.currency == "crystal")
            {
                _buyPrice = saleItem.price * _buyAmt;
                IconGold.SetActive(false);
                IconCrystal.SetActive(true);
            }
        }
        else
        {
            _buyPrice = 0;
        }

        LabelBuyPrice.text = _buyPrice.ToString();
    }

    void DecBuyAmt()
    {
        --_buyAmt;
        // Stepping down from 1 wraps around to the cap.
        if (_buyAmt <= 0) _buyAmt = _maxBuyAmt;
        SetBuyAmt( _buyAmt );
    }

    void IncBuyAmt()
    {
        ++_buyAmt;
        // Stepping up past the cap wraps around to 1.
        if (_buyAmt > _maxBuyAmt) _buyAmt = 1;
        SetBuyAmt(_buyAmt);
    }

    void Buy()
    {
        // The message stays empty when the shop has no matching entry or its currency is neither
        // gold nor crystal.
        string msg = string.Empty;

        MatShopSalesItem saleItem = MatShopManager.Instance.FindSalesItem(_item.itemType, true);
        if (saleItem != null)
        {
            if (saleItem.currency == "gold")
            {
                msg = string.Format(Localizer.LT("code.itembuywindow.cs.1"), 
                                                            ItemDescTool.BuildName(_item.itemType, _item.itemLevel, true), _buyAmt, _buyPrice);
            }
            else if (saleItem.currency == "crystal")
            {
                msg = string.Format(Localizer.LT("code.itembuywindow.cs.2"),
                                                            ItemDescTool.BuildName(_item.itemType, _item.itemLevel, true), _buyAmt, _buyPrice);
            }
        }

        MessageWindow.Show( msg, result =>
        {
            if (result != MessageWindowResultType.OkCancel_Ok) return;
            // The amount and price are the ones shown when the dialog opened. The caller's
            // callback runs before the window is closed.
            ItemBuyWindow.Buy(_item.itemType, _item.itemLevel, _buyAmt, () => 
            {
                _callback();
                Close();
            });
        });
    }

    public void Close()
    {
        instance = null;
        Destroy( gameObject );
    }

    private void ChangeAmount()
    {
        // Reads the amount back from LabelCurNum and drops a trailing caret character if it is
        // there. Convert.ToInt32 throws on empty or non-numeric text, so the new amount is applied
        // only when the text parses.
        string str = LabelCurNum.text;
        if( str.Length > 0 )
        {
            if( str[str.Length-1].ToString() == InputAmount.caratChar )
            {
                str = str.Remove( str.Length-1, 1 );
            }
        }

        int amount = System.Convert.ToInt32( str );
        SetBuyAmt( amount );
    }


    /// <summary>
    /// Static, so purchases can be made without opening the window. The callback is called only
    /// after an OK response has been applied.
    /// </summary>
    public static void Buy(int itemType, int itemLevel, int buyAmt, ItemBuyWindowCallback callback)
    {
        GameRequestCallback cb = (responseType, response) =>
        {
            if (responseType != ResponseType.OK) return false;

            UISoundPack.Instance.PlaySound( UISoundType.Sell );
            
            // Gold and crystal are replaced with the server's totals, not adjusted locally.
            int newGold = (int)response["newGold"];
            int newCrystal = (int)response["newCrystal"];
            Core.ItemSchema reward = Serialize.deserializeFromJson<Core.ItemSchema>(response["addedItem"].ToJson(false, true));
            List<Core.ItemSchema> addedItems = new List<Core.ItemSchema>();
            addedItems.Add(reward);
            Session.Instance.applyItemRewards(addedItems);
            Session.Instance.teamInfo.gold = newGold;
            Session.Instance.teamInfo.crystal = newCrystal;
            InfoBar.Refresh();
            // Raises the team's bought count, which lowers the cap the next time Init runs for
            // this item.
            Session.Instance.teamInfo.IncMatShopItemBoughtNum(itemType, buyAmt);
            
            // rewardInfo is optional in the response and is applied only when present.
            Core.Reward.RewardInfo rewardInfo = response.Contains("rewardInfo") ? Serialize.deserializeFromJson<Core.Reward.RewardInfo>(response["rewardInfo"].ToJson(false, true)) : null;
            if (rewardInfo != null)
            {
                Session.Instance.applyBattleReward(rewardInfo);
            }

            callback();
            return true;
        };

        GameClient.Instance.BuyItem(itemType, itemLevel, buyAmt, false, cb);
    }

}
