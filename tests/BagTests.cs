// The bag through the Player in-process, on a copy of the shared first start whose team holds five iron ore and twelve
// soul stones of the Recruit (as drops would bring them): selling some of a stack, summoning from soul stones, an item
// used in the training center, whose item source leads to the world map.
using System.Linq;
using System.Text.Json;
using Xunit;

[Collection("Camp")]
public class BagTests : CampSession
{
    public BagTests(CampFixture fixture) : base(fixture, null, state => state.Replace("\"inventory\":[]",
        "\"inventory\":[{\"itemUid\":\"i901\",\"itemType\":26000,\"numItems\":5,\"randSeed\":1,\"itemLevel\":1},"
        + "{\"itemUid\":\"i902\",\"itemType\":1000000,\"numItems\":12,\"randSeed\":-1,\"itemLevel\":1}]")) { }

    static readonly string[] ToBag = { "call MoveScene@Bag.OnClick", "until BagScene 10", "wait 2" };

    JsonElement Team()
    {
        return JsonDocument.Parse(ServerAccount()).RootElement.GetProperty("teams")[0];
    }

    static int Count(JsonElement team, int itemType)
    {
        return team.GetProperty("inventory").EnumerateArray().Where(i => i.GetProperty("itemType").GetInt32() == itemType)
            .Sum(i => i.GetProperty("numItems").GetInt32());
    }

    [Fact]
    public void SomeOfAStackIsSoldForItsPrice()
    {
        Run(ToBag);
        Run("call BagListWidget@Materials.Select @Materials/itemPrefab(Clone)", "call BagListWidget@Materials.SellItem", "until ItemSellWindow 5",
            "call ItemSellWindow.IncSellAmt", "call ItemSellWindow.IncSellAmt", "call ItemSellWindow.Sell", "until MessageWindow 5");
        Assert.Contains("Label_Content \"Sell 3 [FFFFFF]Iron Ore[-] for 30 gold?\"", player.Run("dump"));
        Run("call MessageWindow.Yes", "wait 2");
        JsonElement team = Team();
        Assert.Equal(5030, team.GetProperty("gold").GetInt32());
        Assert.Equal(2, Count(team, 26000));
    }

    [Fact]
    public void SoulStonesSummonTheirMonsterAndTooFewAreRefused()
    {
        Run(ToBag);
        Run("call SoulStoneListWidget.Select @SoulStones/itemPrefab(Clone)", "wait 1");
        Assert.Contains("summonableSoulStoneAmount \"12/10\"", player.Run("dump"));
        Run("call SoulStoneListWidget.Summon", "until MessageWindow 5", "call MessageWindow.Yes", "until RewardWindow 5", "wait 1");
        Assert.Contains("Recruit", player.Run("dump"));
        GameClient.Instance.UseSoulStone("i902", 0, (type, data) => type == ResponseType.OK);
        Run("wait 2");
        Assert.Contains("Notice_Label \"Not enough soul stones.\"", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(2, Count(team, 1000000));
        Assert.Equal(5, team.GetProperty("monsters").GetArrayLength());
    }

    [Fact]
    public void SellingMoreThanHeldIsRefused()
    {
        GameClient.Instance.SellItem("i901", 6, (type, data) => type == ResponseType.OK);
        Run("wait 2");
        Assert.Contains("Notice_Label \"You do not have that many.\"", player.Run("dump"));
        Assert.Equal(5, Count(Team(), 26000));
    }

    [Fact]
    public void AnItemIsUsedInTheTrainingCenterWhereItsSourceLeadsToTheStagesThatDropIt()
    {
        Run(ToBag);
        Run("call BagListWidget@Materials.Select @Materials/itemPrefab(Clone)", "call BagListWidget@Materials.UseItem", "until TrainingCenterScene 10",
            "wait 2", "call ReqItemWidget.MarkStage", "wait 1");
        string screen = player.Run("dump");
        Assert.Contains("labelStageName \"Forest Road\"", screen);
        Assert.Contains("labelStageName \"Old Bridge\"", screen);
        Run("call DropGuideItem.OnClick", "until WorldMapScene 10", "wait 2");
        Assert.Contains("labelMapName \"Forest Road\"", player.Run("dump"));
    }
}
