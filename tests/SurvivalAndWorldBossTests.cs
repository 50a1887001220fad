// Survival and the world boss through the Player in-process, on a copy of the shared first start: a survival round's
// score and a battle against the boss (its damage) rank the team; the reward of a finished survival or a completed boss is
// paid once, a second claim refused; a battle against the boss without energy is refused.
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// What the tests share: a session on the first start, changed by a test's own seed.
public abstract class SurvivalAndWorldBossSession : CampSession
{
    protected SurvivalAndWorldBossSession(CampFixture fixture, Func<JsonNode, JsonNode> edit)
        : base(fixture, null, edit == null ? null : s => edit(JsonNode.Parse(s)).ToJsonString()) { }

    protected static readonly string[] ToSurvival = { "call MainScene.ShowBattleMode", "call MoveScene@Survival.OnClick", "until SurvivalScene 10", "wait 3" };
    protected static readonly string[] ToWorldBoss = { "call MainScene.ShowBattleMode", "call MoveScene@WorldBoss.OnClick", "until WorldBossScene 10", "wait 3" };

    // What the server kept of the team in the survival or against the world boss.
    protected JsonElement Kept(string what)
    {
        return JsonDocument.Parse(ServerAccount()).RootElement.GetProperty(what).GetProperty("teams").GetProperty("Iron Wolves");
    }
}

[Collection("Camp")]
public class SurvivalBattleTests : SurvivalAndWorldBossSession
{
    public SurvivalBattleTests(CampFixture fixture) : base(fixture, null) { }

    // A round played as the player plays it: its team set up from the battle's question, each wave started from the
    // prepare menu, up to the round's report.
    [Fact]
    public void ASurvivalRoundsScoreRanksTheTeam()
    {
        Run(ToSurvival);
        string screen = player.Run("dump");
        Assert.Contains("LabelScore \"0\"", screen);
        Assert.Contains("LabelTotalCount \"0 teams competing\"", screen);
        Run("call SurvivalOpenStateWidget.StartBattle", "until BattleScene 10", "wait 3", "call BattleScene.StartBattle", "until MessageWindow 5",
            "call MessageWindow.Yes", "until TacticsScene 10", "wait 2", "call FormationGrid.ShowPresetPanel", "call FormationGrid.PresetOffensive",
            "wait 1", "call FormationGrid.SaveTactics", "until BattleScene 10", "wait 3");
        for (int wave = 0; wave < 3 && UnityEngine.Object.FindObjectOfType<BattleReportScene>() == null; wave++)
        {
            Run("call BattleScene.StartBattle", "wait 2");
            for (int i = 0; i < 120 && UnityEngine.Object.FindObjectOfType<BattlePrepareMenuWidget>() == null
                && UnityEngine.Object.FindObjectOfType<BattleReportScene>() == null; i++)
                Run("wait 1");
            Run("wait 6");
        }
        Run("wait 8");
        Match total = Regex.Match(player.Run("dump"), "LabelTotalScore \"(\\d+) points in all\"");
        Assert.True(total.Success);
        int score = int.Parse(total.Groups[1].Value);
        Assert.True(score > 0);
        Run("call BattleReportScene.Back", "until SurvivalScene 10", "wait 3");
        screen = player.Run("dump");
        Assert.Contains("LabelScore \"" + score + "\"", screen);
        Assert.Contains("LabelTotalCount \"1 teams competing\"", screen);
        Assert.Contains("LabelTeamName \"My team [Iron Wolves]\"", screen);
        Assert.Equal(score, Kept("survival").GetProperty("records")[0].GetInt32());
    }
}

[Collection("Camp")]
public class WorldBossBattleTests : SurvivalAndWorldBossSession
{
    public WorldBossBattleTests(CampFixture fixture) : base(fixture, null) { }

    [Fact]
    public void AWorldBossBattleAddsItsDamageToTheTeamsScoreAndEnergyGoes()
    {
        Run(ToWorldBoss);
        string screen = player.Run("dump");
        Assert.Contains("labelName \"Dragon\"", screen);
        Assert.Contains("labelDecEnergy \"-5\"", screen);
        Run("call WorldBossMainWidget.Battle", "until BattleScene 10", "wait 3", "call BattleScene.StartBattle", "until BattleReportScene 300", "wait 8");
        Assert.Contains("CountingScore [CountingWidget]\n        labelNumber \"+384\"", player.Run("dump"));
        Run("call BattleReportScene.Back", "until WorldBossScene 10", "wait 3");
        screen = player.Run("dump");
        Assert.Contains("Label_TeamName \"Iron Wolves\"", screen);
        Assert.Contains("Label_Score \"384\"", screen);
        Assert.Equal(25, Session.Instance.teamInfo.curEnergy);
        JsonElement kept = Kept("worldBoss");
        Assert.Equal(384, kept.GetProperty("score").GetInt32());
        Assert.Equal(1, kept.GetProperty("battleCount").GetInt32());
    }
}

// A finished survival and a completed world boss that the team fought.
[Collection("Camp")]
public class SurvivalAndWorldBossRewardTests : SurvivalAndWorldBossSession
{
    public SurvivalAndWorldBossRewardTests(CampFixture fixture) : base(fixture, root =>
    {
        long now = TimeUtil.GetCurrentTick();
        root["survival"] = JsonNode.Parse("{\"uid\":\"1\",\"openTime\":" + (now - 86400000 - 60000) + ",\"magicAttrType\":2,\"randSeed\":1,"
            + "\"teams\":{\"Iron Wolves\":{\"score\":120,\"records\":[120],\"rewarded\":false}}}");
        root["worldBoss"] = JsonNode.Parse("{\"uid\":\"1\",\"emergeTime\":" + (now - 3600000 - 60000) + ",\"bossType\":700000,"
            + "\"teams\":{\"Iron Wolves\":{\"score\":384,\"battleCount\":1,\"rewarded\":false}}}");
        return root;
    }) { }

    [Fact]
    public void TheSurvivalRewardOfTheTeamsRankIsPaidOnceAndASecondClaimIsRefused()
    {
        int crystal = Session.Instance.teamInfo.crystal;
        Run(ToSurvival);
        Run("call SurvivalOpenStateWidget.GetReward", "wait 2");
        Assert.Equal(crystal + 30, Session.Instance.teamInfo.crystal);      // the first rank's
        Run("call SurvivalOpenStateWidget.GetReward", "wait 2");
        Assert.Contains("Notice_Label \"There is no survival reward to receive.\"", player.Run("dump"));
        Assert.True(Kept("survival").GetProperty("rewarded").GetBoolean());
    }

    [Fact]
    public void TheWorldBossRewardOfTheTeamsRankIsPaidOnceAndASecondClaimIsRefused()
    {
        int crystal = Session.Instance.teamInfo.crystal;
        Run(ToWorldBoss);
        Run("call WorldBossMainWidget.GetReward", "wait 2");
        Assert.Equal(crystal + 50, Session.Instance.teamInfo.crystal);      // the first rank's
        Run("call WorldBossMainWidget.GetReward", "wait 2");
        Assert.Contains("Notice_Label \"There is no world boss reward to receive.\"", player.Run("dump"));
        Assert.True(Kept("worldBoss").GetProperty("rewarded").GetBoolean());
    }
}

// A team without energy.
[Collection("Camp")]
public class WorldBossEnergyTests : SurvivalAndWorldBossSession
{
    public WorldBossEnergyTests(CampFixture fixture) : base(fixture, root =>
    {
        root["teams"][0]["curEnergy"] = 0;
        root["teams"][0]["lastUseEnergyTime"] = TimeUtil.GetCurrentTick();
        return root;
    }) { }

    [Fact]
    public void AWorldBossBattleWithoutEnergyIsRefused()
    {
        Run(ToWorldBoss);
        Run("call WorldBossMainWidget.Battle", "until BattleScene 10", "wait 3", "call BattleScene.StartBattle", "wait 3");
        Assert.Contains("Notice_Label \"Not enough energy.\"", player.Run("dump"));
        Assert.Equal(0, Kept("worldBoss").GetProperty("battleCount").GetInt32());
    }
}
