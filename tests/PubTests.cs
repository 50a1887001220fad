// The pub and the treasure box through the Player in-process, on a copy of the shared first start whose team holds
// 1000 crystal and 20000 gold: a monster drawn from a card (free, then for crystal), ten draws, the treasure box's gold
// draws, and the server's refusals.
using System.Linq;
using System.Text.Json;
using Xunit;

[Collection("Camp")]
public class PubTests : CampSession
{
    public PubTests(CampFixture fixture) : base(fixture, null, state => state.Replace("\"crystal\":100,", "\"crystal\":1000,")
        .Replace("\"gold\":5000,", "\"gold\":20000,")) { }

    JsonElement Team()
    {
        return JsonDocument.Parse(ServerAccount()).RootElement.GetProperty("teams")[0];
    }

    [Fact]
    public void ACardDrawsAFreeMonsterThenOneForCrystal()
    {
        Run("call MoveScene@Pub.OnClick", "until PubScene 10", "wait 2", "call PubScene.DoGotchaByCrystal", "until GotchaScene 10", "wait 2");
        Assert.Contains("LabelCost \"Free\"", player.Run("dump"));
        Run("call GotchaSlotWidget#0.Select", "wait 8");
        string screen = player.Run("dump");
        Assert.Contains("InfoWidget [MonsterInfoWidget]", screen);
        Assert.Contains("LabelCost \"-100\"", screen);
        Run("call GotchaSlotWidget#1.Select", "wait 8", "key Escape", "until PubScene 5");
        JsonElement team = Team();
        Assert.Equal(900, team.GetProperty("crystal").GetInt32());
        Assert.Equal(6, team.GetProperty("monsters").GetArrayLength());
        Assert.NotEqual(0, team.GetProperty("lastFreeCrystalGotchaTime").GetInt64());
    }

    [Fact]
    public void TenDrawsAddTenMonstersForTheirPrice()
    {
        Run("call MoveScene@Pub.OnClick", "until PubScene 10", "wait 2");
        Assert.Contains("LabelFixedGrade \"The tenth draw: 3 stars or more\"", player.Run("dump"));
        Run("call PubScene.DoGotcha10", "until Gotcha10Scene 10", "wait 2", "call Gotcha10SlotWidget.Select", "wait 30");
        Assert.Contains("LastMonsterInfo [MonsterInfoWidget]", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(100, team.GetProperty("crystal").GetInt32());
        Assert.Equal(14, team.GetProperty("monsters").GetArrayLength());
        Assert.True(team.GetProperty("monsters").EnumerateArray().Last().GetProperty("grade").GetInt32() >= 2);
    }

    [Fact]
    public void TheTreasureBoxDrawsFreeThenTenForGoldUntilTheGoldRunsOut()
    {
        Run("call MoveScene@TreasureBox.OnClick", "until TreasureBoxScene 10", "wait 2");
        Assert.Contains("labelGotchaPrice \"Free\"", player.Run("dump"));
        Run("call TreasureBoxScene.GoldGotcha", "wait 4");
        string screen = player.Run("dump");
        Assert.Contains("labelFreeGotchaCount \"4/5\"", screen);
        Assert.Contains("labelGotchaPrice \"-2000\"", screen);
        Run("call TreasureBoxRewardWindow.Close", "call TreasureBoxScene.GoldGotcha10", "wait 6");
        Assert.Equal(10, player.Run("dump").Split("itemPrefab(Clone)").Length - 1);
        Run("call TreasureBoxRewardWindow.Close", "call TreasureBoxScene.GoldGotcha10", "wait 5");
        Assert.Contains("LabelTalkText \"Not enough gold. Buy some with crystal?\"", player.Run("dump"));
        JsonElement kept = JsonDocument.Parse(ServerAccount()).RootElement;
        Assert.Equal(2000, kept.GetProperty("teams")[0].GetProperty("gold").GetInt32());
        Assert.Equal(4, kept.GetProperty("goldGotchas").GetProperty("Iron Wolves").GetProperty("remained").GetInt32());
    }

    [Fact]
    public void TheServerRefusesAFreeDrawTooEarlyAndDrawsBeyondTheHonorOrCrystalHeld()
    {
        GameClient.Instance.GotchaMonster((int)GotchaType.GotchaByFreeCrystal, (type, data) => type == ResponseType.OK);
        Run("wait 2");
        GameClient.Instance.GotchaMonster((int)GotchaType.GotchaByFreeCrystal, (type, data) => type == ResponseType.OK);
        Run("wait 2");
        Assert.Contains("Notice_Label \"The free draw is not ready yet.\"", player.Run("dump"));
        Run("call NoticeWindow.Close");
        GameClient.Instance.GotchaMonster((int)GotchaType.GotchaByHonorPoint, (type, data) => type == ResponseType.OK);
        Run("wait 2");
        Assert.Contains("Notice_Label \"Not enough honor points.\"", player.Run("dump"));
        Run("call NoticeWindow.Close");
        GameClient.Instance.GotchaMonster((int)GotchaType.GotchaByCrystal5, (type, data) => type == ResponseType.OK);
        Run("wait 5");
        Assert.Contains("LabelTalkText \"Not enough crystal. Buy some in the store?\"", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(1000, team.GetProperty("crystal").GetInt32());
        Assert.Equal(5, team.GetProperty("monsters").GetArrayLength());
    }
}
