// Sweeps with clear cards, an elite stage's battle count, the battle replay and the explorer mode through the Player
// in-process: the sweeps and the replay on the team that has won the first stage with full stars, made VIP 1 (as a
// purchase would) and given clear cards; the explorer on the first start's team.
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

public abstract class SweepSession : AdventureSession
{
    // The team kept by the server: VIP 1, these clear cards and crystal, the elite stage 10010 with no battles left.
    protected SweepSession(CampFixture fixture, int clearCards, int crystal) : base(fixture, fixture.Cleared, state =>
    {
        JsonNode root = JsonNode.Parse(state);
        JsonNode team = root["teams"][0];
        team["vipLevel"] = 1;
        team["clearCard"] = clearCards;
        team["crystal"] = crystal;
        team["stageList"].AsArray().Add(JsonNode.Parse("{\"stageId\":10010,\"lastClearedLevelIdx\":-1,\"ranks\":[0],\"remainBattleCount\":0}"));
        return root.ToJsonString();
    }) { }

    protected static readonly string[] ToStage10 = ToWorldMap.Concat(new[] { "call WorldMapScene.CloseLevelSelect", "wait 1",
        "call WorldMapPointWidget@10.OnClick", "wait 2" }).ToArray();

    protected static readonly string[] ToElite = ToWorldMap.Concat(new[] { "call WorldMapScene.CloseLevelSelect", "call WorldMapScene.ChangeToEliteArea",
        "wait 2", "call WorldMapPointWidget@10010.OnClick", "wait 2" }).ToArray();
}

[Collection("Camp")]
public class SweepTests : SweepSession
{
    public SweepTests(CampFixture fixture) : base(fixture, 2, 100) { }

    [Fact]
    public void ASweepSpendsAClearCardAndTheLastLevelsEnergyAndPaysItsReward()
    {
        Run(ToStage10);
        Run("call LevelSelectWidget.UseClearCard1", "until MessageWindow 5", "call MessageWindow.Yes", "wait 5");
        string screen = player.Run("dump");
        Assert.Contains("labelGainExp \"+450 EXP\"", screen);
        Run("call UseClearCardRewardWidget.Close", "wait 1");
        Assert.Contains("clearCardNum \"1\"", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(1, team.GetProperty("clearCard").GetInt32());
        Assert.Equal(5, team.GetProperty("level").GetInt32());
        Assert.Equal(34, team.GetProperty("curEnergy").GetInt32());
    }

    [Fact]
    public void AnEliteStagesBattleCountIsBoughtBackWithCrystal()
    {
        Run(ToElite);
        Run("call LevelSelectWidget.BuyBattleCount", "until MessageWindow 5");
        Assert.Contains("Label_Content \"Reset the battle count for 50 crystal?\"", player.Run("dump"));
        Run("call MessageWindow.Yes", "wait 2");
        string screen = player.Run("dump");
        Assert.Contains("Notice_Label \"The battle count has been reset.\"", screen);
        Assert.Contains("battleCountNum \"Battles 3/3\"", screen);
        JsonElement team = Team();
        Assert.Equal(50, team.GetProperty("crystal").GetInt32());
        Assert.Equal(3, Stage(team, 10010).GetProperty("remainBattleCount").GetInt32());
    }

    [Fact]
    public void TheReportsReplayPlaysTheBattleAgainToTheSameEnd()
    {
        Run(ToStage10);
        Run(Fight);
        Run("call BattleReportScene.Replay", "until BattleReplayer 10");
        BattleSceneParam param = BattleScene.Instance.param;
        for (int i = 0; i < 120 && BattleScene.Instance.world.accumTick < param.getCurrentReplayLength(); i++) Run("wait 1");
        Run("wait 1");
        Assert.True(param.replayMode);
        Assert.Equal(0, param.worldProxy.getWinTeamFlag());
        string screen = player.Run("dump");
        Assert.True(screen.Contains(string.Format("labelPosition \"{0}/{0}\"", param.getCurrentReplayLength())), screen);
        Run("call BattleReplayer.ExitReplay", "until BattleReportScene 10");
    }
}

[Collection("Camp")]
public class SweepRefusalTests : SweepSession
{
    public SweepRefusalTests(CampFixture fixture) : base(fixture, 0, 10) { }

    [Fact]
    public void ASweepWithoutAClearCardOrStarsAndABuyWithoutCrystalAreRefused()
    {
        Run(ToStage10);
        Run("call LevelSelectWidget.UseClearCard1", "wait 1");
        Assert.Contains("Notice_Label \"You have no clear cards.\"", player.Run("dump"));
        Run("call NoticeWindow.Close");
        GameClient.Instance.UseClearCard(false, 1, 20, null, false, (type, data) => type == ResponseType.OK);
        Run("wait 2");
        Assert.Contains("Notice_Label \"Not all the stars of this area are earned yet.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "call WorldMapScene.CloseLevelSelect", "call WorldMapScene.ChangeToEliteArea", "wait 2",
            "call WorldMapPointWidget@10010.OnClick", "wait 2", "call LevelSelectWidget.BuyBattleCount", "until MessageWindow 5",
            "call MessageWindow.Yes", "wait 5");
        Assert.Contains("LabelTalkText \"Not enough crystal. Buy some in the store?\"", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(10, team.GetProperty("crystal").GetInt32());
        Assert.Equal(0, Stage(team, 10010).GetProperty("remainBattleCount").GetInt32());
    }
}

[Collection("Camp")]
public class ExplorerTests : AdventureSession
{
    public ExplorerTests(CampFixture fixture) : base(fixture, null) { }

    static readonly string[] ToExplorer = { "call MainScene.ShowBattleMode", "call MoveScene@Explorer.OnClick", "until ExplorerScene 10", "wait 2" };

    JsonElement Map(JsonElement team)
    {
        return team.GetProperty("explorerMode");
    }

    [Fact]
    public void AnExplorerBattleClearsItsNodeAndKeepsTheTeamsHp()
    {
        Run(ToExplorer);
        Run("call UIButtonMessage2#1.OnClick", "wait 1");
        Assert.Contains("remainBattleCount \"5\"", player.Run("dump"));
        Run("call ExplorerBattleWidget.StartBattle", "until BattleScene 10", "wait 3", "call BattleScene.StartBattle", "until BattleReportScene 300");
        JsonElement team = Team();
        Assert.Equal(5100, team.GetProperty("gold").GetInt32());
        Assert.Equal((int)Core.ExplorerModeMapNodeSchema.State.Cleared, Map(team).GetProperty("nodes")[1].GetProperty("state").GetInt32());
        Assert.Equal(4, Map(team).GetProperty("battleCount").GetInt32());
        Assert.Equal(4, Map(team).GetProperty("personal").GetArrayLength());
    }

    [Fact]
    public void TheNextTurnAndAResetAreKeptAndASecondResetIsRefused()
    {
        Run(ToExplorer);
        Run("call ExplorerScene.OnNextTurn", "wait 1");
        Assert.Contains("turnLabel \"2/10\"", player.Run("dump"));
        Run("call ExplorerScene.OnReset", "wait 1");
        Assert.Contains("resetLabel \"0\"", player.Run("dump"));
        Run("call ExplorerScene.OnReset", "wait 1");
        string screen = player.Run("dump");
        Assert.Contains("Notice_Label \"No resets are left.\"", screen);
        Assert.Contains("turnLabel \"1/10\"", screen);
        GameClient.Instance.ResetExplorerMode((type, data) => type == ResponseType.OK);
        Run("wait 1");
        Assert.Contains("Notice_Label \"No resets are left.\"", player.Run("dump"));
        JsonElement map = Map(Team());
        Assert.Equal(0, map.GetProperty("resetCount").GetInt32());
        Assert.Equal(1, map.GetProperty("turnCount").GetInt32());
    }
}
