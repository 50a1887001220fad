// Friends and mentoring through the Player in-process, on a copy of the shared first start: a team found by name and
// asked to be a friend, the friend list, a friend's and a mentee's camp visited, the Facebook pages without Facebook,
// the recommender code, the mentoring settings, a mentee taken from the mailbox and dismissed, and the refusals. The
// other team, "Red Foxes", is another account, made and played through the server's own HTTP requests (OtherTeam).
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

// Another account and team on the game server stand-in, made and played through the server's own HTTP requests.
public class OtherTeam
{
    static readonly HttpClient http = new HttpClient();
    public readonly string UserId;
    public readonly string Name;

    public OtherTeam(string name)
    {
        Name = name;
        UserId = Post("CreateAccount", null, new JsonObject { ["idPrefix"] = "pc", ["deviceId"] = "other-device" }).GetProperty("userId").GetString();
        Send("CreateTeam", new JsonObject { ["teamType"] = 1 });
    }

    // A request of this team; answers the server's JSON.
    public JsonElement Send(string type, JsonObject body)
    {
        body["teamName"] = Name;
        return Post(type, UserId, body);
    }

    // A request to the server at the port the game's server config names.
    public static JsonElement Post(string type, string userId, JsonObject body)
    {
        string config = Directory.GetFiles(Path.Combine(EngineHost.ResourcesRoot, "Resources", "Text"), "ServerConfig_Live*")[0];
        int port = JsonDocument.Parse(File.ReadAllText(config)).RootElement.GetProperty("gameServerList")[0].GetProperty("serverInfo")[0]
            .GetProperty("serverPort").GetInt32();
        HttpResponseMessage response = http.PostAsync("http://127.0.0.1:" + port + "/" + type + (userId == null ? "" : "/" + userId),
            new StringContent(body.ToJsonString())).Result;
        return JsonDocument.Parse(response.Content.ReadAsStringAsync().Result).RootElement;
    }
}

[Collection("Camp")]
public class FriendTests : CampSession
{
    public FriendTests(CampFixture fixture) : base(fixture) { }

    static readonly string[] ToFriends = { "call MoveScene@Friend.OnClick", "until FriendScene 10", "wait 2" };

    static string[] Find(string name)
    {
        return new[] { "call FriendScene.SelectAddFriend", "call AddFriendWidget.FindByID", "until FindFriendWindow 5",
            "set FindFriendWindow.inputTeamName " + name, "call FindFriendWindow.Find", "wait 1" };
    }

    // The found team asked to be a friend; the notice the answer shows.
    string Ask()
    {
        Run("call FriendListWidget@findFriendResult.Select @findFriendResult/itemPrefab#1", "call FriendListWidget@findFriendResult.Add", "wait 1");
        string screen = player.Run("dump");
        Run("call NoticeWindow.Close");
        return screen;
    }

    JsonElement Team(string name)
    {
        return JsonDocument.Parse(ServerAccount()).RootElement.GetProperty("teams").EnumerateArray().First(t => t.GetProperty("_id").GetString() == name);
    }

    static string[] Villagers()
    {
        return Object.FindObjectsOfType<Villager>().Select(v => v.MonsterInfo.teamName).ToArray();
    }

    [Fact]
    public void ATeamFoundByNameIsAskedAndOnceItAcceptsItIsAFriendWhoseCampIsVisitedAndWhoIsRemovedFromBothSides()
    {
        OtherTeam foxes = new OtherTeam("Red Foxes");
        Run(ToFriends);
        Run(Find("Red Foxes"));
        Assert.Contains("labelTeamName \"Red Foxes\"", player.Run("dump"));
        Assert.Contains("Notice_Label \"A friend request has been sent.\"", Ask());
        JsonElement invite = foxes.Send("GetMailList", new JsonObject()).GetProperty("mailList")[0];
        Assert.Equal("Iron Wolves", invite.GetProperty("sender").GetString());
        foxes.Send("ConfirmMail", new JsonObject { ["mailUid"] = invite.GetProperty("mailUid").GetString(), ["accept"] = true });

        Run("key Escape", "until MainScene 10", "wait 1");
        Run(ToFriends);
        Assert.Contains("labelFriendNum \"1/20\"", player.Run("dump"));
        Run("call FriendListWidget@friendList.Select @friendList/itemPrefab#1", "call FriendListWidget@friendList.Visit", "until FriendCampScene 10", "wait 2");
        Assert.Contains("labelTeamName \"Red Foxes\"", player.Run("dump"));
        Assert.Equal(new[] { "Red Foxes", "Red Foxes", "Red Foxes", "Red Foxes" }, Villagers());
        Run("call FriendCampScene.BackToPrev", "until FriendScene 10", "wait 2");
        Run("call FriendListWidget@friendList.Select @friendList/itemPrefab#1", "call FriendListWidget@friendList.Remove", "until MessageWindow 5",
            "call MessageWindow.Yes", "wait 1");
        Assert.Contains("Notice_Label \"The friend has been removed.\"", player.Run("dump"));
        Assert.Equal(0, Team("Iron Wolves").GetProperty("friendList").GetArrayLength());
        Assert.Equal(0, Team("Red Foxes").GetProperty("friendList").GetArrayLength());
    }

    [Fact]
    public void AnUnknownNameFindsNoTeamAndARequestToTheTeamItselfOrASecondRequestIsRefused()
    {
        new OtherTeam("Red Foxes");
        Run(ToFriends);
        Run(Find("Blue Owls"));
        Assert.DoesNotContain("labelTeamName", player.Run("dump"));
        Run(Find("Iron Wolves"));
        Assert.Contains("Notice_Label \"You cannot be your own friend.\"", Ask());
        Run(Find("Red Foxes"));
        Ask();
        Assert.Contains("Notice_Label \"A friend request to this team is already waiting.\"", Ask());
        Assert.Single(Team("Red Foxes").GetProperty("mailList").EnumerateArray());
    }

    [Fact]
    public void WithoutFacebookFindingAndInvitingFacebookFriendsAskToSignInToFacebook()
    {
        Run(ToFriends);
        Run("call FriendScene.SelectAddFriend", "call AddFriendWidget.FindByFaceBook", "until FacebookLoginWindow 2", "call FacebookLoginWindow.Close",
            "call FriendScene.SelectInviteFriend", "wait 1");
        Assert.Contains("labelInvitedFriendNum \"0\"", player.Run("dump"));
        Run("call InviteFriendWidget.ShowFacebookInvitableFriendList", "until FacebookLoginWindow 2");
        Assert.Null(Object.FindObjectOfType<FriendItemWidget>());
    }

    [Fact]
    public void ATeamNamesItsRecommenderByItsCodeAndOffersItFriendshipItsOwnOrAnUnknownCodeRefusedAndItsRecommendersListed()
    {
        OtherTeam foxes = new OtherTeam("Red Foxes");
        foxes.Send("RecommendFriend", new JsonObject { ["friendTeamName"] = "Iron Wolves" });
        Run(ToFriends);
        Run("call FriendScene.SelectRecommend", "wait 1", "call RecommendListWidget.ShowRecommenders", "wait 1");
        string screen = player.Run("dump");
        Assert.Contains("labelRecommendCode \"pc0000000000000001\"", screen);
        Assert.Contains("recommenderNum \"1/10\"", screen);
        Assert.Contains("labelTeamName \"Red Foxes\"", screen);
        Run("call RecommendListWidget.ShowRecommendWindow", "set RecommendWindow.inputRecommendCode 0000000000000001",
            "call RecommendWindow.GetTeamNameByRecommendCode", "wait 1");
        Assert.Contains("Notice_Label \"This is your own recommender code.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "set RecommendWindow.inputRecommendCode 0000000000000099", "call RecommendWindow.GetTeamNameByRecommendCode", "wait 1");
        Assert.Contains("Notice_Label \"No team has this recommender code.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "set RecommendWindow.inputRecommendCode " + foxes.UserId.Substring(2), "call RecommendWindow.GetTeamNameByRecommendCode",
            "wait 1", "call RecommendWindow.Recommend", "until MessageWindow 5", "call MessageWindow.Yes", "wait 1", "call MessageWindow.Yes", "wait 1");
        Assert.Contains("Notice_Label \"A friend request has been sent.\"", player.Run("dump"));
        Assert.Contains("recommendeeName \"Red Foxes\"", player.Run("dump"));
        Assert.Equal("Red Foxes", Team("Iron Wolves").GetProperty("recommendee").GetString());
        JsonElement other = Team("Red Foxes");
        Assert.Equal("Iron Wolves", other.GetProperty("recommenderList")[0].GetProperty("name").GetString());
        Assert.Equal((int)MailType.RequestFriend, other.GetProperty("mailList")[0].GetProperty("mailType").GetInt32());
    }

    [Fact]
    public void AMentorRefusedByNameNotTheTeamItselfNorATeamThatTakesNoMentees()
    {
        new OtherTeam("Red Foxes");
        Run(ToFriends);
        Run("call MentorSystemWidget.Find", "until FindMentorWindowEx 5", "wait 3");
        Assert.Contains("labelTeamName \"GM 운영자\"", player.Run("dump"));
        Run("call FindMentorWindowEx.FindbyName", "until FindMentorWindow 5", "set FindMentorWindow.inputTeamName Iron Wolves", "call FindMentorWindow.Find", "wait 1");
        Assert.Contains("Notice_Label \"You cannot be your own mentor.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "set FindMentorWindow.inputTeamName Red Foxes", "call FindMentorWindow.Find", "until AddMentorWindow 5",
            "call AddMentorWindow.RequestMentor", "wait 1");
        Assert.Contains("Notice_Label \"This team does not take mentees.\"", player.Run("dump"));
        Assert.Equal("", Team("Iron Wolves").GetProperty("mentor").GetString());
    }
}

[Collection("Camp")]
public class MentorTests : CampSession
{
    // The team has reached the mentors' level (TeamParameter.mentorSystemInfo.minMentorLevel); the daily login reward
    // it is offered then waits.
    public MentorTests(CampFixture fixture) : base(fixture, null, state => state.Replace("\"_id\":\"Iron Wolves\",\"level\":1,", "\"_id\":\"Iron Wolves\",\"level\":30,"))
    {
        Run("until DailyRewardWindow 5", "call DailyRewardWindow.Close", "wait 1");
    }

    JsonElement Team(string name)
    {
        return JsonDocument.Parse(ServerAccount()).RootElement.GetProperty("teams").EnumerateArray().First(t => t.GetProperty("_id").GetString() == name);
    }

    [Fact]
    public void AMentorTakesMenteesIsListedIntroducesItselfAndOpensItsTactics()
    {
        Run("call MoveScene@Friend.OnClick", "until FriendScene 10", "wait 2", "call FriendScene.ShowMentoringInfo", "until MentoringInfoWindow 5",
            "set MentoringInfoWindow.CheckBoxAcceptMentee true", "call MentoringInfoWindow.ToggleAcceptMentee", "wait 1");
        Assert.Contains("Notice_Label \"The setting has been saved.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "set MentoringInfoWindow.CheckBoxRegisterRecommendMentorList true", "call MentoringInfoWindow.ToggleRegisterRecommendMentorList",
            "wait 1", "call NoticeWindow.Close", "set MentoringInfoWindow.InputIntroduceMsg Ask me anything", "call MentoringInfoWindow.EditIntroduceMsg",
            "until MessageWindow 5", "call MessageWindow.Yes", "wait 1");
        Assert.Contains("Notice_Label \"The introduction has been saved.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "call MentoringInfoWindow.Close", "set MentorSystemWidget.CheckBoxTacticsOpenLevel true",
            "call MentorSystemWidget.ToggleTacticsOpenLevel", "until MessageWindow 5", "call MessageWindow.Yes", "wait 1");
        OtherTeam foxes = new OtherTeam("Red Foxes");
        JsonElement mentor = foxes.Send("GetRecommendMentorList", new JsonObject()).GetProperty("mentorInfoList")[0];
        Assert.Equal("Iron Wolves", mentor.GetProperty("name").GetString());
        Assert.Equal("Ask me anything", mentor.GetProperty("introduceMsg").GetString());
        JsonElement team = Team("Iron Wolves");
        Assert.True(team.GetProperty("acceptMentee").GetBoolean());
        Assert.True(team.GetProperty("registerRecommendMentorList").GetBoolean());
        Assert.Equal(1, team.GetProperty("tacticsOpenLevel").GetInt32());
    }

    [Fact]
    public void AMenteeAcceptedFromTheMailboxIsListedVisitedAndDismissed()
    {
        Run("call MoveScene@Friend.OnClick", "until FriendScene 10", "wait 2", "call FriendScene.ShowMentoringInfo", "until MentoringInfoWindow 5",
            "set MentoringInfoWindow.CheckBoxAcceptMentee true", "call MentoringInfoWindow.ToggleAcceptMentee", "wait 1", "call NoticeWindow.Close",
            "call MentoringInfoWindow.Close", "key Escape", "until MainScene 10", "wait 1");
        OtherTeam foxes = new OtherTeam("Red Foxes");
        foxes.Send("RequestMentoring", new JsonObject { ["mentorTeamName"] = "Iron Wolves" });
        Run("call MoveScene@Mail.OnClick", "until MailScene 10", "wait 2", "call MailItemWidget.Read", "until MailAddMenteeWindow 5", "wait 1");
        Assert.Contains("labelTeamName \"Red Foxes\"", player.Run("dump"));
        Run("call MailAddMenteeWindow.Accept", "wait 1");
        Assert.Contains("Notice_Label \"Red Foxes is now your mentee.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "key Escape", "until MainScene 10", "wait 1");
        Run("call MoveScene@Friend.OnClick", "until FriendScene 10", "wait 2");
        Assert.Contains("LabelMenteeNum \"1/5\"", player.Run("dump"));
        Run("call MentorSystemWidget.Select @ItemPrefab(Clone)", "call MentorSystemWidget.Visit", "until MessageWindow 5", "call MessageWindow.Yes",
            "until FriendCampScene 10", "wait 2");
        Assert.Equal(4, Object.FindObjectsOfType<Villager>().Count(v => v.MonsterInfo.teamName == "Red Foxes"));
        Run("call FriendCampScene.BackToPrev", "until FriendScene 10", "wait 2", "call MentorSystemWidget.Select @ItemPrefab(Clone)",
            "call MentorSystemWidget.Remove", "until MessageWindow 5", "call MessageWindow.Yes", "wait 1");
        Assert.Contains("LabelMenteeNum \"0/5\"", player.Run("dump"));
        Assert.Equal(0, Team("Iron Wolves").GetProperty("menteeList").GetArrayLength());
        Assert.Equal("", Team("Red Foxes").GetProperty("mentor").GetString());
    }
}
