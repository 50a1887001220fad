// The world map and the adventure battle through the Player in-process, on a copy of the shared first start (or of
// its copy whose team has won the first stage's three levels, and so reached team level 4): areas and levels, the
// login gift, a battle won, lost and continued, the report's ways on, the all-stars reward, the daily login reward.
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

public abstract class AdventureSession : CampSession
{
    protected AdventureSession(CampFixture fixture, string from, System.Func<string, string> edit = null) : base(fixture, from, edit) { }

    protected static readonly string[] ToWorldMap = { "call MainScene.ShowBattleMode", "call MoveScene@WorldMap.OnClick", "until WorldMapScene 10", "wait 3" };

    // The level the level select shows is started and fought to its report (one wave).
    protected static readonly string[] Fight = { "call LevelSelectWidget.StartBattle", "until BattleScene 10", "wait 3",
        "call BattleScene.StartBattle", "until BattleReportScene 300", "wait 3" };

    // The team as the server kept it.
    protected JsonElement Team()
    {
        return JsonDocument.Parse(ServerAccount()).RootElement.GetProperty("teams")[0];
    }

    protected static JsonElement Stage(JsonElement team, int stageId)
    {
        return team.GetProperty("stageList").EnumerateArray().First(s => s.GetProperty("stageId").GetInt32() == stageId);
    }

    protected static LevelWidget Level(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<LevelWidget>().First(l => l.name == name);
    }
}

[Collection("Camp")]
public class AdventureTests : AdventureSession
{
    public AdventureTests(CampFixture fixture) : base(fixture, null) { }

    [Fact]
    public void TheWorldMapShowsItsAreasTheLevelsOpenToTheTeamAndTheLockedOnes()
    {
        Run(ToWorldMap);
        string screen = player.Run("dump");
        Assert.Contains("labelAreaName \"Green Valley\"", screen);
        Assert.Contains("labelMapName \"Forest Road\"", screen);
        Assert.False(Level("Level_1").IsLocked);
        Assert.True(Level("Level_2").IsLocked);
        Run("call WorldMapScene.CloseLevelSelect", "call WorldMapScene.ChangeToEliteArea", "wait 2", "call WorldMapPointWidget@10010.OnClick", "wait 1");
        Assert.Contains("labelAreaName \"Green Valley (Elite)\"", player.Run("dump"));
        Assert.Null(UnityEngine.Object.FindObjectOfType<LevelSelectWidget>());
        Run("call WorldMapScene.ChangeToDungeonArea", "until WorldMapScene.DungeonLockedUI 2");
    }

    [Fact]
    public void TheAttendanceGiftIsMailedOnceADay()
    {
        Run(ToWorldMap);
        Assert.Single(Team().GetProperty("mailList").EnumerateArray(), m => m.GetProperty("title").GetString() == "Attendance gift");
        player.Start(data);
        Run(LogIn);
        Run(ToWorldMap);
        Assert.Single(Team().GetProperty("mailList").EnumerateArray(), m => m.GetProperty("title").GetString() == "Attendance gift");
    }

    [Fact]
    public void AWonBattleClearsTheLevelAndPaysItsReward()
    {
        Run(ToWorldMap);
        Run(Fight);
        Run("call BattleRewardWidget.OnBackButton", "wait 3");
        Assert.Contains("labelGold \"+100\"", player.Run("dump"));
        Run("call BattleReportScene.ShowDetailResult", "wait 1");
        Assert.Contains("labelMemberCount \"4\"", player.Run("dump"));
        JsonElement team = Team();
        JsonElement stage = Stage(team, 10);
        Assert.Equal(0, stage.GetProperty("lastClearedLevelIdx").GetInt32());
        Assert.True(stage.GetProperty("ranks")[0].GetInt32() > 0);
        Assert.Equal(5100, team.GetProperty("gold").GetInt32());
        Assert.Equal(10, team.GetProperty("exp").GetInt32());
        Assert.Equal(27, team.GetProperty("curEnergy").GetInt32());
        Assert.All(team.GetProperty("monsters").EnumerateArray(), m => Assert.Equal(30, m.GetProperty("exp").GetInt32()));
    }

    [Fact]
    public void TheReportGoesOnToTheNextLevelAndBackToTheMap()
    {
        Run(ToWorldMap);
        Run(Fight);
        Run("call BattleReportScene.MoveToNextStage", "until BattleScene 10", "wait 3");
        Assert.Equal(1, ((AdventureBattleSceneParam)UnityEngine.Object.FindObjectOfType<BattleScene>().param).LevelIdx);
        Run("call BattleScene.StartBattle", "until BattleReportScene 300", "wait 3", "call BattleReportScene.Back", "until WorldMapScene 10", "wait 3");
        Assert.False(Level("Level_3").IsLocked);
        Assert.Equal(1, Stage(Team(), 10).GetProperty("lastClearedLevelIdx").GetInt32());
    }

    [Fact]
    public void InBattleFastPlayWaitsForLevelEightAutoPlayIsKeptAndLeavingReturnsToTheMap()
    {
        Run(ToWorldMap);
        Run("call LevelSelectWidget.StartBattle", "until BattleScene 10", "wait 3", "call BattleGameMenuWidget.SetCheckedFast",
            "call BattleGameMenuWidget.PressedToggleAutoPlay");
        Assert.Contains("TipsLable \"Fast play opens at team level 8.\"", player.Run("dump"));
        Assert.False(UnityEngine.Object.FindObjectOfType<BattleScene>().fastMode);
        Assert.True(LocalSaveData.AutoPlay);
        Run("call BattlePlayer.Exit", "until MessageWindow 5", "call MessageWindow.Yes", "until WorldMapScene 10");
        Assert.Equal(30, Team().GetProperty("curEnergy").GetInt32());
    }

    [Fact]
    public void ALockedLevelCannotBeStarted()
    {
        Run(ToWorldMap);
        Run("call LevelSelectWidget.SelectLevel @Level_3", "call LevelSelectWidget.StartBattle", "until BattleScene 10", "wait 3",
            "call BattleScene.StartBattle", "wait 2");
        Assert.Contains("Notice_Label \"This level is not open yet.\"", player.Run("dump"));
        Assert.Equal(30, Team().GetProperty("curEnergy").GetInt32());
    }

    [Fact]
    public void TheAllStarsRewardIsRefusedBeforeTheAreasStarsAreEarned()
    {
        Run(ToWorldMap);
        Run("call WorldMapScene.CloseLevelSelect", "wait 1", "call WorldMapScene.GetAllStarReward", "wait 1");
        Assert.Contains("Notice_Bottom \"Stars earned: 0\"", player.Run("dump"));
        Assert.Equal(100, Team().GetProperty("crystal").GetInt32());
    }
}

[Collection("Camp")]
public class ClearedStageTests : AdventureSession
{
    public ClearedStageTests(CampFixture fixture) : base(fixture, fixture.Cleared) { }

    [Fact]
    public void TheDailyLoginRewardIsOfferedOnceADay()
    {
        Run("until DailyRewardWindow 5", "call DailyRewardWindow.RequestGetReward", "until RewardWindow 10");
        JsonElement team = Team();
        Assert.Equal(6420, team.GetProperty("gold").GetInt32());
        Assert.Equal(1, team.GetProperty("dailyRewardCounter").GetInt32());
        player.Start(data);
        Run(LogIn);
        Run("wait 2");
        Assert.Null(UnityEngine.Object.FindObjectOfType<DailyRewardWindow>());
    }

    [Fact]
    public void TheAllStarsRewardIsPaidOnce()
    {
        Run(ToWorldMap);
        Run("call WorldMapScene.CloseLevelSelect", "wait 1", "call WorldMapScene.GetAllStarReward", "wait 1");
        Assert.Contains("Notice_Bottom \"The reward is yours!\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "call WorldMapScene.GetAllStarReward", "wait 1");
        Assert.Contains("Notice_Label \"奖励已领取\"", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(130, team.GetProperty("crystal").GetInt32());
        Assert.True(team.GetProperty("stageRewardInfo")[0].GetProperty("isReceived").GetBoolean());
    }

    [Fact]
    public void ALostBattleClearsNothingContinuingCostsCrystalAndNoEnergyLeftIsRefused()
    {
        Run(ToWorldMap);
        Run("call WorldMapScene.CloseLevelSelect", "wait 1", "call WorldMapPointWidget@20.OnClick", "wait 2", "call LevelSelectWidget.StartBattle",
            "until BattleScene 10", "wait 3", "call BattleScene.StartBattle", "until BattlePlayer.DefeatMenu 200", "wait 2");
        Assert.Contains("LabelContinueCost \"-10\"", player.Run("dump"));
        Run("call BattlePlayer.Continue", "wait 2", "call BattleScene.StartBattle", "until BattlePlayer.DefeatMenu 200", "wait 2",
            "call BattlePlayer.GoToReport", "until BattleReportScene 20", "wait 3", "call BattleReportScene.Retry", "until BattleScene 10",
            "wait 3", "call BattleScene.StartBattle", "wait 2");
        Assert.Contains("Notice_Label \"Not enough energy.\"", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(-1, Stage(team, 20).GetProperty("lastClearedLevelIdx").GetInt32());
        Assert.Equal(90, team.GetProperty("crystal").GetInt32());
        Assert.Equal(13, team.GetProperty("curEnergy").GetInt32());
    }
}

[Collection("Camp")]
public class HelperTests : AdventureSession
{
    public HelperTests(CampFixture fixture) : base(fixture, null) { }

    internal delegate string Commands(params string[] commands);

    // A second account on this device's server: the cached account cleared at the login screen, then the first start's
    // way to a new team, "Red Foxes" (the phone number asked on its first Camp declined), through a test's Run.
    internal static void SecondTeam(Commands Run)
    {
        Run("call OptionButton.ShowOptionWindow", "call OptionWindow.LogoutFacebook", "call MessageWindow.Yes", "until LoginScene", "wait 2",
            "call OptionWindow.Close", "call LoginScene.GuiClearAccountCache", "until LoginScene 10", "wait 2", "call LoginScene.GuiSdkLogin",
            "until ServerListWidget 10", "call ServerListWidget.Login");
        string[] firstStart = File.ReadAllLines(Path.Combine(StartPathTests.Scripts, "first-start.txt"));
        Run(firstStart.Skip(System.Array.IndexOf(firstStart, "until CreateAccountLimitNoticeWindow")).Where(l => l != "quit")
            .Select(l => l.Replace("Iron Wolves", "Red Foxes")).ToArray());
        Run("until PhoneNumberWindow 5", "call PhoneNumberWindow.OnCancel", "call MessageWindow.Yes", "wait 2");
    }

    [Fact]
    public void AnotherTeamHelpsInTheBattleAndIsAskedToBeAFriend()
    {
        SecondTeam(Run);
        Run(ToWorldMap);
        Run("call LevelSelectWidget.StartBattle", "until BattleScene 10", "wait 3", "call BattlePlayer.SelectHelper", "wait 2");
        Assert.Contains("labelName \"Iron Wolves\"", player.Run("dump"));
        Run("call HelperCallWidget.Select @[0]", "call HelperCallWidget.Confirm", "wait 3");
        Assert.Contains("LabelBattlePower0 \"1744\"", player.Run("dump"));
        Run("call BattleScene.StartBattle", "until HelperAddWindow 300", "call HelperAddWindow.AddHelperToFriendList", "wait 2");
        Assert.Contains("Notice_Label \"A friend request was sent to Iron Wolves.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "until BattleReportScene 20");
        JsonElement helped = JsonDocument.Parse(ServerAccount()).RootElement.GetProperty("teams").EnumerateArray()
            .First(t => t.GetProperty("_id").GetString() == "Iron Wolves");
        Assert.Contains(helped.GetProperty("mailList").EnumerateArray(), m => m.GetProperty("mailType").GetInt32() == (int)MailType.RequestFriend
            && m.GetProperty("sender").GetString() == "Red Foxes");
    }
}
