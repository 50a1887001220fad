// The training center through the Player in-process, on a copy of the shared first start whose team also holds
// monsters 90 to 95 (copies of its grade-2 Knight, 92 at its max level, 93 at level 10, 94 of grade 3, 95 of grade 4
// at its max level, 94 also promoted once), three exp potions, 100000 gold and 1000 crystal: strengthen with a potion and with monsters,
// evolve, mix, remodel, reborn, transcend, reshape and promote, and what each refuses.
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Core;
using Xunit;

public abstract class TrainingSession : CampSession
{
    protected TrainingSession(CampFixture fixture, System.Func<string, string> edit) : base(fixture, null, s => edit(Seed(s))) { }

    static string Seed(string state)
    {
        JsonNode root = JsonNode.Parse(state);
        JsonNode team = root["teams"][0];
        JsonArray monsters = team["monsters"].AsArray();
        JsonNode knight = monsters.First(m => (string)m["_id"] == Uid(2));
        int[][] copies = { new[] { 90, 2, 1, 30, 0 }, new[] { 91, 2, 1, 30, 0 }, new[] { 92, 2, 30, 30, 0 }, new[] { 93, 2, 10, 30, 0 },
            new[] { 94, 3, 1, 40, 1 }, new[] { 95, 4, 40, 40, 0 } };
        foreach (int[] c in copies)
        {
            JsonNode copy = knight.DeepClone();
            copy["_id"] = c[0].ToString();
            copy["grade"] = c[1];
            copy["level"] = c[2];
            copy["maxLevel"] = c[3];
            copy["promotionGrade"] = c[4];
            monsters.Add(copy);
        }
        team["inventory"].AsArray().Add(JsonNode.Parse("{\"itemUid\":\"i90\",\"itemType\":50000,\"numItems\":3,\"randSeed\":1,\"itemLevel\":1}"));
        team["gold"] = 100000;
        team["crystal"] = 1000;
        root["lastMonsterUid"] = 95;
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

    // The training center's menu of that type with the monster picked in the monster select scene as a player picks it.
    protected void Train(string uid, string menu)
    {
        Run("call MainScene.ShowCombatSelect", "call MoveScene@TrainingCenter.OnClick", "until TrainingCenterScene 10", "wait 1",
            "call TrainingCenterScene.SelectMainMonster", "until SelectTraingMonsterScene 10", "wait 1");
        UnityEngine.Object.FindObjectOfType<MonsterTable>().SelectMonster(Session.Instance.teamInfo.findMonster(uid));
        Run("call SelectTraingMonsterScene.SelectMonster", "until TrainingCenterScene 10", "wait 1", "call TrainingCenterScene.Select" + menu + "Menu", "wait 1");
    }

    // A tap on the item of that monster in the menu's monster list.
    protected void Pick(string uid)
    {
        MonsterListWidget list = UnityEngine.Object.FindObjectsOfType<MonsterListWidget>().First(l => l.gameObject.activeInHierarchy);
        list.GetComponentsInChildren<MonsterButtonWidget>().First(i => i.monsterInfo._id == uid).SendMessage("OnClick");
        Run("wait 1");
    }

    // A tap on the monster's item in the monster select scene, paging on until it shows.
    protected void Offer(string uid)
    {
        MercSelectListWidget list = UnityEngine.Object.FindObjectOfType<MercSelectListWidget>();
        for (int page = 1; !list.GetComponentsInChildren<MercSelectListItemWidget>().Any(i => i.Monster._id == uid); page++)
            list.MovePage(page);
        Run("call MercSelectListWidget.Select @" + uid);
    }
}

[Collection("Camp")]
public class TrainingTests : TrainingSession
{
    public TrainingTests(CampFixture fixture) : base(fixture, s => s) { }

    [Fact]
    public void AnExpPotionStrengthensTheMonsterAndIsUsedUp()
    {
        Train(Uid(1), "Strengthen");
        Run("call ItemListWidget.Select @ItemListWidget/itemPrefab(Clone)", "call MonsterStrengthenWidget.OnStrengthenPressed", "wait 5");
        Assert.Contains("LabelExpAmount \"EXP +100\"", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(2, Monster(team, Uid(1)).GetProperty("level").GetInt32());
        Assert.Equal(2, team.GetProperty("inventory").EnumerateArray().First(i => i.GetProperty("itemType").GetInt32() == 50000).GetProperty("numItems").GetInt32());
    }

    [Fact]
    public void OfferedMonstersStrengthenTheMonsterForGoldAndAreGone()
    {
        Train(Uid(1), "OldStrengthen");
        Run("call MonsterStrengthenWidget2.SelectOfferingMonster", "until MercSelectScene 10", "wait 1");
        Offer("90");
        Offer("91");
        string screen = player.Run("dump");
        Assert.Contains("labelNewLevel \"LV.4\"", screen);
        Assert.Contains("labelPrice \"-800\"", screen);
        Run("call MercSelectListWidget.DoIt", "wait 1", "call MessageWindow.Yes", "until TrainingCenterScene 10", "wait 5");
        JsonElement team = Team();
        Assert.Equal(4, Monster(team, Uid(1)).GetProperty("level").GetInt32());
        Assert.Equal(99200, team.GetProperty("gold").GetInt32());
        Assert.Equal(JsonValueKind.Undefined, Monster(team, "90").ValueKind);
    }

    [Fact]
    public void EvolvingUsesMonstersOfTheGradeAndOneInATacticsAsksFirstAndLeavesIt()
    {
        Train("92", "Evolution");
        Pick("90");
        Pick(Uid(3));
        Assert.Contains("in a tactics", player.Run("dump"));
        Run("call MessageWindow.Yes", "wait 2", "call MonsterEvolutionWidget.OnEvolutionPressed", "wait 5");
        JsonElement team = Team();
        Assert.Equal(3, Monster(team, "92").GetProperty("grade").GetInt32());
        Assert.Equal(40, Monster(team, "92").GetProperty("maxLevel").GetInt32());
        Assert.Equal(90000, team.GetProperty("gold").GetInt32());
        Assert.Equal(JsonValueKind.Undefined, Monster(team, Uid(3)).ValueKind);
        Assert.DoesNotContain(team.GetProperty("tacticsList")[0].GetProperty("personal").EnumerateArray(), p => p.GetProperty("monsterUid").GetString() == Uid(3));
    }

    [Fact]
    public void MixingTwoMonstersOfAGradeMakesAMonsterOfTheNext()
    {
        Train("92", "Mix");
        Run("call MonsterMixWidget.SelectSecondMonster", "until SelectTraingMonsterScene 10", "wait 1");
        UnityEngine.Object.FindObjectOfType<MonsterTable>().SelectMonster(Session.Instance.teamInfo.findMonster("93"));
        Run("call SelectTraingMonsterScene.SelectMonster", "until TrainingCenterScene 10", "wait 1");
        string screen = player.Run("dump");
        Run("call MonsterMixWidget.StartMix", "wait 1", "call MessageWindow.Yes", "wait 5");
        JsonElement team = Team();
        Assert.Equal(3, Monster(team, Uid(96)).GetProperty("grade").GetInt32());
        Assert.Equal(JsonValueKind.Undefined, Monster(team, "92").ValueKind);
        Assert.Equal(JsonValueKind.Undefined, Monster(team, "93").ValueKind);
        Assert.Equal(98000, team.GetProperty("gold").GetInt32());
        Assert.Contains("LabelPrice \"-" + (100000 - team.GetProperty("gold").GetInt32()) + "\"", screen);
    }

    [Fact]
    public void RemodelingRaisesTheRemodelLevelForPointsAndGold()
    {
        Train("94", "Remodel");
        Run("call MonsterRemodelWidget.DoRemodel", "wait 1", "call MessageWindow.Yes", "wait 3");
        JsonElement team = Team();
        Assert.Equal(1, Monster(team, "94").GetProperty("remodelLevel").GetInt32());
        Assert.Equal(9, team.GetProperty("curRemodelPoint").GetInt32());
        Assert.Equal(99000, team.GetProperty("gold").GetInt32());
    }

    [Fact]
    public void ARebornMonsterIsAnotherOfItsGradeForCrystal()
    {
        Train("94", "Reborn");
        Run("call MonsterRebornWidget.StartReborn", "wait 1", "call MessageWindow.Yes", "wait 5");
        JsonElement team = Team();
        Assert.Equal(JsonValueKind.Undefined, Monster(team, "94").ValueKind);
        Assert.Equal(3, Monster(team, Uid(96)).GetProperty("grade").GetInt32());
        Assert.Equal(950, team.GetProperty("crystal").GetInt32());
    }

    [Fact]
    public void TranscendingRaisesTheMaxLevelToTheTablesNextRow()
    {
        Train("95", "Transcend");
        Run("call MonsterTranscendWidget.Transcend", "wait 1", "call MessageWindow.Yes", "wait 5");
        JsonElement team = Team();
        Assert.Equal(50, Monster(team, "95").GetProperty("maxLevel").GetInt32());
        Assert.Equal(80000, team.GetProperty("gold").GetInt32());
    }

    [Fact]
    public void AReshapeKeepsItsSeedOnlyWhenConfirmedAndCostsAPoint()
    {
        Train(Uid(1), "Reshape");
        int seed = Session.Instance.teamInfo.findMonster(Uid(1)).randSeed;
        Run("call MonsterReshapeWidget.DoReshape", "wait 1", "call MessageWindow.Yes", "wait 2", "call MonsterReshapeWidget.DoCancel", "wait 2");
        Assert.Equal(seed, Session.Instance.teamInfo.findMonster(Uid(1)).randSeed);
        Run("call MonsterReshapeWidget.DoReshape", "wait 1", "call MessageWindow.Yes", "wait 2", "call MonsterReshapeWidget.DoConfirm", "wait 1",
            "call MessageWindow.Yes", "wait 2");
        int reshaped = Session.Instance.teamInfo.findMonster(Uid(1)).randSeed;
        JsonElement team = Team();
        Assert.NotEqual(seed, reshaped);
        Assert.Equal(reshaped, Monster(team, Uid(1)).GetProperty("randSeed").GetInt32());
        Assert.Equal(3, team.GetProperty("reshapePoint").GetInt32());
    }

    [Fact]
    public void PromotingUsesAMonsterOfTheRaceAndGold()
    {
        Train(Uid(2), "Promotion");
        Run("call MonsterPromotionWidget.DoPromote", "until MercSelectScene 10", "wait 1");
        Offer("90");
        Run("call MercSelectListWidget.DoIt", "wait 1", "call MessageWindow.Yes", "until TrainingCenterScene 10", "wait 5");
        JsonElement team = Team();
        Assert.Equal(1, Monster(team, Uid(2)).GetProperty("promotionGrade").GetInt32());
        Assert.Equal(JsonValueKind.Undefined, Monster(team, "90").ValueKind);
        Assert.Equal(95000, team.GetProperty("gold").GetInt32());
    }
}

// What the training center refuses, for a team of the same monsters with 100 gold whose monster 93 is locked.
[Collection("Camp")]
public class TrainingRefusalTests : TrainingSession
{
    public TrainingRefusalTests(CampFixture fixture) : base(fixture, Poor) { }

    static string Poor(string state)
    {
        JsonNode root = JsonNode.Parse(state);
        root["teams"][0]["gold"] = 100;
        root["teams"][0]["monsters"].AsArray().First(m => (string)m["_id"] == "93")["isLocked"] = true;
        return root.ToJsonString();
    }

    [Fact]
    public void AnEvolutionWithoutTheGoldIsRefusedAndUsesNothingUp()
    {
        Train("92", "Evolution");
        Pick("90");
        Pick("91");
        Run("call MonsterEvolutionWidget.OnEvolutionPressed", "wait 2");
        Assert.Contains("Not enough gold.", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(2, Monster(team, "92").GetProperty("grade").GetInt32());
        Assert.Equal(100, team.GetProperty("gold").GetInt32());
        Assert.Equal(JsonValueKind.Object, Monster(team, "90").ValueKind);
    }

    [Fact]
    public void AMonsterAtItsMaxLevelShowsNoStrengthenAndTheServerRefusesIt()
    {
        Train("92", "Strengthen");
        MonsterStrengthenWidget menu = UnityEngine.Object.FindObjectOfType<MonsterStrengthenWidget>();
        Assert.True(menu.StateMaxLevel.activeSelf);
        Assert.False(menu.ButtonAction.activeSelf);
        GameClient.Instance.StrengthenMonster("92", "i90", (type, data) => type == ResponseType.OK);
        Run("wait 2");
        Assert.Contains("Notice_Label \"This monster is at its maximum level.\"", player.Run("dump"));
        Assert.Equal(3, Team().GetProperty("inventory").EnumerateArray().First(i => i.GetProperty("itemType").GetInt32() == 50000).GetProperty("numItems").GetInt32());
    }

    [Fact]
    public void ALockedMonsterAsksToBeUnlockedAndIsNotUsed()
    {
        Train("92", "Evolution");
        Pick("93");
        Assert.Contains("Label_Content \"This monster is locked. Unlock it?\"", player.Run("dump"));
        Run("call MessageWindow.Yes", "wait 2");
        string screen = player.Run("dump");
        Assert.Contains("Notice_Label \"The monster has been unlocked.\"", screen);
        Assert.Contains("LabelSelectionNum \"0/2\"", screen);
        Assert.False(Monster(Team(), "93").GetProperty("isLocked").GetBoolean());
    }
}
