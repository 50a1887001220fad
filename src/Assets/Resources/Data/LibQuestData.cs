/*
 * Monster balance data and the lookups built on it. MonsterParameter owns tables filled through
 * its setter methods (race infos, grade infos, ability steps, experience weights, promotion
 * grades, soul stone tables) and answers growth, cost, price and limit queries from them; several
 * of these fall back to 0, null or a clamped table entry when a key or index is missing. Set buffs
 * are matched by getAvailableSetBuff, which hands each MonsterSetBuffInfo a fresh list and keeps
 * the ones whose canApplay passes. Promotion requirements are built by chaining calls: a
 * PromoteInfo add*Material call creates a PromoteMaterial, and that material's Add* calls append
 * PromotionMaterialElement entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core;

namespace Core
{
    //----------------------------------------------------------------------------
    public class MonsterSetBuffInfo
	{
        public int						id;
		/// <summary>
		/// Holds a ReqType value as an int; canApplyMonster casts it back to choose whether
		/// wildMob, groupType, attribute or conditions is tested.
		/// </summary>
		public int						reqType;
        /// <summary>
        /// At 0 or below, canApplay requires every given monster to qualify; above 0, it requires
        /// at least this many collected monsters.
        /// </summary>
        public int                      reqCount;
        public bool                     wildMob;
        public int                      groupType;
        public int                      attribute;
        public List<MonsterSetBuffCondition> conditions;
        public List<MonsterSetBuffOp>   buffOp;

        /// <summary>
        /// reqCount starts at 0, so a new entry uses the every-monster rule in canApplay.
        /// </summary>
        public MonsterSetBuffInfo()
        {
            conditions = new List<MonsterSetBuffCondition>();
            reqCount = 0;
            buffOp = new List<MonsterSetBuffOp>();
        }

        public enum ReqType
        {
            MobType,
            GroupType,
            Attribute,
            Conditions
        }
        /// <summary>
        /// Integer aliases for the ReqType values, for use where reqType is compared as a plain
        /// int.
        /// </summary>
        public const int ReqType_WildMob = (int)ReqType.MobType;
        public const int ReqType_Race = (int)ReqType.GroupType;
        public const int ReqType_MagicAttr = (int)ReqType.Attribute;
        public const int ReqType_Condition = (int)ReqType.Conditions;

        /// <summary>
        /// Tests one monster against the single criterion chosen by reqType: equal wild-mob flag,
        /// group membership, any bit shared between the monster's magic attribute mask and
        /// attribute, or at least one passing condition. An unrecognised reqType returns false.
        /// </summary>
        private bool canApplyMonster(MonsterInfo monsterInfo)
        {
            switch((ReqType)reqType){
                case ReqType.MobType:
                    return MonsterRaceTypeUtil.IsWildMob(monsterInfo.raceType) == wildMob;
                case ReqType.GroupType:
                    return MonsterRaceTypeUtil.checkIsInGroup(monsterInfo.raceType, groupType);
                case ReqType.Attribute:
                    return (monsterInfo.getMagicAttrType() & attribute) > 0;
                case ReqType.Conditions:
                    return this.conditions.Exists((MonsterSetBuffCondition c)=>{return c.Check(monsterInfo);});
                default: return false;
            }
        }

        /// <summary>
        /// Collects qualifying monsters into appliedMonsters, which is passed by ref and appended
        /// to rather than cleared, and then decides whether the buff is active.
        /// </summary>
        public bool canApplay(List<MonsterInfo> monsters, ref List<MonsterInfo> appliedMonsters)
        {
            // With no conditions, every qualifying monster is added. With conditions, a monster is
            // skipped when one of the same raceType is already listed, so each race counts once.
            // Example: races A, A and B all qualify under a conditions buff, so A and B are added
            // and the count is 2.
            bool needCompletelyAppliedCheck = this.conditions.Count == 0;
            foreach(MonsterInfo monster in monsters){
                if(this.canApplyMonster(monster)){
                    if(needCompletelyAppliedCheck || !appliedMonsters.Exists((MonsterInfo c)=>{return c.raceType == monster.raceType;})){
                        appliedMonsters.Add(monster);
                    }
                }
            } 
            // Example for reqCount 0: four monsters with one race repeated under a conditions buff
            // give a count of 3, which is not equal to 4, so the check fails. Example for reqCount
            // 2: a count of 3 passes.
            if (this.reqCount <= 0) return appliedMonsters.Count == monsters.Count;
            return appliedMonsters.Count >= this.reqCount;
        }
	}

    public class MonsterSetBuffOp {
        public int						abilityType;
		public int  					amountType;
        public int                      amountBase;
		public int						limitRoleType;
		public int                      limitRaceType;
        
		public MonsterSetBuffOp(){
			abilityType = BalanceConfig.InvalidIndex;
			amountType = 0;
			amountBase = 0;
			limitRoleType = 9999;
			limitRaceType = BalanceConfig.InvalidIndex;
		}

        /// <summary>
        /// degree has no effect on the result; the amount is always amountBase.
        /// </summary>
        public int getAmount(int degree)
        {
            return this.amountBase;
        }
    }

	//----------------------------------------------------------------------------
	public class PromotionMaterialElement {
		/// <summary>
		/// Sentinel stored in type that stands for the monster being promoted instead of a fixed
		/// race; AddSelfMonster writes it and getMonster resolves it.
		/// </summary>
		internal static int							SelfMonster = -999;
		/// <summary>
		/// True when type holds a monster race type, false when it holds an item type.
		/// </summary>
		public bool 								monster;
		public int  								type;
		public int									num;
		/// <summary>
		/// Returns the race a monster material needs. Item materials give InvalidIndex, the self
		/// sentinel gives the passed monster's raceType, and anything else gives type itself.
		/// </summary>
		public int getMonster(MonsterInfo monsterInfo){
			if(!monster)return BalanceConfig.InvalidIndex;
			if(type == SelfMonster)return monsterInfo.raceType;
			return type;
		}
	}
	/// <summary>
	/// A group of material elements gated by a requirement on the monster. check decides whether
	/// the requirement holds, and the Add methods return this so that calls can be chained.
	/// </summary>
	public class PromoteMaterial {
		public enum ReqType{
			RaceType,
			Attribute,
			RoleType,
            BattleType,
			All
		}
		/// <summary>
		/// Holds a ReqType as an int and defaults to 0, which is RaceType.
		/// </summary>
		public int									reqType;
		public int									reqValue;
		public List<PromotionMaterialElement>		materials = new List<PromotionMaterialElement>();
		public PromoteMaterial AddMonster(MonsterRaceType raceType, int num){
			materials.Add(new PromotionMaterialElement{monster = true, type = (int)raceType, num = num});
			return this;
		}
		public PromoteMaterial AddSelfMonster(int num){
			materials.Add(new PromotionMaterialElement{monster = true, type = PromotionMaterialElement.SelfMonster, num = num});
			return this;
		}
		public PromoteMaterial AddItem(ItemType itemType, int num){
			materials.Add(new PromotionMaterialElement{monster = false, type = (int)itemType, num = num});
			return this;
		}
		/// <summary>
		/// Compares the monster field chosen by reqType with reqValue. Attribute passes when any
		/// bit is shared, All always passes, and an unrecognised value returns false.
		/// </summary>
		public bool check(MonsterInfo info){
			switch((ReqType)reqType){
			case ReqType.RaceType:
				return info.raceType == reqValue;
			case ReqType.Attribute:
				return (info.getMagicAttrType() & reqValue) > 0;
			case ReqType.RoleType:
				return info.roleType == reqValue;
            case ReqType.BattleType:
                return info.getBattleType() == reqValue;
			case ReqType.All:
				return true;
			}
			return false;
		}
	}
	/// <summary>
	/// Settings for one promotion grade: the material groups plus gold and the caps read by
	/// getMaxRemodelLevel, getMaxEquipLevel and getMaxSkillLevel.
	/// </summary>
	public class PromoteInfo {
		public List<PromoteMaterial>		materials = new List<PromoteMaterial>();
		public int							gold;
		public int							ability;
		public int							equip;
		public int							remodel;
		public int							skill;
		/// <summary>
		/// Each add*Material method appends a new PromoteMaterial and returns it, so the caller can
		/// chain AddMonster, AddSelfMonster or AddItem onto it.
		/// </summary>
		public PromoteMaterial addBaseMaterial(){
			var ret = new PromoteMaterial{reqType = (int)PromoteMaterial.ReqType.All};
			materials.Add(ret);
			return ret;
		}
		public PromoteMaterial addRaceMaterial(MonsterRaceType reqRace){
			// reqType is left at its default of 0, which selects ReqType.RaceType.
			var ret = new PromoteMaterial{reqValue = (int)reqRace};
			materials.Add(ret);
			return ret;
		}
		public PromoteMaterial addAttrMaterial(int reqAttr){
			var ret = new PromoteMaterial{reqType = (int)PromoteMaterial.ReqType.Attribute, reqValue = reqAttr};
			materials.Add(ret);
			return ret;
		}
		public PromoteMaterial addRoleMaterial(MonsterRoleType reqRole){
			var ret = new PromoteMaterial{reqType = (int)PromoteMaterial.ReqType.RoleType, reqValue = (int)reqRole};
			materials.Add(ret);
			return ret;
		}
        public PromoteMaterial addBattleTypeMaterial(MonsterBattleType battleType)
        {
            var ret = new PromoteMaterial { reqType = (int)PromoteMaterial.ReqType.BattleType, reqValue = (int)battleType };
            materials.Add(ret);
            return ret;
        }
	}
	// モンスター系のパラメーター
	public class MonsterParameter : BalanceData
    {
        /// <summary>
        /// Keyed by race type and filled through addRaceInfo, which keeps the first entry
        /// registered for a key.
        /// </summary>
        public Dictionary<int, MonsterRaceInfo>     raceInfoMap;
        public List<MonsterGradeInfo>               gradeInfos;
        public int                                  growingAbilityIncVal;
        /// <summary>
        /// Indexed by ability step; in calcAbilityGrowingIncVal the value divided by 100 scales
        /// growingAbilityIncVal.
        /// </summary>
        public List<int>                            growingAbilityWeightPerStep;
        /// <summary>
        /// Step numbers per race and per ability type. Step 0 means no growth, and 0 is also the
        /// answer when an entry is absent.
        /// </summary>
        public AbilityStepMapPerType                abilityStepsPerMob;
        public List<Tuple2>                         generateAbilityValRangePerStep;
        public MonsterRouletteInfo                  freeHonorRouletteInfo;			//! 名誉無料モンスター
        public MonsterRouletteInfo                  freeCrystalRouletteInfo;		//! クリスタル無料モンスター

        public MonsterRouletteInfo                  honorPointRangeRouletteInfo;    //! 名誉コイン範囲内モンスタールーレット情報
        public MonsterRouletteInfo                  crystalRangeRouletteInfo;       //! クリスタル範囲内モンスタールーレット
        public MonsterRouletteInfo                  crystal3StarRouletteInfo;       //! クリスタル3★モンスター情報
        public MonsterRouletteInfo                  crystal4StarRouletteInfo;       //! クリスタル4★モンスター情報
        public MonsterRouletteInfo                  crystal5StarRouletteInfo;       //! クリスタル5★モンスター情報
        /// <summary>
        /// Indexed by 10 minus the battle score, clamped to the table's bounds; see calcGainExp.
        /// </summary>
        public List<int>                            gainExpWeightPerScore;
        /// <summary>
        /// Indexed by grade; getMaxMonsterLevel maps grades past the end to the last entry.
        /// </summary>
        public List<int>                            maxLevelTable;
		public ExpTableInfo                         expTableInfo;
        public MonsterTranscendInfo                 transcendInfo;
        public MonsterEvolutionInfo                 evolutionInfo;
        public MonsterMixInfo                       mixInfo;
        public MonsterRebornInfo                    rebornInfo;
        public float                                deadMemgerGainExpRatio;
        public float                                reserveMemgerGainExpRatio;
        public MonsterRemodelInfo                   remodelInfo;
        public MonsterReshapeInfo                   reshapeInfo;
        /// <summary>
        /// Keyed by set buff id; getAvailableSetBuff tests every entry.
        /// </summary>
        public Dictionary<int, MonsterSetBuffInfo>  monsterSetBuffInfos;
		/// <summary>
		/// Indexed by promotion grade, so the highest valid grade is Count - 1.
		/// </summary>
		public List<PromoteInfo>					promoteInfo;
        /// <summary>
        /// Both of these soul stone lists are indexed by monster grade.
        /// </summary>
        public List<int>                            monsterSoulStoneSellPriceByGrade;
        public List<int>                            monsterSoulStoneRequiredNumByGrade;
        public List<MonsterSoulStoneInfo>           monsterSoulStoneInfos;

        public MonsterParameter()
        {
            this.raceInfoMap = new Dictionary<int, MonsterRaceInfo>();
            this.expTableInfo = new ExpTableInfo();
            this.gradeInfos = new List<MonsterGradeInfo>();
            this.growingAbilityWeightPerStep = new List<int>();
            this.generateAbilityValRangePerStep = new List<Tuple2>();
            this.transcendInfo = new MonsterTranscendInfo();
            this.evolutionInfo = new MonsterEvolutionInfo();
            this.mixInfo = new MonsterMixInfo();
            this.rebornInfo = new MonsterRebornInfo();
            this.abilityStepsPerMob = new AbilityStepMapPerType();
            this.freeHonorRouletteInfo = new MonsterRouletteInfo();
            this.freeCrystalRouletteInfo = new MonsterRouletteInfo();
            this.honorPointRangeRouletteInfo = new MonsterRouletteInfo();
            this.crystalRangeRouletteInfo = new MonsterRouletteInfo();
            this.crystal3StarRouletteInfo = new MonsterRouletteInfo();
            this.crystal4StarRouletteInfo = new MonsterRouletteInfo();
            this.crystal5StarRouletteInfo = new MonsterRouletteInfo();
            this.gainExpWeightPerScore = new List<int>();
            this.maxLevelTable = new List<int>();
            this.remodelInfo = new MonsterRemodelInfo();
            this.reshapeInfo = new MonsterReshapeInfo();
            this.monsterSetBuffInfos = new Dictionary<int, MonsterSetBuffInfo>();
			this.promoteInfo = new List<PromoteInfo>();
            this.monsterSoulStoneSellPriceByGrade = new List<int>();
            this.monsterSoulStoneRequiredNumByGrade = new List<int>();
            this.monsterSoulStoneInfos = new List<MonsterSoulStoneInfo>();
        }

        public void setGrowingAbilityWeightPerStep(int step, int val)
        {
            this.growingAbilityWeightPerStep.Set(step, val);
        }

        /// <summary>
        /// Records a step for one race and ability, creating the race's inner map on first use. An
        /// existing step for the same pair is kept, so a later call with a different step changes
        /// nothing.
        /// </summary>
        public void setAbilityStep(int raceType, MonsterAbilityType abilityType, int step)
        {
            AbilityStepMapPerType abilityStepMap = abilityStepsPerMob;
            int _raceType = raceType;

            // 存在しない場合は、新規に追加
            if (!abilityStepMap.table.ContainsKey(_raceType))
            {
                abilityStepMap.table.Add(_raceType, new AbilityStepMap());
            }
            AbilityStepMap abilityStepPerMob = abilityStepMap.table[_raceType];
            // 存在しなければ、新規に追加
            if (!abilityStepPerMob.table.ContainsKey((int)abilityType))
            {
                abilityStepPerMob.table.Add((int)abilityType, step);
            }
        }

        /// <summary>
        /// Returns 0 when the race or the ability has no entry, and callers treat 0 as no growth.
        /// </summary>
        public int getAbilityStep(int raceType, int abilityType)
        {
            AbilityStepMapPerType abilityStepMap = abilityStepsPerMob;
            int _raceType = raceType;
            if (!abilityStepMap.table.ContainsKey(_raceType))
            {
                return 0;
            }
            AbilityStepMap abilityStepPerMob = abilityStepMap.table[_raceType];
            if (!abilityStepPerMob.table.ContainsKey(abilityType))
            {
                return 0;
            }
            return abilityStepPerMob.table[abilityType];
        }

        public void setGenerateAbilityValRangePerStep(int step, int min, int max)
        {
            this.generateAbilityValRangePerStep.Set(step, new Tuple2(min, max));
        }

        /// <summary>
        /// Indexes the list directly, so step must lie within it.
        /// </summary>
        public Tuple2 getGenerateAbilityValRangePerStep(int step)
        {
            return this.generateAbilityValRangePerStep[step];
        }

        /// <summary>
        /// A duplicate race type is ignored and the first info stays. The stored info has its type
        /// field overwritten with raceType.
        /// </summary>
        public void addRaceInfo(int raceType, MonsterRaceInfo info)
        {
            if (this.raceInfoMap.ContainsKey(raceType))
            {
                return;
            }
            info.type = raceType;
            this.raceInfoMap.Add(raceType, info);
        }

        public void setGradeInfo(int gradeType, MonsterGradeInfo info)
        {
            this.gradeInfos.Set(gradeType, info);
        }

        /// <summary>
        /// Returns null for an unknown race; getCost and the soul stone methods check for that.
        /// </summary>
        public MonsterRaceInfo findRaceInfo(int raceType)
        {
            if (this.raceInfoMap.ContainsKey(raceType))
            {
                return this.raceInfoMap[raceType];
            }
            return null;
        }

        public MonsterGradeInfo getGradeInfo(int gradeType)
        {
            return this.gradeInfos[gradeType];
        }

        /*
         *	レベルの効果を計算して成長数値を取得
         *	@param raceType モンスターのレースタイプ
         *	@param style モンスターのスタイルタイプ(属性)
         *	@param abilityTypeモンスターの特性タイプ (MonsterAbilityType)
         *  @param level モンスターのレベル
         */
        public int calcAbilityGrowingIncVal(int raceType, int style, int abilityType, int level)
        {
            // Growth counts only the levels above 1, so level 1 or below gets nothing.
            if (level <= 1)
            {
                return 0;
            }
            // 成長ステップを取得
            int step = this.getAbilityStep(raceType, abilityType);
            if (step == 0)
            {
                return 0;
            }
            // 成長力の割合値を計算
            float weight = this.growingAbilityWeightPerStep[step] / 100.0f;
            // 成長力を計算
            float ret = this.growingAbilityIncVal * weight;
            // Growth is growingAbilityIncVal times weight/100, multiplied by the levels above 1
            // and truncated only at the end. Example: inc 10, weight 150 and level 5 give 10 × 1.5
            // × 4 = 60.
            return (int)(ret * (level - 1));
        }

        public int calcMaxExp(int level)
        {
            return expTableInfo.MonsterCalcMaxExp(level);
        }

        public int calcGainExp(int orgExp, int score)
        {
            // Score 10 or more maps to index 0, and each point below 10 moves one index further,
            // clamped to the last entry. Example with 5 weights: score 7 gives index 3, score 2
            // gives 8 clamped to 4, and score 12 gives -2 raised to 0.
            var scoreTableThreshold = 10;
            var scoreTableLength = this.gainExpWeightPerScore.Count;
            var multIdx = scoreTableThreshold - score;
            if (multIdx < 0) multIdx = 0;
            if (multIdx >= scoreTableLength) multIdx = scoreTableLength - 1;
            // orgExp is scaled by the chosen weight through Global.MultRatio.
            var ret = Global.MultRatio(orgExp, this.gainExpWeightPerScore[multIdx]);
            return ret;
        }

        /*
         *	グレードを考慮した売却額を計算
         * 
         *	@param grade 
         *  @param level
         */
        public int calcSellGoldPrice(int grade, int level)
        {
            int basePrise, weightPerLevel;
            basePrise = this.getGradeInfo(grade).sellGoldPrice;
            weightPerLevel = this.getGradeInfo(grade).sellGoldPriceWeightPerLevel;

            // Price grows linearly from the grade's base, and level 1 gets exactly the base.
            // Example: base 100, weight 5 and level 10 give 100 + 9 × 5 = 145.
            int weigtedPrice = (level - 1) * weightPerLevel;
            int ret = basePrise + weigtedPrice;
            return ret;
        }

        /*
         *	昇進グレードによる最大リモデルレベルの取得
         */
        public int getMaxRemodelLevel(int promotionGrade){
			// Reads the cap from the promotion entry for this grade.
			var info = getPromotionInfo(promotionGrade);
			return info.remodel;
        }

        /*
         *	リモデルに必要な育成能力値を返す
         */
        public int getRemodelAbilityVal()
        {
            return this.remodelInfo.remodelAbilityVal;
        }

        /*
        *	リモデルに必要な金額を計算する
        *	@param 現在のリモデルレベル
        */
        public int calcRemodelGoldPrice(int remodelLevel)
        {
            // Delegates to remodelInfo, which works out the price from the current remodel level.
            int ret = this.remodelInfo.getGoldPrice(remodelLevel);
            return ret;
        }

        /*
         *	リモデルに必要なリモデルポイントを計算する
         *	@param 現在のリモデルレベル
         */
        public int calcRemodelPoint(int remodelLevel)
        {
            int ret = this.remodelInfo.getRemodelPoint(remodelLevel);
            return ret;
        }


        public void setGainExpWeightPerScore(int score, int weight)
        {
            this.gainExpWeightPerScore.Set(score, weight);
        }

        /*
         *	昇華情報を取得	ルール１.昇華コストテーブルはmaxLevelの昇順に並び替え済である。
         *	@param curMaxLevel モンスターの現在の最大レベル
         */
        public MonsterTranscendCostInfo getTranscendCostInfo(int curMaxLevel)
        {
            // Relies on costTable being sorted by maxLevel in ascending order and returns the
            // first entry whose maxLevel exceeds the current one. Example with maxLevels 30, 40
            // and 50: curMaxLevel 30 gives the 40 entry, and curMaxLevel 50 matches nothing, so
            // the result is null.
            for (int i = 0; i < this.transcendInfo.costTable.Count; i++)
            {
                if (this.transcendInfo.costTable[i].maxLevel > curMaxLevel)
                {
                    return this.transcendInfo.costTable[i];
                }
            }
            // ルール１より
            return null;
        }

        public int getMaxTranscendLevel()
        {
            // Because of the ascending order, the last entry holds the highest reachable max
            // level.
            return this.transcendInfo.costTable[this.transcendInfo.costTable.Count - 1].maxLevel;
        }

        public int getEvolutionCost(int orgGrade)
        {
            // A grade outside the evolution table costs 0; getEvolutionRequiredMonsterNum uses the
            // same guard and returns 0 monsters.
            if(orgGrade < 0 || orgGrade >= this.evolutionInfo.table.Count)
            {
                return 0;
            }
            MonsterEvolutionInfoPerGrade table = this.evolutionInfo.table[orgGrade];
            return table.price;
        }

        public int getEvolutionRequiredMonsterNum(int orgGrade)
        {
            if (orgGrade < 0 || orgGrade >= this.evolutionInfo.table.Count)
            {
                return 0;
            }
            MonsterEvolutionInfoPerGrade table = this.evolutionInfo.table[orgGrade];
            return table.requiredMonsterNum;
        }

        public int getMaxMonsterLevel(int grade)
        {
            // A negative grade gives 1, and grades past the table reuse its last entry. Example: a
            // table of 5 and grade 7 give maxLevelTable[4].
            if(grade < 0)
            {
                return 1;
            }
            if(grade >= this.maxLevelTable.Count)
            {
                return this.maxLevelTable[this.maxLevelTable.Count - 1];
            }
            return this.maxLevelTable[grade];
        }
		
        public IEnumerable<MonsterSetBuffInfo> getAllSetBuff(){
            return monsterSetBuffInfos.Values;
        }

        /// <summary>
        /// Pairs a matching set buff with the monsters that canApplay counted for it.
        /// </summary>
        public class Result {
            public MonsterSetBuffInfo setbuf;
            public List<MonsterInfo> appliedMonsters;
        } 

        public List<Result> getAvailableSetBuff(List<MonsterInfo> monsters){
            var result = new List<Result>();
            foreach(KeyValuePair<int, MonsterSetBuffInfo> p in monsterSetBuffInfos){
                var buf = p.Value;
                // Each buff gets a fresh list because canApplay appends to the list it is given
                // and then counts its length.
                var appliedMonsters = new List<MonsterInfo>();
                if(buf.canApplay(monsters, ref appliedMonsters)){
                    result.Add(new Result{setbuf = buf, appliedMonsters = appliedMonsters});
                }
            }
            return result;
        }

        public MonsterSetBuffInfo findSetBuff(int setBuffId)
        {
            MonsterSetBuffInfo ret;
            if(this.monsterSetBuffInfos.TryGetValue(setBuffId, out ret))
            {
                return ret;
            }
            return null;
        }

        public int getCost(int grade, int raceType)
        {
            // With a valid and known race, the grade cost is scaled by costWeight/100 and
            // truncated: cost 20 with weight 150 gives 30. An invalid or unknown race gets the
            // plain grade cost.
            if (raceType != BalanceConfig.InvalidIndex)
            {
                MonsterRaceInfo monsterRaceInfo = this.findRaceInfo(raceType);
                if (monsterRaceInfo != null)
                {
                    float costWeight = monsterRaceInfo.costWeight / 100.0f;
                    int cost = this.getGradeInfo(grade).cost;
                    float retCost = cost * costWeight;
                    return (int)retCost;
                }
            }
            // 能力に関係なく規定コスト
            return this.getGradeInfo(grade).cost;
        }


         /*
         *	レベルによる最大リシェイプポイント値の取得
         */
        public int calcMaxReshapePoint(int vipLevel)
        {
            int maxReshapePoitn = this.reshapeInfo.defaultMaxReshapePoint;
            // The bonus table is indexed by VIP level minus 1.
            List<int> table = this.reshapeInfo.incMaxReshapePointPerVipLevel;
            // 未設定
            if (table == null || table.Count <= 0)
            {
                return maxReshapePoitn;
            }
            // Example: default 10 and table [1, 2, 3]. vipLevel 2 gives 10 + 2 = 12, vipLevel 5
            // gives index 4 clamped to 2 and so 13, and vipLevel 0 gives 10.
            int vipLevelIndex = vipLevel - 1;
            // 該当なし ありえない
            if (vipLevelIndex < 0)
            {
                return maxReshapePoitn;
            }
            // VIPレベルがテーブル以上
            if (vipLevelIndex >= table.Count)
            {
                vipLevelIndex = table.Count - 1;
            }

            // 該当レベルから取得
            return maxReshapePoitn + table[vipLevelIndex];
        }
		
		/// <summary>
		/// Returns null for a grade outside promoteInfo. getMaxRemodelLevel, getMaxSkillLevel and
		/// getMaxEquipLevel read fields directly off its result.
		/// </summary>
		public PromoteInfo getPromotionInfo(int promotionGrade){
			if (promotionGrade < 0 || promotionGrade >= promoteInfo.Count){
				return null;
			}
			return promoteInfo[promotionGrade];
		}

        /*
         *	昇進グレードによる最大スキルレベルの取得
         */
        public int getMaxSkillLevel(int promotionGrade)
        {
			var info = getPromotionInfo(promotionGrade);
			return info.skill;
        }
		
        /*
         *	昇進グレードによる最大装備レベルの取得
         */
        public int getMaxEquipLevel(int promotionGrade)
        {
			var info = getPromotionInfo(promotionGrade);
			return info.equip;
        }
		

		internal int getMaxPromotionGrade(){
			// Highest valid index into promoteInfo, or -1 when no grades are loaded.
			return promoteInfo.Count - 1;
		}

        public int getSoulStoneSellPrice(int soulStoneType)
        {
            // For a race-specific soul stone, the race type is the stone type minus 1000000 and
            // the price comes from that race's grade; an unknown race yields 0. Any other stone
            // uses the grade 0 price.
            if (ItemTypeUtil.isSpecifiedSoulStone(soulStoneType))
            {
                int raceType = soulStoneType - 1000000;
                MonsterRaceInfo monsterRaceInfo = this.findRaceInfo(raceType);
                if (monsterRaceInfo == null)
                {
                    return 0;
                }
                return this.monsterSoulStoneSellPriceByGrade[monsterRaceInfo.grade];
            }
            else
            {
                return this.monsterSoulStoneSellPriceByGrade[0];
            }
        }

        public MonsterSoulStoneInfo getSoulStoneInfo(int soulStoneType, int raceType)
        {
            MonsterSoulStoneInfo info = null;
            // A race-specific stone must encode the requested race, otherwise the result is null.
            // Its entry is built with soulStoneNum set to InvalidIndex so that the count comes
            // from the grade table below.
            if (ItemTypeUtil.isSpecifiedSoulStone(soulStoneType))
            {
                int _raceType = soulStoneType - 1000000;
                if (_raceType != raceType)
                {
                    return null;
                }
                info = new MonsterSoulStoneInfo()
                {
                    soulStoneType = soulStoneType,
                    soulStoneNum = BalanceConfig.InvalidIndex,
                    raceType = _raceType
                };
            }
            else
            {
                // Any other stone needs a configured entry matching both the stone type and the
                // race.
                info = this.monsterSoulStoneInfos.Find(i => i.soulStoneType == soulStoneType && i.raceType == raceType);
                if (info == null)
                {
                    return null;
                }
            }
            int num = info.soulStoneNum;
            // InvalidIndex means the required count follows the race's grade; an unknown race
            // returns null.
            if (num == BalanceConfig.InvalidIndex)
            {
                MonsterRaceInfo monsterRaceInfo = this.findRaceInfo(raceType);
                if (monsterRaceInfo == null)
                {
                    return null;
                }
                num = this.monsterSoulStoneRequiredNumByGrade[monsterRaceInfo.grade];
            }
            // A new object is returned each time, so changing it leaves monsterSoulStoneInfos
            // unchanged.
            MonsterSoulStoneInfo ret = new MonsterSoulStoneInfo()
            {
                soulStoneType = info.soulStoneType,
                soulStoneNum = num,
                raceType = raceType
            };
            return ret;
        }

        public List<MonsterSoulStoneInfo> getSoulStoneInfos(int soulStoneType)
        {
            List<MonsterSoulStoneInfo> infos = null;
            // A race-specific stone yields one entry for its encoded race; any other stone yields
            // every configured entry with that type.
            if (ItemTypeUtil.isSpecifiedSoulStone(soulStoneType))
            {
                int raceType = soulStoneType - 1000000;
                MonsterSoulStoneInfo info = new MonsterSoulStoneInfo()
                {
                    soulStoneType = soulStoneType,
                    soulStoneNum = BalanceConfig.InvalidIndex,
                    raceType = raceType
                };
                infos = new List<MonsterSoulStoneInfo>();
                infos.Add(info);
            }
            else
            {
                infos = this.monsterSoulStoneInfos.FindAll(i => i.soulStoneType == soulStoneType);
                if (infos == null)
                {
                    return null;
                }
            }
            List<MonsterSoulStoneInfo> ret = new List<MonsterSoulStoneInfo>();
            foreach(MonsterSoulStoneInfo info in infos)
            {
                int num = info.soulStoneNum;
                // An entry whose count depends on the grade is dropped when its race is unknown,
                // and the rest of the list is still returned.
                if(num == BalanceConfig.InvalidIndex)
                {
                    MonsterRaceInfo monsterRaceInfo = this.findRaceInfo(info.raceType);
                    if (monsterRaceInfo == null)
                    {
                        continue;
                    }
                    num = this.monsterSoulStoneRequiredNumByGrade[monsterRaceInfo.grade];
                }
                // New objects are returned, leaving the configured entries unchanged.
                MonsterSoulStoneInfo infoRet = new MonsterSoulStoneInfo()
                {
                    soulStoneType = info.soulStoneType,
                    soulStoneNum = num,
                    raceType = info.raceType
                };
                ret.Add(infoRet);
            }

            return ret;
        }

    }
}
