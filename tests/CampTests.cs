// The Camp lobby through the Player in-process: moving to a scene and back with the back key, and the back key's quit
// dialog. The account and team are made once (first-start.txt); each test starts from a copy of that data folder (or
// of the fixture's copy whose team has cleared the first stage).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

public class CampFixture : IDisposable
{
    public readonly string Data = Path.Combine(Path.GetTempPath(), "player-camp-" + Guid.NewGuid().ToString("N"));
    string cleared;

    public CampFixture()
    {
        Play(Data, "first-start.txt");
    }

    // A copy of Data whose team has won the first stage's three levels (world-map.txt), made when first asked for.
    public string Cleared
    {
        get
        {
            if (cleared != null) return cleared;
            string folder = Path.Combine(Path.GetTempPath(), "player-cleared-" + Guid.NewGuid().ToString("N"));
            Copy(Data, folder);
            Play(folder, "world-map.txt");
            return cleared = folder;
        }
    }

    static void Play(string data, string script)
    {
        Player.Player player = new Player.Player();
        player.Start(data);
        try { StartPathTests.Run(player, File.ReadAllLines(Path.Combine(StartPathTests.Scripts, script)).Where(l => l != "quit")); }
        finally { player.Stop(); }
    }

    public static void Copy(string from, string to)
    {
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            string copy = Path.Combine(to, Path.GetRelativePath(from, file));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            File.Copy(file, copy);
        }
    }

    public void Dispose()
    {
        Directory.Delete(Data, true);
        if (cleared != null) Directory.Delete(cleared, true);
    }
}

// The test classes that share one first start.
[CollectionDefinition("Camp")]
public class CampCollection : ICollectionFixture<CampFixture> { }

// A test that starts the game on a copy of the fixture's data and enters the Camp.
public abstract class CampSession : IDisposable
{
    protected readonly string data = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
    protected readonly StringWriter output = new StringWriter();
    protected readonly Player.Player player = new Player.Player();

    // from: the fixture's folder to copy (its Data when none is given); edit: a change to the server's kept state.
    protected CampSession(CampFixture fixture, string from = null, Func<string, string> edit = null)
    {
        Directory.CreateDirectory(data);
        CampFixture.Copy(from ?? fixture.Data, data);
        string state = Path.Combine(data, "GameServer.json");
        if (edit != null) File.WriteAllText(state, edit(File.ReadAllText(state)));
        player.Out = output;
        player.Start(data);
        try { Run(LogIn); }
        catch { player.Stop(); throw; }     // xUnit disposes no test whose constructor failed: the servers stop here
    }

    // From the login screen (the SDK signed in) to the Camp.
    protected static readonly string[] ToCamp = { "until ServerListWidget 10", "call ServerListWidget.Login", "until LoginScene.loginSuccessUI",
        "call LoginScene.GuiEnterTeam", "until MainScene 10", "wait 2" };

    // From the login screen to the Camp, whose event banner (shown once an hour) is closed.
    protected static readonly string[] LogIn = ToCamp.Concat(new[] { "until EventImageWindow 5", "call EventImageWindow.Close", "wait 1" }).ToArray();

    protected string Run(params string[] commands) { return StartPathTests.Run(player, commands); }

    public void Dispose()
    {
        player.Stop();
        Directory.Delete(data, true);
    }

    // The uid of the server's n-th monster (the first start's team holds 1 to 4).
    protected static string Uid(int n) { return n.ToString("x24"); }

    // The account as the server kept it (written when the server stops).
    protected string ServerAccount()
    {
        player.Stop();
        return File.ReadAllText(Path.Combine(data, "GameServer.json"));
    }
}

[Collection("Camp")]
public class CampTests : CampSession
{
    public CampTests(CampFixture fixture) : base(fixture) { }

    [Fact]
    public void AMoveSceneButtonLoadsItsSceneAndTheBackKeyReturnsToTheCamp()
    {
        Run("call MainScene.ShowBattleMode", "call MoveScene@Explorer.OnClick", "until ExplorerScene 10", "wait 2");
        Assert.Contains("== scene Login: ExplorerScene", output.ToString());
        Run("key Escape", "until MainScene 10", "wait 2");
        Assert.Contains("labelTeamName \"Iron Wolves\"", player.Run("dump"));
        Assert.Contains("\"scene\":\"Camp\"", ServerAccount());
    }

    [Fact]
    public void TheBackKeysQuitDialogStaysOnNoAndLeavesTheTeamAndQuitsOnYes()
    {
        Run("key Escape", "until MessageWindow 5");
        Assert.Contains("Label_Content \"Do you want to quit the game?\"", player.Run("dump"));
        Run("call MessageWindow.No", "wait 1");
        Assert.False(player.Quit);
        Assert.DoesNotContain("MessageWindow", player.Run("dump"));
        Run("key Escape", "until MessageWindow 5", "call MessageWindow.Yes", "wait 5");
        Assert.True(player.Quit);
        Assert.Contains("\"enteredTeam\":null", ServerAccount());
    }
}
