// The team and its tactics through the Player in-process, on a copy of the shared first start whose team holds a fifth
// monster (a second Recruit) and has completed the achievements that unlock the second costume: the formation edited on
// the grid and saved, a full formation refusing one more, the main tactics slot, the avatar, a team skill upgraded (and
// refused without gold), the captain's costume; on the copy that won the first stage, the battle power it uploaded.
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

[Collection("Camp")]
public class TeamTests : CampSession
{
    public TeamTests(CampFixture fixture) : base(fixture, null, Seed) { }

    static string Seed(string state)
    {
        JsonNode root = JsonNode.Parse(state), team = root["teams"][0];
        JsonNode fifth = team["monsters"][0].DeepClone();
        fifth["_id"] = "99";
        team["monsters"].AsArray().Add(fifth);
        foreach (int id in new[] { 500, 501 })
            team["achievement"].AsArray().Add(new JsonObject { ["achievementId"] = id, ["result"] = -98 });
        return root.ToJsonString();
    }

    static readonly string[] ToTactics = { "call MainScene.ShowCombatSelect", "call MoveScene@Tactics.OnClick", "until TacticsScene 10", "wait 2" };
    static readonly string[] ToTeamInfo = { "call MainScene.ShowCombatSelect", "call MoveScene@TeamInfo.OnClick", "until TeamInfoScene 10", "wait 2" };

    JsonElement Team()
    {
        return JsonDocument.Parse(ServerAccount()).RootElement.GetProperty("teams")[0];
    }

    static JsonElement Tactics(JsonElement team, int uid)
    {
        return team.GetProperty("tacticsList").EnumerateArray().First(t => t.GetProperty("tacticsUid").GetInt32() == uid);
    }

    // The drag command's name of the grid icon that shows that monster.
    static string Icon(string monsterUid)
    {
        FormationGridIcon[] icons = UnityEngine.Object.FindObjectsOfType<FormationGridIcon>();
        return "FormationGridIcon#" + System.Array.FindIndex(icons, i => i.monsterInfo != null && i.monsterInfo._id == monsterUid);
    }

    [Fact]
    public void AFormationEditedOnTheGridIsSavedAndShownAtTheNextEnterTeam()
    {
        Run(ToTactics);
        Run("drag " + Icon(Uid(2)) + " {6,6}", "drag " + Icon(Uid(3)) + " MemberList", "wait 1");
        Assert.Contains("LabelCombatantNo \"3/4\"", player.Run("dump"));
        Run("key Escape", "until EditTacticsConfirmWindow 5", "call EditTacticsConfirmWindow.Save", "until MainScene 10", "wait 1");
        JsonElement[] personal = Tactics(Team(), 1).GetProperty("personal").EnumerateArray().ToArray();
        Assert.Equal(3, personal.Length);
        JsonElement moved = personal.Single(p => p.GetProperty("monsterUid").GetString() == Uid(2));
        Assert.Equal((6, 0), (moved.GetProperty("posx").GetInt32(), moved.GetProperty("posy").GetInt32()));
        player.Start(data);
        Run(LogIn);
        Run(ToTactics);
        Assert.Contains("LabelCombatantNo \"3/4\"", player.Run("dump"));
        Assert.Null(Session.Instance.teamInfo.getTactics(1).find(Uid(3)));
    }

    [Fact]
    public void AFullFormationRefusesOneMoreMonster()
    {
        Run(ToTactics);
        Run("drag " + Icon("99") + " {0,0}");
        string screen = player.Run("dump");
        Assert.Contains("The formation is full.", screen);
        Assert.Contains("LabelCombatantNo \"4/4\"", screen);
        Assert.Null(TacticsScene.Instance.formationGrid.teamTacticsInfo.find("99"));
    }

    [Fact]
    public void TheSecondSlotBecomesTheMainTacticsWithItsPresetKept()
    {
        Run(ToTactics);
        Run("call TacticsSlotWidget@Main2Uid.OnClick", "wait 1", "call FormationGrid.ShowPresetPanel", "call FormationGrid.PresetDefensive",
            "key Escape", "until EditTacticsConfirmWindow 5", "call EditTacticsConfirmWindow.Save", "until MainScene 10", "wait 1");
        JsonElement team = Team();
        Assert.Equal(2, team.GetProperty("mainTacticsUid").GetInt32());
        Assert.NotEqual(Tactics(team, 1).GetProperty("personal").ToString(), Tactics(team, 2).GetProperty("personal").ToString());
        player.Start(data);
        Run(LogIn);
        Run(ToTactics);
        Assert.Equal(2, TacticsScene.Instance.formationGrid.tacticsUid);
        Assert.True(UnityEngine.Object.FindObjectsOfType<TacticsSlotWidget>().Single(s => s.name == "Main2Uid").GetComponent<UICheckbox>().isChecked);
    }

    [Fact]
    public void TheAvatarChosenInTeamInfoIsSetOnLeaving()
    {
        Run(ToTeamInfo);
        Run("call TeamBasicInfoWidget.ChangeAvatarNext");
        Core.MonsterInfo chosen = TeamInfoScene.Instance.BasicInfoWidget.LastSelectAvatar;
        Assert.NotEqual(Uid(1), chosen._id);
        Assert.Contains("LabelAvatarName \"" + MonsterDescTool.getName(chosen) + "\"", player.Run("dump"));
        Run("key Escape", "until MainScene 10", "wait 1");
        Assert.Equal(chosen._id, Session.Instance.teamInfo.avatar.monsterUid);
        Assert.Equal(chosen._id, Team().GetProperty("avatar").GetProperty("monsterUid").GetString());
    }

    static readonly string[] Upgrade = { "call TeamSkillListWidget.Upgrade", "until MessageWindow 5", "call MessageWindow.Yes", "wait 1" };

    [Fact]
    public void ATeamSkillUpgradeCostsItsLevelsGoldAndCrystal()
    {
        Run(ToTeamInfo);
        Run("call MenuContext@Upgrade.ChangeContext", "call TeamSkillListWidget.SelectSkill @0");
        Assert.Contains("LabelCompleteCostGold \"-1000\"", player.Run("dump"));
        Run(Upgrade);
        string screen = player.Run("dump");
        Assert.Contains("labelLevel \"2\"", screen);
        Assert.Contains("LabelCompleteCostGold \"-1500\"", screen);
        JsonElement team = Team();
        Assert.Equal(4000, team.GetProperty("gold").GetInt32());
        Assert.Equal(80, team.GetProperty("crystal").GetInt32());
        Assert.Equal(2, team.GetProperty("teamSkillList").EnumerateArray().Single(s => s.GetProperty("skillType").GetInt32() == 1).GetProperty("level").GetInt32());
    }

    [Fact]
    public void ATeamSkillUpgradeWithoutEnoughGoldIsRefused()
    {
        Run(ToTeamInfo);
        Run("call MenuContext@Upgrade.ChangeContext", "call TeamSkillListWidget.SelectSkill @0");
        for (int i = 0; i < 3; i++) Run(Upgrade);      // 1000, 1500 and 2000 gold: 500 left of 5000
        Run("call TeamSkillListWidget.Upgrade", "until MessageWindow 5", "call MessageWindow.Yes", "wait 1");
        Assert.Contains("Not enough gold", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(500, team.GetProperty("gold").GetInt32());
        Assert.Equal(4, team.GetProperty("teamSkillList").EnumerateArray().Single(s => s.GetProperty("skillType").GetInt32() == 1).GetProperty("level").GetInt32());
    }

    [Fact]
    public void TheCaptainsCostumeIsAnUnlockedOneAndKeptOverARestart()
    {
        Run(ToTeamInfo);
        Run("call MenuContext@Costume.ChangeContext", "call CostumeListWidget.Select @Costumes/ListItemPrefab(Clone)#2");
        Assert.Contains("LabelNoActionReason \"Not unlocked yet.\"", player.Run("dump"));
        Run("call CostumeListWidget.Select @Costumes/ListItemPrefab(Clone)#1", "call CostumeListWidget.Change", "wait 1");
        Assert.Contains("LabelNoActionReason \"The captain wears it.\"", player.Run("dump"));
        player.Stop();
        player.Start(data);
        Run(LogIn);
        Assert.Equal(1, LocalSaveData.CostumeType);
        Run("call MoveScene@Achievement.OnClick", "until AchievementScene 10", "wait 2");     // the two achievements that unlock it
        Assert.Contains("labelName \"Defeat 100 monsters\"", player.Run("dump"));
    }
}

[Collection("Camp")]
public class TeamBattlePowerTests : CampSession
{
    public TeamBattlePowerTests(CampFixture fixture) : base(fixture, fixture.Cleared) { }

    [Fact]
    public void TheBattlePowerOfEachTacticsIsUploadedWhenItsMonstersLevelUp()
    {
        Run("call MainScene.ShowCombatSelect", "call MoveScene@TeamInfo.OnClick", "until TeamInfoScene 10", "wait 2");
        MonsterTeamScheme team = Session.Instance.teamInfo;
        Assert.Contains("LabelBattlePower \"" + team.getBattlePower(team.getMainTactics()) + "\"", player.Run("dump"));
        JsonElement kept = JsonDocument.Parse(ServerAccount()).RootElement.GetProperty("battlePowers").GetProperty("Iron Wolves");
        Assert.Equal(team.getBattlePower(team.getTactics(1)), kept.GetProperty("1").GetInt32());
        Assert.Equal(team.getBattlePower(team.getTactics(2)), kept.GetProperty("2").GetInt32());
    }
}
