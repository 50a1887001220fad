// The monsters through the Player in-process, on a copy of the shared first start (its Recruit at level 10): the monster
// list (sort, lock, sell, avatar), a monster's detail, the compare scene, the collection and its achievement, the monster
// picked for training.
using System.Linq;
using System.Text.Json;
using Xunit;

[Collection("Camp")]
public class MonsterTests : CampSession
{
    public MonsterTests(CampFixture fixture) : base(fixture, null, state => state.Replace("\"level\":1,\"maxLevel\":20,", "\"level\":10,\"maxLevel\":20,")) { }

    static readonly string[] ToList = { "call MoveScene@MonsterList.OnClick", "until MonsterListScene 10", "wait 2" };

    JsonElement Team()
    {
        return JsonDocument.Parse(ServerAccount()).RootElement.GetProperty("teams")[0];
    }

    static MonsterButtonWidget[] Items()
    {
        return UnityEngine.Object.FindObjectsOfType<MonsterButtonWidget>();
    }

    // A tap on the list's item of that monster (by name, or the team's avatar).
    void Select(string name)
    {
        MonsterButtonWidget item = Items().First(i => name == null ? i.monsterInfo._id == Session.Instance.teamInfo.avatar.monsterUid
            : MonsterDescTool.getName(i.monsterInfo) == name);
        item.GetComponent<UICheckbox>().isChecked = true;
        UnityEngine.Object.FindObjectOfType<MonsterListWidget>().OnSelectedItem(item.gameObject);
        Run("wait 1");
    }

    [Fact]
    public void AMonsterInATacticsIsSoldAfterItLeavesTheTacticsAndIsGoneAfterTheNextEnterTeam()
    {
        Run(ToList);
        Select("Archer");
        Run("call MonsterListScene.OnDismissPressed", "until MessageWindow 5");
        Assert.Contains("in a tactics", player.Run("dump"));
        Run("call MessageWindow.Yes", "wait 2", "call MessageWindow.Yes", "wait 2");
        Assert.Contains("MonsterCount \"3/50\"", player.Run("dump"));
        JsonElement team = Team();
        Assert.Equal(3, team.GetProperty("monsters").GetArrayLength());
        Assert.True(team.GetProperty("gold").GetInt32() > 5000);
        player.Start(data);
        Run(LogIn);
        Run(ToList);
        Assert.Contains("MonsterCount \"3/50\"", player.Run("dump"));
        Assert.DoesNotContain(Items(), i => MonsterDescTool.getName(i.monsterInfo) == "Archer");
    }

    [Fact]
    public void AMonsterInATacticsIsSoldFromItsDetailAfterItLeavesTheTactics()
    {
        Run(ToList);
        Select("Archer");
        Run("call MonsterInfoWidget.GoToMonsterInfo", "until MonsterInfoScene 10", "wait 2", "call MonsterInfoScene.Sell", "until MessageWindow 5");
        Assert.Contains("Label_Content \"Archer is in a tactics. Take it out of the tactics?\"", player.Run("dump"));
        Run("call MessageWindow.Yes", "wait 2", "call MessageWindow.Yes", "wait 2", "call MessageWindow.Yes", "wait 2");
        JsonElement team = Team();
        Assert.Equal(3, team.GetProperty("monsters").GetArrayLength());
    }

    [Fact]
    public void ALockedMonsterOrTheAvatarIsNotSoldAndTheAvatarAndLockAreKept()
    {
        Run(ToList);
        Select(null);
        Run("call MonsterListScene.OnDismissPressed", "wait 1");
        Assert.Contains("Notice_Label \"The team's avatar cannot be used up.\"", player.Run("dump"));
        Run("call NoticeWindow.Close");
        Select("Archer");
        Run("call MonsterListScene.OnLockPressed", "wait 1", "call MonsterListScene.OnDismissPressed", "until MessageWindow 5");
        Assert.Contains("Label_Content \"This monster is locked. Unlock it?\"", player.Run("dump"));
        Run("call MessageWindow.No", "call MonsterListScene.OnLeaderPressed", "wait 1");
        JsonElement team = Team();
        JsonElement archer = team.GetProperty("monsters").EnumerateArray().First(m => m.GetProperty("_id").GetString() == team.GetProperty("avatar").GetProperty("monsterUid").GetString());
        Assert.True(archer.GetProperty("isLocked").GetBoolean());
        Assert.Equal(4, team.GetProperty("monsters").GetArrayLength());
    }

    [Fact]
    public void TheListSortsAsItsFilterSorts()
    {
        Run(ToList);
        Run("call MonsterListScene.OnFilterPressed", "call MonsterListFilterWidget.OnSortChanged " + (int)MonsterSortWidget.SortType.Level, "wait 1");
        Assert.Equal(new[] { 10, 1, 1, 1 }, Items().Select(i => (int)i.monsterInfo.level));
        Run("call MonsterListFilterWidget.OnSortChanged " + (int)MonsterSortWidget.SortType.BattlePower, "wait 1");
        int[] powers = Items().Select(i => i.monsterInfo.getBattlePower()).ToArray();
        Assert.Equal(powers.OrderByDescending(p => p), powers);
        Assert.NotEqual(powers.Distinct().Count(), 1);
    }

    [Fact]
    public void AMonstersDetailAndTheCompareSceneShowTheSelectedMonster()
    {
        Run(ToList);
        Select("Archer");
        Run("call MonsterInfoWidget.GoToMonsterInfo", "until MonsterInfoScene 10", "wait 2");
        Assert.Contains("labelName \"Archer\"", player.Run("dump"));
        Run("call MonsterInfoScene.Compare", "until MonsterCompareScene 10", "wait 2");
        string screen = player.Run("dump");
        Assert.Contains("labelName \"Archer\"", screen);
        Assert.Contains("labelRating \"382\"", screen);
    }

    [Fact]
    public void TheCollectionShowsEveryRaceAndCompletesItsAchievement()
    {
        Run("call MoveScene@MonsterCollection.OnClick", "until MonsterCollectionScene 10", "wait 2");
        Assert.Contains("LabelCollectCount", player.Run("dump"));
        JsonElement achievement = Team().GetProperty("achievement").EnumerateArray().First(a => a.GetProperty("achievementId").GetInt32() == 5);
        Assert.Equal(4, achievement.GetProperty("result").GetInt32());
    }

    [Fact]
    public void TheMonsterPickedForTrainingIsHandedToTheTrainingCenter()
    {
        Run("call MainScene.ShowCombatSelect", "call MoveScene@TrainingCenter.OnClick", "until TrainingCenterScene 10", "wait 2",
            "call TrainingCenterScene.SelectMainMonster", "until SelectTraingMonsterScene 10", "wait 2", "call MonsterTable.Select 1",
            "call SelectTraingMonsterScene.SelectMonster", "until TrainingCenterScene 10", "wait 2");
        Assert.Contains("labelName \"Archer\"", player.Run("dump"));
        Assert.Equal("Archer", MonsterDescTool.getName(SceneParam.Find<TrainingCenterSceneParams>().GetSelectedMonster(SelectTrainingMonsterType.MainMonster)));
    }
}
