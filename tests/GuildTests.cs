// The guild through the Player in-process, on a copy of a first start where Iron Wolves has the level and gold a guild
// asks and a second team, Red Foxes, was made through the game's path: the device signed in as Iron Wolves (GuildTests)
// or as Red Foxes (GuildVisitorTests). The team not signed in acts through the server's own HTTP requests.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

public abstract class GuildSession : CampSession
{
    static readonly object gate = new object();
    static string ironFolder, redFolder;

    protected GuildSession(CampFixture fixture, bool red, Func<string, string> edit = null) : base(fixture, Prepare(fixture, red), edit) { }

    // Made once: Iron Wolves at level 10 with 300000 gold (its own state), then Red Foxes through the game's path; the
    // device's saved account is Red Foxes' then, and Iron Wolves' in a copy that keeps the device's data of before.
    static string Prepare(CampFixture fixture, bool red)
    {
        lock (gate)
        {
            if (ironFolder == null)
            {
                string folder = Path.Combine(Path.GetTempPath(), "player-guild-" + Guid.NewGuid().ToString("N"));
                CampFixture.Copy(fixture.Data, folder);
                string state = Path.Combine(folder, "GameServer.json");
                JsonNode root = JsonNode.Parse(File.ReadAllText(state));
                root["teams"][0]["level"] = 10;
                root["teams"][0]["gold"] = 300000;
                File.WriteAllText(state, root.ToJsonString());
                string prefs = File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json"));
                Player.Player player = new Player.Player();
                player.Start(folder);
                try
                {
                    StartPathTests.Run(player, LogIn);
                    HelperTests.SecondTeam(commands => StartPathTests.Run(player, commands));
                }
                finally { player.Stop(); }
                string iron = folder + "-iron";
                CampFixture.Copy(folder, iron);
                File.WriteAllText(Path.Combine(iron, "PlayerPrefs.json"), prefs);
                AppDomain.CurrentDomain.ProcessExit += (s, e) => { Directory.Delete(folder, true); Directory.Delete(iron, true); };
                redFolder = folder;
                ironFolder = iron;
            }
            return red ? redFolder : ironFolder;
        }
    }

    protected static readonly string[] ToGuild = { "call MoveScene@Guild.OnClick", "until GuildScene 10", "wait 2" };

    // Iron Wolves (signed in) makes the guild Owls from the guild scene.
    protected static readonly string[] CreateOwls = { "call GuildScene.CreateGuild", "until GuildCreateWindow 5", "set GuildCreateWindow.inputName Owls",
        "call GuildCreateWindow.Create", "until GuildCreateResultWindow 10", "call GuildCreateResultWindow.Close", "wait 1" };

    // A request of the team's account to the server (its userId from the server's kept accounts); the answer.
    protected JsonNode Post(string type, string teamName, string body)
    {
        JsonElement account = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "GameServer.json"))).RootElement.GetProperty("accounts")
            .EnumerateArray().First(a => a.GetProperty("teamNames").EnumerateArray().Any(t => t.GetString() == teamName));
        GameServerInfo server = ServerList.Instance.GetServerInfo(Session.CurrentServerName);
        JsonObject request = JsonNode.Parse(body).AsObject();
        request["teamName"] = teamName;
        using (HttpClient http = new HttpClient())
        {
            string url = "http://127.0.0.1:" + server.serverInfo[0].serverPort + "/" + type + "/" + account.GetProperty("userId").GetString();
            return JsonNode.Parse(http.PostAsync(url, new StringContent(request.ToJsonString(), Encoding.UTF8, "application/json")).Result
                .Content.ReadAsStringAsync().Result);
        }
    }

    // The guild as the server kept it (written when the server stops).
    protected JsonElement Guild(string name)
    {
        return JsonDocument.Parse(ServerAccount()).RootElement.GetProperty("guilds").EnumerateArray().First(g => g.GetProperty("info")
            .GetProperty("_id").GetString() == name);
    }
}

[Collection("Camp")]
public class GuildTests : GuildSession
{
    public GuildTests(CampFixture fixture) : base(fixture, false) { }

    [Fact]
    public void ACreatedGuildShowsItsHomeWithTheMasterAndCostsItsGold()
    {
        Run(ToGuild);
        Run(CreateOwls);
        string screen = player.Run("dump");
        Assert.Contains("labelName \"Owls\"", screen);
        Assert.Contains("labelJoinType \"Open to requests\"", screen);
        Assert.Contains("labelGuildNum \"Guilds: 1\"", screen);
        Run("call UICheckbox@MemberList.OnClick", "wait 2");
        Assert.Contains("labelCapacity \"1/30\"", player.Run("dump"));
        Run("call GuildScene.OpenGuildStore", "wait 1");     // the guild store is closed: its button says so
        Assert.Contains("Notice_Label \"The guild store is not open yet.\"", player.Run("dump"));
        JsonElement guild = Guild("Owls");
        Assert.Equal("Iron Wolves", guild.GetProperty("members")[0].GetProperty("teamName").GetString());
        Assert.Equal(1, guild.GetProperty("members")[0].GetProperty("roleType").GetInt32());
        JsonElement team = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "GameServer.json"))).RootElement.GetProperty("teams")[0];
        Assert.Equal((200000, "Owls"), (team.GetProperty("gold").GetInt32(), team.GetProperty("joinGuildName").GetString()));
    }

    [Fact]
    public void TheMasterChangesTheNoticeTheJoinOptionAndTheMark()
    {
        Run(ToGuild);
        Run(CreateOwls);
        Run("call GuildInfoWidget.ChangeNotice", "until ChangeGuildNoticeWindow 5", "set ChangeGuildNoticeWindow.inputNotice Hello owls",
            "call ChangeGuildNoticeWindow.Confirm", "wait 1");
        Assert.Contains("labelNotice \"Hello owls\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "call GuildInfoWidget.ChangeJoinOption", "until ChangeGuildJoinOptionWindow 5",
            "set ChangeGuildJoinOptionWindow.joinOption_Public false", "set ChangeGuildJoinOptionWindow.joinOption_Private true",
            "set ChangeGuildJoinOptionWindow.inputReqJoinLevel 5", "call ChangeGuildJoinOptionWindow.Confirm", "wait 1");
        string screen = player.Run("dump");
        Assert.Contains("labelJoinType \"Closed to requests\"", screen);
        Assert.Contains("labelReqJoinLevel \"Level 5 and up\"", screen);
        Run("call MenuContext@Mark.ChangeContext", "wait 1", "call GuildChangeMarkWidget.Select @ItemList0/1");
        Assert.Contains("labelUnlockCost \"-100\"", player.Run("dump"));
        Run("call GuildChangeMarkWidget.UnlockMark", "call MessageWindow.Yes", "wait 1", "call GuildChangeMarkWidget.ChangeMark", "wait 1");
        JsonElement info = Guild("Owls").GetProperty("info");
        Assert.Equal(("Hello owls", 2, 5, 1), (info.GetProperty("notice").GetString(), info.GetProperty("joinType").GetInt32(),
            info.GetProperty("joinReqLevel").GetInt32(), info.GetProperty("markType").GetInt32()));
        Assert.Equal(new[] { 0, 1 }, info.GetProperty("unlockGuildMarkTypes").EnumerateArray().Select(m => m.GetInt32()));
        JsonElement team = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "GameServer.json"))).RootElement.GetProperty("teams")[0];
        Assert.Equal(0, team.GetProperty("crystal").GetInt32());
    }

    [Fact]
    public void TheMasterAcceptsARequestGivesARoleExpelsRefusesAndInvites()
    {
        Run(ToGuild);
        Run(CreateOwls);
        Post("GuildRequestJoin", "Red Foxes", "{\"guildName\":\"Owls\"}");
        Run("call UICheckbox@MemberRequesterList.OnClick", "wait 2");
        Assert.Contains("labelCapacity \"1/20\"", player.Run("dump"));
        Run("call GuildMemberRequesterListWidget.Select @requesterList/itemPrefab", "call GuildMemberRequesterListWidget.Accept",
            "call MessageWindow.Yes", "wait 1", "call UICheckbox@MemberList.OnClick", "wait 2");
        Assert.Contains("labelCapacity \"2/30\"", player.Run("dump"));
        Run("call GuildMemberListWidget.Select @memberList/itemPrefab#1", "call GuildMemberListWidget.ChangeRole", "until ChangeGuildMemberRoleWindow 5",
            "set ChangeGuildMemberRoleWindow.checkBoxMember false", "set ChangeGuildMemberRoleWindow.checkBoxSubMaster true",
            "call ChangeGuildMemberRoleWindow.Confirm", "call MessageWindow.Yes", "wait 1");
        JsonNode members = Post("GuildGetMemberInfos", "Iron Wolves", "{\"guildName\":\"Owls\"}")["memberInfos"];
        Assert.Equal(2, members.AsArray().First(m => (string)m["teamName"] == "Red Foxes")["roleType"].GetValue<int>());
        Run("call GuildMemberListWidget.DropOut", "call MessageWindow.Yes", "wait 2");
        Assert.Contains("labelCapacity \"1/30\"", player.Run("dump"));
        Post("GuildRequestJoin", "Red Foxes", "{\"guildName\":\"Owls\"}");
        Run("call UICheckbox@MemberRequesterList.OnClick", "wait 2", "call GuildMemberRequesterListWidget.Select @requesterList/itemPrefab",
            "call GuildMemberRequesterListWidget.Refuse", "call MessageWindow.Yes", "wait 1");
        Assert.Contains("labelCapacity \"0/20\"", player.Run("dump"));
        Run("call UICheckbox@MemberList.OnClick", "wait 2", "call GuildMemberListWidget.Invite", "until GuildMemberInviteWindow 5",
            "set GuildMemberInviteWindow.inputTeamName Red Foxes", "call GuildMemberInviteWindow.Invite", "call MessageWindow.Yes", "wait 1");
        Assert.Contains("Notice_Label \"An invitation was sent to Red Foxes.\"", player.Run("dump"));
        JsonElement guild = Guild("Owls");
        Assert.Equal(1, guild.GetProperty("members").GetArrayLength());
        Assert.Equal(0, guild.GetProperty("requesters").GetArrayLength());
        JsonElement red = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "GameServer.json"))).RootElement.GetProperty("teams")
            .EnumerateArray().First(t => t.GetProperty("_id").GetString() == "Red Foxes");
        Assert.Contains(red.GetProperty("mailList").EnumerateArray(), m => m.GetProperty("mailType").GetInt32() == (int)MailType.InviteToGuild
            && m.GetProperty("guildName").GetString() == "Owls");
    }

    [Fact]
    public void TheMasterDisbandsTheGuildOnceTheOthersHaveLeft()
    {
        Run(ToGuild);
        Run(CreateOwls);
        Post("GuildRequestJoin", "Red Foxes", "{\"guildName\":\"Owls\"}");
        Post("GuildAcceptJoin", "Iron Wolves", "{\"tarTeamName\":\"Red Foxes\"}");
        Run("call UICheckbox@MemberList.OnClick", "wait 2", "call UICheckbox@Info.OnClick", "call GuildInfoWidget.Leave", "wait 1");
        Assert.Contains("Notice_Label \"Expel the other members before disbanding the guild.\"", player.Run("dump"));
        Post("GuildLeave", "Red Foxes", "{}");
        Run("call NoticeWindow.Close", "call UICheckbox@MemberList.OnClick", "wait 2", "call UICheckbox@Info.OnClick", "call GuildInfoWidget.Leave", "wait 31",
            "call MessageWindow.Yes", "wait 3");
        Assert.Contains("Notice_Label \"The guild was disbanded.\"", player.Run("dump"));
        JsonElement root = JsonDocument.Parse(ServerAccount()).RootElement;
        Assert.Equal(0, root.GetProperty("guilds").GetArrayLength());
        Assert.All(root.GetProperty("teams").EnumerateArray(), t => Assert.Equal("", t.GetProperty("joinGuildName").GetString()));
    }

    [Fact]
    public void AMemberDepositsGoldInTheGoldBoxAndTheMasterUpgradesASkillFromIt()
    {
        Run(ToGuild);
        Run(CreateOwls);
        Run("call UICheckbox@GoldBox.OnClick", "wait 2", "call GuildGoldBoxWidget.Deposit", "until GuildGoldDepositWindow 5",
            "set GuildGoldDepositWindow.inputDepositGold 50000", "call GuildGoldDepositWindow.Deposit", "call MessageWindow.Yes", "wait 2");
        string screen = player.Run("dump");
        Assert.Contains("labelGold \"50000\"", screen);
        Assert.Contains("Label_TeamName \"Iron Wolves\"", screen);
        Run("call NoticeWindow.Close", "call UICheckbox@SkillList.OnClick", "wait 2", "call GuildSkillListWidget.SelectSkill @skillList/skillItemPrefab");
        Assert.Contains("labelPrice \"-10000\"", player.Run("dump"));
        Run("call GuildSkillListWidget.Upgrade", "call MessageWindow.Yes", "wait 2");
        Assert.Contains("labelPrice \"-15000\"", player.Run("dump"));
        JsonElement info = Guild("Owls").GetProperty("info");
        Assert.Equal(40000, info.GetProperty("goldBox").GetProperty("gold").GetInt32());
        Assert.Contains(info.GetProperty("guildSkillList").EnumerateArray(), s => s.GetProperty("skillType").GetInt32() == 1
            && s.GetProperty("level").GetInt32() == 2);
        JsonElement team = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "GameServer.json"))).RootElement.GetProperty("teams")[0];
        Assert.Equal(150000, team.GetProperty("gold").GetInt32());
    }
}

[Collection("Camp")]
public class GuildVisitorTests : GuildSession
{
    public GuildVisitorTests(CampFixture fixture) : base(fixture, true) { }

    [Fact]
    public void AnotherTeamFindsTheGuildVisitsItsRoomAsksToJoinAndWithdraws()
    {
        Post("GuildCreate", "Iron Wolves", "{\"guildName\":\"Owls\"}");
        Run(ToGuild);
        Run("call GuildScene.SearchGuild", "wait 2", "call GuildListWidget.SearchGuild", "until GuildSearchWindow 5",
            "set GuildSearchWindow.inputGuildName Ow", "call GuildSearchWindow.Find", "wait 2");
        string screen = player.Run("dump");
        Assert.Contains("Label_GuildName \"Owls\"", screen);
        Assert.Contains("Label_NumMembers \"1/30\"", screen);
        Run("call GuildListWidget.Select 0", "call GuildListWidget.Join", "call MessageWindow.Yes", "until NoticeWindow 10");
        Assert.Contains("Notice_Label \"Your join request was sent.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "call GuildListWidget.Visit", "call MessageWindow.Yes", "wait 3");
        screen = player.Run("dump");
        Assert.Contains("labelName \"Owls\"", screen);
        Assert.Contains("labelNotice \"Only the guild's members can read its notice.\"", screen);
        Assert.Contains(UnityEngine.Object.FindObjectsOfType<GuildCampMember>(), m => m.Info.teamName == "Iron Wolves");
        Run("call GuildCampCamera.SelectMember @Iron Wolves", "wait 1");
        Assert.Contains("LabelTeamName \"Iron Wolves\"", player.Run("dump"));
        Assert.Equal("Red Foxes", Guild("Owls").GetProperty("requesters")[0].GetProperty("teamName").GetString());
        player.Start(data);
        Run(LogIn);
        Run(ToGuild);
        Run("call GuildScene.SearchGuild", "wait 2", "call GuildListWidget.Select 0", "call GuildListWidget.Visit", "call MessageWindow.Yes", "wait 3",
            "call GuildInfoWidget.CancelJoin", "call MessageWindow.Yes", "until NoticeWindow 10");
        Assert.Contains("Notice_Label \"Your join request was withdrawn.\"", player.Run("dump"));
        Assert.Equal(0, Guild("Owls").GetProperty("requesters").GetArrayLength());
    }

    [Fact]
    public void AGuildInviteAcceptedInTheMailSceneJoinsTheGuildAndTheMemberLeaves()
    {
        Post("GuildCreate", "Iron Wolves", "{\"guildName\":\"Owls\"}");
        Post("GuildInviteToGuild", "Iron Wolves", "{\"tarTeamName\":\"Red Foxes\"}");
        Run("call MoveScene@Mail.OnClick", "until MailScene 10", "wait 2", "call MailItemWidget.Read",
            "until GuildInviteMessageWindow 5", "call GuildInviteMessageWindow.Accept", "call MessageWindow.Yes", "wait 1");
        Assert.Contains("You have joined the guild. Go to the guild now?", player.Run("dump"));
        Run("call MessageWindow.Yes", "until GuildScene 10", "wait 3");
        string screen = player.Run("dump");
        Assert.Contains("labelName \"Owls\"", screen);
        Assert.Contains("labelNotice \"No notice yet.\"", screen);
        Run("call GuildInfoWidget.Leave", "wait 11", "call MessageWindow.Yes", "wait 2");
        Assert.Contains("Notice_Label \"You left the guild.\"", player.Run("dump"));
        JsonElement guild = Guild("Owls");
        Assert.Equal(1, guild.GetProperty("members").GetArrayLength());
    }

    [Fact]
    public void TheRankingListsTheServersGuilds()
    {
        Post("GuildCreate", "Iron Wolves", "{\"guildName\":\"Owls\"}");
        Run(ToGuild);
        Run("call GuildScene.ShowGuildRank", "until GuildRankWindow 5", "wait 1");
        string screen = player.Run("dump");
        Assert.Contains("LabelGuildName \"Owls\"", screen);
        Assert.Contains("labelWeeklyResetRemained \"Weekly scores reset in", screen);
    }

    [Fact]
    public void AMemberIsRefusedTheMastersActionsAndTheDeletionOfItsAccount()
    {
        Post("GuildCreate", "Iron Wolves", "{\"guildName\":\"Owls\"}");
        Post("GuildRequestJoin", "Red Foxes", "{\"guildName\":\"Owls\"}");
        Post("GuildAcceptJoin", "Iron Wolves", "{\"tarTeamName\":\"Red Foxes\"}");
        Assert.Equal("Guild_NoAuthority:Red Foxes", (string)Post("GuildChangeNotice", "Red Foxes", "{\"notice\":\"Mine\"}")["errMsg"]);
        Assert.Equal("Guild_NoAuthority:Red Foxes", (string)Post("GuildDropOut", "Red Foxes", "{\"tarTeamName\":\"Iron Wolves\"}")["errMsg"]);
        Run(ToGuild);
        Run("call GuildInfoWidget.ChangeNotice", "wait 1");
        Assert.Contains("Notice_Label \"Only the guild master can do this.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "key Escape", "until MainScene 10", "wait 1", "call OptionButton.ShowOptionWindow", "until OptionWindow 5",
            "call OptionWindow.DeleteAccount", "wait 1");
        Assert.Contains("Notice_Label \"Leave your guild before deleting the account.\"", player.Run("dump"));
    }
}

[Collection("Camp")]
public class GuildNameTests : GuildSession
{
    // Red Foxes at the level a guild asks, with the gold it had.
    public GuildNameTests(CampFixture fixture) : base(fixture, true, state =>
    {
        JsonNode root = JsonNode.Parse(state);
        root["teams"].AsArray().First(t => (string)t["_id"] == "Red Foxes")["level"] = 10;
        return root.ToJsonString();
    }) { }

    [Fact]
    public void AGuildNameTakenOrFilteredAndAGuildWithoutTheGoldAreRefused()
    {
        Post("GuildCreate", "Iron Wolves", "{\"guildName\":\"Owls\"}");
        Run(ToGuild);
        Run("call GuildScene.CreateGuild", "until GuildCreateWindow 5", "set GuildCreateWindow.inputName Owls", "call GuildCreateWindow.Create",
            "until NoticeWindow 5");
        Assert.Contains("Notice_Label \"That guild name is taken.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "set GuildCreateWindow.inputName admin", "call GuildCreateWindow.Create", "wait 1");
        Assert.Contains("Notice_Label \"This name cannot be used.\"", player.Run("dump"));
        Run("call NoticeWindow.Close", "set GuildCreateWindow.inputName Hawks", "call GuildCreateWindow.Create", "until DialogWidget 5", "wait 1");
        Assert.Contains("LabelTalkText \"Not enough gold", player.Run("dump"));
        Assert.Single(JsonDocument.Parse(ServerAccount()).RootElement.GetProperty("guilds").EnumerateArray());
    }
}
