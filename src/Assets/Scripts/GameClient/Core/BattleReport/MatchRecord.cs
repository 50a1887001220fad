/*
 * Keeps per-team battle totals keyed by team name. Damage, harm, kills and deaths each use a
 * name/value list, a team list maps names to flags, and brief entries hold the best killer, best
 * assister and MVP. The inc methods create or add to a team's entry. The accumulated getters sum
 * only entries whose name was registered with the given flag through addTeam, so a team must be
 * added before those sums count it. Clear resets everything so the object can be reused.
 */
using System.Collections.Generic;
using Core;

namespace Core.BattleHistory {
public class MonsterBriefInfo {
	public string	uid;
	public int		roleType;
	public string	teamName;

	public MonsterBriefInfo() {
		// A new entry starts with roleType 0, while MatchRecord.Clear resets its entries to -1.
		roleType = 0;
	}
}

public class MonsterTeamBriefInfo {
	public string	name;
	public int		teamFlag;
}

public class MonsterTeamNameInt {
	public string	name;
	public int		value;
}

public class MatchRecord {
	public List<MonsterTeamBriefInfo>		teams;
	public int								winTeamFlag;
	public List<MonsterTeamNameInt>			totalDamages;
	public List<MonsterTeamNameInt>			totalHarms;
	public List<MonsterTeamNameInt>			killCounts;
	public List<MonsterTeamNameInt>			deathCounts;
	public MonsterBriefInfo					bestKiller;
	public MonsterBriefInfo					bestAssister;
	public MonsterBriefInfo					mvp;

	public MatchRecord() {
		teams = new List<MonsterTeamBriefInfo>();
		totalDamages = new List<MonsterTeamNameInt>();
		totalHarms = new List<MonsterTeamNameInt>();
		killCounts = new List<MonsterTeamNameInt>();
		deathCounts = new List<MonsterTeamNameInt>();
		bestKiller = new MonsterBriefInfo();
		bestAssister = new MonsterBriefInfo();
		mvp = new MonsterBriefInfo();

		// -1 means no winning team has been set.
		winTeamFlag = -1;
	}

	/// <summary>
	/// Returns the value of the first entry with this name, or -1 when the name is absent. A team
	/// that never received an inc call therefore reads as -1, not 0.
	/// </summary>
	static int findValueinNameIntVec(List<MonsterTeamNameInt> vec, string name) {
		for (int i=0; i<vec.Count; i++) {
			if (vec[i].name == name) {
				return vec[i].value;
			}
		}
		return -1;
	}

	/// <summary>
	/// True only when a single entry matches both the name and the flag.
	/// </summary>
	public bool checkTeamFlag(string teamName, int teamFlag) {
		for (int i=0; i<teams.Count; i++) {
			if (teams[i].name == teamName && teams[i].teamFlag == teamFlag) {
				return true;
			}
		}
		return false;
	}

	public int getTotalDamage(string teamName) {
		return findValueinNameIntVec(totalDamages, teamName);
	}
	public int getTotalHarm(string teamName) {
		return findValueinNameIntVec(totalHarms, teamName);
	}
	public int getKillCount(string teamName) {
		return findValueinNameIntVec(killCounts, teamName);
	}
	public int getDeathCount(string teamName) {
		return findValueinNameIntVec(deathCounts, teamName);
	}

	// 아군 깃발만 합산
	public int getAccumTotalDamage(int teamFlag) {
		// Each entry is checked against the team list. A name never passed to addTeam adds
		// nothing. For example, teams A (flag 0) and B (flag 1) with damages 300 and 200 give 300
		// for flag 0.
		int ret = 0;
		foreach (MonsterTeamNameInt mtni in totalDamages) {
			if (checkTeamFlag(mtni.name, teamFlag)) {
				ret += mtni.value;
			}
		}
		return ret;
	}
	public int getAccumTotalHarm(int teamFlag) {
		int ret = 0;
		foreach (MonsterTeamNameInt mtni in totalHarms) {
			if (checkTeamFlag(mtni.name, teamFlag)) {
				ret += mtni.value;
			}
		}
		return ret;
	}
	public int getAccumKillCount(int teamFlag) {
		int ret = 0;
		foreach (MonsterTeamNameInt mtni in killCounts) {
			if (checkTeamFlag(mtni.name, teamFlag)) {
				ret += mtni.value;
			}
		}
		return ret;
	}
	public int getAccumDeathCount(int teamFlag) {
		int ret = 0;
		foreach (MonsterTeamNameInt mtni in deathCounts) {
			if (checkTeamFlag(mtni.name, teamFlag)) {
				ret += mtni.value;
			}
		}
		return ret;
	}

	/// <summary>
	/// Adds to the existing entry for teamName, or appends a new entry that starts at the given
	/// value. The other three inc methods work the same way on their own lists.
	/// </summary>
	public void incTotalDamage(string teamName, int damage) {
		for (int i=0; i<totalDamages.Count; i++) {
			if (totalDamages[i].name == teamName) {
				totalDamages[i].value += damage;
				return;
			}
		}

		MonsterTeamNameInt mtni = new MonsterTeamNameInt {
			name = teamName,
			value = damage,
		};
		totalDamages.Add(mtni);
	}
	public void incTotalHarm(string teamName, int harm) {
		for (int i=0; i<totalHarms.Count; i++) {
			if (totalHarms[i].name == teamName) {
				totalHarms[i].value += harm;
				return;
			}
		}

		MonsterTeamNameInt mtni = new MonsterTeamNameInt {
			name = teamName,
			value = harm,
		};
		totalHarms.Add(mtni);
	}
	public void incKillCount(string teamName, int kill) {
		for (int i=0; i<killCounts.Count; i++) {
			if (killCounts[i].name == teamName) {
				killCounts[i].value += kill;
				return;
			}
		}

		MonsterTeamNameInt mtni = new MonsterTeamNameInt {
			name = teamName,
			value = kill,
		};
		killCounts.Add(mtni);
	}
	public void incDeathCount(string teamName, int death) {
		for (int i=0; i<deathCounts.Count; i++) {
			if (deathCounts[i].name == teamName) {
				deathCounts[i].value += death;
				return;
			}
		}

		MonsterTeamNameInt mtni = new MonsterTeamNameInt {
			name = teamName,
			value = death,
		};
		deathCounts.Add(mtni);
	}

	/// <summary>
	/// A name already present keeps its first flag; a later call with a different flag is ignored.
	/// </summary>
	public void addTeam(string teamName, int teamFlag) {
		for (int i=0; i<teams.Count; i++) {
			if (teams[i].name == teamName) {
				return;
			}
		}

		MonsterTeamBriefInfo mtbi = new MonsterTeamBriefInfo {
			name = teamName,
			teamFlag = teamFlag,
		};
		teams.Add(mtbi);
	}

	public void Clear() {
		winTeamFlag = -1;
		teams.Clear();
		totalDamages.Clear();
		totalHarms.Clear();
		killCounts.Clear();
		deathCounts.Clear();

		// The brief entries are reset in place rather than replaced, using roleType -1 instead of
		// the constructor's 0.
		bestKiller.uid = string.Empty;
		bestKiller.roleType = -1;
		bestKiller.teamName = string.Empty;
		bestAssister.uid = string.Empty;
		bestAssister.roleType = -1;
		bestAssister.teamName = string.Empty;
		mvp.uid = string.Empty;
		mvp.roleType = -1;
		mvp.teamName = string.Empty;
	}
}

}
