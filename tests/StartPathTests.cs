// The start path driven through the Player in-process (the engine stand-in's state is static: one test at a time).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartPathTests : IDisposable
{
    readonly List<string> folders = new List<string>();
    internal static readonly string Scripts = Path.Combine(Path.GetDirectoryName(EngineHost.ResourcesRoot), "stubs", "Player", "scripts");

    // The first start's script up to the team name widget.
    static IEnumerable<string> ToTeamName()
    {
        string[] lines = File.ReadAllLines(Path.Combine(Scripts, "first-start.txt"));
        return lines.Take(Array.IndexOf(lines, "until CreateTeamNameWidget") + 2);
    }

    // Runs the commands; every one must succeed. Answers the last result.
    internal static string Run(Player.Player player, IEnumerable<string> commands)
    {
        string result = null;
        foreach (string command in commands)
        {
            string r = player.Run(command);
            if (r == null) continue;
            Assert.False(r.StartsWith("timeout") || r.StartsWith("failed") || r.StartsWith("unknown"), command + ": " + r);
            result = r;
        }
        return result;
    }

    static string Play(string data, string script)
    {
        Player.Player player = new Player.Player();
        player.Start(data);
        try { return Run(player, File.ReadAllLines(Path.Combine(Scripts, script)).Where(l => l != "quit").Concat(new[] { "dump" })); }
        finally { player.Stop(); }
    }

    string NewFolder()
    {
        folders.Add(Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N")));
        return folders[folders.Count - 1];
    }

    public void Dispose() { foreach (string folder in folders) Directory.Delete(folder, true); }

    [Fact]
    public void FirstStartCreatesTheAccountAndTeamAndEntersTheCamp()
    {
        string screen = Play(NewFolder(), "first-start.txt");
        Assert.Contains("MainScene(Clone) [MainScene]", screen);
        Assert.Contains("labelTeamName \"Iron Wolves\"", screen);
    }

    [Fact]
    public void ReturnLogsTheSavedAccountInToTheCampAndLogsOut()
    {
        string data = NewFolder();
        Play(data, "first-start.txt");
        Player.Player player = new Player.Player();
        player.Start(data);
        try
        {
            Run(player, new[] { "until ServerListWidget 10", "call ServerListWidget.Login", "until LoginScene.loginSuccessUI", "call LoginScene.GuiEnterTeam" });
            Assert.StartsWith("MainScene after", player.Run("until MainScene 10"));
            Assert.Contains("labelTeamName \"Iron Wolves\"", player.Run("dump"));
            Run(player, new[] { "call OptionButton.ShowOptionWindow", "call OptionWindow.LogoutFacebook", "until MessageWindow", "call MessageWindow.Yes", "until LoginScene" });
            Assert.DoesNotContain("MainScene", player.Run("dump"));
        }
        finally { player.Stop(); }
    }

    [Fact]
    public void TheBackKeyOnTheLoginScreenAsksAndQuits()
    {
        Player.Player player = new Player.Player();
        player.Start(NewFolder());
        try
        {
            Run(player, new[] { "until LoginScene 10", "wait 1", "key Escape", "until MessageWindow 5" });
            Assert.Contains("Label_Content \"Do you want to quit the game?\"", player.Run("dump"));
            Run(player, new[] { "call MessageWindow.Yes", "wait 1" });
            Assert.True(player.Quit);
        }
        finally { player.Stop(); }
    }

    [Fact]
    public void TeamNamesOnTheWordListAreRefusedBeforeAnyRequest()
    {
        Player.Player player = new Player.Player();
        player.Start(NewFolder());
        try
        {
            Run(player, ToTeamName());
            Run(player, new[] { "set CreateTeamNameWidget.inputTeamName GMwolf", "call CreateTeamNameWidget.CreateTeam", "wait 2" });
            string screen = player.Run("dump");
            Assert.Contains("Notice_Label \"This team name is not allowed. Please choose another.\"", screen);
            Assert.Contains("CreateTeamWidget [CreateTeamNameWidget]", screen);
        }
        finally { player.Stop(); }
    }

    [Fact]
    public void ATeamNameTheServerRefusesShowsItsErrorAndStaysOnTheName()
    {
        Player.Player player = new Player.Player();
        player.Start(NewFolder());
        try
        {
            Run(player, ToTeamName());
            Run(player, new[] { "set CreateTeamNameWidget.inputTeamName The Iron Wolves", "call CreateTeamNameWidget.CreateTeam", "wait 2" });
            string screen = player.Run("dump");
            Assert.Contains("Notice_Label \"A team name must be 2 to 12 characters long.\"", screen);
            Assert.Contains("CreateTeamWidget [CreateTeamNameWidget]", screen);
            Run(player, new[] { "call NoticeWindow.Close", "set CreateTeamNameWidget.inputTeamName Iron Wolves", "call CreateTeamNameWidget.CreateTeam",
                "until DialogWidget", "wait 10", "call DialogWidget.OnNext", "until MainScene" });
        }
        finally { player.Stop(); }
    }

    [Fact]
    public void TheFirstCampAsksForAPhoneNumberAndTheServerKeepsIt()
    {
        string data = NewFolder();
        Player.Player player = new Player.Player();
        player.Start(data);
        try
        {
            Run(player, File.ReadAllLines(Path.Combine(Scripts, "first-start.txt")).Where(l => l != "quit"));
            Run(player, new[] { "until PhoneNumberWindow 5", "call PhoneNumberWindow.OnOK", "wait 1" });
            Assert.Contains("Notice_Label \"전화번호를 입력해주십시오.\"", player.Run("dump"));
            Run(player, new[] { "call NoticeWindow.Close", "set PhoneNumberWindow.inputNumber 01012345678", "call PhoneNumberWindow.OnOK",
                "until MessageWindow", "call MessageWindow.Yes", "until DialogWidget", "wait 5" });
            Assert.Contains("LabelTalkText \"Thank you! The coupon will be sent to your phone.\"", player.Run("dump"));
        }
        finally { player.Stop(); }
        Assert.Contains("\"phoneNumber\":\"01012345678\"", File.ReadAllText(Path.Combine(data, "GameServer.json")));
    }

    [Fact]
    public void TheChatMonitorToolOpensItsChatWindowOnTheChatServer()
    {
        Player.Player player = new Player.Player();
        player.Start(NewFolder());
        try
        {
            Run(player, new[] { "until LoginScene 10", "load MonitoringTool", "until ChatWindow 5", "wait 5" });
            Assert.Contains("You entered channel 1.", player.Run("dump"));
        }
        finally { player.Stop(); }
    }
}
