/*
 * Data classes for raid state and rankings, shops and stores, stage and VIP rewards, leaderboard
 * rows and battle reports. Many numeric and bool values sit in ObscuredInt, ObscuredLong or
 * ObscuredBool private fields. Each of these is exposed through a plain int, long or bool property
 * that converts on get and set, so callers only handle ordinary values. The only logic is
 * BattleReportForServer.CreateFromHistory, which folds one team's per-monster records from a
 * HistoryInfo into totals.
 */
using System;
using System.Collections.Generic;
using Core;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public class RaidStateInfo {
	/// <summary>
	/// state, lastStateUpdateTime and raidUid are plain public fields. Every other value in this
	/// class is stored obscured behind a property.
	/// </summary>
	public int state;
	public long lastStateUpdateTime;
	public string raidUid;

	private ObscuredInt _raidType;
	/// <summary>
	/// Every obscured property in this document follows this pattern: the getter casts the backing
	/// value back to the plain type, and the setter assigns the plain value to the obscured field.
	/// </summary>
	public int raidType {
		get {
			return (int)_raidType;
		}
		set {
			_raidType = value;
		}
	}

	private ObscuredInt _point;
	public int point {
		get {
			return (int)_point;
		}
		set {
			_point = value;
		}
	}

	private ObscuredInt _battleRemainCount;
	public int battleRemainCount {
		get {
			return (int)_battleRemainCount;
		}
		set {
			_battleRemainCount = value;
		}
	}

	private ObscuredLong _nextBattleCountResetTime;
	public long nextBattleCountResetTime {
		get {
			return (long)_nextBattleCountResetTime;
		}
		set {
			_nextBattleCountResetTime = value;
		}
	}

	private ObscuredInt _totalDamage;
	public int totalDamage {
		get {
			return (int)_totalDamage;
		}
		set {
			_totalDamage = value;
		}
	}

	private ObscuredInt _shield1;
	public int shield1 {
		get {
			return (int)_shield1;
		}
		set {
			_shield1 = value;
		}
	}

	private ObscuredLong _shield1DestroyedTime;
	public long shield1DestroyedTime {
		get {
			return (long)_shield1DestroyedTime;
		}
		set {
			_shield1DestroyedTime = value;
		}
	}

	private ObscuredInt _shield2;
	public int shield2 {
		get {
			return (int)_shield2;
		}
		set {
			_shield2 = value;
		}
	}

	private ObscuredLong _shield2DestroyedTime;
	public long shield2DestroyedTime {
		get {
			return (long)_shield2DestroyedTime;
		}
		set {
			_shield2DestroyedTime = value;
		}
	}

	private ObscuredInt _shield3;
	public int shield3 {
		get {
			return (int)_shield3;
		}
		set {
			_shield3 = value;
		}
	}

	private ObscuredLong _shield3DestroyedTime;
	public long shield3DestroyedTime {
		get {
			return (long)_shield3DestroyedTime;
		}
		set {
			_shield3DestroyedTime = value;
		}
	}

	private ObscuredInt _shield4;
	public int shield4 {
		get {
			return (int)_shield4;
		}
		set {
			_shield4 = value;
		}
	}

	private ObscuredLong _shield4DestroyedTime;
	public long shield4DestroyedTime {
		get {
			return (long)_shield4DestroyedTime;
		}
		set {
			_shield4DestroyedTime = value;
		}
	}

	private ObscuredInt _shield5;
	public int shield5 {
		get {
			return (int)_shield5;
		}
		set {
			_shield5 = value;
		}
	}

	private ObscuredLong _shield5DestroyedTime;
	public long shield5DestroyedTime {
		get {
			return (long)_shield5DestroyedTime;
		}
		set {
			_shield5DestroyedTime = value;
		}
	}

	private ObscuredInt _totalPoint;
	public int totalPoint {
		get {
			return (int)_totalPoint;
		}
		set {
			_totalPoint = value;
		}
	}

	/// <summary>
	/// Assigns zero through each setter, so every obscured backing field holds a value stored
	/// through the library conversion. The three plain fields keep their defaults of 0, 0 and null.
	/// </summary>
	public RaidStateInfo() {
		raidType = 0;
		point = 0;
		battleRemainCount = 0;
		nextBattleCountResetTime = (long)0;
		totalDamage = 0;
		shield1 = 0;
		shield1DestroyedTime = (long)0;
		shield2 = 0;
		shield2DestroyedTime = (long)0;
		shield3 = 0;
		shield3DestroyedTime = (long)0;
		shield4 = 0;
		shield4DestroyedTime = (long)0;
		shield5 = 0;
		shield5DestroyedTime = (long)0;
		totalPoint = 0;
	}
}

/// <summary>
/// One row of a member ranking; all plain fields with no obscuring.
/// </summary>
[Serializable]
public class RaidMemberRankInfo {
	public int rank;
	public string teamName;
	public int point;
	public int battleCount;
}

/// <summary>
/// One row of a guild ranking, carrying the guild's summed point and damage as plain ints.
/// </summary>
[Serializable]
public class RaidGuildRankInfo {
	public int rank;
	public string guildName;
	public int totalPoint;
	public int totalDamage;
}

[Serializable]
public class MatShopSalesItem {
	public int itemType;
	public int itemNum;
	public int condition;
	public string currency;
	public int price;
}

/// <summary>
/// One store slot; the three contentValue fields are plain ints whose meaning depends on
/// contentType.
/// </summary>
[Serializable]
public class StoreSlotSchema {
	public int idx;
	public string priceType;
	public int price;
	public string contentType;
	public int contentValue1;
	public int contentValue2;
	public int contentValue3;
}

/// <summary>
/// Both lists start empty rather than null, so a fresh state can be iterated without a null check.
/// </summary>
[Serializable]
public class StoreStateSchema {
	public long lastRefreshTime;
	public int revisionId;
	public List<StoreSlotSchema> slots = new List<StoreSlotSchema>();
	public List<int> purchasedList = new List<int>();
}

/// <summary>
/// refreshTimeTable starts as an empty list, never null.
/// </summary>
[Serializable]
public class StoreBalanceSchema {
	public string refreshPriceType;
	public int refreshPrice;
	public int slotNum;
	public int refreshTimes;
	public List<int> refreshTimeTable = new List<int>();
}

/// <summary>
/// Has no [Serializable] attribute. isReceived is a plain bool, while the id and amounts are
/// obscured.
/// </summary>
public class StageRewardSchema {
	private ObscuredInt _id;
	public int id {
		get {
			return (int)_id;
		}
		set {
			_id = value;
		}
	}

	private ObscuredInt _starCount;
	public int starCount {
		get {
			return (int)_starCount;
		}
		set {
			_starCount = value;
		}
	}

	private ObscuredInt _crystal;
	public int crystal {
		get {
			return (int)_crystal;
		}
		set {
			_crystal = value;
		}
	}

	private ObscuredInt _gold;
	public int gold {
		get {
			return (int)_gold;
		}
		set {
			_gold = value;
		}
	}

	public bool isReceived;
}

/// <summary>
/// Unlike StageRewardSchema, the received flag here is stored as an ObscuredBool.
/// </summary>
public class VipRewardSchema {
	private ObscuredInt _vipLevel;
	public int vipLevel {
		get {
			return (int)_vipLevel;
		}
		set {
			_vipLevel = value;
		}
	}

	private ObscuredBool _isReceived;
	public bool isReceived {
		get {
			return (bool)_isReceived;
		}
		set {
			_isReceived = value;
		}
	}
}

/// <summary>
/// monsterUid is plain; the battle power, grade, level, race and role values are obscured.
/// </summary>
[Serializable]
public class MonsterInfoForRankSchema {
	public string monsterUid;

	private ObscuredInt _battlePower;
	public int battlePower {
		get {
			return (int)_battlePower;
		}
		set {
			_battlePower = value;
		}
	}

	private ObscuredInt _grade;
	public int grade {
		get {
			return (int)_grade;
		}
		set {
			_grade = value;
		}
	}

	private ObscuredInt _level;
	public int level {
		get {
			return (int)_level;
		}
		set {
			_level = value;
		}
	}

	private ObscuredInt _raceType;
	public int raceType {
		get {
			return (int)_raceType;
		}
		set {
			_raceType = value;
		}
	}

	private ObscuredInt _roleType;
	public int roleType {
		get {
			return (int)_roleType;
		}
		set {
			_roleType = value;
		}
	}
}

/// <summary>
/// The three ranking schemas share the same shape and differ only in their metric field:
/// battlePowerMax, stageMax or collectMonsterNum. Each starts with an empty monster list.
/// </summary>
public class BattlePowerRankSchema {
	public int _id;
	public string teamName;
	public int level;
	public int avatarRaceType;
	public int battlePowerMax;
	public List<MonsterInfoForRankSchema> monsterList = new List<MonsterInfoForRankSchema>();
}

public class StageRankSchema {
	public int _id;
	public string teamName;
	public int level;
	public int avatarRaceType;
	public int stageMax;
	public List<MonsterInfoForRankSchema> monsterList = new List<MonsterInfoForRankSchema>();
}

public class CollectionRankSchema {
	public int _id;
	public string teamName;
	public int level;
	public int avatarRaceType;
	public int collectMonsterNum;
	public List<MonsterInfoForRankSchema> monsterList = new List<MonsterInfoForRankSchema>();
}

public class LimitTimeActivityElemSchema {
	public int id;
	public string type;
	public int state;
	public long updateTime;
}

public class ColosseumBattleRecordSchema {
	public long battleTime;
	public string attackTeamName;
	public string defendTeamName;
	public bool isWin;
	public int battleScore;
}

/// <summary>
/// Only level is obscured; name, power, avatar and last play date are plain auto-properties.
/// </summary>
public class RecommenderSchema {
	public string name { get; set; }
	public int teamBattlePower { get; set; }
	public AvatarSchema avatar { get; set; }
	public long lastPlayDate { get; set; }

	private ObscuredInt _level;
	public int level {
		get {
			return (int)_level;
		}
		set {
			_level = value;
		}
	}

	public RecommenderSchema() {
		// Sets the backing field directly instead of going through the level setter.
		_level = 0;
	}
}

//==============================
// 서버 전송용 전투 기록
//==============================
public class BattleReportForServer {
	public int totalAttackCount;
	public int totalDamage;				// 몬스터 스킬에 의한 총 데미지
	public int totalDefaultAttackCount;
	public int totalDefaultDamage;		// 일반공격에 의한 총 데미지
	public int totalHealNum;
	public int totalHealAmount;
	public int totalHitedCount;
	public int totalHarm;
	public int killCount;
	/// <summary>
	/// Starts empty, so a report with no deaths returns an empty list rather than null.
	/// </summary>
	public List<string> deadMonsterUids = new List<string>();

	/// <summary>
	/// Walks history.personalRecords and adds each counter only from records whose teamFlag
	/// matches. For example, team-1 records with damage 100 and 250 plus a team-2 record give
	/// totalDamage 350. Uids of dead monsters are appended in record order. If no record matches,
	/// every total is zero and the list is empty. A null history throws when personalRecords is
	/// read.
	/// </summary>
	public static BattleReportForServer CreateFromHistory(HistoryInfo history, int teamFlag) {
		var report = new BattleReportForServer();
		foreach(var i in history.personalRecords) {
			if(i.teamFlag == teamFlag) {
				report.totalAttackCount += i.record.attackCount;
				report.totalDamage += i.record.damage;
				report.totalDefaultAttackCount += i.record.defaultAttackCount;
				report.totalDefaultDamage += i.record.defaultDamage;
				report.totalHealNum += i.record.healCount;
				report.totalHealAmount += i.record.healAmount;
				report.totalHitedCount += i.record.hitedCount;
				report.totalHarm += i.record.harm;
				report.killCount += i.record.kill;
				if(i.dead) {
					report.deadMonsterUids.Add(i.monsterUid);
				}
			}
		}
		return report;
	}
}
