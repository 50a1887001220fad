// The Camp lobby through the Player in-process: moving to a scene and back with the back key, and the back key's quit
// dialog. The account and team are made once (first-start.txt); each test starts from a copy of that data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class CampFixture : IDisposable
{
    public readonly string Data = Path.Combine(Path.GetTempPath(), "player-camp-" + Guid.NewGuid().ToString("N"));

    public CampFixture()
    {
        Player.Player player = new Player.Player();
        player.Start(Data);
        try { StartPathTests.Run(player, File.ReadAllLines(Path.Combine(StartPathTests.Scripts, "first-start.txt")).Where(l => l != "quit")); }
        finally { player.Stop(); }
    }

    public void Dispose() { Directory.Delete(Data, true); }
}

public class CampTests : IClassFixture<CampFixture>, IDisposable
{
    readonly string data = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
    readonly StringWriter output = new StringWriter();
    readonly Player.Player player = new Player.Player();

    // Starts the game on a copy of the fixture's data and enters the Camp.
    public CampTests(CampFixture fixture)
    {
        Directory.CreateDirectory(data);
        foreach (string file in Directory.GetFiles(fixture.Data, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(data, Path.GetRelativePath(fixture.Data, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
        player.Out = output;
        player.Start(data);
        StartPathTests.Run(player, new[] { "until ServerListWidget 10", "call ServerListWidget.Login", "until LoginScene.loginSuccessUI",
            "call LoginScene.GuiEnterTeam", "until MainScene 10", "wait 2" });
    }

    public void Dispose()
    {
        player.Stop();
        Directory.Delete(data, true);
    }

    // The account as the server kept it (written when the server stops).
    string ServerAccount()
    {
        player.Stop();
        return File.ReadAllText(Path.Combine(data, "GameServer.json"));
    }

    [Fact]
    public void AMoveSceneButtonLoadsItsSceneAndTheBackKeyReturnsToTheCamp()
    {
        StartPathTests.Run(player, new[] { "call MainScene.ShowBattleMode", "call MoveScene@Explorer.OnClick", "until ExplorerScene 10", "wait 2" });
        Assert.Contains("== scene Login: ExplorerScene", output.ToString());
        StartPathTests.Run(player, new[] { "key Escape", "until MainScene 10", "wait 2" });
        Assert.Contains("labelTeamName \"Iron Wolves\"", player.Run("dump"));
        Assert.Contains("\"scene\":\"Camp\"", ServerAccount());
    }

    [Fact]
    public void TheBackKeysQuitDialogStaysOnNoAndLeavesTheTeamAndQuitsOnYes()
    {
        StartPathTests.Run(player, new[] { "key Escape", "until MessageWindow 5" });
        Assert.Contains("Label_Content \"Do you want to quit the game?\"", player.Run("dump"));
        StartPathTests.Run(player, new[] { "call MessageWindow.No", "wait 1" });
        Assert.False(player.Quit);
        Assert.DoesNotContain("MessageWindow", player.Run("dump"));
        StartPathTests.Run(player, new[] { "key Escape", "until MessageWindow 5", "call MessageWindow.Yes", "wait 5" });
        Assert.True(player.Quit);
        Assert.Contains("\"enteredTeam\":null", ServerAccount());
    }
}
