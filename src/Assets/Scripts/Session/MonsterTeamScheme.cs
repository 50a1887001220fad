/*
 * Extends MonsterTeamInfo with a team's inventory, mail, friends, mentees, team skills, events,
 * rewards and timed counters. Most collections are plain lists searched linearly by a key, and
 * several lookups create a default entry when nothing matches. Counters and timestamps sit in
 * private obscured fields behind plain-typed properties. The create methods build instances from
 * JSON, and makeForBattle and makeMainTeam build trimmed copies for battle. Limits come from
 * BalanceManager tables, and a few helpers read Session.Instance instead of this object;
 * battle-member tracking needs initBattleMemberChangeInfo before updateBattleMemberChangeInfo or
 * calcRemainedMemberChangeNum.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Core;

[Serializable]
public class MonsterTeamScheme : MonsterTeamInfo
{
	public string phoneNumber;

	public int totalGraduates;
	public int monthlyGraduates;

	public bool acceptMentee;	//제자 받기를 원하는지.
	public string introduceMsg;			//소개메시지
	public int tacticsOpenLevel;
	public bool registerRecommendMentorList;
	public ExplorerModeSchema explorerMode;

	public AvatarSchema avatar = new AvatarSchema();
	public List<ItemSchema> inventory = new List<ItemSchema>();
	public List<MailSchema> mailList = new List<MailSchema>();
	public List<FriendSchema> friendList = new List<FriendSchema>();
	public List<TeamSkillSchema> teamSkillList = new List<TeamSkillSchema>();
	public List<GameEventSchema> gameEventList = new List<GameEventSchema>();
	public List<int> monsterCollectionList = new List<int>();
	public string mentor = string.Empty;
	public List<MenteeSchema> menteeList = new List<MenteeSchema>();
	public string supervisor = string.Empty;
	public List<EventAreaSchema> eventAreas = new List<EventAreaSchema>();
	public List<MatShopInfoSchema> matShopInfos = new List<MatShopInfoSchema>();
	public List<StageRewardSchema> stageRewardInfo = new List<StageRewardSchema>();
	public List<VipRewardSchema> vipReward = new List<VipRewardSchema>();

	/// <summary>
	/// Ids of game events cancelled locally; cancelGameEvent keeps it free of duplicates and
	/// isCanceledGameEvent reads it.
	/// </summary>
	private readonly List<int> _canceledGameEvents = new List<int>();

    /// <summary>
    /// Obscured types from the ObscuredTypes library hold these values encoded in memory. Every
    /// property below casts to the plain type on read and converts back on write, so callers never
    /// touch the encoded form.
    /// </summary>
    ObscuredLong _matShopLastTime;
    ObscuredInt _matShopSlotNum;

	ObscuredInt _curEnergy;
	ObscuredLong _lastUseEnergyTime;

	ObscuredLong _fastPlayExpireTime;
	ObscuredLong _fastGoldExpireTime;
	ObscuredInt _fastGoldRate;
	ObscuredInt _fastGoldType;
	ObscuredLong _fastMExpExpireTime;
	ObscuredInt _fastMExpRate;
	ObscuredInt _fastMExpType;
	ObscuredLong _fastMDropExpireTime;
	ObscuredInt _fastMDropRate;
	ObscuredInt _fastMDropType;
	ObscuredInt _honorPoint;
	ObscuredInt _clearCard;
	ObscuredString _joinGuildName;
	 
	//출석보상
	ObscuredLong _lastDailyRewardDate;
	ObscuredInt _dailyRewardCounter;

	ObscuredInt _curRemodelPoint;
	ObscuredLong _lastUseRemodelPointTime;

	ObscuredLong _lastFreeHonorGotchaTime;
	ObscuredLong _lastFreeCrystalGotchaTime;

	ObscuredInt _reshapePoint;
	ObscuredLong _lastReshapePointTime;

	ObscuredInt _coloCoin;
	ObscuredInt _survCoin;
	ObscuredInt _guildCoin;

	ObscuredInt _dailyRouletteChances;
	ObscuredLong _lastBuyEnergyTime;
	ObscuredInt _buyEnergyTimes;
	ObscuredLong _lastBuyGoldTime;
	ObscuredInt _buyGoldTimes;

	// VIP 관련 돈 버는 그 업차체십니다.
	ObscuredLong _vipLastReceivedGiftTime;  // 마지막 받은 선물 시간..
	ObscuredBool _vipIsReceivedGift;		// 받지 않았으면 true/

	ObscuredInt _maxMemberChangeNum = 0;

	/// <summary>
	/// Each property is a pass-through to its obscured field, with no range checks; negative or
	/// overflowing values are stored as given.
	/// </summary>
	public int curEnergy { get { return (int)_curEnergy; } set { _curEnergy = value; } }
	public long lastUseEnergyTime { get{ return (long)_lastUseEnergyTime; } set{ _lastUseEnergyTime = value; } }
	public long fastPlayExpireTime { get{ return (long)_fastPlayExpireTime; } set{ _fastPlayExpireTime = value; } }
	public long fastGoldExpireTime { get{ return (long)_fastGoldExpireTime; } set{ _fastGoldExpireTime = value; } }
	public int fastGoldRate { get{ return (int)_fastGoldRate; } set{ _fastGoldRate = value; } }
	public int fastGoldType { get{ return (int)_fastGoldType; } set{ _fastGoldType = value; } }
	public long fastMExpExpireTime { get{ return (long)_fastMExpExpireTime; } set{ _fastMExpExpireTime = value; } }
	public int fastMExpRate{ get{ return (int)_fastMExpRate; } set{ _fastMExpRate = value; } }
	public int fastMExpType{ get{ return (int)_fastMExpType; } set{ _fastMExpType = value; } }
	public long fastMDropExpireTime { get{ return (long)_fastMDropExpireTime; } set{ _fastMDropExpireTime = value; } }
	public int fastMDropRate { get{ return (int)_fastMDropRate; } set{ _fastMDropRate = value; } }
	public int fastMDropType { get{ return (int)_fastMDropType; } set{ _fastMDropType = value; } }
	public int honorPoint { get{ return (int)_honorPoint; } set{ _honorPoint = value; } }
	public int clearCard { get{ return (int)_clearCard; } set{ _clearCard = value; } }
	public string joinGuildName { get{ return (string)_joinGuildName; } set{ _joinGuildName = value; } }


	public long lastDailyRewardDate { get{ return (long)_lastDailyRewardDate; } set{ _lastDailyRewardDate = value; } }
	public int dailyRewardCounter { get{ return (int)_dailyRewardCounter; } set{ _dailyRewardCounter = value; } }

	public int curRemodelPoint { get{ return (int)_curRemodelPoint; } set{ _curRemodelPoint = value; } }
	public long lastUseRemodelPointTime { get{ return (long)_lastUseRemodelPointTime; } set{ _lastUseRemodelPointTime = value; } }
    public long matShopLastTime { get { return (long)_matShopLastTime; } set { _matShopLastTime = value; } }
    public int matShopSlotNum { get { return (int)_matShopSlotNum; } set { _matShopSlotNum = value; } }

	public long lastFreeHonorGotchaTime { get{ return (long)_lastFreeHonorGotchaTime; } set{ _lastFreeHonorGotchaTime = value; } }
	public long lastFreeCrystalGotchaTime { get{ return (long)_lastFreeCrystalGotchaTime; } set{ _lastFreeCrystalGotchaTime = value; } }

	public int reshapePoint { get{ return (int)_reshapePoint; } set{ _reshapePoint = value; } }
	public long lastReshapePointTime { get{ return (long)_lastReshapePointTime; } set{ _lastReshapePointTime = value; } }

	public int dailyRouletteChances { get{ return (int)_dailyRouletteChances; } set{ _dailyRouletteChances = value; } }
	public int coloCoin { get{ return (int)_coloCoin; } set{ _coloCoin = value; } }
	public int survCoin { get{ return (int)_survCoin; } set{ _survCoin = value; } }
	public int guildCoin { get{ return (int)_guildCoin; } set{ _guildCoin = value; } }

	public long lastBuyEnergyTime { get{ return (long)_lastBuyEnergyTime; } set{ _lastBuyEnergyTime = value; } }
	public int buyEnergyTimes { get{ return (int)_buyEnergyTimes; } set{ _buyEnergyTimes = value; } }
	public long lastBuyGoldTime { get{ return (long)_lastBuyGoldTime; } set{ _lastBuyGoldTime = value; } }
	public int buyGoldTimes { get{ return (int)_buyGoldTimes; } set{ _buyGoldTimes = value; } }

	// VIP 관련 Get , Set
	public long vipLastReceivedGiftTime { get { return (long)_vipLastReceivedGiftTime; } set { _vipLastReceivedGiftTime = value; } }
	public bool vipIsReceivedGift { get { return (bool)_vipIsReceivedGift; } set { _vipIsReceivedGift = value; } }
	// .. VIP 관련 Get , Set

	[JsonFx.Json.JsonIgnore]
	public List<BattleMemberInfo> battleMemberInfos = null;

	/// <summary>
	/// Read-only view of the cap set by initBattleMemberChangeInfo; JsonIgnore keeps it and the
	/// rank fields below out of the JSON form.
	/// </summary>
	[JsonFx.Json.JsonIgnore]
	public int maxMemberChangeNum { get { return (int)_maxMemberChangeNum; } }

	[JsonFx.Json.JsonIgnore]
	public int lastColosseumRank { get; set; }

	[JsonFx.Json.JsonIgnore]
	public int lastSurvivalRank { get; set; }

	[JsonFx.Json.JsonIgnore]
	public int lastRaidRank { get; set; }

	[JsonFx.Json.JsonIgnore]
	public int lastRaidGuildRank { get; set; }

	/// <summary>
	/// Zeroes gold, crystal and the energy, boost, reward, remodel, shop, gacha, reshape and
	/// roulette values through their properties, so the obscured backing fields start from zero.
	/// </summary>
	public MonsterTeamScheme()
	{
		gold = 0;
		crystal = 0;
		curEnergy = 0;
		lastUseEnergyTime = 0;
		fastPlayExpireTime = 0;
		fastGoldExpireTime = 0;
		fastGoldRate = 0;
		fastGoldType = 0;

		fastMExpExpireTime = 0;
		fastMExpRate = 0;
		fastMExpType = 0;
		fastMDropExpireTime = 0;
		fastMDropRate = 0;
		fastMDropType = 0;
		honorPoint = 0;
		clearCard = 0;

		lastDailyRewardDate = 0;
		dailyRewardCounter = 0;

		curRemodelPoint = 0;
		lastUseRemodelPointTime = 0;

        matShopLastTime = 0;
        matShopSlotNum = 0; 

		lastFreeHonorGotchaTime = 0;
		lastFreeCrystalGotchaTime = 0;

		reshapePoint = 0;
		lastReshapePointTime = 0;

		dailyRouletteChances = 0;
	}

	public mgMonsterTeamIterator getIterator() { return new mgMonsterTeamIterator(this); }

	public static MonsterTeamScheme create(string str)
	{
		return Serialize.deserializeFromJson<MonsterTeamScheme>(str);
	}

	/// <summary>
	/// Converts a base MonsterTeamInfo into this subclass by serializing it to JSON and reading
	/// that back, so any field the base JSON lacks keeps its default here.
	/// </summary>
	public static MonsterTeamScheme create(MonsterTeamInfo info)
	{
		return Serialize.deserializeFromJson<MonsterTeamScheme>(Serialize.serializeToJson(info));
	}

	/// <summary>
	/// Rejects a monster whose _id is already on the team, returning false without touching it.
	/// </summary>
	public bool addMonster(MonsterInfo info, bool addCollection=true)
	{
		if(findMonster(info._id) != null)
		{
			// 이미 존재함.
			return false;
		}

		// The monster is stamped with this team's _id before it joins the list.
		info.teamName = _id;
		monsters.Add(info);

		// The race is added to the collection once; with addCollection false the collection is
		// left alone.
		if(addCollection && !isCollectedMonster(info.raceType))
		{
			monsterCollectionList.Add(info.raceType);
		}
		return true;
	}

	public ItemSchema findItem(string uid)
	{
		foreach(var item in inventory)
		{
			if(item.itemUid == uid)
				return item;
		}

		return null;
	}

	/// <summary>
	/// Sums numItems over every stack of the given type, so two stacks of 3 and 4 give 7.
	/// </summary>
	public int countItem(int type)
	{
		int iret = 0;
		foreach(var item in inventory)
		{
			if(item.itemType == type)
			{
				iret += item.numItems;
			}
		}

		return iret;
	}

	/// <summary>
	/// Same sum as countItem compared against amt, so an amt of zero or less is always true.
	/// </summary>
	public bool hasItem(int type, int amt)
	{
		int iamt = 0;
		foreach(var item in inventory)
		{
			if(item.itemType != type)
				continue;

			iamt += item.numItems;
		}

		return iamt >= amt;
	}

	public bool removeItem(string itemUid)
	{
		foreach(var item in inventory)
		{
			if(item.itemUid != itemUid)
				continue;

			item.numItems = 0;	// 아이템을 직접 삭제하면 원격에서는 모르므로 0으로 세팅하여 보냄.

			// Removing inside the foreach works only because the method returns at once, before
			// the enumerator moves on; only the first stack with that uid is removed.
			inventory.Remove(item);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Scans the whole stage table for stages whose unlock rule names exactly this stage and level
	/// index.
	/// </summary>
	public int[] getUnlockableStageIds(int stageId, int levelIdx)
	{
		List<int> list = new List<int>();
		foreach(StageInfo info in BalanceManager.getStageTable().stageMap.Values)
		{
			if(info.unlockRequireStageId == stageId
			   && info.unlockRequireLevelIdx == levelIdx)
			{
				list.Add(info.stageId);
			}
		}

		return list.ToArray();
	}

	/// <summary>
	/// Get-or-create: a missing skill type is added at level 1, so even a lookup grows
	/// teamSkillList.
	/// </summary>
	public TeamSkillSchema findSkill(int skillType)
	{
		foreach(TeamSkillSchema skill in teamSkillList)
		{
			if(skill.skillType == skillType)
			{
				return skill;
			}
		}

		var newSkill = new TeamSkillSchema() {
			skillType = skillType,
			level = 1
		};

		teamSkillList.Add(newSkill);
		return newSkill;
	}

	/// <summary>
	/// Unlike findSkill, a missing skill gives level 1 without adding an entry.
	/// </summary>
	public int getTeamSkillLevel(int skillType)
	{
		foreach(TeamSkillSchema skill in teamSkillList)
		{
			if(skill.skillType == skillType)
				return skill.level;
		}

		return 1;
	}

	public MonsterTeamScheme makeMainTeam(bool onlyIncludeTactics=false)
	{
		return makeForBattle(mainTacticsUid, onlyIncludeTactics);
	}

	/// <summary>
	/// Builds a new team carrying only _id, level, exp, the chosen tactics, the eligible monsters
	/// and the achievements.
	/// </summary>
	public MonsterTeamScheme makeForBattle(int tacticsUid, bool onlyIncludeTactics=false)
	{
		var info = new MonsterTeamScheme()
		{
			_id = _id,
			level = level,
			exp = exp,
		};

		TeamTacticsInfo tinfo = getTactics(tacticsUid);

		// 이게 널일일이있을까???
		if(tinfo == null)
		{
			// When getTactics gives null, this team's tactics object is shared rather than cloned,
			// so edits to the copy's tactics reach this team.
			info.tactics = tactics;
		}
		else
		{
			info.tactics = (TeamTacticsInfo)tinfo.Clone();
		}

		// The same MonsterInfo objects are added, not copies, so changes made through the battle
		// team reach this team's monsters.
		for(int i = 0; i < monsters.Count; ++i)
		{
			// Offering monsters are left out in both modes.
			if(monsters[i].isOffering())
				continue;

			MonsterTacticsInfo tinfo2 = info.tactics.find(monsters[i]._id);

			// With onlyIncludeTactics, only monsters present in the chosen tactics are kept;
			// otherwise every non-offering monster is.
			if(onlyIncludeTactics)
			{
				if(tinfo2 != null)
				{
					info.monsters.Add(monsters[i]);
				}
			}
			else
			{
				info.monsters.Add(monsters[i]);
			}
		}

		foreach(var v in achievement)
		{
			info.achievement.Add(v);
		}

		return info;
	}

	/// <summary>
	/// Recalculates one monster by uid and stops at the first match; an unknown uid does nothing.
	/// </summary>
	public void refreshMonster(string uid)
	{
		for (int i = 0; i < monsters.Count; i++)
		{
			if (monsters[i]._id == uid)
			{
				bool isNew = monsters[i].isNew;
				bool isLocked = monsters[i].isLocked;
				monsters[i].applyAndCalcAll(MonsterInfoApplyAndCalcType.All);
				monsters[i].isNew = isNew;
				monsters[i].isLocked = isLocked;
				break;
			}
		}
	}

	/// <summary>
	/// Sorts achievements, recalculates each monster, then sorts monsters, so the sort sees
	/// recalculated values.
	/// </summary>
	public void refresh() {
		achievement.Sort(new Comparison<AchievementSchema>(comparison));

		for(int i = 0; i < monsters.Count; ++i)
		{
			// isNew and isLocked are captured before applyAndCalcAll and written back after it, so
			// these two flags survive whatever the recalculation does.
			bool isNew = monsters[i].isNew;
			bool isLocked = monsters[i].isLocked;
			monsters[i].applyAndCalcAll(MonsterInfoApplyAndCalcType.All);
			monsters[i].isNew = isNew;
			monsters[i].isLocked = isLocked;
		}

		monsters.Sort(comparison);
	}

	public int getWaitForCompleteAchievementCount() {
		int ret = 0;
		foreach(var v in achievement)
		{
			if(v.IsWaitForComplete())
				++ret;
		}

		return ret;
	}

	/// <summary>
	/// 완료되었지만 보상을 수령하지 않은 항목을 카운트 합니다.
	/// </summary>
	/// <returns></returns>
	public int getWaitForCompletedAchievementCount() {
		// Counts achievements with result -98 whose table entry exists and is neither hidden nor
		// deprecated.
		int ret = 0;
		foreach(var v in achievement)
		{
			if(v.result != -98)
				continue;

			var origin = BalanceManager.getAchievementTable().find(v.achievementId);
			if(origin == null || origin.hiddenInAll || origin.deprecated)
				continue;

			if(origin.requireCompleteAId != 0)
			{
				// A prerequisite is checked on Session.Instance.teamInfo, not on this object; it
				// must exist with result -99 for the entry to count.
				var require = Session.Instance.teamInfo.findAchievement(origin.requireCompleteAId);
				if(require == null || require.result != -99) // waitForComplete
				{
					continue;
				}
			}


			++ret;
		}

		return ret;
	}

    public int getWaitForCompleteDailyQuestCount() {
        int ret = 0;
        foreach (var v in dailyQuest)
        {
            if (v.IsWaitForComplete())
                ++ret;
        }

        return ret;
    }

    /// <summary>
    /// Counts quests whose result is neither -99 nor -98.
    /// </summary>
    public int getNotCompletedDailyQuestCount() {
        int ret = 0;
        foreach (var v in dailyQuest)
        {
            if (v.result == -99 || v.result == -98)
                continue;
            ++ret;
        }

        return ret;
    }

	public AchievementSchema findAchievement(int id)
	{
		foreach(var v in achievement)
		{
			if(v.achievementId == id)
				return v;
		}

		return null;
	}

	/// <summary>
	/// True only when an entry with this id has result -99; a missing id gives false.
	/// </summary>
	public bool isCompletedAchievement(int id)
	{
		foreach(var v in achievement)
		{
			if(v.achievementId == id && v.result == -99)
			{
				return true;
			}
		}

		return false;
	}

	public int getMailCount(MailCategoryType category)
	{
		int iret = 0;
		foreach(var v in mailList)
		{
			if(v.categoryType == category)
				++iret;
		}

		return iret;
	}

	/// <summary>
	/// Static, and reads Session.Instance.teamInfo's inventory rather than any instance.
	/// </summary>
	public static bool hasEquippableItem(Core.ItemKindType slot, Core.MonsterInfo monster)
	{
		foreach(var schema in Session.Instance.teamInfo.inventory)
		{
			// A throwaway ItemInfo per stack supplies the item's kind and equip rule; types the
			// table cannot build are logged and skipped.
			ItemInfo item = BalanceManager.getItemTable().createItemInfo(-1, schema.itemType, 1);
			if(item == null)
			{
				Debug.Log("invalid item type " + schema.itemType);
				continue;
			}

			ItemKindType kind = (ItemKindType)item.kindType;
			if(kind != slot)
				continue;

			if(item.canEquip(monster.raceType, monster.roleType))
			{
				return true;
			}
		}

		return false;
	}

	public FriendSchema findFriend(string teamName)
	{
		foreach(var v in friendList)
		{
			if(v.name == teamName)
				return v;
		}

		return null;
	}

	/// <summary>
	/// Friends are unique by name; a duplicate name returns false and is not added.
	/// </summary>
	public bool addFriend(FriendSchema newFriend)
	{
		if(findFriend(newFriend.name) != null)
			return false;

		friendList.Add(newFriend);
		return true;
	}

	public bool removeFriend(string teamName)
	{
		foreach(var v in friendList)
		{
			if(v.name != teamName)
				continue;

			friendList.Remove(v);
			return true;
		}

		return false;
	}

	public bool addMentee(string teamName)
	{
		foreach(var mentee in menteeList)
		{
			if(mentee.name == teamName)
			{
				return false;
			}
		}

		MenteeSchema obj = new MenteeSchema() {name = teamName};
		menteeList.Add(obj);

		return true;
	}

	public bool removeMentee(string teamName)
	{
		// As with removeItem, removal inside the loop is followed by an immediate return, so only
		// the first match goes.
		foreach(var mentee in menteeList)
		{
			if(mentee.name == teamName)
			{
				menteeList.Remove(mentee);
				return true;
			}
		}
		
		return false;
	}

	public MailSchema findMail(string uid)
	{
		foreach(var v in mailList)
		{
			if(v.mailUid == uid)
				return v;
		}

		return null;
	}

	public bool removeMail(string uid)
	{
		// Deletes the first mail with this uid and returns at once, which keeps the enumerator
		// from moving on.
		foreach(var v in mailList)
		{
			if(v.mailUid != uid)
				continue;

			mailList.Remove(v);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Get-or-create: a query for an unknown id adds an empty GameEventSchema with that id.
	/// </summary>
	public GameEventSchema findGameEvent(int id)
	{
		foreach(var v in gameEventList)
		{
			if(v.gameEventId == id)
				return v;
		}

		var newGameEvent = new GameEventSchema() { gameEventId = id };
		gameEventList.Add(newGameEvent);

		return newGameEvent;
	}

	public void cancelGameEvent(int id)
	{
		if(isCanceledGameEvent(id))
			return;

		_canceledGameEvents.Add(id);
	}

	public bool isCanceledGameEvent(int id)
	{
		if(_canceledGameEvents.Contains(id))
			return true;

		return false;
	}

	/// <summary>
	/// In offline mode every costume counts as unlocked.
	/// </summary>
	public bool isUnlockCostume(int type)
	{
		if(Session.Instance.OfflineMode)
			return true;

		switch((CostumeType)type)
		{
		case CostumeType.Costume01:
			return true;

		// Costumes 02 to 05 each need a pair of achievements (500/501, 502/503, 504/505, 506/507)
		// both present with progress at least 1.0; one missing or unfinished locks it.
		case CostumeType.Costume02:
			{
				var ach0 = findAchievement(500);
				var ach1 = findAchievement(501);
				if(ach0 != null && ach1 != null && ach0.getProgress() >= 1.0f && ach1.getProgress() >= 1.0f)
					return true;
			}
			return false;

		case CostumeType.Costume03:
			{
				var ach0 = findAchievement(502);
				var ach1 = findAchievement(503);
				if(ach0 != null && ach1 != null && ach0.getProgress() >= 1.0f && ach1.getProgress() >= 1.0f)
					return true;
			}
			return false;

		case CostumeType.Costume04:
			{
				var ach0 = findAchievement(504);
				var ach1 = findAchievement(505);
				if(ach0 != null && ach1 != null && ach0.getProgress() >= 1.0f && ach1.getProgress() >= 1.0f)
					return true;
			}
			return false;

		case CostumeType.Costume05:
			{
				var ach0 = findAchievement(506);
				var ach1 = findAchievement(507);
				if(ach0 != null && ach1 != null && ach0.getProgress() >= 1.0f && ach1.getProgress() >= 1.0f)
					return true;
			}
			return false;
		default:
			return false;
		}
	}

	public MonsterInfo getAvatar()
	{
		return findMonster(avatar.monsterUid);
	}

	/// <summary>
	/// The energy cap depends only on team level through the team parameter table; isFullEnergy
	/// uses &gt;=, so energy above the cap also counts as full.
	/// </summary>
	public int getMaxEnergy()
	{
		return BalanceManager.getTeamParameter().calcMaxEnergy(level);
	}

	public bool isFullEnergy()
	{
		return curEnergy >= getMaxEnergy();
	}

	public int getMaxHonorPoint()
	{
		return BalanceManager.getTeamParameter().calcMaxHonorPoint(level);
	}

	public bool isFullHonorPoint()
	{
		return honorPoint >= getMaxHonorPoint();
	}

	/// <summary>
	/// Base remodel cap plus the current VIP tier's bonus when one is found; with a base of 10 and
	/// a bonus of 5 the cap is 15.
	/// </summary>
	public int getMaxRemodelPoint()
	{
		int point = BalanceManager.getTeamParameter().maxRemodelPoint;
		VipDetialsInfo info = VipDetialsData.Instance.FindCurVipDetialsInfo();
		if (info != null)
			point += info.remodelPoint;
		return point;
	}

	public bool isFullRemodelPoint()
	{
		return curRemodelPoint >= getMaxRemodelPoint();
	}

	public int getMaxNumMonsters()
	{
		return BalanceManager.getTeamParameter().calcMaxNumMonsters(getTeamSkillLevel((int)Core.TeamSkillType.MaxMonsterNum));
	}

	/// <summary>
	/// Offline mode never reports a full monster roster.
	/// </summary>
	public bool isFullNumMonsters()
	{
		if(Session.Instance.OfflineMode)
			return false;

		return monsters.Count >= getMaxNumMonsters();
	}

	public int getMaxNumItems()
	{
		return BalanceManager.getTeamParameter().calcMaxNumItems(getTeamSkillLevel((int)Core.TeamSkillType.MaxItemNum));
	}

	/// <summary>
	/// Capacity counts item units, not stacks, through countAllNumItems; offline mode is never
	/// full.
	/// </summary>
	public bool isFullNumItems()
	{
		if(Session.Instance.OfflineMode)
			return false;

		return countAllNumItems() >= getMaxNumItems();
	}

	public int countAllNumItems()
	{
		int result = 0;
		foreach(var item in inventory)
		{
			result += item.numItems;
		}

		return result;
	}

	public bool isCollectedMonster(int raceType)
	{
		for(int i = 0; i < monsterCollectionList.Count; ++i)
		{
			if(monsterCollectionList[i] == raceType)
				return true;
		}

		return false;
	}

	public int countMonsterWithGrade(int grade)
	{
		int iret = 0;
		for(int i = 0; i < monsters.Count; ++i)
		{
			MonsterInfo info = monsters[i];
			if(info.grade == grade)
			{
				++iret;
			}
		}

		return iret;
	}

	public bool isMyMentee(string teamName)
	{
		MenteeSchema founded = menteeList.Find(val =>
               {
			if(val.name == teamName)
				return true;
			return false;
		});

		if(founded != null)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Negating CompareTo reverses the order, so larger mailUid strings come first.
	/// </summary>
	public void sortMailByTime()
	{
		mailList.Sort(delegate(MailSchema a, MailSchema b) {
			return -a.mailUid.CompareTo(b.mailUid);
		});
	}

	public void removeOldMails()
	{
		mailList.RemoveAll(mail => 
		{
			// The first eight characters of mailUid are parsed as hexadecimal and multiplied by
			// 1000; a prefix "0000000a" gives 10 * 1000 = 10000.
			string timeStr = mail.mailUid.Substring(0, 8);
			long tick = long.Parse(timeStr, System.Globalization.NumberStyles.HexNumber) * 1000;
			long now = TimeUtil.GetCurrentServerTick();
			long keepTime = BalanceManager.getTeamParameter().mailKeepTime;

			// With a keep time of 5000 and now - tick of 6000, left is -1000 and the mail is
			// removed; a left of exactly zero also removes it.
			long left = keepTime - (now - tick);

			return left <= 0;
		});
	}

	/// <summary>
	/// Starts a fresh list with every current tactics member flagged originalMember, replacing any
	/// earlier list.
	/// </summary>
	public void initBattleMemberChangeInfo(int newMaxMemberChangeNum, int tacticUid = -1)
	{
		battleMemberInfos = new List<BattleMemberInfo>();
		foreach( var member in tactics.personal)
		{
			BattleMemberInfo info = new BattleMemberInfo()
			{
				monsterUid = member.monsterUid,
				originalMember = true
			};
			battleMemberInfos.Add(info);
		}

		_maxMemberChangeNum = newMaxMemberChangeNum;
	}

	/// <summary>
	/// Expects initBattleMemberChangeInfo to have run so battleMemberInfos exists.
	/// </summary>
	public void updateBattleMemberChangeInfo()
	{
		// 추가인원 찾아줌..
		foreach(var member in tactics.personal)
		{
			BattleMemberInfo userInfo = null;

			foreach (var userMember in battleMemberInfos)
			{
				if (userMember.monsterUid == member.monsterUid)
				{
					userInfo = userMember;
					break;
				}
			}

			// Members absent from the list are added without originalMember, which
			// calcRemainedMemberChangeNum counts as a change.
			if (userInfo == null)
			{
				// 기존리스트에 없다??
				BattleMemberInfo info = new BattleMemberInfo()
				{
					monsterUid = member.monsterUid,
				};
				battleMemberInfos.Add(info);
			}
			else
			{
				// A member who comes back loses its removed flag.
				userInfo.removedMember = false;
			}
		}

		// 탈퇴인원 표시..
		if(tactics != null)
		{
			// Entries that are no longer in the tactics are flagged removed but stay in the list.
			foreach (var member in battleMemberInfos)
			{
				if (tactics.find(member.monsterUid) == null)
				{
					member.removedMember = true;
				}
			}
		}
	}

	/// <summary>
	/// Returns 0 before initBattleMemberChangeInfo has run. Otherwise it starts from
	/// maxMemberChangeNum, subtracts one per listed non-original member still on the team, then one
	/// per member of val missing from the list. With a cap of 3, list A and B original plus C
	/// added, and val holding A, C and D: 3 - 1 (C) - 1 (D) = 1. The result can go below zero.
	/// </summary>
	public int calcRemainedMemberChangeNum(TeamTacticsInfo val)
	{
		if (battleMemberInfos == null)
			return 0;

		int canChangeNum = maxMemberChangeNum;

		List<BattleMemberInfo> memberInfos = battleMemberInfos;

		foreach (var member in memberInfos)
		{
			// Entries whose monster is no longer on the team are not charged.
			if( findMonster(member.monsterUid) == null )
				continue;

			// 무효인원, 신규인원 뺌..
			if (!member.originalMember)
			{
				canChangeNum--;	
			}
		}

		List<MonsterTacticsInfo> snapshotMembers = val.personal;
		foreach (var snapshotMember in snapshotMembers)
		{
			bool isOriginalMember = false;

			foreach (var member in memberInfos)
			{
				if (member.monsterUid == snapshotMember.monsterUid)
				{
					isOriginalMember = true;
					break;
				}
			}

			// 신규인원이 더해짐..
			if (!isOriginalMember)
			{
				canChangeNum--;
			}
		}

		return canChangeNum;
	}

	/// <summary>
	/// An event for the stage opens it only when doesOpenStage is set, and the previous level must
	/// still be cleared.
	/// </summary>
	private bool canEnterLevelByStageEvent(int stageId, int levelIdx)
	{
		long endDate;
		var info = StageEventManager.Instance.GetStageEventInfoByStageId(stageId, out endDate);
		if (info != null)
		{
			return (info.data.doesOpenStage) && isClearedLevel(stageId, levelIdx-1);
		}
		else
		{
			return false;
		}

	}

	/// <summary>
	/// An open stage event takes priority; otherwise the stage must exist in the table.
	/// </summary>
	public bool canEnterLevel(int stageId, int levelIdx)
	{
		if(canEnterLevelByStageEvent(stageId, levelIdx))
		{
			return true;
		}

		StageInfo stage = BalanceManager.getStageTable().findStage(stageId);
		if(stage == null)
			return false;

		// With a required stage, its lastClearedLevelIdx must reach unlockRequireLevelIdx before
		// the previous-level check applies.
		if(stage.unlockRequireStageId != -1)
		{
			StageSchema clearedInfo = findStage(stage.unlockRequireStageId);
			if(clearedInfo == null || clearedInfo.lastClearedLevelIdx < stage.unlockRequireLevelIdx)
				return false;
			return isClearedLevel(stageId, levelIdx - 1);
		}

		return isClearedLevel(stageId, levelIdx-1);
	}

	/// <summary>
	/// Returns the stored battle count for the area only while it belongs to the same event and was
	/// last fought no earlier than the matching schedule's start.
	/// </summary>
	public int GetEventAreaBattleCount(string eventId, int areaId)
	{
		foreach (var area in eventAreas)
		{
			if (area.areaId == areaId)
			{
				if (area.eventId != eventId)
					return 0;
				
				foreach (var sched in StageEventManager.Instance.EventAreaList)
				{
					if (sched.data.matchEventAreaId(areaId))
					{
						// A record from before the current schedule's start is treated as zero;
						// only the first matching schedule is checked.
						if (area.lastEventDate < sched.startDate)
							return 0;
						break;
					}
				}

				return area.battleCount;
			}
		}
		return 0;
	}

	/// <summary>
	/// Upsert by areaId: an existing entry's fields are overwritten in place; otherwise the given
	/// schema object itself is stored.
	/// </summary>
	public void UpdateEventAreaInfo(EventAreaSchema schema)
	{
		foreach (var area in eventAreas)
		{
			if (area.areaId == schema.areaId)
			{
				area.battleCount = schema.battleCount;
				area.eventId = schema.eventId;
				area.lastEventDate = schema.lastEventDate;
				return;
			}
		}

		eventAreas.Add(schema);
	}

    public int GetMatShopItemBoughtNum(int itemType)
    {
        // A null matShopInfos, which the class initializer does not produce but JSON input can,
        // makes reads return 0 and writes do nothing.
        if (matShopInfos == null)
            return 0;

        MatShopInfoSchema shopInfo = matShopInfos.Find((o) => { return o.itemType == itemType; });
        if (shopInfo == null)
            return 0;

        return shopInfo.itemBought;
    }

    public void IncMatShopItemBoughtNum(int itemType, int incNum)
    {
        if (matShopInfos == null)
            return;

        // Upsert by itemType: an existing entry adds incNum, a new entry starts at incNum.
        MatShopInfoSchema shopInfo = matShopInfos.Find((o) => { return o.itemType == itemType; });
        if (shopInfo != null)
        {
            shopInfo.itemBought += incNum;
        }
        else
        {
            MatShopInfoSchema newSchema = new MatShopInfoSchema();
            newSchema.itemType = itemType;
            newSchema.itemBought = incNum;

            matShopInfos.Add(newSchema);
        }
    }

    public void ResetMatShopInfos()
    {
        if (matShopInfos == null)
            return;

        matShopInfos.Clear();
    }

    /// <summary>
    /// Returns the table maximum, not the stored matShopSlotNum.
    /// </summary>
    public int GetCurMatShopSlotNum()
    {
        return BalanceManager.getTeamParameter().matShopMaxSlotNum;
    }

	/// <summary>
	/// Returns the first entry with this stage id, or null.
	/// </summary>
	public StageRewardSchema GetStageReward(int stageId)
	{
		for (int i = 0; i < stageRewardInfo.Count; ++i)
		{
			StageRewardSchema info = stageRewardInfo[i]; 
			if (info.id == stageId)
				return info;
		}

		return null;
	}

	/// <summary>
	/// Updates every entry with this id and adds none when it is missing, unlike
	/// UpdateVipRewardState.
	/// </summary>
	public void UpdateStageReward(int stageId, bool isReceived)
	{
		for (int i = 0; i < stageRewardInfo.Count; ++i)
		{
			StageRewardSchema info = stageRewardInfo[i];
			if (info.id == stageId)
				info.isReceived = isReceived;
		}
	}

	/// <summary>
	/// A VIP level with no entry reads as not received.
	/// </summary>
	public bool GetVipRewardState(int vipLevel)
	{
		for (int i = 0; i < vipReward.Count; ++i)
		{
			VipRewardSchema info = vipReward[i]; 
			if (info.vipLevel == vipLevel)
				return info.isReceived;
		}

		return false;
	}

	public void UpdateVipRewardState(int vipLevel, bool isReward)
	{
		for (int i = 0; i < vipReward.Count; ++i)
		{
			VipRewardSchema info = vipReward[i];
			if (info.vipLevel == vipLevel)
			{
				info.isReceived = isReward;
				return;
			}
		}

		// A level not yet in the list gets a new entry with the given state.
		VipRewardSchema newInfo = new VipRewardSchema();
		newInfo.vipLevel = vipLevel;
		newInfo.isReceived = isReward;
		vipReward.Add(newInfo);

	}
}
