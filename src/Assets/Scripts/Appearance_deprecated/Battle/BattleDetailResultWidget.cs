/*
 * Shows the detailed result of a finished battle. Start reads the teams and history from
 * BattleReportSceneParams and fills the winner and loser names and summed battle power, the best
 * killer, MVP and best assister portraits, and per-team damage, harm, member and kill statistics.
 * Nothing is filled when fewer than two teams are present. The match view and a per-team personal
 * record table share one area. SelectMatchRecord and the two team record methods toggle between
 * them, and the team methods load the table from the stored history by team index 0 or 1.
 */
using Core;
using Core.BattleHistory;
using static Core.Sandbox;
using System.Collections.Generic;
using UnityEngine;

public class BattleDetailResultWidget : MonoBehaviour
{
	public GameObject	matchRecordUI;
	public GameObject	personalRecordUI;
	public MonsterTable	recordTable;
	public GameObject	menu;

	public BattleOutcomeGroup	winTeamOutcome;
	public BattleOutcomeGroup	defeatTeamOutcome;
	public BestPlayerGroup		bestKiller;
	public BestPlayerGroup		mvp;
	public BestPlayerGroup		bestAssister;
	public BattleStatGroup		winTeamStat;
	public BattleStatGroup		defeatTeamStat;
	public UILabel				labelPersonalRecordTeamName;

	/// <summary>
	/// _battleHistory and _teams are set only in Start, and only when at least two teams exist; the
	/// team record methods index _teams[0] and _teams[1] and rely on that.
	/// </summary>
	private HistoryInfo _battleHistory;
	private List<TeamProxy> _teams = new List<TeamProxy>();

	[System.Serializable]
	public class BattleOutcomeGroup
	{
		public UILabel labelTeamName;
		public UILabel labelTeamBattlePower;
	}

	[System.Serializable]
	public class BestPlayerGroup
	{
		public UILabel			labelName;
		public UILabel			labelTeamName;
		public ModelViewer		viewer;
		public GameObject		rating;

		public void Fill(MonsterInfo info)
		{
			// A null info shows a localized placeholder name, clears the team name, hides the
			// rating and gives the viewer an empty model instead of a monster.
			if (info == null)
			{
				labelName.text = Localizer.LT("code.battledetailresultwidget.cs.1");
				labelTeamName.text = string.Empty;
				rating.SetActive(false);

				viewer.CreateEmpty();
			}
			else
			{
				labelName.text = MonsterDescTool.getName(info);
				labelTeamName.text = TeamDescTool.BuildTeamName(info.teamName, false);
				viewer.Load(info);
				// The third argument is true only for monsters whose team name is the literal
				// Predefined_WildMobTeam.
				MonsterDescTool.SetGrade(info, rating, info.teamName == "Predefined_WildMobTeam");
				viewer.PlayAnimation(AnimationStateType.Win, false);
			}
		}
	}

	[System.Serializable]
	public class BattleStatGroup
	{
		public UILabel labelTotalDamage;
		public UILabel labelTotalHarm;
		public UILabel labelMemberCount;
		public UILabel labelKillCount;

		// 팀별 결과 정보 표시
		public void Fill(HistoryInfo history, TeamProxy team)
		{
			labelTotalDamage.text = history.matchRecord.getTotalDamage(team.teamName).ToString();
			labelTotalHarm.text = history.matchRecord.getTotalHarm(team.teamName).ToString();
			// Member count is looked up by team flag in the personal records, while the other
			// three figures are looked up by team name in the match record.
			labelMemberCount.text = history.getPersonalRecordCount(team.teamFlag).ToString();
			labelKillCount.text = history.matchRecord.getKillCount(team.teamName).ToString();
		}
	}

	public void Invalidate()
	{
		recordTable.Init();
	}

	void Start()
	{
		menu.SetActive(true);
		SelectMatchRecord();

		BattleReportSceneParams param = SceneParam.Instance<BattleReportSceneParams>();
		// With fewer than two teams the labels keep their defaults and _teams stays the empty list
		// created at field initialization.
		if (param.teams.Count < 2)
			return;

		_teams = param.teams;
		_battleHistory = param.historyInfo;
		
		MatchRecord matchRecord = _battleHistory.matchRecord;        

        string winTeamName = string.Empty;
        string defeatTeamName = string.Empty;

        int winTeamBattlePower = 0;
		int defeatTeamBattlePower = 0;
        
        // Any team whose flag differs from the win flag writes the defeat name, so with more than
        // two teams the last such team's name is kept.
        foreach (TeamProxy team in _teams)
        {
            if (team.teamFlag == matchRecord.winTeamFlag)
            {
				winTeamName = TeamDescTool.BuildTeamName(team.teamName, false);
            }
            else
            {
				defeatTeamName = TeamDescTool.BuildTeamName(team.teamName, false);
            }
        }

		// Power is summed from the personal records rather than from the two names found above;
		// see CalcTotalBattlePower.
		CalcTotalBattlePower(matchRecord.winTeamFlag, out winTeamBattlePower, out defeatTeamBattlePower);

		winTeamOutcome.labelTeamName.text = winTeamName;
		winTeamOutcome.labelTeamBattlePower.text = winTeamBattlePower.ToString();

		defeatTeamOutcome.labelTeamName.text = defeatTeamName;
		defeatTeamOutcome.labelTeamBattlePower.text = defeatTeamBattlePower.ToString();

		bestKiller.Fill(FindMonsterInfo(_battleHistory.matchRecord.bestKiller.uid));
		mvp.Fill(FindMonsterInfo(_battleHistory.matchRecord.mvp.uid));
		bestAssister.Fill(FindMonsterInfo(_battleHistory.matchRecord.bestAssister.uid));

		// Only the first two teams are used here: team 1 is treated as the winner if it holds the
		// win flag, and otherwise team 0 is, even when neither matches.
		bool secondWins = _teams[1].teamFlag == matchRecord.winTeamFlag;
		winTeamStat.Fill(_battleHistory, secondWins ? _teams[1] : _teams[0]);
		defeatTeamStat.Fill(_battleHistory, secondWins ? _teams[0] : _teams[1]);
		
		SelectMatchRecord();
	}

	private void CalcTotalBattlePower(int winTeamFlag, out int winTeamBattlePower, out int defeatTeamBattlePower)
    {
        winTeamBattlePower = 0;
        defeatTeamBattlePower = 0;

        // Example: a winning monster with power 1200 and score 4, a winning monster with score 0,
        // and a losing monster with power 900 and score 2 give 1200 and 900; the score-0 monster
        // adds nothing.
        foreach (PersonalRecordInfo info in _battleHistory.personalRecords)
        {
            // 출전이 없는 몬스터 제외 
            if (info.record.score > 0)
            {
                MonsterProxy monster = null;
                foreach (TeamProxy team in _teams)
                {
                    // The first team that knows the uid supplies the monster; a uid that no team
                    // holds is skipped entirely.
                    monster = team.findMonster(info.monsterUid);
                    if (monster != null)
                    {
                        break;
                    }
                }
                if (monster == null)
                {
                    continue;
                }
                // The side comes from the record's own teamFlag, not from the team in which the
                // monster was found.
                if (info.teamFlag == winTeamFlag)
                {
                    winTeamBattlePower += monster.getBattlePower();
                }
                else
                {
                    defeatTeamBattlePower += monster.getBattlePower();
                }
            }
        }
    }

    private void SelectMatchRecord()
	{
		matchRecordUI.SetActive(true);
		personalRecordUI.SetActive(false);
	}

	private void SelectRedTeamRecord()
	{
		matchRecordUI.SetActive(false);
		personalRecordUI.SetActive(true);
		// Index 0 pairs with _teams[0] for the heading; Resort runs after loading so the fresh
		// rows are ordered.
		recordTable.LoadBattleHistory(0, _battleHistory);
		recordTable.Resort();
		labelPersonalRecordTeamName.text = TeamDescTool.BuildTeamName(_teams[0].teamName, false);
	}

	private void SelectBlueTeamRecord()
	{
		matchRecordUI.SetActive(false);
		personalRecordUI.SetActive(true);
		recordTable.LoadBattleHistory(1, _battleHistory);
		recordTable.Resort();
		labelPersonalRecordTeamName.text = TeamDescTool.BuildTeamName(_teams[1].teamName, false);
	}

	private static MonsterInfo FindMonsterInfo(string uid)
	{
		return SceneParam.Instance<BattleReportSceneParams>().findMonsterInfo(uid);
	}

	private string GetMonsterTeamName(string uid)
	{
		return SceneParam.Instance<BattleReportSceneParams>().getMonsterTeamName(uid);
	}
}
