/*
 * Holds one battle's outcome for the report screen. It keeps a report object for each battle type,
 * all created in the constructor, and a battleType field that selects which one the read-only
 * properties consult. Each derived property switches on battleType and returns the matching
 * report's value, or 0 or null for types that lack it. Callers can therefore read score, rank or
 * rewards without branching on the mode. The object is found through SceneParam lookups and
 * destroyed by clear or by the report scene when it leaves.
 */
using UnityEngine;
using System.Collections.Generic;

using Core;
using static Core.Sandbox;
    
public class BattleReportSceneParams : SceneParam
{
	public BattleType battleType = BattleType.None;
	public SceneType nextScene = SceneType.Camp;
	public List<TeamProxy> teams = new List<TeamProxy>();
	public List<string> rewardMonsterIds = new List<string>();
    
	/// <summary>
	/// All six reports start non-null, so the switch properties below dereference them without
	/// checks.
	/// </summary>
	public BattleReportSceneParams()
	{
		worldBossReport = new WorldBossBattleReport();
		raidReport = new RaidBattleReport();
		colosseumReport = new ColosseumBattleReport();
		adventureReport = new AdventureBattleReport();
		survivalReport = new SurvivalBattleReport();
		explorerReport = new ExplorerBattleReport();
	}
	
	/// <summary>
	/// Does nothing when no report parameter exists.
	/// </summary>
	public static void clear()
	{
		BattleReportSceneParams parameter = SceneParam.Find<BattleReportSceneParams>();
		if (parameter != null)
		{    
			SceneParam.Destroy(parameter);
		}
	}
	
	public AdventureBattleReport adventureReport
	{get; set;}
	public ColosseumBattleReport colosseumReport
	{get; set;}
	public RaidBattleReport raidReport
	{get; set;}
	public WorldBossBattleReport worldBossReport
	{get; set;}
	public SurvivalBattleReport survivalReport
	{get; set;}
	public ExplorerBattleReport explorerReport
	{get; set;}
	public bool skipMode
	{get; set;}

	/// <summary>
	/// TestAdventure shares the adventure report and Test shares the colosseum report. None or an
	/// unlisted type returns null, which makes the report scene show its nothing placeholder.
	/// </summary>
	public HistoryInfo historyInfo
	{
		get
		{
			switch (battleType)
			{
			case BattleType.Adventure:
			case BattleType.TestAdventure:
				return adventureReport.historyInfo;
			case BattleType.Colosseum:
			case BattleType.Test:
				return colosseumReport.historyInfo;
			case BattleType.Raid:
				return raidReport.historyInfo;
			case BattleType.WorldBoss:
				return worldBossReport.historyInfo;
			case BattleType.Survival:
				return survivalReport.historyInfo;
			case BattleType.Explorer:
				return explorerReport.historyInfo;
			}
			return null;
		}
	}

	/// <summary>
	/// Only adventure and explorer battles carry this reward info. Every other type returns null.
	/// </summary>
	public Reward.RewardInfo rewardInfo
	{
		get
		{
			switch (battleType)
			{
			case BattleType.Adventure:
				return adventureReport.rewardInfo;
			case BattleType.Explorer:
				return explorerReport.rewardInfo;
			}
			return null;
		}
	}

	/// <summary>
	/// Adventure-only rank, separate from rank below, which covers colosseum, survival and the raid
	/// member rank.
	/// </summary>
	public int battleRank
	{
		get
		{
			if (battleType == BattleType.Adventure)
				return adventureReport.rank;
			return 0;
		}
	}

	public int rank
	{
		get
		{
			switch (battleType)
			{
			case BattleType.Colosseum:
				return colosseumReport.rank;
			case BattleType.Survival:
				return survivalReport.rank;
			case BattleType.Raid:
				return raidReport.memberRank;
			case BattleType.WorldBoss:
				return 0;
			}
			return 0;
		}
	}

	/// <summary>
	/// Previous rank minus new rank, so moving up is positive: 120 down to 95 gives 25. A stored
	/// previous rank of 0 yields 0 instead of the -95 the subtraction would give.
	/// </summary>
	public int rankDelta
	{
		get
		{
			switch (battleType)
			{
			case BattleType.Colosseum:
				if (Session.Instance.teamInfo.lastColosseumRank == 0)
					return 0;
				return Session.Instance.teamInfo.lastColosseumRank - colosseumReport.rank;
			case BattleType.Survival:
				if (Session.Instance.teamInfo.lastSurvivalRank == 0)
					return 0;
				return Session.Instance.teamInfo.lastSurvivalRank - survivalReport.rank;
			case BattleType.Raid:
				if (Session.Instance.teamInfo.lastRaidRank == 0)
					return 0;
				return Session.Instance.teamInfo.lastRaidRank - raidReport.memberRank;
			case BattleType.WorldBoss:
				return 0;
			}
			return 0;
		}
	}

	public int guildRankDelta
	{
		get
		{
			switch (battleType)
			{
			case BattleType.Raid:
				if (Session.Instance.teamInfo.lastRaidGuildRank == 0)
					return 0;
				return Session.Instance.teamInfo.lastRaidGuildRank - raidReport.guildRank;
			}
			return 0;
		}
	}

	/// <summary>
	/// Converts the report fraction to a whole percent, rounding up and capping at 99. For example,
	/// 0.123 gives 13 and both 0.995 and 1.0 give 99.
	/// </summary>
	public int rankPercentile
	{
		get
		{
			switch (battleType)
			{
			case BattleType.Colosseum:
				return Mathf.Min(Mathf.CeilToInt(colosseumReport.rankPercentile * 100), 99);
			case BattleType.Survival:
				return Mathf.Min(Mathf.CeilToInt(survivalReport.rankPercentile * 100), 99);
			case BattleType.Raid:
				return Mathf.Min(Mathf.CeilToInt(raidReport.memberRankPercentile * 100), 99);
			case BattleType.WorldBoss:
				return 0;
			}
			return 0;
		}
	}

	public int guildRankPercentile
	{
		get
		{
			switch (battleType)
			{
			case BattleType.Raid:
				return Mathf.Min(Mathf.CeilToInt(raidReport.guildRankPercentile * 100), 99);
			}
			return 0;
		}
	}

	/// <summary>
	/// Colosseum reads atkScore and raid reads addPoint. Other unlisted types return 0.
	/// </summary>
	public int score
	{
		get
		{
			switch (battleType)
			{
			case BattleType.Colosseum:
				return colosseumReport.resultInfo.atkScore;
			case BattleType.Survival:
				return survivalReport.resultInfo.score;
			case BattleType.Raid:
				return raidReport.resultInfo.addPoint;
			case BattleType.WorldBoss:
				return worldBossReport.resultInfo.score;
			}
			return 0;
		}
	}

	/// <summary>
	/// For raid this is the guild total point, not a personal total.
	/// </summary>
	public int totalScore
	{
		get
		{
			switch (battleType)
			{
			case BattleType.Colosseum:
				return colosseumReport.totalScore;
			case BattleType.Survival:
				return survivalReport.totalScore;
			case BattleType.Raid:
				return raidReport.guildTotalPoint;
			case BattleType.WorldBoss:
				return 0;
			}
			return 0;
		}
	}

	public int incHonorPoint
	{
		get
		{
			switch (battleType)
			{
			case BattleType.Colosseum:
				return colosseumReport.rewardInfo.honorPoint;
			case BattleType.Survival:
				return survivalReport.rewardInfo.honorPoint;
			case BattleType.Raid:
				return raidReport.rewardInfo.honorPoint;
			case BattleType.WorldBoss:
				return worldBossReport.rewardInfo.honorPoint;
			}
			return 0;
		}
	}

	/// <summary>
	/// Only colosseum battles award this coin. Every other type returns 0.
	/// </summary>
	public int incColoCoin
	{
		get
		{
			switch (battleType)
			{
			case BattleType.Colosseum:
				return colosseumReport.incColoCoin;
			}
			return 0;
		}
	}

	/// <summary>
	/// Searches the teams in list order and returns the first match, or null if no team holds the
	/// uid.
	/// </summary>
	public Core.MonsterInfo findMonsterInfo(string uid)
	{
		foreach (TeamProxy team in teams)
		{
			MonsterProxy monster = team.findMonster(uid);
			if (monster != null)
			{
				return monster.getMonsterInfo();
			}
		}
		return null;
	}

	public string getMonsterTeamName(string uid)
	{
		foreach (TeamProxy team in teams)
		{
			if (team.findMonster(uid) != null)
			{	
				return team.teamName;
			}
		}
		return null;
	}
}
