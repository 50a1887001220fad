// The account and the options, reached from the Camp's option button and the info bar's cash store, through the
// Player in-process on a copy of the shared first start.
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("Camp")]
public class AccountTests : CampSession
{
    public AccountTests(CampFixture fixture) : base(fixture) { }

    static readonly string[] OpenOptions = { "call OptionButton.ShowOptionWindow", "until OptionWindow" };

    // The server made the account's password: the player sets one up before changing it.
    static readonly string[] SetUpPassword = OpenOptions.Concat(new[] { "call OptionWindow.ChangePassword", "until SetupAccountWindow",
        "set SetupAccountWindow.labelPw first123", "call SetupAccountWindow.Ok", "call AccountConfirmWindow.Ok", "wait 1" }).ToArray();

    static string[] ChangePassword(string oldPassword)
    {
        return new[] { "call OptionWindow.ChangePassword", "until ChangePasswordWindow", "set ChangePasswordWindow.labelOldPw " + oldPassword,
            "set ChangePasswordWindow.labelNewPw second12", "call ChangePasswordWindow.Ok", "call AccountConfirmWindow.Ok", "wait 1" };
    }

    static readonly string[] OpenCouponWindow = { "call CashStoreWindowShow.OnClick", "until CashStoreWindow 10",
        "call CashStoreWindow.OpenCouponInputWidget", "until CouponWindow" };

    [Fact]
    public void ThePasswordIsSetUpThenChangedAndTheNextLoginUsesIt()
    {
        Run(SetUpPassword);
        Run(ChangePassword("first123"));
        Assert.Contains("Notice_Label \"The password has been changed.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "call OptionWindow.LogoutFacebook", "call MessageWindow.Yes", "until LoginScene", "wait 2",
            "call LoginScene.GuiSdkLogin");
        Run(LogIn);
        Assert.Contains("labelTeamName \"Iron Wolves\"", player.Run("dump"));
        Assert.Contains("\"password\":\"second12\"", ServerAccount());
    }

    [Fact]
    public void AWrongOldPasswordIsRefusedAndTheServerKeepsThePassword()
    {
        Run(SetUpPassword);
        Run(ChangePassword("wrong123"));
        Assert.Contains("Notice_Label \"The old password is wrong.\"", player.Run("dump"));
        Assert.Contains("\"password\":\"first123\"", ServerAccount());
    }

    [Fact]
    public void DeletingTheAccountRemovesItAndItsTeamAndTheNextLoginMakesANewOne()
    {
        Run(OpenOptions);
        Run("call OptionWindow.DeleteAccount", "until MessageWindow");
        Assert.StartsWith("not called", player.Run("call MessageWindow.Yes"));
        Run("wait 11", "call MessageWindow.Yes", "wait 1");
        Assert.Contains("Label_Content \"Really delete the account? You can make a new one afterwards.\"", player.Run("dump"));
        Run("call MessageWindow.Yes", "wait 1");
        Assert.Contains("Notice_Label \"The account has been deleted.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "until LoginScene", "wait 2", "call LoginScene.GuiSdkLogin", "until ServerListWidget 10",
            "call ServerListWidget.Login", "until CreateAccountLimitNoticeWindow 10");
        string server = ServerAccount();
        Assert.Contains("\"accounts\":[]", server);
        Assert.Contains("\"teams\":[]", server);
    }

    [Fact]
    public void TheSoundBatteryAndPushOptionsAreKeptOverARestart()
    {
        Run(OpenOptions);
        Run("set OptionWindow.toggleMusic false", "call OptionWindow.ToggleMusic", "set OptionWindow.toggleSoundFx false",
            "call OptionWindow.ToggleSoundFX", "set OptionWindow.toggleConserveBattery true", "call OptionWindow.ToggleConserveBattery",
            "set OptionWindow.toggleNotification false", "call OptionWindow.ToggleNotification", "wait 1", "call OptionWindow.Close");
        Assert.Contains("\"pushActive\":true", ServerAccount());
        player.Start(data);
        Run(LogIn);
        Run(OpenOptions);
        Run("wait 1");
        OptionWindow window = Object.FindObjectOfType<OptionWindow>();
        Assert.False(window.toggleMusic.isChecked);
        Assert.False(window.toggleSoundFx.isChecked);
        Assert.True(window.toggleConserveBattery.isChecked);
        Assert.False(window.toggleNotification.isChecked);
        Assert.Equal(20, Application.targetFrameRate);
    }

    [Fact]
    public void ACouponSendsItsMailsWhichTheMailSceneShows()
    {
        Run(OpenCouponWindow);
        Run("set CouponWindow.inputCode WELCOME2026", "call CouponWindow.UseCoupon", "wait 1");
        Assert.Contains("Notice_Label \"The coupon's gifts have been sent to your mail.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "call CashStoreWindow.Close", "call MoveScene@Mail.OnClick", "until MailScene 10", "wait 2");
        Assert.Equal(2, player.Run("dump").Split("labelTitle \"Welcome coupon\"").Length - 1);
    }

    [Fact]
    public void AnUnknownCouponAndACouponUsedTwiceAreRefused()
    {
        Run(OpenCouponWindow);
        Run("set CouponWindow.inputCode NOSUCHCODE", "call CouponWindow.UseCoupon", "wait 1");
        Assert.Contains("Notice_Label \"This coupon code is not valid.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "set CouponWindow.inputCode WELCOME2026", "call CouponWindow.UseCoupon", "wait 1",
            "call NoticeWindow.Close");
        Run(OpenCouponWindow.Skip(2).ToArray());
        Run("set CouponWindow.inputCode WELCOME2026", "call CouponWindow.UseCoupon", "wait 1");
        Assert.Contains("Notice_Label \"This coupon has already been used.\"", player.Run("dump"));
        Assert.Equal(2, ServerAccount().Split("Welcome coupon").Length - 1);
    }
}
