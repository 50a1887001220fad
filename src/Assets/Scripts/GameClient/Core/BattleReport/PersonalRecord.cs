/*
 * Holds one monster's battle counters and exposes them by name for report display. getProperty
 * returns a counter by a case-insensitive, trimmed name, and getMaxAbility returns a display
 * ceiling for the same names.
 */
using System;
using System.Collections.Generic;
using Core;

namespace Core.BattleHistory {
public class PersonalRecord {
	public int		kill;
	public int		assist;
	public int		damage;
	public int		attackCount;
	public int		defaultDamage;
	public int		defaultAttackCount;
	public int		criticalCount;
	public int		harm;
	public int		harmNoDef;
	public int		hitedCount;
	public int		evadeCount;
	public int      healAmount;
	public int		healCount;
	public int		buffCount;
	public int      debuffCount;
	public int		blessCount;
	public int		curseCount;
	public bool     isNewtype;
	public bool		isMvp;
	public int		score;

	/// <summary>
	/// defaultDamage is not assigned here and keeps the int default of 0.
	/// </summary>
	public PersonalRecord() {
		kill = 0;
		assist = 0;
		damage = 0;
		attackCount = 0;
		defaultAttackCount = 0;
		criticalCount = 0;
		harm = 0;
		harmNoDef = 0;
		hitedCount = 0;
		evadeCount = 0;
		healAmount = 0;
		healCount = 0;
		buffCount = 0;
		debuffCount = 0;
		blessCount = 0;
		curseCount = 0;
		isNewtype = false;
		isMvp = false;
		score = 0;
	}

	static Dictionary<string, int> _maxAbilityMap = null;
	static Dictionary<string, int> _overMaxAbilityMap3x3 = null;

	/// <summary>
	/// Counters come back as boxed ints, and the two flags come back as localized strings from two
	/// fixed keys. Any other name, including defaultDamage and defaultAttackCount, returns null.
	/// </summary>
	public object getProperty(string name) {
		// Lowercasing and then trimming means " Kill " and "KILL" both match "kill". A null name
		// throws before the switch is reached.
		string name2 = name.ToLower();
		name2 = name2.Trim();
		switch (name2) {
		case "kill": {
			return kill;
		}
		case "assist": {
			return assist;
		}
		case "damage": {
			return damage;
		}
		case "attackcount": {
			return attackCount;
		}
		case "criticalcount": {
			return criticalCount;
		}
		case "harm": {
			return harm;
		}
		case "harmnodef": {
			return harmNoDef;
		}
		case "hitedcount": {
			return hitedCount;
		}
		case "evadecount": {
			return evadeCount;
		}
		case "healamount": {
			return healAmount;
		}
		case "healcount": {
			return healCount;
		}
		case "buffcount": {
			return buffCount;
		}
		case "debuffcount": {
			return debuffCount;
		}
		case "blesscount": {
			return blessCount;
		}
		case "cursecount": {
			return curseCount;
		}
		case "isnewtype": {
			return isNewtype ? Localizer.LT("code.battlereport.cs.1") : Localizer.LT("code.battlereport.cs.2");
		}
		case "ismvp": {
			return isMvp ? Localizer.LT("code.battlereport.cs.1") : Localizer.LT("code.battlereport.cs.2");
		}
		case "score": {
			return score;
		}
		}
		return null;
	}

	/// <summary>
	/// Kill and assist cap at 6; damage, harm, harmNoDef and healAmount at 9999; the count fields
	/// at 30; and score at 10. Any unmatched name, including the two flags, falls back to 10.
	/// </summary>
	public int getMaxAbility(string name) {
		string name2 = name.ToLower();
		name2 = name2.Trim();
		switch (name2) {
		case "kill": {
			return 6;
		}
		case "assist": {
			return 6;
		}
		case "damage": {
			return 9999;
		}
		case "attackcount": {
			return 30;
		}
		case "criticalcount": {
			return 30;
		}
		case "harm": {
			return 9999;
		}
		case "harmnodef": {
			return 9999;
		}
		case "hitedcount": {
			return 30;
		}
		case "evadecount": {
			return 30;
		}
		case "healamount": {
			return 9999;
		}
		case "healcount": {
			return 30;
		}
		case "buffcount": {
			return 30;
		}
		case "debuffcount": {
			return 30;
		}
		case "blesscount": {
			return 30;
		}
		case "cursecount": {
			return 30;
		}
		case "score": {
			return 10;
		}
		}
		return 10;
	}
}

}
