// Achievements and daily quests through the Player in-process, on a copy of the shared first start whose team (made
// level 5, which opens the daily quests) has completed achievement 1 and is on its way in 2, and whose day's quests,
// kept by the server for another hour, hold 2000003 completed, 2000002 under way and 2000001 not begun.
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

[Collection("Camp")]
public class AchievementTests : AdventureSession
{
    public AchievementTests(CampFixture fixture) : base(fixture, null, state =>
    {
        JsonNode root = JsonNode.Parse(state);
        JsonNode team = root["teams"][0];
        team["level"] = 5;
        team["unlock"].AsArray().Add(2);
        team["achievement"] = JsonNode.Parse("[{\"achievementId\":1,\"result\":-98},{\"achievementId\":2,\"result\":3}]");
        team["dailyQuest"] = JsonNode.Parse("[{\"achievementId\":2000003,\"result\":-98},{\"achievementId\":2000002,\"result\":1},{\"achievementId\":2000001,\"result\":0}]");
        root["dailyQuestExpirations"] = new JsonObject { ["Iron Wolves"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 3600000 };
        return root.ToJsonString();
    }) { }

    static int Result(JsonElement list, int id)
    {
        return list.EnumerateArray().First(a => a.GetProperty("achievementId").GetInt32() == id).GetProperty("result").GetInt32();
    }

    [Fact]
    public void ACompletedAchievementPaysItsRewardOnceAndOneUnderWayIsRefused()
    {
        Run("call MoveScene@Achievement.OnClick", "until AchievementScene 10", "wait 2", "call AchievementListWidget.CompleteAchievement @Achievement_1",
            "until RewardWindow 5");
        Assert.Contains("labelAmt \"+500\"", player.Run("dump"));
        GameClient.Instance.CompleteAchievement(2, (type, data) => type == ResponseType.OK);
        Run("wait 2");
        Assert.Contains("Notice_Label \"This is not complete yet.\"", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(5500, team.GetProperty("gold").GetInt32());
        Assert.Equal(Core.AchievementSchema.RESULT_GOT_REWARD, Result(team.GetProperty("achievement"), 1));
        Assert.Equal(3, Result(team.GetProperty("achievement"), 2));
    }

    [Fact]
    public void TheDaysQuestsAreKeptUntilTheyExpireAndACompletedOnePaysItsReward()
    {
        Run("call MoveScene@DailyQuest.OnClick", "until DailyQuestScene 10", "wait 2", "call AchievementListWidget.SelectMenu_DailyQuest", "wait 1");
        Assert.Contains("labelName \"Win 3 adventure battles\"", player.Run("dump"));
        Run("call AchievementListWidget.HandleDailyQuest @Achievement_2000002");
        Assert.Contains("labelDesc \"Win 3 adventure battles\\n[00ff7e]1/3[-]\"", player.Run("dump"));
        Run("call AchievementInfoWidget.Close", "call AchievementListWidget.HandleDailyQuest @Achievement_2000003", "until RewardWindow 5");
        Assert.Contains("labelAmt \"+5\"", player.Run("dump"));
        Run("call RewardWindow.Close", "call DailyRewardWindow.Close", "wait 1", "key Escape", "until MainScene 10", "wait 1");
        Run(ToWorldMap);
        Run(Fight);     // the first level: two monsters defeated, an adventure battle won
        JsonElement team = Team();
        Assert.Equal(105, team.GetProperty("crystal").GetInt32());
        Assert.Equal(Core.AchievementSchema.RESULT_GOT_REWARD, Result(team.GetProperty("dailyQuest"), 2000003));
        Assert.Equal(2, Result(team.GetProperty("dailyQuest"), 2000002));
        Assert.Equal(2, Result(team.GetProperty("dailyQuest"), 2000001));
    }

    [Fact]
    public void ExpiredDailyQuestsAreReplacedByTheDaysPick()
    {
        Run("call MoveScene@DailyQuest.OnClick", "until DailyQuestScene 10", "wait 2");
        player.Stop();
        string file = System.IO.Path.Combine(data, "GameServer.json");
        JsonNode root = JsonNode.Parse(System.IO.File.ReadAllText(file));
        root["dailyQuestExpirations"]["Iron Wolves"] = 0;
        System.IO.File.WriteAllText(file, root.ToJsonString());
        player.Start(data);
        Run(LogIn);
        Run("call MoveScene@DailyQuest.OnClick", "until DailyQuestScene 10", "wait 2");
        JsonElement quests = Team().GetProperty("dailyQuest");
        Assert.Equal(4, quests.GetArrayLength());
        Assert.All(quests.EnumerateArray(), q => Assert.Equal(0, q.GetProperty("result").GetInt32()));
        Assert.Contains(quests.EnumerateArray(), q => q.GetProperty("achievementId").GetInt32() == 2000005);
    }
}
