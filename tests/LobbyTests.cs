// The lobby's daily content through the Player in-process, on a copy of the shared first start: energy and gold
// bought with crystal from the info bar, the daily roulette, the player rankings, the VIP rewards, the event banners,
// the activity panel, a scripted game event.
using System.Linq;
using System.Text.Json;
using Xunit;

[Collection("Camp")]
public class LobbyTests : CampSession
{
    public LobbyTests(CampFixture fixture) : base(fixture) { }

    JsonElement Team()
    {
        return JsonDocument.Parse(ServerAccount()).RootElement.GetProperty("teams")[0];
    }

    [Fact]
    public void TheInfoBarBuysEnergyAndGoldWithCrystal()
    {
        Run("call InfoBar.BuyEnergy", "until MessageWindowEx 5");
        Assert.Contains("Label_Content \"Buy 30 energy for 10 crystal?\"", player.Run("dump"));
        Run("call MessageWindowEx.Yes", "wait 2", "call NoticeWindow.Close", "call InfoBar.BuyGold", "call MessageWindowEx.Yes", "wait 2");
        string screen = player.Run("dump");
        Assert.Contains("Notice_Label \"You got 10000 gold.\"", screen);
        Assert.Contains("labelEnergy \"60/30\"", screen);
        JsonElement team = Team();
        Assert.Equal(80, team.GetProperty("crystal").GetInt32());
        Assert.Equal(60, team.GetProperty("curEnergy").GetInt32());
        Assert.Equal(15000, team.GetProperty("gold").GetInt32());
    }

    [Fact]
    public void APurchaseBeyondTheCrystalHeldIsRefused()
    {
        foreach (int i in Enumerable.Range(0, 4))
            Run("call InfoBar.BuyGold", "call MessageWindowEx.Yes", "wait 2", "call NoticeWindow.Close");
        Run("call InfoBar.BuyGold", "call MessageWindowEx.Yes", "until DialogWidget 5", "wait 5");
        Assert.Contains("LabelTalkText \"Not enough crystal. Buy some in the store?\"", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(0, team.GetProperty("crystal").GetInt32());
        Assert.Equal(4, team.GetProperty("buyGoldTimes").GetInt32());
    }

    [Fact]
    public void TheDailyRouletteSpinsOnceADayAndMailsThePrize()
    {
        Run("call MainScene.ShowDailyRoulette", "until DailyRouletteWindow 5", "wait 1");
        Assert.Contains("label \"x500\"", player.Run("dump"));
        Run("call DailyRouletteWindow.StartRoulette", "until DailyRouletteWindow.startBtnDisable 2", "wait 40");
        Assert.Contains("Notice_Label \"Your prize has been sent to your mail.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "call DailyRouletteWindow.StartRoulette", "wait 2");
        Assert.Contains("Notice_Label \"No spins are left today.\"", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(0, team.GetProperty("dailyRouletteChances").GetInt32());
        Assert.Single(team.GetProperty("mailList").EnumerateArray(), m => m.GetProperty("title").GetString() == "Daily roulette");
    }

    [Fact]
    public void TheRankingsListTheServersTeamsByPowerAndStars()
    {
        Run("call MainScene.ShowRanking", "until PlayerRankListPanel 5", "wait 2");
        string screen = player.Run("dump");
        Assert.Contains("labelName \"Iron Wolves\"", screen);
        Assert.Contains("labelBattlePower \"1441\"", screen);
        Assert.Contains("selfInfoText \"当前排名：1\"", screen);
        Run("call PlayerRankListPanel.ChangeToStage", "wait 2");
        Assert.Contains("selfInfoText \"当前闯关星级：0 排名1\"", player.Run("dump"));
    }

    [Fact]
    public void AVipRewardOfALevelNotReachedIsRefused()
    {
        Run("call CashStoreWindowShow.OnClick", "until CashStoreWindow 10", "call CashStoreWindow.ShowVipPanel", "until VipDetailsWindow 5", "wait 1");
        string screen = player.Run("dump");
        Assert.Contains("blinkLabel \"尚未达到VIP 1\"", screen);
        Assert.Contains("labelName \"10000 gold\"", screen);
        Run("call VipDetailsWindow.GetVipLevelReward", "wait 2");
        Assert.Contains("Notice_Label \"Your VIP level is not high enough yet.\"", player.Run("dump"));
        Assert.Equal(0, Team().GetProperty("vipReward").GetArrayLength());
    }

    [Fact]
    public void TheEventBannerShowsTheServersImageAndItsButtonsOpenTheCouponAndTheStore()
    {
        player.Stop();
        player.Start(data);
        Run(ToCamp);
        Run("until EventImageWindow 5", "until EventImageWindow.texEventImage 5");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<EventImageWindow>().texEventImage.mainTexture);
        Run("call EventImageWindow.Close", "call EventImageWindow.OnLeftAction @0", "until CouponWindow 1", "call CouponWindow.Close");
        player.Stop();
        player.Start(data);
        Run(ToCamp);
        Run("until EventImageWindow 5", "call EventImageWindow.Close", "call EventImageWindow.OnRightAction @0", "until CashStoreWindow 5");
    }

    // The activity panel's item lists hold their item template first, then the items (#1 the first item).
    [Fact]
    public void TheActivitiesGiveTheSignInTheLoginDaysAndTheLimitTimeRewardsOnce()
    {
        Run("call MainScene.ShowActivity", "until ActivityPanel 5", "wait 2", "call ActivityPanel.RequestSignInReward", "wait 3");
        Assert.Contains("signInDaysText \"已签到[FFFF00]1天[-]\"", player.Run("dump"));
        Run("call RewardWindow.Close", "call ActivityPanel.RequestSignInReward", "wait 2");
        Assert.Contains("Notice_Label \"This reward has already been received.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "call ActivityPanel.ChangeToLoginReward", "wait 2", "call LoginActivityRewardWidget#1.OnClickRewardBtn", "wait 2",
            "call ActivityPanel.ChangeToAciheveMent", "wait 2", "call LimitTimeActivityWidget#1.OnClickGetRewardBtn", "wait 2");
        JsonElement team = Team();
        Assert.Equal(8000, team.GetProperty("gold").GetInt32());
        Assert.Equal(100, team.GetProperty("crystal").GetInt32());
        Assert.Equal(30, team.GetProperty("mailList").EnumerateArray().Single(m => m.GetProperty("title").GetString() == "Activity reward")
            .GetProperty("crystal").GetInt32());
    }

    [Fact]
    public void AScriptedEventRunsItsBattleAndPaysItsCrystalOnce()
    {
        Run("call MainScene.ShowCombatSelect", "call MoveScene@SkillLearn.OnClick", "until SkillLearnScene 10", "until DialogWidget 10", "wait 10");
        Assert.Contains("LabelTalkText \"A goblin band is spying on the training grounds! Drive them off!\"", player.Run("dump"));
        Run("call DialogWidget.OnNext", "until BattleScene 10", "wait 3", "call BattleScene.StartBattle", "until WorldMapScene 300", "wait 2");
        player.Stop();
        player.Start(data);
        Run(LogIn);
        Run("call MainScene.ShowCombatSelect", "call MoveScene@SkillLearn.OnClick", "until SkillLearnScene 10", "wait 3");
        Assert.Null(UnityEngine.Object.FindObjectOfType<DialogWidget>());
        JsonElement team = Team();
        Assert.Equal(110, team.GetProperty("crystal").GetInt32());
        Assert.Contains(team.GetProperty("gameEventList").EnumerateArray(), e => e.GetProperty("gameEventId").GetInt32() == 101
            && e.GetProperty("completed").GetBoolean());
    }
}
