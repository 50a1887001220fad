/*
 * Holds one monster's persisted record and derives its battle abilities from it on demand. The
 * record covers identity, grade, levels, experience, skills, equipment and runes, with the numbers
 * stored as obscured values. applyAndCalcAll is the entry point: it looks up the race in the
 * balance tables, rolls the nine initial abilities from the seed, and rebuilds the equipped skill
 * list and tactics placement. It then adds point and percent modifiers from promotion, race
 * bonuses, passive and leader skills, items, runes and team set buffs to a per-ability static map,
 * and recomputes every final value and max HP. Derived state lives in a private Context that
 * exists only after applyAndCalcAll or makeEquipSkills has run; until then most getters return
 * zero, null or a race-table fallback. Timed buffs are layered on later through addBuffDebuff and
 * updateBuffDebuff, and the preview methods run the whole pipeline on a clone so this instance is
 * left as it was.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using JsonFx.Json;

namespace Core
{
	[Serializable]
	public class MonsterInfo : ICloneable
	{
		// DB Object

		// ObjectId to use player.
		private string __id;

		/// <summary>
		/// Seed for the MersenneTwister that rolls the initial abilities. The constructor sets it
		/// to -1, which calcRandAbility treats as "do not roll" and answers with the top value of
		/// each range. Any other seed reproduces the same rolls on every recalculation.
		/// </summary>
		private ObscuredInt _randSeed;

		private ObscuredString _teamName;
		private ObscuredInt _grade;
		/// <summary>
		/// Key into the race table of BalanceManager. Most derived lookups here return early or
		/// fall back to a default when no race info is found for it.
		/// </summary>
		private ObscuredInt _raceType;
		private ObscuredInt _roleType;

		/// <summary>
		/// Exposed as promotionGrade. applyPromote looks this value up in the promotion table and
		/// adds the resulting point amount to each of the nine initial abilities.
		/// </summary>
		private ObscuredInt _promoteLevel;

		/// <summary>
		/// When this is 0, applyStrengthen returns before adding anything.
		/// </summary>
		private ObscuredInt _strengthenLevel;
		// strengthenLevel이 10을 넘었을때, 강화에 따른 exp를 저장하고 다음 레벨로 넘어가게 된다.
		private ObscuredInt _strengthenFailExp;

		/// <summary>
		/// Feeds the linear growth term in calcAbility. The Pure calculation mode overwrites it
		/// with 1 on the instance it runs on.
		/// </summary>
		private ObscuredInt _level;
		private ObscuredInt _maxLevel;

		private ObscuredInt _exp;
		private ObscuredInt _transcendExp;
		private ObscuredInt _evolutionExp;
		public bool isLocked;

		/// <summary>
		/// Extra skill slots. A slot whose skillType matches a race default skill replaces that
		/// default in the equipped list and supplies its own level.
		/// </summary>
		public List<SkillSlotInfo> exSkills;

		/// <summary>
		/// The three equipment slots are created in the constructor and cloned without a null
		/// check, so they are expected to stay non-null. An itemType of -1 marks an empty slot.
		/// </summary>
		public ItemSchema equipWeapon;
		public ItemSchema equipArmor;
		public ItemSchema equipAcc;

		/// <summary>
		/// Rune slots may be null; both null and an itemType of -1 are skipped by applyRunes and
		/// Clone.
		/// </summary>
		public ItemSchema runeA;
		public ItemSchema runeB;
		public ItemSchema runeC;

		private ObscuredInt _remodelLevel;

		private ObscuredInt _aggressionStep;
		private ObscuredInt _attackPriorityStep;

		// --------------------------------------------------------
		// Non Serialized....
		// 저장 안 될 변수들...

		// new or not
		[JsonIgnore]
		public bool isNew;

		/// <summary>
		/// When true, getDefaultSkillList derives the level of non-fixed default skills from grade
		/// instead of taking it from the race table.
		/// </summary>
		[JsonIgnore]
		public bool fixDefaultSkillLevel;
		
		// Context
		private Context _context;

		/// <summary>
		/// Per-ability sum of point and percent modifiers, keyed by ability index. It is cleared at
		/// the start of every applyAndCalcAll and read by calcAbility.
		/// </summary>
		private readonly Dictionary<int, StaticBuffDebuff> _staticBuffDebuffMap;
		/// <summary>
		/// One slot per ability type, indexed by the MonsterAbilityType value. Each slot holds the
		/// final value and optional timed buff state. The count of 54 is repeated as a literal in
		/// every loop and bounds check in this class.
		/// </summary>
		private readonly MonsterFinalAbility[] _finalAbilities;
		/// <summary>
		/// These two flags are refreshed only by updateBuffDebuff and cleared by applyAndCalcAll.
		/// addBuffDebuff leaves them alone, so they describe the last update pass.
		/// </summary>
		private bool _hasAnyBuff;
		private bool _hasAnyDebuff;

		// Member Methods

		// Constructor
		public MonsterInfo()
		{
			_id = string.Empty;

			// The slot objects are created once and reused; applyAndCalcAll resets their values
			// and buff state in place instead of replacing them.
			this._finalAbilities = new MonsterFinalAbility[54];
			this._staticBuffDebuffMap = new Dictionary<int, StaticBuffDebuff>();

			for( int i = 0; i < 54; ++i )
			{
				this._finalAbilities[i] = new MonsterFinalAbility();
			}

			// Starts unrolled, so a freshly built monster yields top-of-range initial abilities
			// until a real seed is assigned.
			_randSeed = ( int )-1;

			_grade = ( int )0;
			_raceType = ( int )0;
			_roleType = ( int )0;
			_promoteLevel = ( int )0;

			_strengthenFailExp = ( int )0;
			_strengthenLevel = ( int )0;

			_level = ( int )0;

			_exp = ( int )0;
			_transcendExp = ( int )0;
			_evolutionExp = ( int )0;

			_aggressionStep = ( int )0;
			_attackPriorityStep = ( int )0;

			// An empty list rather than null, so Clone, makeEquipSkills and the skill lookups can
			// iterate it without checks.
			exSkills = new List<SkillSlotInfo>();

			equipWeapon = new ItemSchema();
			equipArmor = new ItemSchema();
			equipAcc = new ItemSchema();

			_remodelLevel = ( int )0;
		}

		// Copy Methods
		#region ICloneable methods

		public object Clone()
		{
			// The new instance gets its own ability slots and no Context. A clone therefore
			// carries only record data and must go through applyAndCalcAll before its abilities
			// mean anything.
			MonsterInfo ret = new MonsterInfo();
			ret._id = this._id;
			ret.randSeed = this.randSeed;
			ret.teamName = this.teamName;
			ret.grade = this.grade;
			ret.raceType = this.raceType;
			ret.roleType = this.roleType;
			ret.promotionGrade = this.promotionGrade;
			ret.strengthenLevel = this.strengthenLevel;
			ret.strengthenFailExp = this.strengthenFailExp;
			ret.level = this.level;
			ret.maxLevel = this.maxLevel;
			ret.exp = this.exp;
			ret.isLocked = this.isLocked;
			ret.transcendExp = this.transcendExp;
			ret.evolutionExp = this.evolutionExp;
			ret.equipWeapon = this.equipWeapon.Clone() as ItemSchema;
			ret.equipArmor = this.equipArmor.Clone() as ItemSchema;
			ret.equipAcc = this.equipAcc.Clone() as ItemSchema;
			// Runes can be null, unlike the three equipment slots above, so each one is cloned
			// only when present.
			ret.runeA = this.runeA != null ? this.runeA.Clone() as ItemSchema : null;
			ret.runeB = this.runeB != null ? this.runeB.Clone() as ItemSchema : null;
			ret.runeC = this.runeC != null ? this.runeC.Clone() as ItemSchema : null;
			ret.remodelLevel = this.remodelLevel;

			// Each skill slot is cloned, so changing levels on the copy does not reach this
			// instance's list.
			this.exSkills.ForEach(val => ret.exSkills.Add(val.Clone() as SkillSlotInfo));

			return ret;
		}
		#endregion


		#region Accessors

		[ObjectID]
		public string _id
		{
			get { return __id; }
			set { __id = value; }
		}

		public int randSeed
		{
			get { return _randSeed; }
			set { _randSeed = value; }
		}

		public string teamName
		{
			get { return _teamName; }
			set { _teamName = value; }
		}

		public int grade
		{
			get { return _grade; }
			set { _grade = value; }
		}

		public int raceType
		{
			get { return _raceType; }
			set { _raceType = value; }
		}

		public int roleType
		{
			get { return _roleType; }
			set { _roleType = value; }
		}

		public int promotionGrade
		{
			get { return _promoteLevel; }
			set { _promoteLevel = value; }
		}

		public int strengthenLevel
		{
			get { return _strengthenLevel; }
			set { _strengthenLevel = value; }
		}

		public int strengthenFailExp
		{
			get { return _strengthenFailExp; }
			set { _strengthenFailExp = value; }
		}

		public int level
		{
			get { return _level; }
			set { _level = value; }
		}

		public int maxLevel
		{
			get { return _maxLevel; }
			set { _maxLevel = value; }
		}

		public int exp
		{
			get { return _exp; }
			set { _exp = value; }
		}

		public int transcendExp
		{
			get { return _transcendExp; }
			set { _transcendExp = value; }
		}

		public int evolutionExp
		{
			get { return _evolutionExp; }
			set { _evolutionExp = value; }
		}

		public int aggressionStep
		{
			get { return _aggressionStep; }
			set { _aggressionStep = value; }
		}

		public int attackPriorityStep
		{
			get { return _attackPriorityStep; }
			set { _attackPriorityStep = value; }
		}

		public int remodelLevel
		{
			get { return _remodelLevel; }
			set { _remodelLevel = value; }
		}

		#endregion


		#region Context

		/// <summary>
		/// Returns 0 until applyAndCalcAll has created the Context and stored the calculated or
		/// fixed max HP.
		/// </summary>
		public int getMaxHp()
		{
			if( null != this._context ) {
				return this._context.maxHp;
			}

			return 0;
		}

		/// <summary>
		/// Prefers the Context value, which applyAndCalcAll copies from the race. Without a Context
		/// it reads the race table directly, and it falls back to the Default damage type when the
		/// race is unknown.
		/// </summary>
		public int getDefaultDamageType()
		{
			if( null != this._context ) {
				return this._context.defaultDamageType;
			} else {
				// context 로딩이 제대로 안 된 놈은 underinspect 로 직접 접근하자.
				var raceInfo = BalanceManager.getMonsterParameter().findRaceInfo( this.raceType );
				if( null != raceInfo ) {
					return raceInfo.damageType;
				}
			}

			return (int)BattleParameter.DamageType.Default;
		}

		/// <summary>
		/// Same Context-then-race-table fallback as getDefaultDamageType, ending in the Normal
		/// battle type.
		/// </summary>
		public int getBattleType()
		{
			if( null != this._context ) {
				return this._context.battleType;
			} else {
				// context 로딩이 제대로 안 된 놈은 underinspect 로 직접 접근하자.
				var raceInfo = BalanceManager.getMonsterParameter().findRaceInfo( this.raceType );
				if( null != raceInfo ) {
					return raceInfo.battleType;
				}
			}

			return (int)MonsterBattleType.Normal;
		}

		/// <summary>
		/// Same fallback chain; an unknown race without a Context gives 0, which matches no
		/// attribute bit in the leader-skill mask test.
		/// </summary>
		public int getMagicAttrType()
		{
			if( null != this._context ) {
				return this._context.magicAttrType;
			} else {
				// context 로딩이 제대로 안 된 놈은 underinspect 로 직접 접근하자.
				var raceInfo = BalanceManager.getMonsterParameter().findRaceInfo( this.raceType );
				if( null != raceInfo ) {
					return raceInfo.magicAttrType;
				}
			}

			return 0;
		}

		/// <summary>
		/// Same fallback chain, ending in the Normal special attribute type.
		/// </summary>
		public int getSpecialAttrType()
		{
			if( null != this._context ) {
				return this._context.specialAttrType;
			} else {
				// context 로딩이 제대로 안 된 놈은 underinspect 로 직접 접근하자.
				var raceInfo = BalanceManager.getMonsterParameter().findRaceInfo( this.raceType );
				if( null != raceInfo ) {
					return raceInfo.specialAttrType;
				}
			}

			return (int)MonsterSpecialAttrType.Normal;
		}

		/// <summary>
		/// Returns the Context's own list, which makeEquipSkills clears and refills in place, so a
		/// held reference sees later rebuilds. Returns null before the Context exists.
		/// </summary>
		public List<Tuple2> getEquipSkills()
		{
			if( null != this._context ) {
				return this._context.equipSkills;
			}
			return null;
		}

		/// <summary>
		/// Without a Context this answers GridPos.Zero, not the (-1, -1) pair that isInTactics
		/// treats as "not placed".
		/// </summary>
		public GridPos getTacticsPos()
		{
			if( null != this._context ) {
				return new GridPos( this._context.tacticsPosX, this._context.tacticsPosY );
			}
			return GridPos.Zero;
		}

		/// <summary>
		/// Silently does nothing before the Context exists; the same holds for every setter in this
		/// region.
		/// </summary>
		public void setTacticsPos( int x, int y )
		{
			if( null != this._context ) {
				this._context.tacticsPosX = x;
				this._context.tacticsPosY = y;
			}
		}

		public int getTacticsAggressionStep()
		{
			if( null != this._context ) {
				return this._context.tacticsAggressionStep;
			}
			return 0;
		}

		public void setTacticsAggressionStep( int val )
		{
			if( null != this._context ) {
				this._context.tacticsAggressionStep = val;
			}
		}
		public void setTacticsAttackPriorityStep( int val )
		{
			if( null != this._context ) {
				this._context.tacticsAttackPriorityStep = val;
			}
		}
		public int getTacticsAttackPriorityStep()
		{
			if( null != this._context ) {
				return this._context.tacticsAttackPriorityStep;
			}
			return 0;
		}

		/// <summary>
		/// Stored in the Context and kept across recalculations, since applyAndCalcAll never resets
		/// it.
		/// </summary>
		public int getFixedCurHp()
		{
			if( null != this._context ) {
				return this._context.fixedCurHp;
			}
			return 0;
		}

		public void setFixedCurHp( int val )
		{
			if( null != this._context ) {
				this._context.fixedCurHp = val;
			}
		}

		public int getFixedMaxHp()
		{
			if( null != this._context ) {
				return this._context.fixedMaxHp;
			}
			return 0;
		}

		/// <summary>
		/// A positive value overrides the calculated max HP, but only at the end of the next
		/// applyAndCalcAll; maxHp is not changed here.
		/// </summary>
		public void setFixedMaxHp( int val )
		{
			if( null != this._context ) {
				this._context.fixedMaxHp = val;
			}
		}

		/// <summary>
		/// Returns the Context's live shield list, or null before the Context exists.
		/// </summary>
		public List<MonsterShield> getShields()
		{
			if( null != this._context ) {
				return this._context.shields;
			}
			return null;
		}

		/// <summary>
		/// An index below 0 or past the end returns null instead of throwing.
		/// </summary>
		public MonsterShield getShield( int idx )
		{
			if( null != this._context ) {
				if( idx < 0 ) {
					return null;
				}
				if( idx >= this._context.shields.Count ) {
					return null;
				}
				return this._context.shields[idx];
			}
			return null;
		}

		public int getDefaultMoveSpeed()
		{
			if( null != this._context ) {
				return this._context.defaultMoveSpeed;
			}
			return 0;
		}

		/// <summary>
		/// Overwritten with the race move speed on the next applyAndCalcAll.
		/// </summary>
		public void setDefaultMoveSpeed( int val )
		{
			if( null != this._context ) {
				this._context.defaultMoveSpeed = val;
			}
		}

		public bool isBoss()
		{
			if( null != this._context ) {
				return this._context.isBoss;
			}
			return false;
		}

		/// <summary>
		/// Survives recalculation, because applyAndCalcAll reuses an existing Context and resets
		/// only its initial abilities.
		/// </summary>
		public void setBoss( bool val )
		{
			if( null != this._context ) {
				this._context.isBoss = val;
			}
		}


		#endregion

		/// <summary>
		/// Reads the slot directly with no Context or range check. The value is whatever the last
		/// calcAbility or buff update stored.
		/// </summary>
		public int getAbility( MonsterAbilityType abilityType )
		{
			return _finalAbilities[(int)abilityType].value;
		}

		/// <summary>
		/// Looks only at the first damage op of each equipped skill and tests it with a bitwise
		/// AND, so damageType may combine several flags and any shared bit counts. Returns false
		/// without a Context.
		/// </summary>
		public bool hasSkillAsDamageType( int damageType )
		{
			if( null != this._context ) {
				for( int i = 0; i < this._context.equipSkills.Count; ++i ) {
					var skillType = this._context.equipSkills[i].x;
					var skillInfo = BalanceManager.getSkillTable().getInfo( skillType );
					if( 0 < skillInfo.damageOp.Count ) {
						if( ( skillInfo.damageOp[0].damageType & damageType ) != 0 ) {
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Rebuilds the equipped skill list from the race defaults plus exSkills, creating the
		/// Context if needed. For example, with race skills {A lv1, B lv1}, exSkills {B lv3, C lv2}
		/// and every skill unlocked, the result is [A:1, B:3, C:2].
		/// </summary>
		private void makeEquipSkills()
		{
			var raceInfo = BalanceManager.getMonsterParameter().findRaceInfo( this.raceType );
			if( null == raceInfo ) {
				return;
			}
			if( null == this._context ) {
				this._context = new Context();
			}

			this._context.equipSkills.Clear();

			foreach( var it in raceInfo.skillList ) {
				var skillType = it.skillType;
				var skillLevel = it.skillLevel;

				// A skill whose unlock grade exceeds this monster's grade is left out entirely.
				if( false == this.isSkillUnlocked( skillType ) ) {
					continue;
				}

				// A default skill that also appears in exSkills is skipped here, so the exSkill
				// version and its level take its place.
				bool isExistIn = false;
				foreach( var it2 in this.exSkills ) {
					if( it2.skillType == skillType ) {
						isExistIn = true;
						break;
					}
				}

				if( false == isExistIn ) {
					this._context.equipSkills.Add( new Tuple2( skillType, skillLevel ) );
				}
			}

			// exSkills are appended after the defaults, keeping the race order first.
			for( int i = 0; i < this.exSkills.Count; ++i ) {
				var skillType = this.exSkills[i].skillType;
				var skillLevel = this.exSkills[i].level;

				// An exSkill not found in the race list has unlock grade 0, so it is kept whenever
				// grade is 0 or more.
				if( false == this.isSkillUnlocked( skillType ) ) {
					continue;
				}

				this._context.equipSkills.Add( new Tuple2( skillType, skillLevel ) );
			}
		}

		public MonsterHexagonAbilities calcHexagonAbilities( MonsterInfoApplyAndCalcType calcType )
		{
			// Runs the pipeline on a clone so this instance's Context and abilities are untouched.
			MonsterInfo mInfo = this.Clone() as MonsterInfo;
			mInfo.applyAndCalcAll( calcType );

			return BalanceManager.getBattleParameter().calcHexagonAbilities( mInfo );
		}

		public MonsterInfo distributeAbilities( MonsterInfoApplyAndCalcType calcType )
		{
			MonsterInfo mInfo = this.Clone() as MonsterInfo;
			mInfo.applyAndCalcAll( calcType );

			return mInfo;
		}

		/// <summary>
		/// Maps each mode to the five switches of the full overload, in the order trained, race
		/// bonus, condition, equipment, passive skill. For example, RaceEquip turns on trained,
		/// race bonus and equipment, and leaves condition and passive skills off. No team info is
		/// passed, so tactics placement and set buffs are left out in every mode.
		/// </summary>
		public void applyAndCalcAll( MonsterInfoApplyAndCalcType calcType = MonsterInfoApplyAndCalcType.All )
		{
			switch( calcType ) {
				case MonsterInfoApplyAndCalcType.All:
					this.applyAndCalcAll( null, true, true, true, true, true );
					break;

				case MonsterInfoApplyAndCalcType.Pure:
					// This overwrites the stored level of whatever instance it runs on; the
					// preview methods only run it on a clone.
					this.level = 1;
					this.applyAndCalcAll( null, false, false, false, false, false );
					break;

				case MonsterInfoApplyAndCalcType.Naked:
					this.applyAndCalcAll( null, true, false, false, false, false );
					break;

				case MonsterInfoApplyAndCalcType.RaceNaked:
					this.applyAndCalcAll( null, true, true, false, false, false );
					break;

				case MonsterInfoApplyAndCalcType.RaceEquip:
					this.applyAndCalcAll( null, true, true, false, true, false );
					break;

				case MonsterInfoApplyAndCalcType.RaceSkill:
					this.applyAndCalcAll( null, true, true, false, false, true );
					break;

				case MonsterInfoApplyAndCalcType.Max:
					// Setting the seed to -1 makes calcRandAbility return the top of every range,
					// and the seed stays -1 on this instance afterwards.
					this.randSeed = -1;
					this.applyAndCalcAll( null, true, true, true, true, true );
					break;
			}
		}

		/// <summary>
		/// Full recalculation. It returns without changing anything when the race is unknown.
		/// teamInfo may be null, which skips tactics placement, set buffs and leader skills.
		/// </summary>
		public void applyAndCalcAll( MonsterTeamInfo teamInfo, bool doApplyTrained = true, bool doApplyRaceBonusAbility = true, bool doApplyCondition = true, bool doApplyEquipItem = true, bool doApplyPassiveSkill = true )
		{
			var raceInfo = BalanceManager.getMonsterParameter().findRaceInfo( this.raceType );
			if( null == raceInfo ) {
				return;
			}
			// An existing Context is reused, so tactics, fixed HP, shields, the boss flag and move
			// speed survive; only the nine initial abilities are zeroed.
			if( null == this._context ) {
				this._context = new Context();
			} else {
				this._context.resetInitialAbilities();
			}
			// do not clear tactics pos and aggression step.

			var battleParameter = BalanceManager.getBattleParameter();
			var monsterParameter = BalanceManager.getMonsterParameter();
			// The reshape switch decides whether calcRandAbility rolls inside the range or always
			// takes the minimum.
			bool doApplyReshape = monsterParameter.reshapeInfo.activateReshapeFeature;

			// This step must come first, because calcAbility, checkBuffDebuffAvaiable and
			// applyRaceBonusAbilities all read the initial abilities it sets.
			this.distributeInitialAbilities( doApplyReshape );
			this._context.battleType = raceInfo.battleType;
			this._context.magicAttrType = raceInfo.magicAttrType;
			this._context.specialAttrType = raceInfo.specialAttrType;
			this._context.defaultDamageType = raceInfo.damageType;

			// The equipped skill list is rebuilt before applyPassiveSkills walks it.
			this.makeEquipSkills();

			// A monster missing from the team's tactics is explicitly marked unplaced; with no
			// teamInfo the previous placement is kept.
			if( null != teamInfo ) {
				MonsterTacticsInfo tacticsInfo = teamInfo.tactics.findMonsterTactics( this._id );
				if( null != tacticsInfo ) {
					this._context.tacticsPosX = tacticsInfo.posx;
					this._context.tacticsPosY = tacticsInfo.posy;
					this._context.tacticsAggressionStep = tacticsInfo.aggressionStep;
					this._context.tacticsAttackPriorityStep = tacticsInfo.attackPriorityStep;
				} else {
					this._context.tacticsPosX = -1;
					this._context.tacticsPosY = -1;
					this._context.tacticsAggressionStep = 0;
					this._context.tacticsAttackPriorityStep = 0;
				}
			}

			// Clearing the static map and dropping every mutable buff state means timed buffs do
			// not survive a recalculation.
			this._staticBuffDebuffMap.Clear();

			this._hasAnyBuff = false;
			this._hasAnyDebuff = false;
			for( int i = 0; i < 54; ++i ) {
				this._finalAbilities[i].value = 0;
				this._finalAbilities[i].mutableBuffDebuff = null;
			}

			// Promotion and strengthen bonuses go into the static map as point amounts.
			if( doApplyTrained ) {
				this.applyPromote();
				this.applyStrengthen();
			}

			if( doApplyRaceBonusAbility ) {
				this.applyRaceBonusAbilities();
			}

			if( doApplyPassiveSkill ) {
				this.applyPassiveSkills( teamInfo );
			}

			if( doApplyEquipItem ) {
				this.applyEquipItems();
				this.applyRunes();
			}

			if( doApplyCondition ) {
				this.applyCondition();
			}

			// Team set buffs apply only when both the team and its tactics are present and a set
			// buff is active.
			if( null != teamInfo ) {
				if( null != teamInfo.tactics ) {
					MonsterSetBuffInfo setBuffInfo = teamInfo.tactics.getSetBuff();
					if( null != setBuffInfo ) {
						this.applySetBuffs( setBuffInfo.buffOp );
					}
				}
			}

			// Each addStaticBuffDebuff call above already recomputed its own slot; this pass
			// recomputes all 54 slots, including those that received no modifier.
			this.calcAllAbilities();

			// Move speed is reset from the race on every recalculation, discarding any earlier
			// setDefaultMoveSpeed value.
			this._context.defaultMoveSpeed = raceInfo.moveSpeed;

			// Max HP is derived last, after every ability slot holds its final value. A positive
			// fixedMaxHp replaces the formula; 0 or less falls through to calcMaxHp.
			if( 0 < this._context.fixedMaxHp ) {
				this._context.maxHp = this._context.fixedMaxHp;
			} else {
				this._context.maxHp = battleParameter.calcMaxHp( this );
			}
		}


		private void applySetBuffs( List<MonsterSetBuffOp> setBuffs )
		{
			foreach( var setBuffOp in setBuffs ) {
				// Ops limited to a role or race this monster does not match are skipped; the rest
				// add their base amount unchanged to the static map.
				if( false == MonsterRoleTypeUtil.isCompatible( ( MonsterRoleType )this.roleType, ( MonsterRoleType )setBuffOp.limitRoleType ) ) {
					continue;
				}

				if( false == MonsterRaceTypeUtil.isCompatible( this.raceType, setBuffOp.limitRaceType ) ) {
					continue;
				}

				int amount = setBuffOp.amountBase;
				this.addStaticBuffDebuff( setBuffOp.abilityType, amount, setBuffOp.amountType );
			}
		}

		public bool isInTactics()
		{
			if( null != this._context ) {
				// Both coordinates must differ from the -1 sentinel; a position with either one at
				// -1 counts as not placed.
				return ( -1 != this._context.tacticsPosX && -1 != this._context.tacticsPosY );
			}
			return false;
		}

		public bool canApplyBuffDebuff( int abilityType, int val, int valType )
		{
			// Dry run of addBuffDebuff that changes nothing. It returns true when the slot has no
			// timed buff state yet, and otherwise lets that state decide whether the new value
			// would take effect.
			if( false == this.checkBuffDebuffAvaiable( (MonsterAbilityType)abilityType ) ) {
				return false;
			}

			if( null == this._finalAbilities[abilityType].mutableBuffDebuff ) {
				return true;
			}
			return this._finalAbilities[abilityType].mutableBuffDebuff.canChangeBuffDebuff( val, valType );
		}
		private bool addStaticBuffDebuff( int abilityType, int val, int valType )
		{
			// Indices outside 0..53 are rejected with false. Inside that range the entry is
			// created at zero on first use, val is added to its percent or point part according to
			// valType, and the slot is recomputed at once. A valType that is neither Percent nor
			// Point adds nothing but still returns true.
			if( 0 <= abilityType && abilityType < 54 ) {
				if( false == _staticBuffDebuffMap.ContainsKey( abilityType ) ) {
					_staticBuffDebuffMap.Add( abilityType, new StaticBuffDebuff( 0, 0 ) );
				}

				StaticBuffDebuff info = _staticBuffDebuffMap[abilityType];
				if( (int)Constant.AbilityValType.Percent == valType ) {
					info.percent += val;

				} else if( (int)Constant.AbilityValType.Point == valType ) {
					info.point += val;
				}

				this.calcAbility( abilityType );

				return true;
			}
			return false;
		}

		private bool checkBuffDebuffAvaiable( MonsterAbilityType abilityType )
		{
			// No buff of any kind can land before applyAndCalcAll or makeEquipSkills has created
			// the Context.
			if( null == this._context ) {
				return false;
			}

			// 초기능력이 0인 놈은 능력치 버프를 걸지 않도록 처리
			if( MonsterAbilityType.BattleAbilityStart == abilityType ) {
				if( 0 == this.getInitialAbility( MonsterAbilityType.BattleAbilityStart ) ) {
					return false;
				}
			}
			if( MonsterAbilityType.RangeAtk == abilityType ) {
				if( 0 == this.getInitialAbility( MonsterAbilityType.RangeAtk ) ) {
					return false;
				}
			}
			if( MonsterAbilityType.MagicAtk == abilityType ) {
				if( 0 == this.getInitialAbility( MonsterAbilityType.MagicAtk ) ) {
					return false;
				}
			}
			if( MonsterAbilityType.Heal == abilityType ) {
				if( 0 == this.getInitialAbility( MonsterAbilityType.Heal ) ) {
					return false;
				}
			}
			// Physical rate modifiers need at least one of melee or ranged attack to be nonzero;
			// the monster is blocked only when both are 0.
			if( MonsterAbilityType.AllPhysicalDamRate == abilityType ) {
				if( 0 == this.getInitialAbility( MonsterAbilityType.BattleAbilityStart ) && 0 == this.getInitialAbility( MonsterAbilityType.RangeAtk ) ) {
					return false;
				}
			}
			if( MonsterAbilityType.AllPhysicalDefIgnoreRate == abilityType ) {
				if( 0 == this.getInitialAbility( MonsterAbilityType.BattleAbilityStart ) && 0 == this.getInitialAbility( MonsterAbilityType.RangeAtk ) ) {
					return false;
				}
			}
			// Magic rate modifiers depend on the equipped skills rather than the initial
			// abilities: an equipped skill whose first damage op has the Magic bit is required.
			if( MonsterAbilityType.AllMagicDamRate == abilityType ) {
				if( false == this.hasSkillAsDamageType( (int)BattleParameter.DamageType.Magic ) ) {
					return false;
				}
			}
			if( MonsterAbilityType.AllMagicResIgnoreRate == abilityType ) {
				if( false == this.hasSkillAsDamageType( (int)BattleParameter.DamageType.Magic ) ) {
					return false;
				}
			}
			if( MonsterAbilityType.HealAmtRate == abilityType ) {
				if( 0 == this.getInitialAbility( MonsterAbilityType.Heal ) ) {
					return false;
				}
			}

			// Ability types not named above are always accepted once a Context exists.
			return true;
		}

		/// <summary>
		/// 버프 디버프 어빌리티 값이 적용됨.
		/// </summary>
		/// <param name="abilityType"></param>
		/// <param name="val"></param>
		/// <param name="valType"></param>
		/// <param name="keepTime"></param>
		/// <param name="keepType"></param>
		/// <param name="isNewType"></param>
		/// <returns>어빌리티가 적용되면 true, 단 이미 유지시간이 남아있는 버프/디버프보다 강도가 약하면 false</returns>
		public bool addBuffDebuff( int abilityType, int val, int valType, int keepTime, int keepType, bool isNewType = false )
		{
			if( 0 <= abilityType && abilityType < 54 ) {

				// 어빌리티 적용 가능성 여부 검사
				if( false == this.checkBuffDebuffAvaiable( (MonsterAbilityType)abilityType ) ) {
					return false;
				}

				// 뮤터블 버프 디버프 상태가 없으면 생성
				if( null == this._finalAbilities[abilityType].mutableBuffDebuff ) {
					// The first timed buff on a slot captures the slot's current final value as
					// the base that later buffs stack on.
					int baseValue = this._finalAbilities[abilityType].value;
					this._finalAbilities[abilityType].mutableBuffDebuff = new MutableBuffDebuff( baseValue );
				}

				// 어빌리티 적용
				MutableBuffDebuff buffDebuffInfo = this._finalAbilities[abilityType].mutableBuffDebuff;
				// The slot value changes only when the buff state accepts the new entry; a refused
				// entry leaves the value as it was.
				if( buffDebuffInfo.add( val, valType, keepTime, keepType, isNewType ) ) {
					this._finalAbilities[abilityType].value = buffDebuffInfo.calc( -1 );
					return true;
				}
			}

			return false;
		}

		public bool removeNewType( int abilityType )
		{
			if( 0 <= abilityType && abilityType < 54 ) {
				// 등록된 버프디버프 정보가 없으면.
				if( null == this._finalAbilities[abilityType].mutableBuffDebuff ) {
					return false;
				}

				// Entries added with isNewType set are dropped, and the value is recomputed from
				// the remaining state. Returns false when the slot never had timed buff state.
				var buffDebuffInfo = this._finalAbilities[abilityType].mutableBuffDebuff;
				buffDebuffInfo.removeNewType();
				this._finalAbilities[abilityType].value = buffDebuffInfo.calc( -1 );

				return true;
			}
			return false;
		}


		// --------------------------------------------------------
		// Private methods

		private int addRemodelAbility( int baseVal, int remodelLevel )
		{
			int remodelAblilityVal = BalanceManager.getMonsterParameter().getRemodelAbilityVal();
			// Linear bonus per remodel step: with a table value of 3 and remodel level 2, a rolled
			// 50 becomes 56.
			int ret = baseVal + remodelAblilityVal * remodelLevel;
			return ret;
		}

		private int calcRandAbility( MersenneTwister random, int grade, int step, bool doApplyReshape )
		{
			var baseAbilityVal = BalanceManager.getMonsterParameter().getGradeInfo( grade ).baseAbilityVal;
			Tuple2 abilityValRange = BalanceManager.getMonsterParameter().getGenerateAbilityValRangePerStep( step );
			// val is the grade's base value scaled by the step's y bound through Global.MultRatio;
			// x is then added to it to get the lower bound.
			int val = Global.MultRatio( baseAbilityVal, abilityValRange.y );

			// 오퍼링 몬스터는 -1 seed 를 쓴다. 포상으로 얻었을 때 결과가 달라지지 않도록.
			// -1 를 갖고 있지만 Min, Max 몬스터를 만들어 보려는 시도는 벨런스 체크 시 Seed 를 -1 로 지정하고 applyAndCalcAll을 호출하여
			// Min, Max 스텟을 검사하는 형태로 이용한다.
			{
				// A seed of -1 skips the roll and returns val itself, so the same monster always
				// gets identical stats.
				if( -1 == random.Seed ) {
					return val;
				}
			}

			int result;

			// Clienet에서 Reshape에 따라 Mutable한 능력치값은 Min~Max사이의 값을 쓰지만,
			// Server에서는 방어적인 처리를 위해 MinVal을 계산해준다.(Server는 Mutable한 능력치 적용 없음)
			{
				//클라에서 오퍼링 대상이 어떻게 되는지 확인하기 위해서 reshape정보를 체크하도록 한다.
				//Dirty hack
				int minVal = val + abilityValRange.x;

				if( doApplyReshape ) {
					int maxVal = val;
					int diff = maxVal - minVal;

					int random2 = random.Next( 0, diff );
					result = minVal + random2;
				} else {
					result = minVal;
				}
			}

			return result;
		}

		private void distributeInitialAbilities( bool doApplyReshape )
		{
			// A new generator is built from the stored seed on each call, so repeated
			// recalculations draw the same sequence and yield the same values.
			var random = new MersenneTwister( this.randSeed );

			// Ready, Attack ~ Buff.
			for( int i = 0; i <= 8; ++i ) {
				var grouingUnit = BalanceManager.getMonsterParameter().getAbilityStep( this.raceType, i );

				// A step of 0 leaves that ability at the 0 set by resetInitialAbilities. No value
				// is drawn for it, so later abilities take the next numbers in the sequence.
				if( 0 == grouingUnit ) {
					continue;
				}

				var randedValue = this.calcRandAbility( random, this.grade, grouingUnit, doApplyReshape );
				// The remodel bonus is added after the roll, so it applies equally whatever the
				// seed produced.
				var evolvedValue = this.addRemodelAbility( randedValue, this.remodelLevel );
				this.setInitialAbility( i, evolvedValue );
			}
		}

		public void setInitialAbility( int abilityType, int value )
		{
			// Ignored without a Context. Indices that map to no Context field fall through the
			// switch without effect.
			if( null == this._context ) {
				return;
			}

			switch( (MonsterAbilityType)abilityType ) {
				case MonsterAbilityType.BaseAbilityStart: this._context.stamina = value; break;
				case MonsterAbilityType.Defense: this._context.defense = value; break;
				case MonsterAbilityType.Agility: this._context.agility = value; break;
				case MonsterAbilityType.Perception: this._context.perception = value; break;
				case MonsterAbilityType.BattleAbilityStart: this._context.meleeAtk = value; break;
				case MonsterAbilityType.RangeAtk: this._context.rangeAtk = value; break;
				case MonsterAbilityType.MagicAtk: this._context.magicAtk = value; break;
				case MonsterAbilityType.Heal: this._context.heal = value; break;
				case MonsterAbilityType.Intelligence: this._context.intelligence = value; break;
			}
		}

		public int getInitialAbility( MonsterAbilityType abilityType )
		{
			// Answers 0 without a Context and for every ability type that has no initial field.
			if( null == this._context ) {
				return 0;
			}

			switch( abilityType ) {
				case MonsterAbilityType.BaseAbilityStart: return this._context.stamina;
				case MonsterAbilityType.Defense: return this._context.defense;
				case MonsterAbilityType.Agility: return this._context.agility;
				case MonsterAbilityType.Perception: return this._context.perception;
				case MonsterAbilityType.BattleAbilityStart: return this._context.meleeAtk;
				case MonsterAbilityType.RangeAtk: return this._context.rangeAtk;
				case MonsterAbilityType.MagicAtk: return this._context.magicAtk;
				case MonsterAbilityType.Heal: return this._context.heal;
				case MonsterAbilityType.Intelligence: return this._context.intelligence;

				default: return (int)0;
			}
		}

		public bool updateBuffDebuffByTime()
		{
			// Advances only the buffs whose keep type is time-based.
			return updateBuffDebuff((int)Constant.BuffDebuffKeepType.Time);
		}

		public bool updateBuffDebuff(int keepType)
		{
			// Every slot with timed buff state is given the chance to expire entries of the given
			// keep type. A slot that changed gets its value recomputed from the remaining state.
			int updateCount = 0;

			this._hasAnyBuff = false;
			this._hasAnyDebuff = false;
			for( int i = 0; i < 54; i++ ) {
				if( null != this._finalAbilities[i].mutableBuffDebuff ) {
					if( this._finalAbilities[i].mutableBuffDebuff.updateAndRemove( keepType ) ) {
						this._finalAbilities[i].value = this._finalAbilities[i].mutableBuffDebuff.calc( -1 );
						updateCount++;
					}
				}

				// The flags accumulate across slots: once any slot reports a buff or debuff, later
				// slots are not asked again.
				if( false == this._hasAnyBuff ) {
					this._hasAnyBuff = this.hasBuff( i );
				}
				if( false == this._hasAnyDebuff ) {
					this._hasAnyDebuff = this.hasDebuff( i );
				}
			}

			// True means at least one slot changed, telling the caller that displayed values may
			// be stale.
			if( 0 < updateCount ) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Final value = initial + linear level growth + static points, clamped at 0 for indices
		/// below 14. The summed static percent is then applied and the result clamped again, and
		/// any timed buff state is applied on top using this result as its base. For example,
		/// initial 50, growth 20 and +10 points give 80 before the percent step.
		/// </summary>
		private void calcAbility( int abiltyType )
		{
			var raceInfo = BalanceManager.getMonsterParameter().findRaceInfo( this.raceType );
			if( null == raceInfo ) {
				return;
			}

			// Offering races get 1 in every slot, ignoring all modifiers and buffs.
			if( raceInfo.isOffering ) {
				this._finalAbilities[abiltyType].value = 1;
				return;
			}

			int initialAbility = this.getInitialAbility( (MonsterAbilityType)abiltyType );

			int incValFromLevel = 0;
			incValFromLevel = BalanceManager.getMonsterParameter().calcAbilityGrowingIncVal( this.raceType, (int)Constant.AbilityGrowingType.Linear, abiltyType, this.level );

			int _point = 0;
			int _percent = 0;
			if( this._staticBuffDebuffMap.ContainsKey( abiltyType ) ) {
				_point = this._staticBuffDebuffMap[abiltyType].point;
				_percent = this._staticBuffDebuffMap[abiltyType].percent;
			}

			int result = initialAbility + incValFromLevel + _point;
			if( abiltyType < 14 ) {
				if( result <= 0 ) {
					result = 0;
				}
			}

			// The percent sum becomes a ratio through Global.CalcRatio and is scaled against the
			// running result, so a negative percent lowers the value.
			int percentIncDecValue = Global.CalcRatio( _percent, 100 );
			result += Global.MultRatio( result, percentIncDecValue );
			if( abiltyType < 14 ) {
				if( result <= 0 ) {
					result = 0;
				}
			}

			int bufDebufVal = result;
			// Passing the freshly computed base into the buff state keeps timed buffs stacked on
			// the current static value rather than on an older one.
			if( null != this._finalAbilities[abiltyType].mutableBuffDebuff ) {
				bufDebufVal = this._finalAbilities[abiltyType].mutableBuffDebuff.calc( result );
			}

			this._finalAbilities[abiltyType].value = bufDebufVal;
		}

		private void calcAllAbilities()
		{
			for( int i = 0; i < 54; ++i ) {
				this.calcAbility( i );
			}
		}

		// --------------------------------------------------------
		// get methods
		private bool hasBuff( int abilityType )
		{
			if( null != this._finalAbilities[abilityType].mutableBuffDebuff ) {
				return this._finalAbilities[abilityType].mutableBuffDebuff.hasBuff();
			}
			return false;
		}

		private bool hasDebuff( int abilityType )
		{
			if( null != this._finalAbilities[abilityType].mutableBuffDebuff ) {
				return this._finalAbilities[abilityType].mutableBuffDebuff.hasDebuff();
			}
			return false;
		}

		public bool hasAnyBuff()
		{
			return this._hasAnyBuff;
		}

		public bool hasAnyDebuff()
		{
			return this._hasAnyDebuff;
		}

		private void applyPassiveLeaderSkills( MonsterTeamInfo teamInfo )
		{
			if( null == teamInfo ) {
				return;
			}

			// Leader skills apply only when the team reports a leader; otherwise this step is
			// skipped.
			MonsterInfo leaderMonInfo = teamInfo.getLeader();
			if( null == leaderMonInfo ) {
				return;
			}
			// This rebuilds the leader's own equipped skill list, creating the leader's Context if
			// it had none, so it changes the leader instance as well.
			leaderMonInfo.makeEquipSkills();
			List<Tuple2> leaderEquipSkills = leaderMonInfo._context.equipSkills;
			for( int i = 0; i < leaderEquipSkills.Count; i++ ) {
				SkillInfo skillInfo = BalanceManager.getSkillTable().getInfo( leaderEquipSkills[i].x );
				if( null == skillInfo ) {
					continue;
				}

				if( false == skillInfo.header.isLeaderSkill ) {
					continue;
				}

				// Only skills marked AutoApply are treated as passive.
				if( 0 == ( skillInfo.header.skillMarkType & (int)Constant.SkillMark.AutoApply ) ) {
					continue;
				}

				// A target type of 0 limits the skill to the leader itself; other values extend it
				// to team members that pass the filters below.
				if( 0 == skillInfo.header.applyTargetType && leaderMonInfo != this ) {
					continue;
				}

				if( false == MonsterRoleTypeUtil.isCompatible( ( MonsterRoleType )this.roleType, (MonsterRoleType)skillInfo.header.applyLimitRoleType ) ) {
					continue;
				}

				if( false == MonsterRaceTypeUtil.isCompatible( this.raceType, skillInfo.header.applyLimitRaceType ) ) {
					continue;
				}

				// The member's magic attribute bits must overlap the skill's limit mask; a zero on
				// either side excludes the member.
				if( 0 == ( this.getMagicAttrType() & ( int )skillInfo.header.applyLimitMagicAttrType ) ) {
					continue;
				}

				// The level comes from the leader's skill slot, while this monster is passed as
				// invoker. toStatic true sends the values into the static map instead of the timed
				// buffs.
				this.internalApplySkillBuffOp( this, leaderEquipSkills[i].y, skillInfo.buffOp, true );
				this.internalApplySkillDebuffOp( this, leaderEquipSkills[i].y, skillInfo.debuffOp, true );
			}
		}

		private void applyPassiveSkills( MonsterTeamInfo teamInfo )
		{
			//equip skills
			for( int i = 0; i < this._context.equipSkills.Count; i++ ) {
				SkillInfo skillInfo = BalanceManager.getSkillTable().getInfo( this._context.equipSkills[i].x );
				if( null == skillInfo ) {
					continue;
				}

				// Leader skills are left to applyPassiveLeaderSkills, which applies them according
				// to team role instead of to every owner.
				if( skillInfo.header.isLeaderSkill ) {
					continue;
				}

				if( 0 == ( skillInfo.header.skillMarkType & (int)Constant.SkillMark.AutoApply ) ) {
					continue;
				}

				this.internalApplySkillBuffOp( this, this._context.equipSkills[i].y, skillInfo.buffOp, true );
				this.internalApplySkillDebuffOp( this, this._context.equipSkills[i].y, skillInfo.debuffOp, true );
			}

			// Leader skills are applied after this monster's own passives; both go into the static
			// map.
			applyPassiveLeaderSkills( teamInfo );
		}

		private int calcStrengthenIncAbility( int abilityType )
		{
			if( 0 == this.strengthenLevel ) {
				return 0;
			}

			var gradeMaxLevel = BalanceManager.getMonsterParameter().getMaxMonsterLevel( this.grade );
			int initialAbility = this.getInitialAbility( (MonsterAbilityType)abilityType );
			int incValFromLevel = BalanceManager.getMonsterParameter().calcAbilityGrowingIncVal( this.raceType, (int)Constant.AbilityGrowingType.Linear, abilityType, gradeMaxLevel );
			int maxAbility = initialAbility + incValFromLevel;

			int percent = 0;		// StrengthenInfo에 정의되어 있지 않다. 나중에 필요하면 소스코드 변경.

			int result = Global.MultRatio( maxAbility, percent );

			return result;
		}

		private void applyStrengthen()
		{
			if( 0 == this.strengthenLevel ) {
				return;
			}

			// Adds one point amount per initial ability, as computed by calcStrengthenIncAbility.
			for( int i = 0; i <= 8; ++i ) {
				var incRate = this.calcStrengthenIncAbility( i );
				this.addStaticBuffDebuff( i, incRate, (int)Constant.AbilityValType.Point );
			}
		}

		private void applyPromote()
		{
			// A promotion grade missing from the table adds nothing.
			var info = BalanceManager.getMonsterParameter().getPromotionInfo( this.promotionGrade );
			if( null == info ) {
				return;
			}

			// The same point amount goes to each of the nine initial abilities, including those
			// whose initial value is 0.
			for( int i = 0; i <= 8; ++i ) {
				this.addStaticBuffDebuff( i, info.ability, (int)Constant.AbilityValType.Point );
			}
		}

		private void applyEquipItems()
		{
			if( -1 != this.equipWeapon.itemType ) {
				// Item stats are regenerated from the stored seed, type and level on every
				// recalculation rather than read from a saved copy.
				var info = BalanceManager.getItemTable().createItemInfo( equipWeapon.randSeed, equipWeapon.itemType, equipWeapon.itemLevel );
				if( null != info ) {
					this.applyItemBuffOp( info.buffOp );
					this.applyItemDebuffOp( info.debuffOp );
				}
			}

			if( -1 != this.equipArmor.itemType ) {
				var info = BalanceManager.getItemTable().createItemInfo( equipArmor.randSeed, equipArmor.itemType, equipArmor.itemLevel );
				if( null != info ) {
					this.applyItemBuffOp( info.buffOp );
					this.applyItemDebuffOp( info.debuffOp );
				}
			}

			if( -1 != this.equipAcc.itemType ) {
				var info = BalanceManager.getItemTable().createItemInfo( equipAcc.randSeed, equipAcc.itemType, equipAcc.itemLevel );
				if( null != info ) {
					this.applyItemBuffOp( info.buffOp );
					this.applyItemDebuffOp( info.debuffOp );
				}
			}
		}

		private void applyRunes()
		{
			// Runes work like equipment, with an extra null check because rune slots can be empty
			// references.
			if( null != this.runeA && -1 != this.runeA.itemType ) {
				var info = BalanceManager.getItemTable().createItemInfo( runeA.randSeed, runeA.itemType, runeA.itemLevel );
				if( null != info ) {
					this.applyItemBuffOp( info.buffOp );
					this.applyItemDebuffOp( info.debuffOp );
				}
			}
			if( null != this.runeB && -1 != this.runeB.itemType ) {
				var info = BalanceManager.getItemTable().createItemInfo( runeB.randSeed, runeB.itemType, runeB.itemLevel );
				if( null != info ) {
					this.applyItemBuffOp( info.buffOp );
					this.applyItemDebuffOp( info.debuffOp );
				}
			}
			if( null != this.runeC && -1 != this.runeC.itemType ) {
				var info = BalanceManager.getItemTable().createItemInfo( runeC.randSeed, runeC.itemType, runeC.itemLevel );
				if( null != info ) {
					this.applyItemBuffOp( info.buffOp );
					this.applyItemDebuffOp( info.debuffOp );
				}
			}
		}

		private void applyRaceBonusAbilities()
		{
			var raceInfo = BalanceManager.getMonsterParameter().findRaceInfo( this.raceType );
			if( null == raceInfo ) {
				return;
			}

			foreach( var it in raceInfo.bonusAbilityMap ) {
				var abilityType = it.Key;
				var abilitVal = it.Value;
				// Race bonuses go only to abilities the monster already has, meaning an initial
				// value above 0.
				if( 0 < this.getInitialAbility( ( MonsterAbilityType )abilityType ) ) {
					this.addStaticBuffDebuff( abilityType, abilitVal, (int)Constant.AbilityValType.Point );
				}
			}
		}

		/// <summary>
		/// applyItemBuffOp 적용된 개수만큼 리턴한다.
		/// </summary>
		private int applyItemBuffOp( List<ItemBuffOpInfo> buffOpInfoVec )
		{
			int ret = 0;
			for( int i = 0; i < buffOpInfoVec.Count; i++ ) {
				ItemBuffOpInfo opInfo = buffOpInfoVec[i];

				// Ops limited to another role or race are skipped and not counted in the returned
				// total.
				if( false == MonsterRoleTypeUtil.isCompatible( ( MonsterRoleType )this.roleType, ( MonsterRoleType )opInfo.limitRoleType ) ) {
					continue;
				}

				if( false == MonsterRaceTypeUtil.isCompatible( this.raceType, opInfo.limitRaceType ) ) {
					continue;
				}

				int amount = opInfo.amountBase;
				if( this.addStaticBuffDebuff( opInfo.abilityType, amount, opInfo.amountType ) ) {
					ret++;
				}
			}

			return ret;
		}

		/// <summary>
		/// applyItemDebuffOp 적용된 개수만큼 리턴한다.
		/// </summary>
		private int applyItemDebuffOp( List<ItemDebuffOpInfo> debuffOpInfoVec )
		{
			// Unlike buff ops, debuff ops pass through no role or race filter here; every op whose
			// ability index is in range counts.
			int ret = 0;
			for( int i = 0; i < debuffOpInfoVec.Count; i++ ) {
				ItemDebuffOpInfo opInfo = debuffOpInfoVec[i];

				int amount = opInfo.amountBase;
				if( this.addStaticBuffDebuff( opInfo.abilityType, amount, opInfo.amountType ) ) {
					ret++;
				}
			}

			return ret;
		}

		/// <summary>
		/// applySkillBuffOp 적용된 개수만큼 리턴한다.
		/// </summary>
		public int applySkillBuffOp( MonsterInfo invoker, int skillLevel, List<SkillBuffOpInfo> buffOpInfoVec )
		{
			// The public path sends skill effects to the timed buff state, not to the static map.
			return this.internalApplySkillBuffOp( invoker, skillLevel, buffOpInfoVec, false );
		}

		private void applyCondition()
		{
		}

		/// <summary>
		/// applySkillBuffOp 적용된 개수만큼 리턴한다.
		/// </summary>
		private int internalApplySkillBuffOp( MonsterInfo invoker, int skillLevel, List<SkillBuffOpInfo> buffOpInfoVec, bool toStatic )
		{
			// opInfo.calc produces the ability, value and keep settings from the invoker and skill
			// level. toStatic then decides between a static modifier, which lasts until the next
			// applyAndCalcAll, and a timed buff that goes through the availability check.
			int ret = 0;
			for( int i = 0; i < buffOpInfoVec.Count; i++ ) {
				SkillBuffOpInfo opInfo = buffOpInfoVec[i];

				//Level 에 따라 val, amount 를 알맞게 계산하여 적용.
				int abilityType;
				int val;
				int valType;
				int keepTimeType;
				int keepTime;
				opInfo.calc( invoker, skillLevel, out abilityType, out valType, out val, out keepTimeType, out keepTime );

				bool bOperated = false;
				if( toStatic ) {
					bOperated = this.addStaticBuffDebuff( abilityType, val, valType );

				} else {
					bOperated = this.addBuffDebuff( abilityType, val, valType, keepTimeType, keepTime, false );
				}

				if( bOperated ) {
					ret++;
				}
			}

			return ret;
		}

		/// <summary>
		/// applySkillDebuffOp 적용된 개수만큼 리턴한다.
		/// </summary>
		public int applySkillDebuffOp( MonsterInfo invoker, int skillLevel, List<SkillDebuffOpInfo> debuffOpInfoVec )
		{
			// Public path for skill debuffs; like applySkillBuffOp, it targets the timed buff
			// state.
			return this.internalApplySkillDebuffOp( invoker, skillLevel, debuffOpInfoVec, false );
		}

		/// <summary>
		/// applySkillDebuffOp 적용된 개수만큼 리턴한다.
		/// </summary>
		private int internalApplySkillDebuffOp( MonsterInfo invoker, int skillLevel, List<SkillDebuffOpInfo> debuffOpInfoVec, bool toStatic )
		{
			// Mirrors internalApplySkillBuffOp for debuff ops, with the same toStatic split.
			int ret = 0;
			for( int i = 0; i < debuffOpInfoVec.Count; i++ ) {
				SkillDebuffOpInfo opInfo = debuffOpInfoVec[i];

				//Level 에 따라 val, amount 를 알맞게 계산하여 적용.
				int abilityType;
				int val;
				int valType;
				int keepTimeType;
				int keepTime;
				opInfo.calc( invoker, skillLevel, out abilityType, out valType, out val, out keepTimeType, out keepTime );

				bool bOperated = false;
				if( toStatic ) {
					bOperated = this.addStaticBuffDebuff( abilityType, val, valType );

				} else {
					bOperated = this.addBuffDebuff( abilityType, val, valType, keepTimeType, keepTime, false );
				}

				if( bOperated ) {
					ret++;
				}
			}

			return ret;
		}

		public void getMutableBuffDebuffList( ref List<Tuple2> outList )
		{
			// Appends (ability index, net timed change) pairs for slots whose buffs currently
			// alter the value. Entries already in outList are kept, so callers clear it themselves
			// if they need to.
			for( int i = 0; i < 54; ++i ) {
				if( null != this._finalAbilities[i].mutableBuffDebuff ) {
					if( 0 != this._finalAbilities[i].mutableBuffDebuff.getPureIncDecValue() ) {
						var t = new Tuple2() { x = i, y = this._finalAbilities[i].mutableBuffDebuff.getPureIncDecValue() };
						outList.Add( t );
					}
				}
			}
		}

		public int getBattlePower()
		{
			// Delegates to the battle parameter table, which receives this instance with whatever
			// abilities it currently holds.
			return BalanceManager.getBattleParameter().calcMonsterBattlePower( this );
		}

		public int getPower()
		{
			// Without a Context the answer is 0.
			if( null == this._context ) {
				return 0;
			}

			int power = 0;
			// Takes the highest final value among the attack-range abilities. It starts from 0, so
			// if every one of them is negative the result is still 0.
			for( int i = (int)MonsterAbilityType.BattleAbilityStart; i <= (int)MonsterAbilityType.Heal; ++i ) {
				var atk = this.getAbility( (MonsterAbilityType)i );
				if( power < atk ) {
					power = atk;
				}
			}

			return power;
		}

		public int getPrice()
		{
			// Depends only on grade and level, not on equipment or computed abilities.
			return BalanceManager.getMonsterParameter().calcSellGoldPrice( this.grade, this.level );
		}

		public MonsterHexagonAbilities getHexagonAbilities( MonsterInfoApplyAndCalcType type )
		{
			// Same clone-and-calculate path as calcHexagonAbilities, leaving this instance
			// unchanged.
			MonsterInfo mInfo = this.Clone() as MonsterInfo;
			mInfo.applyAndCalcAll( type );

			return BalanceManager.getBattleParameter().calcHexagonAbilities( mInfo );
		}


		#region control skills...

		public bool hasSkill( int skillType )
		{
			// Checks exSkills first, then the race defaults. Unlock grade is not consulted, so a
			// locked default skill still counts as owned.
			foreach( var it in this.exSkills ) {
				if( it.skillType == skillType ) {
					return true;
				}
			}

			var raceInfo = BalanceManager.getMonsterParameter().findRaceInfo( this.raceType );
			if( null != raceInfo ) {
				foreach( var it in raceInfo.skillList ) {
					if( it.skillType == skillType ) {
						return true;
					}
				}
			}

			return false;
		}

		public SkillSlotInfo getSkill( int skillType )
		{
			foreach( var it in this.exSkills ) {
				if( it.skillType == skillType ) {
					// Callers get the live exSkills entry, so edits change this monster.
					return it;		// same instance.  look out!.
				}
			}

			// exSkill 에 없는 놈이면, 그냥 defaultSkill 중에 스킬 타입이 있는 것의 Copy를 리턴한다.
			var defaultSkills = this.getDefaultSkillList();
			foreach( var it in defaultSkills ) {
				if( it.skillType == skillType ) {
					// A default skill comes back as a new slot built from getDefaultSkillList, so
					// edits to it change nothing here.
					return new SkillSlotInfo() { skillType = it.skillType, level = it.level };
				}
			}

			return null;
		}

		public SkillSlotInfo findLeaderSkill()
		{
			// exSkills take precedence over defaults, and the first leader skill found in each
			// list wins.
			foreach( var it in this.exSkills ) {
				var skillInfo = BalanceManager.getSkillTable().getInfo( it.skillType );
				if( null != skillInfo ) {
					if( skillInfo.header.isLeaderSkill ) {
						return it;
					}
				}
			}

			var defaultSkills = this.getDefaultSkillList();
			foreach( var it in defaultSkills ) {
				var skillInfo = BalanceManager.getSkillTable().getInfo( it.skillType );
				if( null != skillInfo ) {
					if( skillInfo.header.isLeaderSkill ) {
						return it;
					}
				}
			}
			
			return null;
		}

		public List<SkillSlotInfo> getDefaultSkillList()
		{
			// A new list is built on each call, so changes to it do not persist.
			List<SkillSlotInfo> retVec = new List<SkillSlotInfo>();

			var raceInfo = BalanceManager.getMonsterParameter().findRaceInfo( this.raceType );
			if( null != raceInfo ) {
				foreach( var it in raceInfo.skillList ) {
					var skillInfo = BalanceManager.getSkillTable().getInfo( it.skillType );

					var skillType = it.skillType;
					var skillLevel = it.skillLevel;

					// Skills marked FixedLevel always keep the race table level.
					if( 0 == ( skillInfo.header.skillMarkType & (int)Constant.SkillMark.FixedLevel ) ) {
						if( this.fixDefaultSkillLevel ) {
							// 스킬레벨을 몬스터의 등급에 따라 "동적으로" 설정한다.
							skillLevel = this.grade + 1;
							if( skillLevel > skillInfo.header.maxLevel ) {
								skillLevel = skillInfo.header.maxLevel;
							}
						}
					}

					var newSlotInfo = new SkillSlotInfo() { skillType = skillType, level = skillLevel };
					retVec.Add( newSlotInfo );
				}
			}

			return retVec;
		}

		public int getSkillUnlockGrade( int skillType )
		{
			List<SkillSlotInfo> retVec = new List<SkillSlotInfo>();

			var raceInfo = BalanceManager.getMonsterParameter().findRaceInfo( this.raceType );
			if( null != raceInfo ) {
				foreach( var it in raceInfo.skillList ) {
					// The first matching race entry decides. A skill missing from the race list,
					// or an unknown race, yields 0, which any grade of 0 or more satisfies.
					if( it.skillType == skillType ) {
						return it.unlockGrade;
					}
				}
			}

			return 0;
		}

		public bool isSkillUnlocked( int skillType )
		{
			var anUnlockGrade = this.getSkillUnlockGrade( skillType );
			if( this.grade >= anUnlockGrade ) {
				return true;
			}
			return false;
		}

		public List<SkillSlotInfo> getExSkillList()
		{
			// Returns the stored list itself, not a copy.
			return this.exSkills;
		}

		public bool deleteExSkill( int skillType )
		{
			// Only the first matching slot is removed. The method returns right after Remove, so
			// the loop never advances past the change.
			foreach( var it in this.exSkills ) {
				if( it.skillType == skillType ) {
					this.exSkills.Remove( it );
					return true;
				}
			}
			return false;
		}

		public bool isDefaultSkill( int skillType )
		{
			// Builds a fresh default list on each call, so repeated checks each repeat the table
			// lookups.
			var defaultSkillList = this.getDefaultSkillList();
			foreach( var it in defaultSkillList ) {
				if( it.skillType == skillType ) {
					return true;
				}
			}

			return false;
		}

		#endregion



		public bool isOffering()
		{
			// An unknown race counts as not an offering.
			var raceInfo = BalanceManager.getMonsterParameter().findRaceInfo( this.raceType );
			if( null != raceInfo ) {
				return raceInfo.isOffering;
			}

			return false;
		}

		public int getStrongMagicAttrType()
		{
			var flag = this.getMagicAttrType();
			// -1 is passed through unchanged. Otherwise bits are tested in a fixed order and the
			// first one set wins, so a mask containing both 2 and 16 yields 2; a mask with none of
			// these bits yields 0.
			if( -1 == flag ) {
				return flag;
			} else if( 0 != ( flag & 128 ) ) {
				return 128;
			} else if( 0 != ( flag & 2 ) ) {
				return 2;
			} else if( 0 != ( flag & 1024 ) ) {
				return 1024;
			} else if( 0 != ( flag & 16 ) ) {
				return 16;
			} else if( 0 != ( flag & 8192 ) ) {
				return 8192;
			} else if( 0 != ( flag & 65536 ) ) {
				return 65536;
			}
			return 0;
		}

		public int getAbilityById( int id )
		{
			// Returns the rolled initial ability, not the final value that getAbility returns.
			return this.getInitialAbility( ( MonsterAbilityType )id );
		}

		public ItemSchema getEquipItem( ItemKindType slot )
		{
			// Rune kinds and any other kind give null; runes are read through
			// getRuneWithItemKindType.
			switch( slot ) {
				case ItemKindType.Weapon: return this.equipWeapon;
				case ItemKindType.Armor: return this.equipArmor;
				case ItemKindType.Accessory: return this.equipAcc;
				default: return null;
			}
		}

		public int getCost()
		{
			return BalanceManager.getMonsterParameter().getCost( this.grade, this.raceType );
		}

		public ItemSchema getRuneWithItemKindType( ItemKindType kindType )
		{
			switch( kindType ) {
				case ItemKindType.RuneA: return this.runeA;
				case ItemKindType.RuneB: return this.runeB;
				case ItemKindType.RuneC: return this.runeC;
				default: return null;
			}
		}

		public void setRuneWithItemKindType( ItemKindType kindType, ItemSchema itemSchema )
		{
			// Accepts null to empty a slot. Kinds other than the three rune kinds are ignored.
			switch( kindType ) {
				case ItemKindType.RuneA: this.runeA = itemSchema; break;
				case ItemKindType.RuneB: this.runeB = itemSchema; break;
				case ItemKindType.RuneC: this.runeC = itemSchema; break;
			}
		}

		internal MonsterRaceInfo getRaceInfo()
		{
			// Same lookup as the private calls above, exposed inside the assembly; it may return
			// null for an unknown race.
			return BalanceManager.getMonsterParameter().findRaceInfo( this.raceType );
		}


		// --------------------------------------------------------
		#region private class Context...
		private class Context
		{
			/// <summary>
			/// Derived values written by applyAndCalcAll and read through the Context region
			/// accessors. A clone starts without this object.
			/// </summary>
			public int maxHp;
			public int defaultDamageType;
			public int battleType;
			public int magicAttrType;
			public int specialAttrType;

			public readonly List<Tuple2> equipSkills;		// x = skillType, y = skillLevel

			/// <summary>
			/// -1 in both coordinates is the unplaced sentinel that isInTactics tests.
			/// </summary>
			public int tacticsPosX;
			public int tacticsPosY;
			public int tacticsAggressionStep;
			public int tacticsAttackPriorityStep;

			public int fixedCurHp;
			/// <summary>
			/// A positive value takes the place of the calculated max HP during applyAndCalcAll.
			/// </summary>
			public int fixedMaxHp;
			public bool isBoss;

			public readonly List<MonsterShield> shields;

			public int defaultMoveSpeed;

			// initial ability...
			// stamina, defense, agility, perception, meleeAtk, rangeAtk, magicAtk, heal, intelligence
			// new abilityType:  MonsterAbilityType
			public int stamina;			// stamina
			public int defense;			// defense
			public int agility;			// agility
			public int perception;		// perception
			public int meleeAtk;		// meleeAtk
			public int rangeAtk;		// rangeAtk
			public int magicAtk;		// magicAtk
			public int heal;
			public int intelligence;	// intelligence

			public Context()
			{
				// Both lists are created once and only ever cleared or filled in place, never
				// replaced.
				this.shields = new List<MonsterShield>();
				this.equipSkills = new List<Tuple2>();

				// A new Context starts unplaced.
				this.tacticsPosX = -1;
				this.tacticsPosY = -1;
			}

			public void resetInitialAbilities()
			{
				// Only the nine initial abilities are zeroed; tactics, fixed HP, shields, the boss
				// flag and the skill list keep their values.
				this.stamina = 0;
				this.defense = 0;
				this.agility = 0;
				this.perception = 0;
				this.meleeAtk = 0;
				this.rangeAtk = 0;
				this.magicAtk = 0;
				this.heal = 0;
				this.intelligence = 0;
			}
		}
		#endregion
	};
}
