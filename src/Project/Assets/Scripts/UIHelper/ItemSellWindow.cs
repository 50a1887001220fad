/*
 * Lets the player choose how many units of an owned item stack to sell, shows the resulting gold,
 * and after confirmation sends the sale. The session inventory and gold are then updated from the
 * server's reply. The amount ranges from 1 to the stack size and wraps around at both ends.
 */
using UnityEngine;
using Core;
using LitJson;

public class ItemSellWindow : MonoBehaviour
{
    public delegate void ItemSellWindowCallback();

    private static ItemSellWindow instance;

    public ItemIconWidget ItemIcon;
    public UILabel LabelItemName;
    public UILabel LabelCurNum;
    public UILabel LabelMaxNum;
    public UILabel LabelSellPrice;
    public UIInput InputAmount;

    private Core.ItemSchema _item;
    private int _sellAmt;
    private int _sellPrice;

    private ItemSellWindowCallback _callback;

    public static ItemSellWindow Instance { get { return instance; } }

    public static void Show( Core.ItemSchema item, ItemSellWindowCallback callback )
    {
        GameObject go = ResourceManager.LoadByPath("Ui/_Prefab/Item/ItemSellWindow");
        ItemSellWindow window = go.GetComponent<ItemSellWindow>();
        UIUtil.AttachToCamera(go);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        window.Init( item, callback );
    }

    void Init( Core.ItemSchema item, ItemSellWindowCallback cb )
    {
        _item = item;
        _callback = cb;

        LabelItemName.text = ItemDescTool.BuildName(item.itemType, item.itemLevel, true);
        ItemIcon.Set(_item.itemType);
        // The stack size acts as the cap for the amount.
        LabelMaxNum.text = string.Format("/{0}", _item.numItems);

        SetSellAmt(1);

        instance = this;
    }

    void SetSellAmt(int amt)
    {
        // Example: with a stack of 7, an amount of 10 becomes 7.
        amt = Mathf.Clamp(amt, 1, _item.numItems);
        _sellAmt = amt;

        InputAmount.text = _sellAmt.ToString();
        LabelCurNum.text = _sellAmt.ToString();

        // Soul stones take their unit price from the monster parameters. Other items take it from
        // an item info built for type and level 1. Example: a unit price of 12 at amount 4 gives
        // 48.
        if (ItemTypeUtil.isSoulStone(_item.itemType)) {
            _sellPrice = BalanceManager.getMonsterParameter().getSoulStoneSellPrice(_item.itemType) * _sellAmt;
        }
        else {
            _sellPrice = BalanceManager.getItemTable().createItemInfo(-1, _item.itemType, 1).sellPrice * _sellAmt;
        }
        LabelSellPrice.text = _sellPrice.ToString();
    }

    void DecSellAmt()
    {
        --_sellAmt;
        // Stepping down from 1 wraps around to the full stack.
        if (_sellAmt <= 0) _sellAmt = _item.numItems;
        SetSellAmt(_sellAmt);
    }

    void IncSellAmt()
    {
        ++_sellAmt;
        // Stepping up past the stack size wraps around to 1.
        if (_sellAmt > _item.numItems) _sellAmt = 1;
        SetSellAmt(_sellAmt);
    }

    void Sell()
    {
        // The confirmation text uses the amount and price at the moment Sell is called.
        MessageWindow.Show(string.Format(Localizer.LT("code.itemsellwindow.cs.1"), ItemDescTool.BuildName(_item.itemType, _item.itemLevel, true), _sellAmt, _sellPrice), result =>
        {
            if (result != MessageWindowResultType.OkCancel_Ok) return;

            GameClient.Instance.SellItem(_item.itemUid, _sellAmt, (responseType, response) =>
            {
                if (responseType != ResponseType.OK) return false;

                UISoundPack.Instance.PlaySound( UISoundType.Sell );

                int newGold = (int)response["newGold"];

                // removedItem holds the stack's remaining count. Zero removes the item from the
                // team's inventory; otherwise the count on the session item is updated to match.
                Core.ItemSchema removedItem = Serialize.deserializeFromJson<Core.ItemSchema>(response["removedItem"].ToJson(false, true));
                if (removedItem.numItems == 0)
                {
                    Session.Instance.teamInfo.removeItem(removedItem.itemUid);
                }
                else
                {
                    Core.ItemSchema o = Session.Instance.teamInfo.findItem(removedItem.itemUid);
                    o.numItems = removedItem.numItems;
                }

                // Gold is replaced with the server's total.
                Session.Instance.teamInfo.gold = newGold;
                InfoBar.Refresh();
                // The caller's callback runs before the window closes.
                _callback();
                Close();
                return true;
            } );
        } );
    }

    public void Close()
    {
        instance = null;
        Destroy( gameObject );
    }

    private void ChangeAmount()
    {
        // Reads the amount back from LabelCurNum and drops a trailing caret character if present.
        // Convert.ToInt32 throws on empty or non-numeric text.
        string str = LabelCurNum.text;
        if (str.Length > 0)
        {
            if (str[str.Length - 1].ToString() == InputAmount.caratChar)
            {
                str = str.Remove(str.Length - 1, 1);
            }
        }

        int amount = System.Convert.ToInt32(str);
        SetSellAmt(amount);
    }
}
