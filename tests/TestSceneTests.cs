// The local test scenes through the Player in-process, loaded by name with no game server request: the battle test
// scene (two hand-built teams, or a team against a stage's level, fought to a report; the teams saved to and loaded
// from TestBattle1.game and TestBattle2.game) and the skill test scene (an attack's cast message and effects).
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TestSceneTests : IDisposable
{
    readonly string data = Path.Combine(Path.GetTempPath(), "player-test-" + Guid.NewGuid().ToString("N"));
    readonly Player.Player player = new Player.Player();

    public TestSceneTests()
    {
        player.Out = new StringWriter();
        player.Start(data);
        Run("load BattleTest", "wait 1");
    }

    public void Dispose()
    {
        player.Stop();
        Directory.Delete(data, true);
    }

    string Run(params string[] commands) { return StartPathTests.Run(player, commands); }

    // The team panel's members typed in and checked.
    void MakeTeam(string team, params string[] members)
    {
        for (int i = 0; i < members.Length; i++) Run("set TestTeamManager@" + team + ".m_member" + (i + 1) + " " + members[i]);
        Run("call TestTeamManager@" + team + ".onCheck");
    }

    static readonly string[] ToReport = { "call BattleTestScene.BattleStart", "until BattleScene 10", "wait 3", "call BattleScene.StartBattle",
        "until BattleReportScene 300", "wait 3" };

    [Fact]
    public void TwoSavedTeamsAreLoadedAgainAndFightToAWinner()
    {
        MakeTeam("ATeam", "RedImp, 5", "Goblin, 5");
        MakeTeam("BTeam", "RedOgre, 3");
        Run("call BattleTestScene.SaveTeams");
        Assert.True(File.Exists(Path.Combine(data, "TestBattle1.game")) && File.Exists(Path.Combine(data, "TestBattle2.game")));
        player.Stop();
        player.Start(data);
        Run("load BattleTest", "wait 1");
        string screen = player.Run("dump");
        Assert.Contains("m_member1 [MyInput] \"RedImp, 5, 0, 2\"", screen);
        Assert.Contains("m_member2 [MyInput] \"Goblin, 5, 0, 1\"", screen);
        Assert.Contains("m_member1 [MyInput] \"RedOgre, 3, 0, 3\"", screen);
        Assert.Contains("m_resultArea [MyTextArea] \"OK 전투력:518\"", screen);
        Assert.Equal(new[] { 500, 0 }, TestTeamInfo.Instance.mTeamSchemeA.monsters.Select(m => m.raceType));
        Run(ToReport);
        Assert.Equal(1, SceneParam.Find<BattleReportSceneParams>().colosseumReport.historyInfo.matchRecord.winTeamFlag);
        Run("call BattleReportScene.ShowDetailResult", "wait 1");
        screen = player.Run("dump");
        Assert.Contains("labelTeamName \"ATeam\"", screen);
        Assert.Contains("labelTeamName \"BTeam\"", screen);
        Run("call BattleReportScene.Back", "call BattleReportScene.Back", "until BattleTestScene 10", "wait 1");
        Assert.Contains("m_resultArea [MyTextArea] \"OK 전투력:516\"", player.Run("dump"));
    }

    [Fact]
    public void ATeamFightsAStageLevel()
    {
        MakeTeam("ATeam", "RedImp, 5");
        Run("call BattleTestScene.onLevelBattle", "wait 1", "set TestLevelManager.m_input 10, 0", "call TestLevelManager.onCheck");
        Run(ToReport);
        Core.AdventureBattleReport report = SceneParam.Find<BattleReportSceneParams>().adventureReport;
        Assert.Contains(report.historyInfo.matchRecord.winTeamFlag, new[] { 0, 1 });
        Assert.Contains(report.historyInfo.personalRecords, r => r.teamFlag == COMBATANT_FLAG.B);
        Run("call BattleReportScene.Back", "until BattleTestScene 10", "wait 1");
        Assert.Contains("m_input [MyInput] \"10, 0\"", player.Run("dump"));
    }

    [Fact]
    public void AnUnknownRaceOrAnUncheckedTeamStartsNoBattle()
    {
        MakeTeam("ATeam", "Nobody, 5");
        Assert.Contains("m_resultArea [MyTextArea] \"팀원1 의 종족타입이 올바르지 않습니다\"", player.Run("dump"));
        Run("call BattleTestScene.onLevelBattle", "wait 1", "set TestLevelManager.m_input x, 0", "call TestLevelManager.onCheck");
        Assert.Contains("m_resultArea [MyTextArea] \"잘못된 형식입니다.\"", player.Run("dump"));
        Run("call BattleTestScene.BattleStart", "call BattleTestScene.onNormalBattle", "call BattleTestScene.BattleStart", "wait 2");
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<BattleTestScene>());
    }

    [Fact]
    public void AnAttackShowsItsCastMessageAndItsHitEffectAtTheTarget()
    {
        Run("load SkillTest", "wait 1", "call SkillTestScene.onAttack", "wait 0.6");
        Assert.Contains("labelMsg \"화려한 칼놀림!\"", player.Run("dump"));
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<TestProjectileEffect>());
        Run("wait 0.5");
        Transform target = GameObject.Find("unit2").transform;
        Assert.Equal(target.position, GameObject.Find("m_hitEffect(Clone)").transform.localPosition);
        Assert.NotNull(GameObject.Find("m_areaEffect(Clone)"));
        Run("call SkillTestScene.onReset", "wait 1");
        Assert.False(target);
        Assert.NotNull(GameObject.Find("unit2"));
    }
}
