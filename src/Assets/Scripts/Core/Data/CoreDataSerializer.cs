/*
 * Turns parsed JSON trees into Core game data records. In these trees, objects arrive as
 * IDictionary<string, object> and arrays as IList. There is one Read overload per record type and
 * per primitive. Each record overload checks that its input is a dictionary, creates a fresh
 * record, walks the keys and fills only the field that matches each key. Nested objects and array
 * elements go to whichever overload matches the declared type of the out variable. Keys not named
 * in a switch are skipped, and absent keys leave the constructor's defaults, so partial JSON is
 * accepted; the Read methods keep no state between calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using JsonFx.Json;

/// <summary>
/// All conversion goes through the overloaded name Read. The out parameter's type selects the
/// overload, so adding a new record type means adding a Read overload for it and, for any primitive
/// type it uses, a matching leaf overload.
/// </summary>
public static class CoreDataSerializer {
	static Dictionary<string, int> monsterTeamInfoKeys;
	static Dictionary<string, int> monsterInfoKeys;
	static Dictionary<string, int> monsterRouletteInfoKeys;
	static Dictionary<string, int> rewardInfoKeys;
	static Dictionary<string, int> scoreInfoKeys;
	static Dictionary<string, int> bonusInfoKeys;
	static Dictionary<string, int> rouletteInfoKeys;
	static Dictionary<string, int> skillSlotInfoKeys;
	static Dictionary<string, int> dailyRouletteItemSchemaKeys;
	static Dictionary<string, int> achievementSchemaKeys;
	static Dictionary<string, int> recommenderDBSchemaKeys;
	static Dictionary<string, int> inviteSchemaKeys;
	static Dictionary<string, int> teamTacticsInfoKeys;
	static Dictionary<string, int> stageSchemaKeys;
	static Dictionary<string, int> itemSchemaKeys;
	static Dictionary<string, int> monsterUnitInfoKeys;
	static Dictionary<string, int> expInfoKeys;
	static Dictionary<string, int> monsterScoreInfoKeys;
	static Dictionary<string, int> unitInfoKeys;
	static Dictionary<string, int> monsterTacticsInfoKeys;

	/// <summary>
	/// Fills a team record from a JSON object. Its list fields call the MonsterInfo,
	/// AchievementSchema, RecommenderDBSchema, InviteSchema, TeamTacticsInfo, StageSchema and int
	/// overloads, and those calls recurse further down. For example, a monster inside "monsters"
	/// calls MonsterInfo, which in turn calls SkillSlotInfo and ItemSchema.
	/// </summary>
	public static void Read(out Core.MonsterTeamInfo obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		// Any input that is not a dictionary, including null, a number or an array, gives a null
		// record rather than an exception. A nested object sent as the wrong JSON type therefore
		// shows up as a null field or a null list entry.
		if(json == null) {
			obj = null;
			return;
		}

		// The record is created only after the type check, so the caller never receives a
		// half-typed value. Fields not mentioned in the JSON stay at whatever the constructor
		// sets.
		obj = new Core.MonsterTeamInfo();
		// The loop visits only keys that are present. Input of {} gives a record with every field
		// at its default. Key order does not matter, since each case writes only its own field.
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			// Array fields rebuild a new List each time rather than appending to an existing one.
			// The value must be a JSON array: the as IList cast gives null for anything else, and
			// the foreach then cannot enumerate it.
			case "monsters":
				var var_monsters = new List<Core.MonsterInfo>();
				var list_monsters = pair.Value as IList;
				foreach(var value in list_monsters) {
					Core.MonsterInfo item;
					// The declared type of item picks the MonsterInfo overload. An element that is
					// not an object is added to the list as null, so list length always matches
					// the JSON array length.
					Read(out item, value);
					var_monsters.Add(item);
				}
				obj.monsters = var_monsters;
				break;
			case "achievement":
				var var_achievement = new List<Core.AchievementSchema>();
				var list_achievement = pair.Value as IList;
				foreach(var value in list_achievement) {
					Core.AchievementSchema item;
					Read(out item, value);
					var_achievement.Add(item);
				}
				obj.achievement = var_achievement;
				break;
			case "dailyQuest":
				var var_dailyQuest = new List<Core.AchievementSchema>();
				var list_dailyQuest = pair.Value as IList;
				foreach(var value in list_dailyQuest) {
					Core.AchievementSchema item;
					Read(out item, value);
					var_dailyQuest.Add(item);
				}
				obj.dailyQuest = var_dailyQuest;
				break;
			// Scalar fields look the value up again through json.Get with the same key instead of
			// using pair.Value. The string overload then casts it, so a JSON null leaves
			// recommendee null.
			case "recommendee":
				string val_recommendee;
				Read(out val_recommendee, json.Get("recommendee"));
				obj.recommendee = val_recommendee;
				break;
			case "recommenderList":
				var var_recommenderList = new List<Core.RecommenderDBSchema>();
				var list_recommenderList = pair.Value as IList;
				foreach(var value in list_recommenderList) {
					Core.RecommenderDBSchema item;
					Read(out item, value);
					var_recommenderList.Add(item);
				}
				obj.recommenderList = var_recommenderList;
				break;
			case "inviteList":
				var var_inviteList = new List<Core.InviteSchema>();
				var list_inviteList = pair.Value as IList;
				foreach(var value in list_inviteList) {
					Core.InviteSchema item;
					Read(out item, value);
					var_inviteList.Add(item);
				}
				obj.inviteList = var_inviteList;
				break;
			// A single nested object goes through the TeamTacticsInfo overload. A non-object value
			// such as null makes tactics null instead of failing.
			case "tactics":
				Core.TeamTacticsInfo val_tactics;
				Read(out val_tactics, json.Get("tactics"));
				obj.tactics = val_tactics;
				break;
			case "tacticsList":
				var var_tacticsList = new List<Core.TeamTacticsInfo>();
				var list_tacticsList = pair.Value as IList;
				foreach(var value in list_tacticsList) {
					Core.TeamTacticsInfo item;
					Read(out item, value);
					var_tacticsList.Add(item);
				}
				obj.tacticsList = var_tacticsList;
				break;
			// The elements of unlock are converted by the int overload. Each element therefore has
			// to be a boxed int; a number boxed as long or double cannot be unboxed to int.
			case "unlock":
				var var_unlock = new List<int>();
				var list_unlock = pair.Value as IList;
				foreach(var value in list_unlock) {
					int item;
					Read(out item, value);
					var_unlock.Add(item);
				}
				obj.unlock = var_unlock;
				break;
			case "stageList":
				var var_stageList = new List<Core.StageSchema>();
				var list_stageList = pair.Value as IList;
				foreach(var value in list_stageList) {
					Core.StageSchema item;
					Read(out item, value);
					var_stageList.Add(item);
				}
				obj.stageList = var_stageList;
				break;
			case "_id":
				string val__id;
				Read(out val__id, json.Get("_id"));
				obj._id = val__id;
				break;
			case "level":
				int val_level;
				Read(out val_level, json.Get("level"));
				obj.level = val_level;
				break;
			case "exp":
				int val_exp;
				Read(out val_exp, json.Get("exp"));
				obj.exp = val_exp;
				break;
			case "vipLevel":
				int val_vipLevel;
				Read(out val_vipLevel, json.Get("vipLevel"));
				obj.vipLevel = val_vipLevel;
				break;
			case "vipExp":
				int val_vipExp;
				Read(out val_vipExp, json.Get("vipExp"));
				obj.vipExp = val_vipExp;
				break;
			case "mainTacticsUid":
				int val_mainTacticsUid;
				Read(out val_mainTacticsUid, json.Get("mainTacticsUid"));
				obj.mainTacticsUid = val_mainTacticsUid;
				break;
			case "gold":
				int val_gold;
				Read(out val_gold, json.Get("gold"));
				obj.gold = val_gold;
				break;
			case "crystal":
				int val_crystal;
				Read(out val_crystal, json.Get("crystal"));
				obj.crystal = val_crystal;
				break;
			// mana is the only field here that is read through the float overload. That overload
			// uses Convert.ToSingle, so a JSON value of 3 or 2.5 is accepted either way, giving 3f
			// or 2.5f.
			case "mana":
				float val_mana;
				Read(out val_mana, json.Get("mana"));
				obj.mana = val_mana;
				break;
			}
		}
	}

	/// <summary>
	/// Fills one monster record. Here the nested items are ItemSchema objects for the three
	/// equipment slots and the three rune slots, and exSkills is a list of SkillSlotInfo. The
	/// remaining fields are bool, int or string primitives.
	/// </summary>
	public static void Read(out Core.MonsterInfo obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.MonsterInfo();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			// The bool overload unboxes, so isLocked must be a JSON true or false. A JSON null or
			// a number cannot be converted to bool by that cast.
			case "isLocked":
				bool val_isLocked;
				Read(out val_isLocked, json.Get("isLocked"));
				obj.isLocked = val_isLocked;
				break;
			case "exSkills":
				var var_exSkills = new List<Core.SkillSlotInfo>();
				var list_exSkills = pair.Value as IList;
				foreach(var value in list_exSkills) {
					Core.SkillSlotInfo item;
					Read(out item, value);
					var_exSkills.Add(item);
				}
				obj.exSkills = var_exSkills;
				break;
			// Each equipment and rune slot is read independently. A slot sent as JSON null ends up
			// as a null ItemSchema, while a missing key leaves the field at its constructor value.
			case "equipWeapon":
				Core.ItemSchema val_equipWeapon;
				Read(out val_equipWeapon, json.Get("equipWeapon"));
				obj.equipWeapon = val_equipWeapon;
				break;
			case "equipArmor":
				Core.ItemSchema val_equipArmor;
				Read(out val_equipArmor, json.Get("equipArmor"));
				obj.equipArmor = val_equipArmor;
				break;
			case "equipAcc":
				Core.ItemSchema val_equipAcc;
				Read(out val_equipAcc, json.Get("equipAcc"));
				obj.equipAcc = val_equipAcc;
				break;
			case "runeA":
				Core.ItemSchema val_runeA;
				Read(out val_runeA, json.Get("runeA"));
				obj.runeA = val_runeA;
				break;
			case "runeB":
				Core.ItemSchema val_runeB;
				Read(out val_runeB, json.Get("runeB"));
				obj.runeB = val_runeB;
				break;
			case "runeC":
				Core.ItemSchema val_runeC;
				Read(out val_runeC, json.Get("runeC"));
				obj.runeC = val_runeC;
				break;
			case "isNew":
				bool val_isNew;
				Read(out val_isNew, json.Get("isNew"));
				obj.isNew = val_isNew;
				break;
			case "fixDefaultSkillLevel":
				bool val_fixDefaultSkillLevel;
				Read(out val_fixDefaultSkillLevel, json.Get("fixDefaultSkillLevel"));
				obj.fixDefaultSkillLevel = val_fixDefaultSkillLevel;
				break;
			case "_id":
				string val__id;
				Read(out val__id, json.Get("_id"));
				obj._id = val__id;
				break;
			case "randSeed":
				int val_randSeed;
				Read(out val_randSeed, json.Get("randSeed"));
				obj.randSeed = val_randSeed;
				break;
			case "teamName":
				string val_teamName;
				Read(out val_teamName, json.Get("teamName"));
				obj.teamName = val_teamName;
				break;
			case "grade":
				int val_grade;
				Read(out val_grade, json.Get("grade"));
				obj.grade = val_grade;
				break;
			case "raceType":
				int val_raceType;
				Read(out val_raceType, json.Get("raceType"));
				obj.raceType = val_raceType;
				break;
			case "roleType":
				int val_roleType;
				Read(out val_roleType, json.Get("roleType"));
				obj.roleType = val_roleType;
				break;
			case "promotionGrade":
				int val_promotionGrade;
				Read(out val_promotionGrade, json.Get("promotionGrade"));
				obj.promotionGrade = val_promotionGrade;
				break;
			case "strengthenLevel":
				int val_strengthenLevel;
				Read(out val_strengthenLevel, json.Get("strengthenLevel"));
				obj.strengthenLevel = val_strengthenLevel;
				break;
			case "strengthenFailExp":
				int val_strengthenFailExp;
				Read(out val_strengthenFailExp, json.Get("strengthenFailExp"));
				obj.strengthenFailExp = val_strengthenFailExp;
				break;
			case "level":
				int val_level;
				Read(out val_level, json.Get("level"));
				obj.level = val_level;
				break;
			case "maxLevel":
				int val_maxLevel;
				Read(out val_maxLevel, json.Get("maxLevel"));
				obj.maxLevel = val_maxLevel;
				break;
			case "exp":
				int val_exp;
				Read(out val_exp, json.Get("exp"));
				obj.exp = val_exp;
				break;
			case "transcendExp":
				int val_transcendExp;
				Read(out val_transcendExp, json.Get("transcendExp"));
				obj.transcendExp = val_transcendExp;
				break;
			case "evolutionExp":
				int val_evolutionExp;
				Read(out val_evolutionExp, json.Get("evolutionExp"));
				obj.evolutionExp = val_evolutionExp;
				break;
			case "aggressionStep":
				int val_aggressionStep;
				Read(out val_aggressionStep, json.Get("aggressionStep"));
				obj.aggressionStep = val_aggressionStep;
				break;
			case "attackPriorityStep":
				int val_attackPriorityStep;
				Read(out val_attackPriorityStep, json.Get("attackPriorityStep"));
				obj.attackPriorityStep = val_attackPriorityStep;
				break;
			case "remodelLevel":
				int val_remodelLevel;
				Read(out val_remodelLevel, json.Get("remodelLevel"));
				obj.remodelLevel = val_remodelLevel;
				break;
			}
		}
	}

	/// <summary>
	/// Fills a monster roulette record: a units list built through the MonsterUnitInfo overload and
	/// an integer price. It has the same shape as the ItemGotcha RouletteInfo overload further
	/// down, but the element type differs.
	/// </summary>
	public static void Read(out Core.MonsterRouletteInfo obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.MonsterRouletteInfo();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "units":
				var var_units = new List<Core.MonsterUnitInfo>();
				var list_units = pair.Value as IList;
				foreach(var value in list_units) {
					Core.MonsterUnitInfo item;
					Read(out item, value);
					var_units.Add(item);
				}
				obj.units = var_units;
				break;
			case "price":
				int val_price;
				Read(out val_price, json.Get("price"));
				obj.price = val_price;
				break;
			}
		}
	}

	/// <summary>
	/// Fills a battle reward record. It mixes int currencies, one nested teamExp object and several
	/// lists. The list element types are ExpInfo, ItemSchema, AchievementSchema and plain ints.
	/// </summary>
	public static void Read(out Core.Reward.RewardInfo obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.Reward.RewardInfo();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "star":
				int val_star;
				Read(out val_star, json.Get("star"));
				obj.star = val_star;
				break;
			// teamExp uses the same ExpInfo overload as the elements of monsterExps. A reward can
			// therefore carry one team entry and any number of monster entries in the same shape.
			case "teamExp":
				Core.Reward.ExpInfo val_teamExp;
				Read(out val_teamExp, json.Get("teamExp"));
				obj.teamExp = val_teamExp;
				break;
			case "gold":
				int val_gold;
				Read(out val_gold, json.Get("gold"));
				obj.gold = val_gold;
				break;
			case "crystal":
				int val_crystal;
				Read(out val_crystal, json.Get("crystal"));
				obj.crystal = val_crystal;
				break;
			case "honorPoint":
				int val_honorPoint;
				Read(out val_honorPoint, json.Get("honorPoint"));
				obj.honorPoint = val_honorPoint;
				break;
			case "costume":
				int val_costume;
				Read(out val_costume, json.Get("costume"));
				obj.costume = val_costume;
				break;
			case "energy":
				int val_energy;
				Read(out val_energy, json.Get("energy"));
				obj.energy = val_energy;
				break;
			case "monsterExps":
				var var_monsterExps = new List<Core.Reward.ExpInfo>();
				var list_monsterExps = pair.Value as IList;
				foreach(var value in list_monsterExps) {
					Core.Reward.ExpInfo item;
					Read(out item, value);
					var_monsterExps.Add(item);
				}
				obj.monsterExps = var_monsterExps;
				break;
			case "items":
				var var_items = new List<Core.ItemSchema>();
				var list_items = pair.Value as IList;
				foreach(var value in list_items) {
					Core.ItemSchema item;
					Read(out item, value);
					var_items.Add(item);
				}
				obj.items = var_items;
				break;
			// Unlike the MonsterTeamInfo "monsters" key, which holds objects, this "monsters" list
			// holds plain ints. Each one goes through the int overload. The same key name maps to
			// different shapes depending on the record.
			case "monsters":
				var var_monsters = new List<int>();
				var list_monsters = pair.Value as IList;
				foreach(var value in list_monsters) {
					int item;
					Read(out item, value);
					var_monsters.Add(item);
				}
				obj.monsters = var_monsters;
				break;
			case "updatedAchievements":
				var var_updatedAchievements = new List<Core.AchievementSchema>();
				var list_updatedAchievements = pair.Value as IList;
				foreach(var value in list_updatedAchievements) {
					Core.AchievementSchema item;
					Read(out item, value);
					var_updatedAchievements.Add(item);
				}
				obj.updatedAchievements = var_updatedAchievements;
				break;
			case "updatedDailyQuests":
				var var_updatedDailyQuests = new List<Core.AchievementSchema>();
				var list_updatedDailyQuests = pair.Value as IList;
				foreach(var value in list_updatedDailyQuests) {
					Core.AchievementSchema item;
					Read(out item, value);
					var_updatedDailyQuests.Add(item);
				}
				obj.updatedDailyQuests = var_updatedDailyQuests;
				break;
			// updatedUnlocks is read with the same int-list pattern as the team's unlock field.
			// Elements must be boxed ints for the same reason.
			case "updatedUnlocks":
				var var_updatedUnlocks = new List<int>();
				var list_updatedUnlocks = pair.Value as IList;
				foreach(var value in list_updatedUnlocks) {
					int item;
					Read(out item, value);
					var_updatedUnlocks.Add(item);
				}
				obj.updatedUnlocks = var_updatedUnlocks;
				break;
			}
		}
	}

	/// <summary>
	/// Fills a score record whose only recognised key is monsters. That key is a list converted
	/// through the MonsterScoreInfo overload. Input with no such key gives a record with monsters
	/// left at its default.
	/// </summary>
	public static void Read(out Core.Reward.ScoreInfo obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.Reward.ScoreInfo();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "monsters":
				var var_monsters = new List<Core.Reward.MonsterScoreInfo>();
				var list_monsters = pair.Value as IList;
				foreach(var value in list_monsters) {
					Core.Reward.MonsterScoreInfo item;
					Read(out item, value);
					var_monsters.Add(item);
				}
				obj.monsters = var_monsters;
				break;
			}
		}
	}

	/// <summary>
	/// Fills a bonus record of five independent integer fields. Each one is converted by the int
	/// overload, so every present value must be a boxed int.
	/// </summary>
	public static void Read(out Core.Reward.BonusInfo obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.Reward.BonusInfo();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "goldBonus":
				int val_goldBonus;
				Read(out val_goldBonus, json.Get("goldBonus"));
				obj.goldBonus = val_goldBonus;
				break;
			case "teamExpBonus":
				int val_teamExpBonus;
				Read(out val_teamExpBonus, json.Get("teamExpBonus"));
				obj.teamExpBonus = val_teamExpBonus;
				break;
			case "monsterExpBonus":
				int val_monsterExpBonus;
				Read(out val_monsterExpBonus, json.Get("monsterExpBonus"));
				obj.monsterExpBonus = val_monsterExpBonus;
				break;
			case "itemDropBonus":
				int val_itemDropBonus;
				Read(out val_itemDropBonus, json.Get("itemDropBonus"));
				obj.itemDropBonus = val_itemDropBonus;
				break;
			case "monsterDropBonus":
				int val_monsterDropBonus;
				Read(out val_monsterDropBonus, json.Get("monsterDropBonus"));
				obj.monsterDropBonus = val_monsterDropBonus;
				break;
			}
		}
	}

	/// <summary>
	/// Reads the ItemGotcha roulette. Its units list uses the ItemGotcha UnitInfo overload rather
	/// than MonsterUnitInfo, because the element type declared inside the loop picks the overload.
	/// </summary>
	public static void Read(out Core.ItemGotcha.RouletteInfo obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.ItemGotcha.RouletteInfo();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "units":
				var var_units = new List<Core.ItemGotcha.UnitInfo>();
				var list_units = pair.Value as IList;
				foreach(var value in list_units) {
					Core.ItemGotcha.UnitInfo item;
					Read(out item, value);
					var_units.Add(item);
				}
				obj.units = var_units;
				break;
			case "price":
				int val_price;
				Read(out val_price, json.Get("price"));
				obj.price = val_price;
				break;
			}
		}
	}

	/// <summary>
	/// Fills a skill slot from two integer keys, skillType and level. It is called only per element
	/// of MonsterInfo.exSkills.
	/// </summary>
	public static void Read(out Core.SkillSlotInfo obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.SkillSlotInfo();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "skillType":
				int val_skillType;
				Read(out val_skillType, json.Get("skillType"));
				obj.skillType = val_skillType;
				break;
			case "level":
				int val_level;
				Read(out val_level, json.Get("level"));
				obj.level = val_level;
				break;
			}
		}
	}

	/// <summary>
	/// Fills a daily roulette entry from four integer keys: type, x, y and chance. It is not
	/// reached from any other Read overload here, so callers pass the object to it directly.
	/// </summary>
	public static void Read(out Core.DailyRouletteItemSchema obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.DailyRouletteItemSchema();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "type":
				int val_type;
				Read(out val_type, json.Get("type"));
				obj.type = val_type;
				break;
			case "x":
				int val_x;
				Read(out val_x, json.Get("x"));
				obj.x = val_x;
				break;
			case "y":
				int val_y;
				Read(out val_y, json.Get("y"));
				obj.y = val_y;
				break;
			case "chance":
				int val_chance;
				Read(out val_chance, json.Get("chance"));
				obj.chance = val_chance;
				break;
			}
		}
	}

	/// <summary>
	/// Fills an achievement entry from achievementId and result. This overload serves the team's
	/// achievement and dailyQuest lists and the reward's updatedAchievements and updatedDailyQuests
	/// lists.
	/// </summary>
	public static void Read(out Core.AchievementSchema obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.AchievementSchema();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "achievementId":
				int val_achievementId;
				Read(out val_achievementId, json.Get("achievementId"));
				obj.achievementId = val_achievementId;
				break;
			case "result":
				int val_result;
				Read(out val_result, json.Get("result"));
				obj.result = val_result;
				break;
			}
		}
	}

	/// <summary>
	/// Leaf overload for string fields. A null source gives null. A source that is not a string,
	/// such as a number, cannot pass the explicit cast.
	/// </summary>
	public static void Read(out string val, object src) {
		val = (string)src;
	}

	/// <summary>
	/// Fills one entry of the team's recommenderList from a string name and an int level.
	/// </summary>
	public static void Read(out Core.RecommenderDBSchema obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.RecommenderDBSchema();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "name":
				string val_name;
				Read(out val_name, json.Get("name"));
				obj.name = val_name;
				break;
			case "level":
				int val_level;
				Read(out val_level, json.Get("level"));
				obj.level = val_level;
				break;
			}
		}
	}

	/// <summary>
	/// Fills one invite entry. It is the only record here with a long field.
	/// </summary>
	public static void Read(out Core.InviteSchema obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.InviteSchema();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "socialId":
				string val_socialId;
				Read(out val_socialId, json.Get("socialId"));
				obj.socialId = val_socialId;
				break;
			// reqDate goes through the long overload, which unboxes. The value must be boxed as
			// long; a value boxed as int cannot be unboxed to long, even though the number would
			// fit.
			case "reqDate":
				long val_reqDate;
				Read(out val_reqDate, json.Get("reqDate"));
				obj.reqDate = val_reqDate;
				break;
			}
		}
	}

	/// <summary>
	/// Fills a tactics set used by both the team's tactics field and its tacticsList. The personal
	/// list holds one MonsterTacticsInfo per placed monster.
	/// </summary>
	public static void Read(out Core.TeamTacticsInfo obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.TeamTacticsInfo();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "tacticsUid":
				int val_tacticsUid;
				Read(out val_tacticsUid, json.Get("tacticsUid"));
				obj.tacticsUid = val_tacticsUid;
				break;
			// Each element of personal is converted separately. A non-object element becomes a
			// null entry rather than stopping the rest of the list.
			case "personal":
				var var_personal = new List<Core.MonsterTacticsInfo>();
				var list_personal = pair.Value as IList;
				foreach(var value in list_personal) {
					Core.MonsterTacticsInfo item;
					Read(out item, value);
					var_personal.Add(item);
				}
				obj.personal = var_personal;
				break;
			case "teamBattlePower":
				int val_teamBattlePower;
				Read(out val_teamBattlePower, json.Get("teamBattlePower"));
				obj.teamBattlePower = val_teamBattlePower;
				break;
			case "setBuffId":
				int val_setBuffId;
				Read(out val_setBuffId, json.Get("setBuffId"));
				obj.setBuffId = val_setBuffId;
				break;
			}
		}
	}

	/// <summary>
	/// Leaf overload for every int field and int list element. This is an unboxing cast, so the
	/// source must be a boxed int: a boxed long, a double or null cannot be converted. The float
	/// overload is more lenient.
	/// </summary>
	public static void Read(out int val, object src) {
		val = (int)src;
	}

	/// <summary>
	/// Fills a stage progress record. The ranks list holds plain ints; stageId, lastClearedLevelIdx
	/// and remainBattleCount are single ints.
	/// </summary>
	public static void Read(out Core.StageSchema obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.StageSchema();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "ranks":
				var var_ranks = new List<int>();
				var list_ranks = pair.Value as IList;
				foreach(var value in list_ranks) {
					int item;
					Read(out item, value);
					var_ranks.Add(item);
				}
				obj.ranks = var_ranks;
				break;
			case "stageId":
				int val_stageId;
				Read(out val_stageId, json.Get("stageId"));
				obj.stageId = val_stageId;
				break;
			case "lastClearedLevelIdx":
				int val_lastClearedLevelIdx;
				Read(out val_lastClearedLevelIdx, json.Get("lastClearedLevelIdx"));
				obj.lastClearedLevelIdx = val_lastClearedLevelIdx;
				break;
			case "remainBattleCount":
				int val_remainBattleCount;
				Read(out val_remainBattleCount, json.Get("remainBattleCount"));
				obj.remainBattleCount = val_remainBattleCount;
				break;
			}
		}
	}

	/// <summary>
	/// Leaf overload for float fields. Convert.ToSingle accepts any IConvertible number, so a boxed
	/// int 7 becomes 7f and a double 0.5 becomes 0.5f; null converts to 0f instead of throwing.
	/// </summary>
	public static void Read(out float val, object src) {
		val = System.Convert.ToSingle(src);
	}

	/// <summary>
	/// Leaf overload for bool fields. It unboxes directly, so only a boxed bool passes.
	/// </summary>
	public static void Read(out bool val, object src) {
		val = (bool)src;
	}

	/// <summary>
	/// Fills an item from a string itemUid and four ints. It is shared by MonsterInfo's equipment
	/// and rune slots and by RewardInfo.items.
	/// </summary>
	public static void Read(out Core.ItemSchema obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.ItemSchema();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "itemUid":
				string val_itemUid;
				Read(out val_itemUid, json.Get("itemUid"));
				obj.itemUid = val_itemUid;
				break;
			case "itemType":
				int val_itemType;
				Read(out val_itemType, json.Get("itemType"));
				obj.itemType = val_itemType;
				break;
			case "itemLevel":
				int val_itemLevel;
				Read(out val_itemLevel, json.Get("itemLevel"));
				obj.itemLevel = val_itemLevel;
				break;
			case "randSeed":
				int val_randSeed;
				Read(out val_randSeed, json.Get("randSeed"));
				obj.randSeed = val_randSeed;
				break;
			case "numItems":
				int val_numItems;
				Read(out val_numItems, json.Get("numItems"));
				obj.numItems = val_numItems;
				break;
			}
		}
	}

	/// <summary>
	/// Fills one monster roulette unit. Among its keys, raceGroupTypes is an int list; the rest are
	/// single ints.
	/// </summary>
	public static void Read(out Core.MonsterUnitInfo obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.MonsterUnitInfo();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "chance":
				int val_chance;
				Read(out val_chance, json.Get("chance"));
				obj.chance = val_chance;
				break;
			case "grade":
				int val_grade;
				Read(out val_grade, json.Get("grade"));
				obj.grade = val_grade;
				break;
			case "raceType":
				int val_raceType;
				Read(out val_raceType, json.Get("raceType"));
				obj.raceType = val_raceType;
				break;
			case "roleType":
				int val_roleType;
				Read(out val_roleType, json.Get("roleType"));
				obj.roleType = val_roleType;
				break;
			case "battleType":
				int val_battleType;
				Read(out val_battleType, json.Get("battleType"));
				obj.battleType = val_battleType;
				break;
			// raceGroupTypes follows the same int-list pattern as the other int arrays. A
			// non-array value leaves list_raceGroupTypes null before the loop.
			case "raceGroupTypes":
				var var_raceGroupTypes = new List<int>();
				var list_raceGroupTypes = pair.Value as IList;
				foreach(var value in list_raceGroupTypes) {
					int item;
					Read(out item, value);
					var_raceGroupTypes.Add(item);
				}
				obj.raceGroupTypes = var_raceGroupTypes;
				break;
			}
		}
	}

	/// <summary>
	/// Fills one experience result: a string monsterUid, three ints and three bools. It serves both
	/// RewardInfo.teamExp and each element of RewardInfo.monsterExps.
	/// </summary>
	public static void Read(out Core.Reward.ExpInfo obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.Reward.ExpInfo();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "monsterUid":
				string val_monsterUid;
				Read(out val_monsterUid, json.Get("monsterUid"));
				obj.monsterUid = val_monsterUid;
				break;
			case "newExp":
				int val_newExp;
				Read(out val_newExp, json.Get("newExp"));
				obj.newExp = val_newExp;
				break;
			case "newLevel":
				int val_newLevel;
				Read(out val_newLevel, json.Get("newLevel"));
				obj.newLevel = val_newLevel;
				break;
			case "gainExp":
				int val_gainExp;
				Read(out val_gainExp, json.Get("gainExp"));
				obj.gainExp = val_gainExp;
				break;
			case "isLevelUp":
				bool val_isLevelUp;
				Read(out val_isLevelUp, json.Get("isLevelUp"));
				obj.isLevelUp = val_isLevelUp;
				break;
			case "isVeteran":
				bool val_isVeteran;
				Read(out val_isVeteran, json.Get("isVeteran"));
				obj.isVeteran = val_isVeteran;
				break;
			case "isDead":
				bool val_isDead;
				Read(out val_isDead, json.Get("isDead"));
				obj.isDead = val_isDead;
				break;
			}
		}
	}

	/// <summary>
	/// Fills one monster's battle score. Its keys are monsterUid, the isDead and isHelper flags,
	/// and the int values hp and score. It is reached through ScoreInfo.monsters.
	/// </summary>
	public static void Read(out Core.Reward.MonsterScoreInfo obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.Reward.MonsterScoreInfo();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "monsterUid":
				string val_monsterUid;
				Read(out val_monsterUid, json.Get("monsterUid"));
				obj.monsterUid = val_monsterUid;
				break;
			case "isDead":
				bool val_isDead;
				Read(out val_isDead, json.Get("isDead"));
				obj.isDead = val_isDead;
				break;
			case "isHelper":
				bool val_isHelper;
				Read(out val_isHelper, json.Get("isHelper"));
				obj.isHelper = val_isHelper;
				break;
			case "hp":
				int val_hp;
				Read(out val_hp, json.Get("hp"));
				obj.hp = val_hp;
				break;
			case "score":
				int val_score;
				Read(out val_score, json.Get("score"));
				obj.score = val_score;
				break;
			}
		}
	}

	/// <summary>
	/// Fills one gotcha entry with an int chance and an int itemType. It is reached through the
	/// ItemGotcha RouletteInfo units list.
	/// </summary>
	public static void Read(out Core.ItemGotcha.UnitInfo obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.ItemGotcha.UnitInfo();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "chance":
				int val_chance;
				Read(out val_chance, json.Get("chance"));
				obj.chance = val_chance;
				break;
			case "itemType":
				int val_itemType;
				Read(out val_itemType, json.Get("itemType"));
				obj.itemType = val_itemType;
				break;
			}
		}
	}

	/// <summary>
	/// Leaf overload for long fields; it is used here only by InviteSchema.reqDate. It unboxes, so
	/// the source must already be a boxed long.
	/// </summary>
	public static void Read(out long val, object src) {
		val = (long)src;
	}

	/// <summary>
	/// Fills a per-monster tactics entry. It carries the string monsterUid, the int grid position
	/// posx and posy, the two step values and the bool isLeader flag. It is reached through
	/// TeamTacticsInfo.personal.
	/// </summary>
	public static void Read(out Core.MonsterTacticsInfo obj, object src) {
		IDictionary<string, object> json = src as IDictionary<string, object>;
		if(json == null) {
			obj = null;
			return;
		}

		obj = new Core.MonsterTacticsInfo();
		foreach(KeyValuePair<string, object> pair in json) {
			switch(pair.Key) {
			case "monsterUid":
				string val_monsterUid;
				Read(out val_monsterUid, json.Get("monsterUid"));
				obj.monsterUid = val_monsterUid;
				break;
			case "posx":
				int val_posx;
				Read(out val_posx, json.Get("posx"));
				obj.posx = val_posx;
				break;
			case "posy":
				int val_posy;
				Read(out val_posy, json.Get("posy"));
				obj.posy = val_posy;
				break;
			case "aggressionStep":
				int val_aggressionStep;
				Read(out val_aggressionStep, json.Get("aggressionStep"));
				obj.aggressionStep = val_aggressionStep;
				break;
			case "attackPriorityStep":
				int val_attackPriorityStep;
				Read(out val_attackPriorityStep, json.Get("attackPriorityStep"));
				obj.attackPriorityStep = val_attackPriorityStep;
				break;
			case "isLeader":
				bool val_isLeader;
				Read(out val_isLeader, json.Get("isLeader"));
				obj.isLeader = val_isLeader;
				break;
			}
		}
	}
}
