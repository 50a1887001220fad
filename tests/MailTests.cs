// The mail scene through the Player in-process, on a copy of the shared first start whose mailbox holds the gifts of
// the coupon WELCOME2026 (50 crystal; 5000 gold and three iron ore), and a friend invite and a message from a second
// team, "Red Foxes", another account that sends them through the server's own requests (OtherTeam).
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

[Collection("Camp")]
public class MailTests : CampSession
{
    public MailTests(CampFixture fixture) : base(fixture)
    {
        OtherTeam foxes = new OtherTeam("Red Foxes");
        OtherTeam.Post("UseCoupon", Session.Instance.UserId, new JsonObject { ["teamName"] = "Iron Wolves", ["code"] = "WELCOME2026" });
        foxes.Send("RequestFriend", new JsonObject { ["friendTeamName"] = "Iron Wolves" });
        foxes.Send("SendMessage", new JsonObject { ["tarTeamName"] = "Iron Wolves", ["msg"] = "Hi there" });
    }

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
        Assert.Contains("labelTitle \"Welcome coupon\"", player.Run("dump"));
        string uid = Session.Instance.teamInfo.mailList.First(m => m.gold == 5000).mailUid;
        Run("call MailWindow.Accept", "until RewardWindow 5");
        Assert.Contains("labelAmt \"+5000\"", player.Run("dump"));
        GameClient.Instance.ConfirmMail(uid, true, (type, data) => type == ResponseType.OK);
        Run("wait 2");
        Assert.Contains("Notice_Label \"This mail is no longer there.\"", player.Run("dump"));
        JsonElement team = Team("Iron Wolves");
        Assert.Equal(10000, team.GetProperty("gold").GetInt32());
        Assert.Equal(3, team.GetProperty("inventory").EnumerateArray().First(i => i.GetProperty("itemType").GetInt32() == 26000).GetProperty("numItems").GetInt32());
        Assert.Equal(3, team.GetProperty("mailList").GetArrayLength());
    }

    [Fact]
    public void AFriendInviteAcceptedMakesBothTeamsFriends()
    {
        Run(ToMail);
        Run("call MailScene.SelectGeneral", "wait 1", "call MailItemWidget.Read", "until MailAddFriendWindow 5", "call MailAddFriendWindow.Accept", "wait 2");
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
