// The chat through the Player in-process: the Camp's chat window on the chat server stand-in, and a second connection
// made with the game's own TcpClient as another team.
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Xunit;

[Collection("Camp")]
public class ChatTests : CampSession
{
    readonly TcpClient other = new TcpClient();
    readonly List<JsonData> received = new List<JsonData>();

    public ChatTests(CampFixture fixture) : base(fixture)
    {
        Run("call ChatWidget.ToggleChatWindow", "until ChatWindow 5", "wait 2");
        GameServerInfo server = ServerList.Instance.GetServerInfo(Session.CurrentServerName);
        other.ReceiveEvent = received.Add;
        other.Connect(server.chatServerInfo[0].serverIP, server.chatServerInfo[0].serverPort);
        Until(() => other.State == TcpClient.StateType.Connected && ChatClient.Instance.IsConnected());
        JsonData auth = new JsonData();
        auth["type"] = "setAuth";
        auth["name"] = "Red Foxes";
        other.Send(auth);
        Until(() => received.Count > 0);
    }

    // A second of frames, the second connection's events handled.
    void Pump()
    {
        Run("wait 1");
        other.Work();
    }

    // Frames until the condition holds (the sockets work in real time), at most 30 seconds of real time.
    void Until(System.Func<bool> condition)
    {
        System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        while (clock.Elapsed.TotalSeconds < 30 && !condition()) Pump();
    }

    bool Got(string type, string msg)
    {
        return received.Exists(m => (string)m["type"] == type && (string)m["msg"] == msg);
    }

    void Say(string type, string msg)
    {
        JsonData chat = new JsonData();
        chat["type"] = type;
        chat["sender"] = "Red Foxes";
        chat["msg"] = msg;
        other.Send(chat);
        Until(() => Got("ChatToPublic", msg));
    }

    string Log()
    {
        return UnityEngine.Object.FindObjectOfType<ChatWindow>().TextList.textLabel.text;
    }

    [Fact]
    public void APublicMessageIsEchoedAndReachesTheChannel()
    {
        Run("set ChatWindow.InputChat Hello everyone", "call ChatWindow.SendChat");
        Until(() => Got("ChatToPublic", "Hello everyone") && Log().Contains(": Hello everyone"));
        Assert.Contains("Iron Wolves[-][6ad0ff] : Hello everyone", Log());
        Assert.True(Got("ChatToPublic", "Hello everyone"));
        Say("chatToPublic", "Hi wolves");
        Until(() => Log().Contains(": Hi wolves"));
        Assert.Contains(": Hi wolves", Log());
    }

    [Fact]
    public void AnotherPublicChannelIsNotHeardInTheFirst()
    {
        Run("set ChatWindow.InputTarget 2", "call ChatWindow.ChangeTarget");
        Until(() => Log().Contains("You entered channel 2."));
        Run("set ChatWindow.InputChat in two", "call ChatWindow.SendChat");
        Until(() => Log().Contains(": in two"));
        Pump();
        Assert.Contains(": in two", Log());
        Assert.False(Got("ChatToPublic", "in two"));
    }

    [Fact]
    public void AWhisperReachesItsTargetAndAnAbsentTargetIsNotOnline()
    {
        Run("call ChatWindow.SelectWhisperTab", "set ChatWindow.InputTarget Red Foxes", "call ChatWindow.ChangeTarget",
            "set ChatWindow.InputChat psst", "call ChatWindow.SendChat");
        Until(() => Got("Whisper", "psst"));
        Assert.True(Got("Whisper", "psst"));
        Run("set ChatWindow.InputTarget Nobody", "call ChatWindow.ChangeTarget", "set ChatWindow.InputChat hello?", "call ChatWindow.SendChat");
        Until(() => Log().Contains("That player is not online."));
        Assert.Contains("That player is not online.", Log());
    }

    [Fact]
    public void ABlockedSendersMessagesAreNotShown()
    {
        Run("set ChatWindow.InputChat /block Red Foxes", "call ChatWindow.SendChat");
        Assert.Contains("Red Foxes is blocked.", Log());
        Say("chatToPublic", "can you hear me");
        Pump();
        Assert.DoesNotContain("can you hear me", Log());
        Run("set ChatWindow.InputChat /unblock Red Foxes", "call ChatWindow.SendChat");
        Say("chatToPublic", "and now");
        Until(() => Log().Contains(": and now"));
        Assert.Contains(": and now", Log());
    }
}
