// The guild raid through the Player in-process, on a copy of the guild tests' first start (Iron Wolves signed in, its
// guild Owls made from the guild scene): a battle from the raid scene (the raid team set up from the battle) and the
// rankings after it; the raid completing (its start moved back by the open time), the member's and the guild's rewards
// taken once; no battle left, and no raid for a team outside a guild.
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

[Collection("Camp")]
public class RaidTests : GuildSession
{
    public RaidTests(CampFixture fixture) : base(fixture, false) { }

    static readonly string[] ToRaid = { "call MainScene.ShowBattleMode", "call MoveScene@Raid.OnClick", "until RaidScene 10", "wait 3" };

    void EnterWithOwls()
    {
        Run("call DailyRewardWindow.Close", "wait 1");     // the day's login reward, over the Camp
        Run(ToGuild);
        Run(CreateOwls);
        Run("key Escape", "until MainScene 10", "wait 2");
        Run(ToRaid);
    }

    JsonElement Raid()
    {
        return JsonDocument.Parse(ServerAccount()).RootElement.GetProperty("raid");
    }

    [Fact]
    public void ABattleAddsItsPointsToTheMemberTheGuildAndItsScores()
    {
        EnterWithOwls();
        string screen = player.Run("dump");
        Assert.Contains("labelBattleRemainCount \"3/3\"", screen);
        Assert.Contains("labelTotalCount \"0 guilds\"", screen);
        Run("call RaidMainWidget.Battle", "until BattleScene 10", "wait 3", "call BattleScene.StartBattle", "until MessageWindow 5");
        Assert.Contains("Label_Content \"Set up your raid team first.\"", player.Run("dump"));
        Run("call MessageWindow.Yes", "until TacticsScene 10", "wait 2", "call FormationGrid.ShowPresetPanel", "call FormationGrid.PresetOffensive",
            "wait 1", "call FormationGrid.SaveTactics", "until BattleScene 10", "wait 3", "call BattleScene.StartBattle",
            "until BattleReportScene 120", "wait 8");
        Assert.Contains("LabelMemberRank \"Rank 1\"", player.Run("dump"));
        Run("call BattleReportScene.Back", "until RaidScene 10", "wait 3");
        screen = player.Run("dump");
        Assert.Contains("labelBattleRemainCount \"2/3\"", screen);
        Assert.Contains("labelTotalCount \"1 guilds\"", screen);
        Assert.Contains("labelGuildName \"[FFD800]Owls[-]\"", screen);
        JsonElement owls = Raid().GetProperty("guilds")[0];
        int point = owls.GetProperty("totalPoint").GetInt32();
        Assert.True(point > 0);
        Assert.Contains("labelTotalPoint \"" + point + "\"", screen);
        Assert.Equal(point, owls.GetProperty("members")[0].GetProperty("point").GetInt32());
        Assert.Equal(point, Guild("Owls").GetProperty("info").GetProperty("weeklyScore").GetInt32());
    }

    [Fact]
    public void TheRewardsOfACompletedRaidAreTakenOnce()
    {
        EnterWithOwls();
        // A battle's end as the battle sends it.
        string uid = RaidScene.Instance.Info.raidUid;
        GameClient.Instance.StartRaidBattle(uid, (type, response) => true);
        GameClient.Instance.EndRaidBattle(uid, 1000, 1000, 0, 0, 0, 0, 0, 1, (type, response) => true);
        Run("wait 2");
        // The raid's open time over.
        string file = Path.Combine(data, "GameServer.json");
        JsonNode state = JsonNode.Parse(ServerAccount());
        state["raid"]["startTime"] = state["raid"]["startTime"].GetValue<long>() - 86400000;
        File.WriteAllText(file, state.ToJsonString());
        player.Start(data);
        Run(LogIn);
        Run(ToRaid);
        Run("call RaidMainWidget.GetRaidReward", "until RaidRewardWindow 10");
        string screen = player.Run("dump");
        Assert.Contains("labelAmt \"+5000\"", screen);
        Assert.Contains("labelAmt \"+20\"", screen);
        Run("call RaidRewardWindow.Close", "wait 1", "until RaidRewardWindow 5");
        Assert.Contains("labelAmt \"+300\"", player.Run("dump"));      // the guild's coin, then its score
        Run("call RaidRewardWindow.Close", "wait 1");
        Assert.Contains("labelAmt \"+500\"", player.Run("dump"));
        Run("call RaidRewardWindow.Close", "wait 1", "call RaidRewardWindow.Close", "wait 3");
        Run("call RaidMainWidget.GetRaidReward", "wait 3");
        Assert.Contains("Notice_Label \"There is no reward to receive.\"", player.Run("dump"));
        JsonElement info = Guild("Owls").GetProperty("info");
        Assert.Equal((300, 1500), (info.GetProperty("guildCoin").GetInt32(), info.GetProperty("totalScore").GetInt32()));
        JsonElement team = JsonDocument.Parse(File.ReadAllText(file)).RootElement.GetProperty("teams")[0];
        Assert.Equal((205000, 120), (team.GetProperty("gold").GetInt32(), team.GetProperty("crystal").GetInt32()));
    }

    [Fact]
    public void NoBattleIsLeftAfterTheLastAndNoneWithoutAGuild()
    {
        EnterWithOwls();
        string uid = RaidScene.Instance.Info.raidUid;
        for (int i = 0; i < 3; i++)
            GameClient.Instance.StartRaidBattle(uid, (type, response) => true);
        Run("wait 2");
        GameClient.Instance.StartRaidBattle(uid, (type, response) => false);
        Run("wait 2");
        Assert.Contains("Notice_Label \"No raid battles are left for now.\"", player.Run("dump"));
        // Red Foxes, outside a guild: the server refuses its battle.
        JsonNode refused = Post("StartRaidBattle", "Red Foxes", "{\"raidUid\":\"" + uid + "\"}");
        Assert.Equal("Raid_NoGuildJoined", refused["errMsg"].GetValue<string>());
        Assert.Equal(3, Raid().GetProperty("guilds")[0].GetProperty("members")[0].GetProperty("battleUsed").GetInt32());
    }
}
