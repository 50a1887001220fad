// The mail scene through the Player in-process, on a copy of the shared first start whose mailbox holds a gift
// (1000 gold and three iron ore), a friend invite and a message from a second team, "Red Foxes", kept by the server
// beside it.
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

[Collection("Camp")]
public class MailTests : CampSession
{
    public MailTests(CampFixture fixture) : base(fixture, null, state =>
    {
        JsonNode root = JsonNode.Parse(state);
        JsonNode other = JsonNode.Parse(root["teams"][0].ToJsonString());
        other["_id"] = "Red Foxes";
        root["teams"].AsArray().Add(other);
        // Mail uids begin with the time they were sent (seconds, 8 hex digits).
        string sent = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString("x8");
        root["teams"][0]["mailList"] = JsonNode.Parse("[{\"mailUid\":\"" + sent + "00000101\",\"sender\":\"GM\",\"mailType\":2,\"title\":\"A gift\",\"gold\":1000,"
            + "\"itemType\":26000,\"itemNum\":3,\"monsterRaceType\":-1},"
            + "{\"mailUid\":\"" + sent + "00000102\",\"sender\":\"Red Foxes\",\"mailType\":3,\"title\":\"Red Foxes\",\"itemType\":-1,\"monsterRaceType\":-1},"
            + "{\"mailUid\":\"" + sent + "00000103\",\"sender\":\"Red Foxes\",\"mailType\":6,\"title\":\"Red Foxes\",\"message\":\"Hi there\",\"itemType\":-1,\"monsterRaceType\":-1}]");
        return root.ToJsonString();
    }) { }

    static readonly string[] ToMail = { "call MoveScene@Mail.OnClick", "until MailScene 10", "wait 2" };

    JsonElement Team(string name)
    {
        return JsonDocument.Parse(ServerAccount()).RootElement.GetProperty("teams").EnumerateArray().First(t => t.GetProperty("_id").GetString() == name);
    }

    [Fact]
    public void AGiftIsAcceptedOnceAndItsRewardKept()
    {
        Run(ToMail);
        Run("call MailScene.SelectGift", "wait 1", "call MailItemWidget.Read", "until MailWindow 5");
        Assert.Contains("labelTitle \"A gift\"", player.Run("dump"));
        string uid = Session.Instance.teamInfo.mailList.First(m => m.title == "A gift").mailUid;
        Run("call MailWindow.Accept", "until RewardWindow 5");
        Assert.Contains("labelAmt \"+1000\"", player.Run("dump"));
        GameClient.Instance.ConfirmMail(uid, true, (type, data) => type == ResponseType.OK);
        Run("wait 2");
        Assert.Contains("Notice_Label \"This mail is no longer there.\"", player.Run("dump"));
        JsonElement team = Team("Iron Wolves");
        Assert.Equal(6000, team.GetProperty("gold").GetInt32());
        Assert.Equal(3, team.GetProperty("inventory").EnumerateArray().First(i => i.GetProperty("itemType").GetInt32() == 26000).GetProperty("numItems").GetInt32());
        Assert.Equal(2, team.GetProperty("mailList").GetArrayLength());
    }

    [Fact]
    public void AFriendInviteAcceptedMakesBothTeamsFriends()
    {
        Run(ToMail);
        Run("call MailItemWidget.Read", "until MailAddFriendWindow 5", "call MailAddFriendWindow.Accept", "wait 2");
        Assert.Contains("Notice_Label \"Red Foxes is now your friend.\"", player.Run("dump"));
        Assert.NotNull(Session.Instance.teamInfo.findFriend("Red Foxes"));
        Assert.Contains(Team("Red Foxes").GetProperty("friendList").EnumerateArray(), f => f.GetProperty("name").GetString() == "Iron Wolves");
        Assert.Contains(Team("Iron Wolves").GetProperty("friendList").EnumerateArray(), f => f.GetProperty("name").GetString() == "Red Foxes");
    }

    [Fact]
    public void AMessageIsReadAndOneWrittenReachesItsTeamAndAnUnknownTeamOrAnEmptyMessageIsRefused()
    {
        Run(ToMail);
        Run("call MailScene.SelectEtc", "wait 1", "call MailItemWidget.Read", "until MessageReadWindow 5");
        Assert.Contains("Hi there", player.Run("dump"));
        Run("call MessageReadWindow.Close");
        Run("call MailScene.WriteMessage", "until MessageWriteWindow 5", "set MessageWriteWindow.InputTeamName Red Foxes",
            "call MessageWriteWindow.Send", "wait 1");
        Assert.Contains("Notice_Label \"Write a message first.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "set MessageWriteWindow.InputTeamName Blue Owls", "set MessageWriteWindow.InputMessage Hello", "call MessageWriteWindow.Send", "wait 1");
        Assert.Contains("Notice_Label \"There is no team of that name.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "set MessageWriteWindow.InputTeamName Red Foxes", "call MessageWriteWindow.Send", "wait 1");
        Assert.Contains("Notice_Label \"The message has been sent.\"", player.Run("dump"));
        Assert.Contains(Team("Red Foxes").GetProperty("mailList").EnumerateArray(), m => m.GetProperty("mailType").GetInt32() == (int)MailType.Message
            && m.GetProperty("message").GetString() == "Hello" && m.GetProperty("sender").GetString() == "Iron Wolves");
    }
}
