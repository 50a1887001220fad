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

    protected static readonly string[] ToGuild = { "call DailyRewardWindow.Close", "call MoveScene@Guild.OnClick", "until GuildScene 10", "wait 2" };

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
        JsonElement guild = Guild("Owls");
        Assert.Equal("Iron Wolves", guild.GetProperty("members")[0].GetProperty("teamName").GetString());
        Assert.Equal(1, guild.GetProperty("members")[0].GetProperty("roleType").GetInt32());
        JsonElement team = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "GameServer.json"))).RootElement.GetProperty("teams")[0];
        Assert.Equal((200000, "Owls"), (team.GetProperty("gold").GetInt32(), team.GetProperty("joinGuildName").GetString()));
    }
}
