// The colosseum through the Player in-process, on a copy of the shared first start: the defense team set up from the
// colosseum's notice, a battle against a team found near the score (its attack team set up from the battle), both
// scores and records, the opponents after it; no battle left of the day.
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

[Collection("Camp")]
public class ColosseumTests : CampSession
{
    public ColosseumTests(CampFixture fixture) : base(fixture) { }

    static readonly string[] ToColosseum = { "call MainScene.ShowBattleMode", "call MoveScene@Colosseum.OnClick", "until ColosseumScene 10",
        "wait 3" };

    // The tactics scene's preset fills the team, which is saved and the tactics scene left.
    static readonly string[] Preset = { "until TacticsScene 10", "wait 2", "call FormationGrid.ShowPresetPanel", "call FormationGrid.PresetOffensive",
        "wait 1", "call FormationGrid.SaveTactics" };

    // The colosseum, whose notice leads to the defense team's tactics, left unsaved with the back key (Don't save; the colosseum asks
    // again), then set up and back.
    void EnterWithDefense()
    {
        Run(ToColosseum);
        Assert.Contains("Notice_Label \"Set up your defense team to enter the colosseum.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "until TacticsScene 10", "wait 2", "key Escape");
        Assert.Contains("Notice_Label \"Save the changes to this formation?\"", player.Run("dump"));
        Run("call EditTacticsConfirmWindow.DontSave", "until ColosseumScene 10", "wait 3", "call NoticeWindow.Close");
        Run(Preset);
        Run("until ColosseumScene 10", "wait 3");
    }

    JsonElement Colosseum(string teamName)
    {
        return JsonDocument.Parse(ServerAccount()).RootElement.GetProperty("colosseum").GetProperty(teamName);
    }

    [Fact]
    public void ABattleAgainstAFoundOpponentChangesBothScoresAndAddsARecord()
    {
        EnterWithDefense();
        Run("key Escape", "until MainScene 10", "wait 2");
        HelperTests.SecondTeam(Run);
        EnterWithDefense();
        string screen = player.Run("dump");
        Assert.Contains("labelRemainBattleCount \"Battles left today: 5/5\"", screen);
        Assert.Contains("labelName \"Iron Wolves\"", screen);
        Run("call UICheckbox@opponentsWidget0.OnClick", "call ColosseumScene.StartBattle", "until BattleScene 10", "wait 3",
            "call BattleScene.StartBattle", "until MessageWindow 5", "call MessageWindow.Yes");
        Run(Preset);
        Run("until BattleScene 10", "wait 3", "call BattleScene.StartBattle", "until BattleReportScene 300", "wait 8");
        Assert.Contains("LabelRank \"Rank ", player.Run("dump"));
        Run("call BattleReportScene.Back", "until ColosseumScene 10", "wait 3");
        screen = player.Run("dump");
        Assert.Contains("labelRemainBattleCount \"Battles left today: 4/5\"", screen);
        Assert.DoesNotContain("labelName \"Iron Wolves\"", screen);     // now in another grade: AI teams only
        Assert.Equal(3, screen.Split("labelName \"AI\"").Length - 1);
        Run("call ColosseumScene.ShowBattleReport", "wait 2");
        Assert.Contains("playerName2 \"Iron Wolves\"", player.Run("dump"));
        string state = ServerAccount();
        foreach (string team in new[] { "Red Foxes", "Iron Wolves" })
        {
            JsonElement record = JsonDocument.Parse(state).RootElement.GetProperty("colosseum").GetProperty(team);
            Assert.NotEqual(0, record.GetProperty("score").GetInt32());
            Assert.Equal("Red Foxes", record.GetProperty("battles")[0].GetProperty("attackTeamName").GetString());
        }
    }

    [Fact]
    public void NoBattleIsLeftAfterTheDaysLastAndTheServerRefusesOne()
    {
        EnterWithDefense();
        Assert.Contains("labelName \"AI\"", player.Run("dump"));
        // The day's battles used up (the team's own state).
        string file = Path.Combine(data, "GameServer.json");
        JsonNode state = JsonNode.Parse(ServerAccount());
        state["colosseum"]["Iron Wolves"]["remainBattleCount"] = 0;
        File.WriteAllText(file, state.ToJsonString());
        player.Start(data);
        Run(LogIn);
        Run(ToColosseum);
        string screen = player.Run("dump");
        Assert.Contains("labelRemainBattleCount \"Battles left today: 0/5\"", screen);
        Assert.Contains("labelNextBattleTime \"No battles left today.\"", screen);
        Run("call ColosseumScene.StartBattle", "wait 2");
        Assert.DoesNotContain("BattleScene", player.Run("dump"));
        // What the retry of a lost battle sends, without a battle left.
        GameClient.Instance.StartColosseumBattle(ColosseumScene.Instance.Info.curColosseumUid, "AI", (type, response) => false);
        Run("wait 2");
        Assert.Contains("Notice_Label \"No colosseum battles are left today.\"", player.Run("dump"));
        Assert.Equal(0, Colosseum("Iron Wolves").GetProperty("remainBattleCount").GetInt32());
    }
}
