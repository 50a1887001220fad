/*
 * Holds skill balance records: a header, sub headers and per-kind operation lists, all deep-copied
 * through ICloneable. SkillResult turns a SkillInfo, a monster and a skill level into computed
 * results by running the SkillResultUtil extension methods over each operation list. SkillTable
 * stores skill definitions keyed by skill type and answers lookups about them: default level per
 * race, whether a skill can be learned, learn gold cost, learn success chance and required items
 * per level. SpawnUnitInfo, WaveInfo, LevelInfo and RaidMInionInfo describe level contents, and
 * SpawnUnitInfo builds a monster and adds it with its tactics to a team.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Core
{
	#region balance
	/// <summary>
	/// Warp operation record; Clone copies all four ints field by field, so the copy can be edited
	/// without touching the original.
	/// </summary>
	public class SkillWarpOpInfo : ICloneable
	{
		public int targetType;
		public int warpType;
		public int dist;
		public int movePenaltyDelay;

		public SkillWarpOpInfo()
		{
			this.targetType = 0;
			this.warpType = 0;
			this.dist = 0;
			this.movePenaltyDelay = 0;
		}

		/// <summary>
		/// Returns object, so callers cast the copy with `as`, as SkillInfo.Clone does for every
		/// element of warpOp and subWarpOp.
		/// </summary>
		public System.Object Clone()
		{
			SkillWarpOpInfo newOne = new SkillWarpOpInfo();
			
			newOne.targetType = this.targetType;
			newOne.warpType = this.warpType;
			newOne.dist = this.dist;
			newOne.movePenaltyDelay = this.movePenaltyDelay;

			return newOne;
		}
	}

	/// <summary>
	/// Filled by the warp toResult overload, which copies warpType and dist straight from the op;
	/// targetType and movePenaltyDelay are not carried into the result.
	/// </summary>
	public class SkillWarpOpResult
	{
		public int warpType;
		public int dist;
	}

	#endregion

	#region balance
	/// <summary>
	/// Summon operation record of five ints; Clone copies each of them into a new instance.
	/// </summary>
	public class SkillSummonOpInfo : ICloneable
	{
		public int raceType;
		public int grade;
		public int level;
		public int keepTime;
		public int amount;

		public SkillSummonOpInfo()
		{
			raceType = 0;
			grade = 0;
			level = 0;
			keepTime = 0;
			amount = 0;
		}

		public System.Object Clone()
		{
			SkillSummonOpInfo newOne = new SkillSummonOpInfo();
			
			newOne.raceType = this.raceType;
			newOne.grade = this.grade;
			newOne.level = this.level;
			newOne.keepTime = this.keepTime;
			newOne.amount = this.amount;

			return newOne;
		}
	}

	#endregion

	#region balance
	/// <summary>
	/// Main header of a skill: targeting, timing, limits and learning rules. The constructor's
	/// non-zero defaults are tacticsLimitType 1, maxLevel 1, 9999 for applyLimitRoleType and
	/// reqRoleType, and -1 for the other limit and requirement fields; canLearnSkill passes
	/// reqRoleType and reqRaceType as they stand to the isCompatible checks.
	/// </summary>
	public class SkillHeaderInfo : ICloneable
	{
		public int skillIconType;
		public int skillIconBGType;
		public int skillMarkType;
		/// <summary>
		/// Not set by the constructor, so it starts at the int default 0, but Clone still copies
		/// it.
		/// </summary>
		public int useChance;
		public int tacticsLimitType;

		public int minDist;
		public int maxDist;

		public int applyTargetType;
		public int applyAreaWidth;
		public int applyAreaHeight;
		public int applyLimitMagicAttrType;
		public int applyLimitRoleType;
		public int applyLimitRaceType;
		public int maxNumTargets;

		public bool applyToFriend;
		public bool applyToEnemy;

		public int postMovePenaltyTime;
		public int preActionDelay;
		public int postActionDelay;

		public int reuseDelay;
		public int maxUseCount;
		public int maxUseCountResetDelay;

		public int triggerType;
		public int triggerSubInfo;

		public int reqRoleType;
		public int reqRaceType;
		public int reqGrade;
		public bool canLearn;
		/// <summary>
		/// calcLearnGold charges baseLearnGold plus incLearnGoldPerLevel for each level above 1.
		/// </summary>
		public int baseLearnGold;
		public int incLearnGoldPerLevel;
		/// <summary>
		/// canLearnSkill refuses a non-default skill once the given current level reaches this
		/// value.
		/// </summary>
		public int maxLevel;

		public bool isLeaderSkill;

		public SkillHeaderInfo()
		{
			skillIconType = 0;
			skillIconBGType = 0;
			skillMarkType = 0;
			maxDist = 0;
			minDist = 0;
			tacticsLimitType = 1;
			applyTargetType = 0;
			applyAreaWidth = 0;
			applyAreaHeight = 0;
			applyLimitMagicAttrType = -1;
			applyLimitRoleType = 9999;
			applyLimitRaceType = -1;
			maxNumTargets = -1;
			applyToFriend = false;
			applyToEnemy = false;
			postMovePenaltyTime = 0;
			preActionDelay = 0;
			postActionDelay = 0;
			reuseDelay = 0;
			maxUseCount = 0;
			maxUseCountResetDelay = 0;
			triggerType = 0;
			triggerSubInfo = 0;
			reqRoleType = 9999;
			reqRaceType = -1;
			reqGrade = 0;
			canLearn = false;
			baseLearnGold = 0;
			incLearnGoldPerLevel = 0;
			maxLevel = 1;
			isLeaderSkill = false;
		}

		/// <summary>
		/// Computed on each read by passing skillMarkType to MonsterSkillMarkType.isNewTypeSkill;
		/// nothing is cached.
		/// </summary>
		public bool isNewTypeSkill
		{
			get
			{
				return MonsterSkillMarkType.isNewTypeSkill(this.skillMarkType);
			}
		}

		/// <summary>
		/// Copies every field, including useChance, into a header built by the constructor, so the
		/// constructor defaults are all overwritten.
		/// </summary>
		public System.Object Clone()
		{
			SkillHeaderInfo newOne = new SkillHeaderInfo();

			newOne.skillIconType = this.skillIconType;
			newOne.skillIconBGType = this.skillIconBGType;
			newOne.skillMarkType = this.skillMarkType;
			newOne.useChance = this.useChance;
			newOne.tacticsLimitType = this.tacticsLimitType;
			newOne.minDist = this.minDist;
			newOne.maxDist = this.maxDist;
			newOne.applyTargetType = this.applyTargetType;
			newOne.applyAreaWidth = this.applyAreaWidth;
			newOne.applyAreaHeight = this.applyAreaHeight;
			newOne.applyLimitMagicAttrType = this.applyLimitMagicAttrType;
			newOne.applyLimitRoleType = this.applyLimitRoleType;
			newOne.applyLimitRaceType = this.applyLimitRaceType;
			newOne.maxNumTargets = this.maxNumTargets;
			newOne.applyToFriend = this.applyToFriend;
			newOne.applyToEnemy = this.applyToEnemy;
			newOne.postMovePenaltyTime = this.postMovePenaltyTime;
			newOne.preActionDelay = this.preActionDelay;
			newOne.postActionDelay = this.postActionDelay;
			newOne.reuseDelay = this.reuseDelay;
			newOne.maxUseCount = this.maxUseCount;
			newOne.maxUseCountResetDelay = this.maxUseCountResetDelay;
			newOne.triggerType = this.triggerType;
			newOne.triggerSubInfo = this.triggerSubInfo;
			newOne.reqRoleType = this.reqRoleType;
			newOne.reqRaceType = this.reqRaceType;
			newOne.reqGrade = this.reqGrade;
			newOne.canLearn = this.canLearn;
			newOne.baseLearnGold = this.baseLearnGold;
			newOne.incLearnGoldPerLevel = this.incLearnGoldPerLevel;
			newOne.maxLevel = this.maxLevel;
			newOne.isLeaderSkill = this.isLeaderSkill;

			return newOne;
		}
	}

	/// <summary>
	/// Sub header with the same targeting fields and defaults as the main header; SkillInfo keeps a
	/// list of these beside the sub operation lists.
	/// </summary>
	public class SkillSubHeaderInfo : ICloneable
	{
		public int skillMarkType;
		
		public int minDist;
		public int maxDist;
		
		public int applyTargetType;
		public int applyAreaWidth;
		public int applyAreaHeight;
		public int applyLimitMagicAttrType;
		public int applyLimitRoleType;
		public int applyLimitRaceType;
		public int maxNumTargets;
		
		public bool applyToFriend;
		public bool applyToEnemy;


		public SkillSubHeaderInfo()
		{
			skillMarkType = 0;
			maxDist = 0;
			minDist = 0;
			
			applyTargetType = 0;
			applyAreaWidth = 0;
			applyAreaHeight = 0;
			applyLimitMagicAttrType = -1;
			applyLimitRoleType = 9999;
			applyLimitRaceType = -1;
			maxNumTargets = -1;
			
			applyToFriend = false;
			applyToEnemy = false;
		}

		public System.Object Clone()
		{
			SkillSubHeaderInfo newOne = new SkillSubHeaderInfo();

			newOne.skillMarkType = this.skillMarkType;
			newOne.minDist = this.minDist;
			newOne.maxDist = this.maxDist;
			newOne.applyTargetType = this.applyTargetType;
			newOne.applyAreaWidth = this.applyAreaWidth;
			newOne.applyAreaHeight = this.applyAreaHeight;
			newOne.applyLimitMagicAttrType = this.applyLimitMagicAttrType;
			newOne.applyLimitRoleType = this.applyLimitRoleType;
			newOne.applyLimitRaceType = this.applyLimitRaceType;
			newOne.maxNumTargets = this.maxNumTargets;
			newOne.applyToFriend = this.applyToFriend;
			newOne.applyToEnemy = this.applyToEnemy;

			return newOne;
		}
	}

	/// <summary>
	/// One skill definition: a main header with one list per operation kind, plus a parallel set of
	/// sub lists. type is overwritten by SkillTable.addInfo with the key the skill is stored under.
	/// </summary>
	public class SkillInfo : ICloneable
	{
		public int type;

		public SkillHeaderInfo header;

		public List<SkillDamageOpInfo> damageOp;
		public List<SkillCurseOpInfo> curseOp;
		public List<SkillBlessOpInfo> blessOp;
		public List<SkillBuffOpInfo> buffOp;
		public List<SkillDebuffOpInfo> debuffOp;
		public List<SkillHealOpInfo> healOp;
		public List<SkillSelfDamageOpInfo> selfDamageOp;
		public List<SkillWarpOpInfo> warpOp;
		public List<SkillSummonOpInfo> summonOp;

		public List<SkillSubHeaderInfo> subHeader;
		
		public List<SkillDamageOpInfo> subDamageOp;
		public List<SkillCurseOpInfo> subCurseOp;
		public List<SkillBlessOpInfo> subBlessOp;
		public List<SkillBuffOpInfo> subBuffOp;
		public List<SkillDebuffOpInfo> subDebuffOp;
		public List<SkillHealOpInfo> subHealOp;
		public List<SkillSelfDamageOpInfo> subSelfDamageOp;
		public List<SkillWarpOpInfo> subWarpOp;
		public List<SkillSummonOpInfo> subSummonOp;

		/// <summary>
		/// Every list starts empty rather than null, so Clone and the toResult overloads can
		/// iterate them without null checks; setting one to null would make those calls throw.
		/// </summary>
		public SkillInfo ()
		{
			this.header = new SkillHeaderInfo();
			this.damageOp = new List<SkillDamageOpInfo>();
			this.curseOp = new List<SkillCurseOpInfo>();
			this.blessOp = new List<SkillBlessOpInfo>();
			this.buffOp = new List<SkillBuffOpInfo>();
			this.debuffOp = new List<SkillDebuffOpInfo>();
			this.healOp = new List<SkillHealOpInfo>();
			this.selfDamageOp = new List<SkillSelfDamageOpInfo>();
			this.warpOp = new List<SkillWarpOpInfo>();
			this.summonOp = new List<SkillSummonOpInfo>();
			
			this.subHeader = new List<SkillSubHeaderInfo>();
			this.subDamageOp = new List<SkillDamageOpInfo>();
			this.subCurseOp = new List<SkillCurseOpInfo>();
			this.subBlessOp = new List<SkillBlessOpInfo>();
			this.subBuffOp = new List<SkillBuffOpInfo>();
			this.subDebuffOp = new List<SkillDebuffOpInfo>();
			this.subHealOp = new List<SkillHealOpInfo>();
			this.subSelfDamageOp = new List<SkillSelfDamageOpInfo>();
			this.subWarpOp = new List<SkillWarpOpInfo>();
			this.subSummonOp = new List<SkillSummonOpInfo>();
		}

		/// <summary>
		/// Deep copy: new lists are filled with clones of each element, so edits to the copy's ops
		/// never reach the original. An element whose Clone does not return its own type becomes a
		/// null entry through the `as` cast.
		/// </summary>
		public System.Object Clone ()
		{
			SkillInfo ret = new SkillInfo();
			
			ret.type = this.type;
			// Replaces the fresh header the constructor made with a copy of this skill's header.
			ret.header = this.header.Clone () as SkillHeaderInfo;
			
			this.damageOp.ForEach ((val) => { ret.damageOp.Add (val.Clone () as SkillDamageOpInfo); });
			this.curseOp.ForEach ((val) => { ret.curseOp.Add (val.Clone () as SkillCurseOpInfo); });
			this.blessOp.ForEach ((val) => { ret.blessOp.Add (val.Clone () as SkillBlessOpInfo); });
			this.buffOp.ForEach ((val) => { ret.buffOp.Add (val.Clone () as SkillBuffOpInfo); });
			this.debuffOp.ForEach ((val) => { ret.debuffOp.Add (val.Clone () as SkillDebuffOpInfo); });
			this.healOp.ForEach ((val) => { ret.healOp.Add (val.Clone () as SkillHealOpInfo); });
			this.selfDamageOp.ForEach ((val) => { ret.selfDamageOp.Add (val.Clone () as SkillSelfDamageOpInfo); });
			this.warpOp.ForEach ((val) => { ret.warpOp.Add (val.Clone () as SkillWarpOpInfo); });
			this.summonOp.ForEach ((val) => { ret.summonOp.Add (val.Clone () as SkillSummonOpInfo); });
			
			this.subHeader.ForEach ((val) => { ret.subHeader.Add (val.Clone () as SkillSubHeaderInfo); });
			this.subDamageOp.ForEach ((val) => { ret.subDamageOp.Add (val.Clone () as SkillDamageOpInfo); });
			this.subCurseOp.ForEach ((val) => { ret.subCurseOp.Add (val.Clone () as SkillCurseOpInfo); });
			this.subBlessOp.ForEach ((val) => { ret.subBlessOp.Add (val.Clone () as SkillBlessOpInfo); });
			this.subBuffOp.ForEach ((val) => { ret.subBuffOp.Add (val.Clone () as SkillBuffOpInfo); });
			this.subDebuffOp.ForEach ((val) => { ret.subDebuffOp.Add (val.Clone () as SkillDebuffOpInfo); });
			this.subHealOp.ForEach ((val) => { ret.subHealOp.Add (val.Clone () as SkillHealOpInfo); });
			this.subSelfDamageOp.ForEach ((val) => { ret.subSelfDamageOp.Add (val.Clone () as SkillSelfDamageOpInfo); });
			this.subWarpOp.ForEach ((val) => { ret.subWarpOp.Add (val.Clone () as SkillWarpOpInfo); });
			this.subSummonOp.ForEach ((val) => { ret.subSummonOp.Add (val.Clone () as SkillSummonOpInfo); });
			
			return ret;
		}
	}

	/// <summary>
	/// One extension overload per operation kind; each maps a list of op infos to a new list of
	/// results in the same order, one result per op, and an empty input gives an empty list.
	/// </summary>
	public static class SkillResultUtil
	{
		public static List<SkillSelfDamageOpResult> toResult (this List<SkillSelfDamageOpInfo> opList, MonsterInfo monster, int skillLevel)
		{
			List<SkillSelfDamageOpResult> ret = new List<SkillSelfDamageOpResult> ();
			
			foreach (SkillSelfDamageOpInfo op in opList) {
				SkillSelfDamageOpResult res = new SkillSelfDamageOpResult ();
				
				// calc writes the computed damage straight into the new result through the out
				// argument before it is added.
				op.calc (monster, skillLevel, out res.damage);
				
				ret.Add (res);
			}
			
			return ret;
		}
		
		public static List<SkillDamageOpResult> toResult (this List<SkillDamageOpInfo> opList, MonsterInfo monster, int skillLevel)
		{
			List<SkillDamageOpResult> ret = new List<SkillDamageOpResult> ();
			
			foreach (SkillDamageOpInfo op in opList) {
				SkillDamageOpResult res = new SkillDamageOpResult ();
				
				op.calc (monster, skillLevel, out res.damageType, out res.damage);
				
				ret.Add (res);
			}
			
			return ret;
		}
		
		public static List<SkillBuffOpResult> toResult (this List<SkillBuffOpInfo> oplist, MonsterInfo monster, int skillLevel)
		{
			List<SkillBuffOpResult> ret = new List<SkillBuffOpResult> ();
			
			foreach (SkillBuffOpInfo op in oplist) {
				SkillBuffOpResult res = new SkillBuffOpResult ();
				
				// Buff and debuff calc fill five result fields at once: ability, amount type,
				// amount, keep time and keep type.
				op.calc (monster, skillLevel, out res.abilityType, out res.amountType, out res.amount, out res.keepTime, out res.keepType);
				
				ret.Add (res);
			}
			
			return ret;
		}

		public static List<SkillDebuffOpResult> toResult (this List<SkillDebuffOpInfo> opList, MonsterInfo monster, int skillLevel)
		{
			List<SkillDebuffOpResult> ret = new List<SkillDebuffOpResult> ();
			
			foreach (SkillDebuffOpInfo op in opList) {
				SkillDebuffOpResult res = new SkillDebuffOpResult ();
				
				op.calc (monster, skillLevel, out res.abilityType, out res.amountType, out res.amount, out res.keepTime, out res.keepType);
				
				ret.Add (res);
			}
			
			return ret;
		}
		
		public static List<SkillCurseOpResult> toResult (this List<SkillCurseOpInfo> opList, MonsterInfo monster, int skillLevel)
		{
			List<SkillCurseOpResult> ret = new List<SkillCurseOpResult> ();
			
			foreach (SkillCurseOpInfo op in opList) {
				SkillCurseOpResult res = new SkillCurseOpResult ();
				
				op.calc (monster, skillLevel, out res.abnormalStateType, out res.successChance, out res.keepTime);
				
				ret.Add (res);
			}
			
			return ret;
		}
		
		public static List<SkillBlessOpResult> toResult(this List<SkillBlessOpInfo> opList, MonsterInfo monster, int skillLevel)
		{
			List<SkillBlessOpResult> ret = new List<SkillBlessOpResult>();
			
			foreach (SkillBlessOpInfo op in opList) {
				SkillBlessOpResult res = new SkillBlessOpResult();
				
				op.calc(monster, skillLevel, out res.abnormalStateType, out res.successChance);
				
				ret.Add(res);
			}
			
			return ret;
		}
		
		public static List<SkillHealOpResult> toResult (this List<SkillHealOpInfo> opList, MonsterInfo monster, int skillLevel)
		{
			List<SkillHealOpResult> ret = new List<SkillHealOpResult> ();
			
			foreach (SkillHealOpInfo op in opList) {
				SkillHealOpResult res = new SkillHealOpResult ();
				
				// The only calc here that also receives the monster's max HP; getMaxHp is called
				// once per heal op.
				op.calc (monster, skillLevel, monster.getMaxHp (), out res.amountType, out res.amount);
				
				ret.Add (res);
			}
			
			return ret;
		}

		public static List<SkillWarpOpResult> toResult (this List<SkillWarpOpInfo> opList, MonsterInfo monster, int skillLevel)
		{
			List<SkillWarpOpResult> ret = new List<SkillWarpOpResult> ();
			
			foreach (SkillWarpOpInfo op in opList) {
				SkillWarpOpResult res = new SkillWarpOpResult ();
				
				// Warp results are copied, not computed, so monster and skillLevel have no effect
				// on them.
				res.warpType = op.warpType;
				res.dist = op.dist;
				
				ret.Add (res);
			}

			return ret;
		}
	}

	/// <summary>
	/// Computed outcome of one skill for one monster and level. info is kept by reference rather
	/// than cloned, so header and subHeader read through to the SkillInfo as it stands at the time
	/// of access.
	/// </summary>
	public class SkillResult
	{
		public SkillInfo info;

		public List<SkillSelfDamageOpResult> selfDamageOp;
		public List<SkillDamageOpResult> damageOp;
		public List<SkillCurseOpResult> curseOp;
		public List<SkillBlessOpResult> blessOp;
		public List<SkillBuffOpResult> buffOp;
		public List<SkillDebuffOpResult> debuffOp;
		public List<SkillHealOpResult> healOp;
		public List<SkillWarpOpResult> warpOp;

		public List<SkillSelfDamageOpResult> subSelfDamageOp;
		public List<SkillDamageOpResult> subDamageOp;
		public List<SkillCurseOpResult> subCurseOp;
		public List<SkillBlessOpResult> subBlessOp;
		public List<SkillBuffOpResult> subBuffOp;
		public List<SkillDebuffOpResult> subDebuffOp;
		public List<SkillHealOpResult> subHealOp;
		public List<SkillWarpOpResult> subWarpOp;

		/// <summary>
		/// All result lists are computed eagerly here, each main list next to its sub counterpart,
		/// for eight operation kinds: self damage, damage, buff, debuff, curse, bless, heal and
		/// warp.
		/// </summary>
		public SkillResult (MonsterInfo monster, SkillInfo skillInfo, int skillLevel)
		{
			this.info = skillInfo;

			this.selfDamageOp = this.info.selfDamageOp.toResult (monster, skillLevel);
			this.subSelfDamageOp = this.info.subSelfDamageOp.toResult (monster, skillLevel);

			this.damageOp = this.info.damageOp.toResult (monster, skillLevel);
			this.subDamageOp = this.info.subDamageOp.toResult (monster, skillLevel);

			this.buffOp = this.info.buffOp.toResult (monster, skillLevel);
			this.subBuffOp = this.info.subBuffOp.toResult (monster, skillLevel);

			this.debuffOp = this.info.debuffOp.toResult (monster, skillLevel);
			this.subDebuffOp = this.info.subDebuffOp.toResult (monster, skillLevel);

			this.curseOp = this.info.curseOp.toResult (monster, skillLevel);
			this.subCurseOp = this.info.subCurseOp.toResult (monster, skillLevel);

			this.blessOp = this.info.blessOp.toResult (monster, skillLevel);
			this.subBlessOp = this.info.subBlessOp.toResult (monster, skillLevel);

			this.healOp = this.info.healOp.toResult (monster, skillLevel);
			this.subHealOp = this.info.subHealOp.toResult (monster, skillLevel);

			this.warpOp = this.info.warpOp.toResult (monster, skillLevel);
			this.subWarpOp = this.info.subWarpOp.toResult (monster, skillLevel);
		}

		public SkillHeaderInfo header
		{
			get { return this.info.header; }
		}

		public List<SkillSubHeaderInfo> subHeader
		{
			get { return this.info.subHeader; }
		}
	}

	#endregion


	#region balance 
	/// <summary>
	/// List of Tuple2 pairs; addReqItemInfo stores the item type cast to int in x and the item
	/// count in y. Clone copies each Tuple2 into a new list.
	/// </summary>
	public class SkillReqItemInfo : ICloneable
	{
		public List<Tuple2> reqItems;
		
		public SkillReqItemInfo()
		{
			this.reqItems = new List<Tuple2>();
		}
		
		public System.Object Clone ()
		{
			SkillReqItemInfo ret = new SkillReqItemInfo();
			this.reqItems.ForEach ((val) => { ret.reqItems.Add (val.Clone () as Tuple2); });
			return ret;
		}
	}
	#endregion

	public class SkillTable : BalanceData
	{
		/// <summary>
		/// Keyed by skill type; addInfo uses Add, so adding the same type twice throws
		/// ArgumentException.
		/// </summary>
		public Dictionary<int, SkillInfo> skillMap;
		#region balance
		/// <summary>
		/// Keyed by makeKey(reqGrade, levelToLearn), holding a chance value per grade and level
		/// pair.
		/// </summary>
		public Dictionary<int, int> learnSuccessChanceMap;
		#endregion
		#region balance
		/// <summary>
		/// Keyed by skill level only, not by skill type, so the items listed for a level apply to
		/// that level of every skill.
		/// </summary>
		public Dictionary<int, SkillReqItemInfo> reqItemInfoMap;
		#endregion
		#region balance
		public List<int> maxSkillLevelList;
		public List<int> skillLevelGoldReturn;
		#endregion

		public SkillTable ()
		{
			this.skillMap = new Dictionary<int, SkillInfo>();

			#region balance
			this.learnSuccessChanceMap = new Dictionary<int, int>();
			#endregion
			#region balance
			this.reqItemInfoMap = new Dictionary<int, SkillReqItemInfo>();
			this.maxSkillLevelList = new List<int>();
			this.skillLevelGoldReturn = new List<int>();
			#endregion
		}

		/// <summary>
		/// Stamps the key into info.type so the two always match, and stores the given object
		/// itself, not a copy.
		/// </summary>
		public void addInfo (int skillType, SkillInfo info)
		{
			info.type = skillType;
			this.skillMap.Add (skillType, info);
		}

		/// <summary>
		/// Returns null for an unknown type; getResult and getLearnSkillSuccessChance check for
		/// that before going on.
		/// </summary>
		public SkillInfo getInfo(int skillType)
		{
			if (this.skillMap.ContainsKey(skillType))
			{
				return this.skillMap[skillType];
			}

			return null;
		}

		/// <summary>
		/// Returns -1 when the race is unknown, 0 when the race exists but does not list the skill,
		/// and otherwise the level of the first matching entry in the race's skillList. Example: a
		/// race listing skill 12 at level 3 gives 3 for skill 12 and 0 for skill 13.
		/// </summary>
		public int getDefaultSkillLevel(int raceType, int skillType)
		{
			MonsterRaceInfo info = BalanceManager.getMonsterParameter().findRaceInfo(raceType);
			if (info == null)
			{
				return -1;
			}

			for (int i = 0; i < info.skillList.Count; ++i)
			{
				if (info.skillList[i].skillType == skillType)
				{
					return info.skillList[i].skillLevel;
				}
			}

			return 0;
		}

		/// <summary>
		/// Builds a new SkillResult on every call with no caching, so each call runs every op's
		/// calc again.
		/// </summary>
		public SkillResult getResult(int skillType, int skillLevel, MonsterInfo monsterInfo)
		{
			SkillInfo info = this.getInfo(skillType);
			if (info == null)
			{
				return null;
			}

			SkillResult result = new SkillResult(monsterInfo, info, skillLevel);

			return result;
		}

		#region balance
		/// <summary>
		/// Fails for an unknown skill or race. A skill in the race's default list passes with no
		/// further checks, even when canLearn is false or the level is at maxLevel. Passing -1 for
		/// curSkillLevel or grade skips that check. Example: maxLevel 5 refuses curSkillLevel 5 and
		/// lets curSkillLevel 4 through to the remaining checks.
		/// </summary>
		public bool canLearnSkill(int raceType, int roleType, int grade, int skillType, int curSkillLevel)
		{
			if (!this.skillMap.ContainsKey(skillType))
			{
				return false;
			}
			
			SkillInfo skillInfo = this.skillMap[skillType];
			
			MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(raceType);
			if (raceInfo == null)
			{
				return false;
			}
			
			bool defaultSkill = false;
			for (int i = 0; i < raceInfo.skillList.Count; ++i)
			{
				if (raceInfo.skillList[i].skillType == skillType)
				{
					defaultSkill = true;
					break;
				}
			}
			
			if (!defaultSkill)
			{
				if (!skillInfo.header.canLearn)
				{
					return false;
				}
				
				// not specified cur skill level
				if (curSkillLevel != -1 && curSkillLevel >= skillInfo.header.maxLevel)
				{
					return false;
				}
				
				// Role and race compatibility must both hold; failing either refuses the skill.
				if (!MonsterRoleTypeUtil.isCompatible((MonsterRoleType)roleType, (MonsterRoleType)skillInfo.header.reqRoleType)
				    || !MonsterRaceTypeUtil.isCompatible(raceType, skillInfo.header.reqRaceType))
				{
					return false;
				}
				
				// not specified grade
				if (grade != -1 && grade < skillInfo.header.reqGrade)
				{
					return false;
				}
				
				// Checked last; this helper looks the race up again and compares the skill's
				// damage types with the race's magic attributes.
				if (!canLearnSkillForRaceMagicAttr(skillInfo, raceType))
				{
					return false;
				}
			}
			
			return true;
		}
		#endregion
		
		#region balance
		/// <summary>
		/// Returns -1 for an unknown skill. Example: base 100, increment 50 and next level 3 give
		/// 100 + 2 * 50 = 200, and level 1 costs just the base. The level is not checked against
		/// maxLevel here.
		/// </summary>
		public int calcLearnGold(int skillType, int nextSkillLevel)
		{
			if (!this.skillMap.ContainsKey(skillType))
			{
				return -1;
			}
			
			SkillInfo skillInfo = this.skillMap[skillType];
			
			int baseGold = skillInfo.header.baseLearnGold;
			int increaseGold = skillInfo.header.incLearnGoldPerLevel;
			int needGold = baseGold + (nextSkillLevel - 1) * increaseGold;
			
			return needGold;
		}
		#endregion

		#region balance
		/// <summary>
		/// Packs grade and level into one int. Example: grade 3 and level 7 give 30007. Keys stay
		/// distinct only while levelToLearn is below 10000, since 10000 would land on the next
		/// grade's key.
		/// </summary>
		private int makeKey(int reqGrade, int levelToLearn)
		{
			int key = reqGrade * 10000 + levelToLearn;
			return key;
		}
		
		/// <summary>
		/// Add throws if the same grade and level pair is registered twice.
		/// </summary>
		public void addLearnSuccessChanceMap(int reqGrade, int levelToLearn, int chance)
		{
			int key = makeKey(reqGrade, levelToLearn);
			this.learnSuccessChanceMap.Add(key, chance);
		}
		
		/// <summary>
		/// Uses the skill's own reqGrade to build the key, not the learner's grade. It returns 0
		/// both for an unknown skill and for a missing key, the same as a stored chance of 0.
		/// </summary>
		public int getLearnSkillSuccessChance(int skillType, int skillLevelToLearn)
		{
			SkillInfo skillInfo = this.getInfo(skillType);
			if (skillInfo == null)
			{
				return 0;
			}
			
			int key = makeKey(skillInfo.header.reqGrade, skillLevelToLearn);
			if (!this.learnSuccessChanceMap.ContainsKey(key))
			{
				return 0;
			}
			
			return this.learnSuccessChanceMap[key];
		}
		#endregion

		/// <summary>
		/// True when the op's damageType shares at least one bit with compareType, so an op
		/// carrying several type bits matches each of them.
		/// </summary>
		static bool is_damageType(SkillDamageOpInfo op, int compareType)
		{
			if ((op.damageType & compareType) != 0)
				return true;	//there is same one damage type

			return false;
		}

		/// <summary>
		/// Translates each damage-type bit on any damage op into a magic-attribute bit (64 to 2,
		/// 128 to 16, 256 to 128, 512 to 1024, 1024 to 8192, 2048 to 65536) and ORs them across all
		/// ops. Example: one op with damageType 64 | 256 gives 2 | 128 = 130.
		/// </summary>
		private bool canLearnSkillForRaceMagicAttr(SkillInfo skillInfo, int raceType)
		{
			MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(raceType);
			if (raceInfo == null)
			{
				return false;
			}
			
			int skillMagicAttr = 0;
			List<SkillDamageOpInfo> damageOpList = skillInfo.damageOp;
			foreach (SkillDamageOpInfo op in damageOpList)
			{
				if (is_damageType(op, 64))
				{
					skillMagicAttr |= 2;
				}
				if (is_damageType(op, 128))
				{
					skillMagicAttr |= 16;
				}
				if (is_damageType(op, 256))
				{
					skillMagicAttr |= 128;
				}
				if (is_damageType(op, 512))
				{
					skillMagicAttr |= 1024;
				}
				if (is_damageType(op, 1024))
				{
					skillMagicAttr |= 8192;
				}
				if (is_damageType(op, 2048))
				{
					skillMagicAttr |= 65536;
				}
			}

			//by definition there is no magic attack
			if (skillMagicAttr == 0)
			{
				return true;
			}

			// A single shared bit is enough: with skill bits 130, a race magicAttrType of 128
			// passes even though bit 2 is missing.
			if ((skillMagicAttr & raceInfo.magicAttrType) != 0)
			{
				return true;
			}
			
			return false;
		}

		#region balance
		/// <summary>
		/// Appends to the existing entry for that level or creates a new one. Repeated calls for
		/// the same level and item add separate tuples rather than summing the counts.
		/// </summary>
		public void addReqItemInfo(int skillLevel, ItemType reqItemType, int reqItemNum)
		{
			SkillReqItemInfo reqItemInfo = null;
			if (reqItemInfoMap.TryGetValue(skillLevel, out reqItemInfo))
			{
				reqItemInfo.reqItems.Add(new Tuple2((int)reqItemType, reqItemNum));
			}
			else
			{
				SkillReqItemInfo newInfo = new SkillReqItemInfo();
				newInfo.reqItems.Add(new Tuple2((int)reqItemType, reqItemNum));
				reqItemInfoMap.Add(skillLevel, newInfo);
			}
		}
		
		/// <summary>
		/// Returns null when the level has no entry; otherwise it returns the stored object itself,
		/// so changes to it change the table.
		/// </summary>
		public SkillReqItemInfo getReqItemInfo(int skillLevel)
		{
			SkillReqItemInfo reqItemInfo = null;
			if (reqItemInfoMap.TryGetValue(skillLevel, out reqItemInfo))
			{
				return reqItemInfo;
			}
			
			return null;
		}
		#endregion
	}
	
	/// <summary>
	/// Spawn description for one monster; each skills tuple holds the skill type in x and the level
	/// in y, which createAndAddMobInfo turns into extra skill slots.
	/// </summary>
	public class SpawnUnitInfo
	{
		public bool isBoss;
		public int mobType;
		public int mobGrade;
		public int mobLevel;
		public List<Tuple2> skills;

		public int tacticsPosX;
		public int tacticsPosY;
		public int tacticsAggressionStep;
		public int tacticsAttackPriorityStep;

		public SpawnUnitInfo()
		{
			this.skills = new List<Tuple2>();
		}

		/// <summary>
		/// Generates the base monster, sets its team, uid and level, adds the extra skills and
		/// replaces its shields. It then builds tactics tied to the uid, runs applyAndCalcAll, and
		/// only after that sets the fixed HP and boss flag. Finally it appends the monster and its
		/// tactics to the team's two lists together.
		/// </summary>
		public void createAndAddMobInfo(MonsterTeamInfo teamInfo, string uid, int fixedCurHp, List<MonsterShield> shields = null, bool fixDefaultSkillLevel = false)
		{
			MonsterGenerator generator = new MonsterGenerator(-1);
			MonsterInfo mob = generator.generateMonster(this.mobType, this.mobGrade);
			mob.teamName = teamInfo._id;
			mob._id = uid;
			mob.level = this.mobLevel;
			mob.fixDefaultSkillLevel = fixDefaultSkillLevel;
			foreach (Tuple2 skill in this.skills)
			{
				SkillSlotInfo skillInfo = new SkillSlotInfo();
				skillInfo.skillType = skill.x;
				skillInfo.level = skill.y;
				mob.exSkills.Add (skillInfo);
			}

			// Cleared before the optional list is applied, so passing null leaves the monster with
			// no shields at all.
			mob.getShields().Clear(); //remove base monster shields
			if (shields != null)
			{
				for (int i = 0; i < shields.Count; ++i)
				{
					MonsterShield mobShield = shields[i];
					// Each shield is copied with Clone and given its position in the passed list
					// as its index, so the caller's list objects are not attached to the monster.
					MonsterShield newMonsterShield = (MonsterShield) mobShield.Clone();
					newMonsterShield.setIndex(i);
					mob.getShields().Add(newMonsterShield);
				}
			}

			MonsterTacticsInfo tacticsInfo = new MonsterTacticsInfo();
			tacticsInfo.aggressionStep = this.tacticsAggressionStep;
			tacticsInfo.attackPriorityStep = this.tacticsAttackPriorityStep;
			tacticsInfo.posx = this.tacticsPosX;
			tacticsInfo.posy = this.tacticsPosY;
			// Tactics entries are linked to their monster through the uid set above.
			tacticsInfo.monsterUid = mob._id;

			mob.applyAndCalcAll ();

			mob.setFixedCurHp (fixedCurHp);
			mob.setBoss(this.isBoss);
			teamInfo.monsters.Add (mob);
			teamInfo.tactics.personal.Add (tacticsInfo);
		}
	}
	
	/// <summary>
	/// One wave: the spawn units it creates.
	/// </summary>
	public class WaveInfo
	{
		public List<SpawnUnitInfo> spawnUnits;
		
		public WaveInfo()
		{
			this.spawnUnits = new List<SpawnUnitInfo>();
		}
	}

	/// <summary>
	/// A level: waves, reward, energy costs and mode. The constructor sets maxMemberChangeNum to 3,
	/// creates an empty reward preset, and leaves the other ints at 0.
	/// </summary>
	public class LevelInfo
	{
		public int levelIdx;
		public List<WaveInfo> waves;
		public RewardPresetInfo reward;
		public int decEnergyAmount;
		public int preDecEnergyAmount;
        public int coOpMode;
		public int maxMemberChangeNum;
		
		public LevelInfo()
		{
			this.waves = new List<WaveInfo>();
			this.reward = new RewardPresetInfo();
			this.maxMemberChangeNum = 3;
		}
	}

	/// <summary>
	/// Same shape as WaveInfo: a list of spawn units, started empty.
	/// </summary>
	public class RaidMInionInfo
	{
		public List<SpawnUnitInfo> spawnUnits;

		public RaidMInionInfo()
		{
			this.spawnUnits = new List<SpawnUnitInfo>();
		}
	}
}
