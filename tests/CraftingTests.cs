// Monster combination, skills, the blacksmith and runes through the Player in-process, on a copy of the shared first
// start whose team has had its skill-learn event and holds 100000 gold, a spare grade-2 Shieldbearer and Archer (90, 91),
// two race-700 monsters whose second skill Cleave can be learnt (92, the avatar, at level 1; 93 at level 5, the most a
// private may have), two skill books, five iron ores and six runes of might (r0 worn by monster 2).
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Core;
using Xunit;

public abstract class CraftingSession : CampSession
{
    protected CraftingSession(CampFixture fixture, System.Func<string, string> edit) : base(fixture, null, s => edit(Seed(s))) { }

    static string Seed(string state)
    {
        JsonNode root = JsonNode.Parse(state);
        JsonNode team = root["teams"][0];
        team["gameEventList"].AsArray().Add(JsonNode.Parse("{\"gameEventId\":101,\"completed\":true}"));
        team["gold"] = 100000;
        JsonArray monsters = team["monsters"].AsArray();
        foreach (string[] copy in new[] { new[] { "90", Uid(2) }, new[] { "91", Uid(3) }, new[] { "92", Uid(1) }, new[] { "93", Uid(1) } })
        {
            JsonNode monster = monsters.First(m => (string)m["_id"] == copy[1]).DeepClone();
            monster["_id"] = copy[0];
            monsters.Add(monster);
        }
        foreach (JsonNode monster in monsters.Where(m => (string)m["_id"] == "92" || (string)m["_id"] == "93"))
        {
            monster["raceType"] = 700;
            monster["grade"] = 4;
        }
        monsters.First(m => (string)m["_id"] == "93")["exSkills"] = JsonNode.Parse("[{\"skillType\":1005,\"level\":5}]");
        monsters.First(m => (string)m["_id"] == Uid(2))["runeA"] = JsonNode.Parse("{\"itemUid\":\"r0\",\"itemType\":40000,\"numItems\":1,\"randSeed\":100,\"itemLevel\":1}");
        team["avatar"] = JsonNode.Parse("{\"monsterUid\":\"92\",\"raceType\":700,\"roleType\":2,\"grade\":4}");
        JsonArray inventory = team["inventory"].AsArray();
        inventory.Add(JsonNode.Parse("{\"itemUid\":\"i90\",\"itemType\":28200,\"numItems\":2,\"randSeed\":-1,\"itemLevel\":1}"));
        inventory.Add(JsonNode.Parse("{\"itemUid\":\"i92\",\"itemType\":26000,\"numItems\":5,\"randSeed\":-1,\"itemLevel\":1}"));
        for (int i = 1; i <= 5; i++)
            inventory.Add(JsonNode.Parse("{\"itemUid\":\"r" + i + "\",\"itemType\":40000,\"numItems\":1,\"randSeed\":" + (100 + i) + ",\"itemLevel\":1}"));
        root["lastMonsterUid"] = 93;
        return root.ToJsonString();
    }

    protected JsonElement Team()
    {
        return JsonDocument.Parse(ServerAccount()).RootElement.GetProperty("teams")[0];
    }

    protected static JsonElement Monster(JsonElement team, string uid)
    {
        return team.GetProperty("monsters").EnumerateArray().FirstOrDefault(m => m.GetProperty("_id").GetString() == uid);
    }

    protected static int Count(JsonElement team, int itemType)
    {
        return team.GetProperty("inventory").EnumerateArray().Where(i => i.GetProperty("itemType").GetInt32() == itemType)
            .Sum(i => i.GetProperty("numItems").GetInt32());
    }

    // The recipe's n-th material chosen: that monster of the material window.
    protected void Choose(int material, string uid)
    {
        Run("call MonsterCombineMaterialListWidget.Select @MaterialList/ItemPrefab(Clone)#" + material, "wait 1");
        SelectMonsterItem item = UnityEngine.Object.FindObjectsOfType<SelectMonsterItem>().First(i => i.MonsterInfo._id == uid);
        UnityEngine.Object.FindObjectOfType<SelectMonsterWindow>().SendMessage("Select", item.gameObject);
        Run("call SelectMonsterWindow.OnClickSureButton", "wait 1");
    }

    protected const string ToCombination = "call MoveScene@MonsterCombination.OnClick";
}

[Collection("Camp")]
public class CraftingTests : CraftingSession
{
    public CraftingTests(CampFixture fixture) : base(fixture, s => s) { }

    [Fact]
    public void ARecipesMaterialsMakeItsMonsterForGoldAndCompleteTheCombinationAchievement()
    {
        Run("call MainScene.ShowCombatSelect", ToCombination, "until MonsterCombinationScene 10", "wait 1",
            "call MonsterCombinationListWidget.Select @List/ItemPrefab(Clone)#0", "wait 1");
        Choose(0, "90");
        Choose(1, "91");
        Run("call MonsterCombineMaterialListWidget.OnClickCombineBtn", "wait 3");
        Run("call MonsterCombineMaterialListWidget.Select @MaterialList/ItemPrefab(Clone)#0", "wait 1");
        Assert.Equal(Uid(2), UnityEngine.Object.FindObjectsOfType<SelectMonsterItem>().Single().MonsterInfo._id);
        JsonElement team = Team();
        Assert.Equal(400, Monster(team, Uid(94)).GetProperty("raceType").GetInt32());
        Assert.Equal(JsonValueKind.Undefined, Monster(team, "90").ValueKind);
        Assert.Equal(JsonValueKind.Undefined, Monster(team, "91").ValueKind);
        Assert.Equal(98500, team.GetProperty("gold").GetInt32());
        Assert.Contains(team.GetProperty("achievement").EnumerateArray(), a => a.GetProperty("achievementId").GetInt32() == 6
            && a.GetProperty("result").GetInt32() == AchievementSchema.RESULT_COMPLETE);
    }

    [Fact]
    public void ACombinationWithAMaterialTheTeamLacksIsRefusedAsTheClientRefusesIt()
    {
        Run("call MainScene.ShowCombatSelect", ToCombination, "until MonsterCombinationScene 10", "wait 1",
            "call MonsterCombinationListWidget.Select @List/ItemPrefab(Clone)#1", "wait 1");
        Assert.Contains("CheckBtnText \"Materials missing\"", player.Run("dump"));
        Run("call MonsterCombineMaterialListWidget.Select @MaterialList/ItemPrefab(Clone)#0", "wait 1", "call SelectMonsterWindow.OnClickSureButton", "wait 1");
        Assert.Contains("Notice_Label \"Your team has no such monster.\"", player.Run("dump"));
        Assert.False(UnityEngine.Object.FindObjectOfType<MonsterCombineMaterialListWidget>().CombineBtn.activeSelf);
    }

    [Fact]
    public void ASkillsNextLevelTakesItsBookAndGoldAndDeletingItFreesTheSlot()
    {
        Run("call MainScene.ShowCombatSelect", "call MoveScene@SkillLearn.OnClick", "until SkillLearnScene 10", "wait 2");
        Assert.Contains("LabelReqGold \"-700\"", player.Run("dump"));
        Run("call SkillLearnMainWidget.Action", "wait 1", "call MessageWindow.Yes", "wait 3");
        Assert.Contains("LabelName \"LV.2 Cleave\"", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(2, Monster(team, "92").GetProperty("exSkills")[0].GetProperty("level").GetInt32());
        Assert.Equal(99300, team.GetProperty("gold").GetInt32());
        Assert.Equal(1, Count(team, 28200));
        player.Start(data);
        Run(LogIn);
        Run("call MainScene.ShowCombatSelect", "call MoveScene@SkillLearn.OnClick", "until SkillLearnScene 10", "wait 2",
            "call SkillLearnMainWidget.Delete", "wait 1", "call MessageWindow.Yes", "wait 3");
        Assert.Contains("LabelName \"LV.1 Cleave\"", player.Run("dump"));
        Assert.Equal(0, Monster(Team(), "92").GetProperty("exSkills").GetArrayLength());
    }

    [Fact]
    public void ASkillAtThePromotionsHighestLevelShowsNoUpgradeAndTheServerRefusesIt()
    {
        Run("call MainScene.ShowCombatSelect", "call MoveScene@SkillLearn.OnClick", "until SkillLearnScene 10", "wait 2");
        for (int i = 0; i < 9 && SceneParam.Instance<TrainingCenterSceneParams>().GetSelectedMonster(SelectTrainingMonsterType.MainMonster)._id != "93"; i++)
            Run("call SkillLearnScene.MoveNextMonster", "wait 1");
        SkillLearnMainWidget page = UnityEngine.Object.FindObjectOfType<SkillLearnMainWidget>();
        Assert.True(page.ReqMorePromotion.activeSelf);
        Assert.False(page.ButtonAction.activeSelf);
        GameClient.Instance.LearnSkill("93", 1005, (type, response) => type == ResponseType.OK);
        Run("wait 2");
        Assert.Contains("Notice_Label \"This skill is at its highest level for now.\"", player.Run("dump"));
        Assert.Equal(100000, Team().GetProperty("gold").GetInt32());
    }

    [Fact]
    public void TheBlacksmithCraftsFromMaterialsAndGoldAndASalvageGivesThemBack()
    {
        Run("call MainScene.ShowCombatSelect", "call MoveScene@BlackSmith.OnClick", "until BlackSmithScene 10", "wait 1",
            "call CraftItemListWidget.Craft", "wait 1", "call MessageWindow.Yes", "wait 3");
        Assert.Contains("labelAmount \"0/5\"", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(1601, Monster(team, "92").GetProperty("equipWeapon").GetProperty("itemType").GetInt32());
        Assert.Equal(99500, team.GetProperty("gold").GetInt32());
        Assert.Equal(0, Count(team, 26000));
        player.Start(data);
        Run(LogIn);
        Run("call MainScene.ShowCombatSelect", "call MoveScene@BlackSmith.OnClick", "until BlackSmithScene 10", "wait 1",
            "call CraftItemListWidget.Salvage", "wait 1");
        string screen = player.Run("dump");
        Assert.Contains("LabelItemName \"Lv.1 Iron Sword\"", screen);
        Assert.Contains("LabelCostGold \"250\"", screen);
        Run("call ItemSalvageWindow.Salvage", "wait 1", "call MessageWindow.Yes", "wait 3");
        team = Team();
        Assert.Equal(-1, Monster(team, "92").GetProperty("equipWeapon").GetProperty("itemType").GetInt32());
        Assert.Equal(99750, team.GetProperty("gold").GetInt32());
        Assert.Equal(5, Count(team, 26000));
    }

    [Fact]
    public void RunesGoFromTheBagToTheMonsterAndBackAndFiveMakeOneOfTheNextGrade()
    {
        Run("call MainScene.ShowCombatSelect", "call MoveScene@TrainingCenter.OnClick", "until TrainingCenterScene 10", "wait 1",
            "call TrainingCenterScene.OnSelectRuneSystem", "wait 1",
            "call RuneEquipWidget.OnSelectEquipSlot @slotsEquip0", "wait 1", "call RuneSystemWidget.EquipRune", "wait 2");
        Assert.Contains("labelTotalAbility", player.Run("dump"));
        Assert.Equal("r1", Session.Instance.teamInfo.findMonster("92").runeA.itemUid);
        Run("call RuneSystemWidget.UnequipRune", "wait 2", "call UICheckbox@chkCombine.OnClick",
            "call RuneSystemWidget.OnSelectCombineContext", "call RuneSystemWidget.OnSelectRectangleCombine", "wait 1");
        for (int i = 0; i < 5; i++) Run("call RuneSystemWidget.EquipRune");
        Run("call RuneSystemWidget.CraftRune", "wait 3");
        Assert.Contains("labelName \"[4B9BFF]Greater Rune of Might[-]\"", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(JsonValueKind.Null, Monster(team, "92").GetProperty("runeA").ValueKind);
        Assert.Equal(1, Count(team, 40001));
        Assert.Equal(0, Count(team, 40000));
    }

    [Fact]
    public void ARuneWornByAnotherMonsterIsRefusedAndStaysWhereItIs()
    {
        Run("call MainScene.ShowCombatSelect", "call MoveScene@TrainingCenter.OnClick", "until TrainingCenterScene 10", "wait 1");
        GameClient.Instance.EquipRune("r0", "92", (type, response) => type == ResponseType.OK);
        Run("wait 2");
        Assert.Contains("Notice_Label \"You do not have that many.\"", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal("r0", Monster(team, Uid(2)).GetProperty("runeA").GetProperty("itemUid").GetString());
        Assert.Equal(JsonValueKind.Null, Monster(team, "92").GetProperty("runeA").ValueKind);
    }
}

// The same team without gold or skill books.
[Collection("Camp")]
public class CraftingRuleTests : CraftingSession
{
    public CraftingRuleTests(CampFixture fixture) : base(fixture, Spend) { }

    static string Spend(string state)
    {
        JsonNode root = JsonNode.Parse(state);
        JsonNode team = root["teams"][0];
        team["gold"] = 100;
        team["inventory"].AsArray().Remove(team["inventory"].AsArray().First(i => (int)i["itemType"] == 28200));
        return root.ToJsonString();
    }

    [Fact]
    public void WithoutItsSkillBookASkillsUpgradeIsRefusedAndUsesNothingUp()
    {
        Run("call MainScene.ShowCombatSelect", "call MoveScene@SkillLearn.OnClick", "until SkillLearnScene 10", "wait 2",
            "call SkillLearnMainWidget.Action", "wait 1", "call MessageWindow.Yes", "wait 3");
        Assert.Contains("Notice_Label \"You do not have that many.\"", player.Run("dump"));
        Assert.Equal(0, Monster(Team(), "92").GetProperty("exSkills").GetArrayLength());
    }

    [Fact]
    public void WithoutTheGoldACraftAndACombinationAreRefusedAndUseNothingUp()
    {
        Run("call MainScene.ShowCombatSelect", "call MoveScene@BlackSmith.OnClick", "until BlackSmithScene 10", "wait 1",
            "call CraftItemListWidget.Craft", "wait 1", "call MessageWindow.Yes", "wait 2");
        Assert.Contains("Not enough gold.", player.Run("dump"));
        Run("key Escape", "wait 1", "key Escape", "until MessageWindowEx 5", "call MessageWindowEx.No", "wait 1", "key Escape", "until MainScene 10", "wait 1", "call MainScene.ShowCombatSelect", ToCombination, "until MonsterCombinationScene 10", "wait 1",
            "call MonsterCombinationListWidget.Select @List/ItemPrefab(Clone)#0", "wait 1");
        Choose(0, "90");
        Choose(1, "91");
        Run("call MonsterCombineMaterialListWidget.OnClickCombineBtn", "wait 3");
        Assert.Contains("Not enough gold.", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(JsonValueKind.Object, Monster(team, "90").ValueKind);
        Assert.Equal(-1, Monster(team, "92").GetProperty("equipWeapon").GetProperty("itemType").GetInt32());
        Assert.Equal(100, team.GetProperty("gold").GetInt32());
    }
}
