// The shops through the Player in-process, on a copy of the shared first start: the cash store's products, an order the
// billing service finds unpaid (nothing given) and orders a test marks paid (crystal, VIP exp, the gift mails of the
// month card and of a purchase event), gold bought with crystal; the special store's slots (bought once, refreshed for crystal) and the colosseum's;
// the limited store's sales.
using System.Text.Json;
using System.Text.Json.Nodes;
using BrivoRix.Unity3d;
using Xunit;

[Collection("Camp")]
public class ShopTests : CampSession
{
    public ShopTests(CampFixture fixture) : base(fixture) { }

    static readonly string[] ToCashStore = { "call CashStoreWindowShow.OnClick", "until CashStoreWindow 10", "wait 1" };

    JsonElement Team(string state)
    {
        foreach (JsonElement team in JsonDocument.Parse(state).RootElement.GetProperty("teams").EnumerateArray())
            if (team.GetProperty("_id").GetString() == "Iron Wolves") return team;
        return default(JsonElement);
    }

    [Fact]
    public void TheCashStoreListsItsProductsAndAnUnpaidOrderGivesNothing()
    {
        Run(ToCashStore);
        string screen = player.Run("dump");
        Assert.Contains("labelAmount \"60 crystals\"", screen);
        Assert.Contains("labelPrice \"6\"", screen);
        Assert.True(NtOrderInfo.hasProduct("crystal_001"));
        // The second product: crystal_001.
        Run("call CashStoreItemWidget#2.BuyCashStoreItem", "wait 1");
        screen = player.Run("dump");
        Assert.Contains("Notice_Label \"The payment was not completed.\"", screen);
        Assert.Contains("labelCrystal \"100\"", screen);
        Run("call NoticeWindow.Close", "wait 7");
        Assert.DoesNotContain("Notice_Label", player.Run("dump"));     // no check again
        string state = ServerAccount();
        Assert.Equal(100, Team(state).GetProperty("crystal").GetInt32());
        Assert.Contains("\"orders\":[{\"orderNumber\":\"00000001\",\"teamName\":\"Iron Wolves\",\"productId\":\"crystal_001\",\"paid\":false}]", state);
    }

    [Fact]
    public void PaidOrdersGiveCrystalVipExpAndTheMonthCardsGiftMailOnce()
    {
        SdkU3d.PaidOrdersForTests.Add("00000001");
        SdkU3d.PaidOrdersForTests.Add("00000002");
        try
        {
            Run(ToCashStore);
            // crystal_002: 300 crystals and a bonus of 30, with the purchase event's gift of 50 (once).
            Run("call CashStoreItemWidget#3.BuyCashStoreItem", "wait 1");
            Assert.Contains("labelWarning \"Once for 1 purchase(s) a team.\"", player.Run("dump"));
            Run("call CashStoreEventInfoWindow.Close", "wait 1");
            string screen = player.Run("dump");
            Assert.Contains("Notice_Label \"You got 330 crystals. A gift was sent to your mailbox.\"", screen);
            Assert.Contains("labelVipLevel \"VIP 1\"", screen);
            Run("call NoticeWindow.Close", "call CashStoreItemWidget#1.BuyCashStoreItem", "wait 1");
            Assert.Contains("Notice_Label \"You got 10 crystals. A gift was sent to your mailbox.\"", player.Run("dump"));
            Run("call NoticeWindow.Close", "call CashStoreItemWidget#1.BuyCashStoreItem", "wait 1");
            Assert.Contains("Notice_Label \"Your month card is still running.\"", player.Run("dump"));
            // The store opened again: the event's gift taken.
            Run("call NoticeWindow.Close", "call CashStoreWindow.Close", "wait 1");
            Run(ToCashStore);
            Run("call CashStoreItemWidget#3.BuyCashStoreItem", "wait 1");
            Assert.Contains("Label_Content \"You have had this event's gift. Buy without it?\"", player.Run("dump"));
        }
        finally
        {
            SdkU3d.PaidOrdersForTests.Clear();
        }
        JsonElement team = Team(ServerAccount());
        Assert.Equal(440, team.GetProperty("crystal").GetInt32());
        Assert.Equal(310, team.GetProperty("vipExp").GetInt32());
        Assert.Contains(team.GetProperty("mailList").EnumerateArray(), m => m.GetProperty("title").GetString() == "$MonthCardReward"
            && m.GetProperty("crystal").GetInt32() == 10);
        Assert.Contains(team.GetProperty("mailList").EnumerateArray(), m => m.GetProperty("title").GetString() == "Purchase bonus"
            && m.GetProperty("crystal").GetInt32() == 50);
    }

    [Fact]
    public void GoldIsBoughtWithCrystalUntilTheCrystalIsShort()
    {
        Run(ToCashStore);
        Run("call CashStoreWindow.ChangeToGoldView", "wait 1", "call CashStoreItemWidget#1.BuyCashStoreItem", "wait 1");
        Assert.Contains("Label_Content \"Buy 10,000 gold for 10 crystals?\"", player.Run("dump"));
        Run("call MessageWindow.Yes", "wait 1");
        string screen = player.Run("dump");
        Assert.Contains("Notice_Label \"You got 10,000 gold.\"", screen);
        Assert.Contains("labelCrystal \"90\"", screen);
        Run("call NoticeWindow.Close", "call CashStoreItemWidget#2.BuyCashStoreItem", "call MessageWindow.Yes", "wait 1");
        Run("call NoticeWindow.Close", "call CashStoreItemWidget#2.BuyCashStoreItem", "call MessageWindow.Yes", "wait 3");
        Assert.Contains("LabelTalkText \"Not enough crystal. Buy some in the store?\"", player.Run("dump"));
        JsonElement team = Team(ServerAccount());
        Assert.Equal(40, team.GetProperty("crystal").GetInt32());
        Assert.Equal(5000 + 10000 + 55000, team.GetProperty("gold").GetInt32());
    }

    [Fact]
    public void ASpecialStoreSlotIsBoughtOnceUntilTheStoreIsRefreshedForCrystal()
    {
        Run("call SpecialStoreWindowShow@SpecialStore.OnClick", "until SpecialStoreWindow 10", "wait 1");
        Assert.Contains("labelName \"[FFFFFF]Iron Ore[-]\"", player.Run("dump"));
        Run("call SpecialStoreItemWidget#1.BuySpecialStoreItem", "call MessageWindow.Yes", "wait 1");
        string screen = player.Run("dump");
        Assert.Contains("Notice_Label \"Bought.\"", screen);
        Assert.Contains("labelGold \"4,500\"", screen);
        Run("call NoticeWindow.Close", "call SpecialStoreItemWidget#1.BuySpecialStoreItem", "wait 1");
        Assert.Contains("Notice_Label \"This product is sold out.\"", player.Run("dump"));
        // What a second tap would send, were the slot not shown sold out.
        SpecialStoreWindow store = SpecialStoreWindow.ActiveWindow;
        GameClient.Instance.BuyStoreProduct((int)store.CurrentMode, store.StoreState.revisionId, 0, (type, data) => type == ResponseType.OK);
        Run("call NoticeWindow.Close", "wait 2");
        Assert.Contains("Notice_Label \"This product is sold out.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "call SpecialStoreWindow.RefreshStore", "call MessageWindow.Yes", "wait 1");
        Assert.Contains("labelCrystal \"80\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "call SpecialStoreItemWidget#1.BuySpecialStoreItem", "call MessageWindow.Yes", "wait 1");
        Assert.Contains("Notice_Label \"Bought.\"", player.Run("dump"));
        JsonElement team = Team(ServerAccount());
        Assert.Equal(4000, team.GetProperty("gold").GetInt32());
        Assert.Contains(team.GetProperty("inventory").EnumerateArray(), i => i.GetProperty("itemType").GetInt32() == 26000
            && i.GetProperty("numItems").GetInt32() == 10);
    }

    [Fact]
    public void TheLimitedStoresSalesGiveTheirSetOrOneMonsterForCrystal()
    {
        Run("call SpecialStoreWindowShow@SpecialStore.OnClick", "until SpecialStoreWindow 10", "call SpecialStoreWindow.ShowEventShop",
            "until LimitedStoreWindow 10", "wait 1");
        string screen = player.Run("dump");
        Assert.Contains("labelName \"Ore crate\"", screen);
        Assert.Contains("labelType \"The whole set\"", screen);
        Run("call LimitedStoreItemWidget#1.Buy", "call MessageWindow.Yes", "wait 2");
        Assert.Contains("labelName \"[FFFFFF]Iron Ore[-]\"", player.Run("dump"));
        Run("call RewardWindow.Close", "wait 1");
        Assert.Contains("labelName \"[FFFFFF]Magic Crystal[-]\"", player.Run("dump"));
        Run("call RewardWindow.Close", "call LimitedStoreItemWidget#1.Buy", "call MessageWindow.Yes", "wait 2");
        Assert.Contains("Notice_Label \"You have bought this sale as often as it allows.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "call LimitedStoreItemWidget#0.Buy", "call MessageWindow.Yes", "wait 2");
        Assert.Contains("labelCrystal \"20\"", player.Run("dump"));
        JsonElement team = Team(ServerAccount());
        Assert.Equal(5, team.GetProperty("monsters").GetArrayLength());
        Assert.Contains(team.GetProperty("inventory").EnumerateArray(), i => i.GetProperty("itemType").GetInt32() == 26200);
    }
}

// The colosseum's store, with the team's colosseum coins (60).
[Collection("Camp")]
public class ColosseumStoreTests : CampSession
{
    public ColosseumStoreTests(CampFixture fixture) : base(fixture, null, state =>
    {
        JsonNode node = JsonNode.Parse(state);
        foreach (JsonNode team in node["teams"].AsArray()) team["coloCoin"] = 60;
        return node.ToJsonString();
    }) { }

    [Fact]
    public void TheColosseumStoreSellsForColosseumCoinsUntilTheyAreShort()
    {
        Run("call MainScene.ShowBattleMode", "call MoveScene@Colosseum.OnClick", "until ColosseumScene 10", "wait 3", "call NoticeWindow.Close",
            "until TacticsScene 10", "wait 2", "call FormationGrid.ShowPresetPanel", "call FormationGrid.PresetOffensive", "wait 1",
            "call FormationGrid.SaveTactics", "until ColosseumScene 10", "wait 3");
        Run("call SpecialStoreWindowShow@ColosseumStore.OnClick", "until SpecialStoreWindow 10", "wait 1");
        Assert.Contains("labelColosseumCoin \"60\"", player.Run("dump"));
        Run("call SpecialStoreItemWidget#1.BuySpecialStoreItem", "call MessageWindow.Yes", "wait 1");
        Run("call NoticeWindow.Close", "call SpecialStoreItemWidget#2.BuySpecialStoreItem", "call MessageWindow.Yes", "wait 1");
        Assert.Contains("Notice_Label \"Not enough colosseum coins.\"", player.Run("dump"));
        Assert.Contains("\"coloCoin\":10,", ServerAccount());
    }
}
