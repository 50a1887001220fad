/*
 * Defines the operations a monster skill can carry out and how each one turns a skill level into
 * concrete numbers. Each *OpInfo class holds configured base values and per-level increments. Its
 * Clone copies them, cloning a ParamCalcInfo formula where one is present, and its calc fills out
 * parameters from the given MonsterInfo and skill level, usually as base + (skillLevel - 1) ×
 * increment. The *OpResult classes are plain holders with matching fields. The damage and heal
 * operations evaluate a ParamCalcInfo formula against the monster and then apply that monster's
 * ability rates.
 */
using System;
using Core;

namespace Core
{
	//! 自分にダメージを与えるスキル（自傷する）
	public class SkillSelfDamageOpInfo : System.ICloneable
	{
		/// <summary>
		/// -1 is a marker that calc handles first, while any positive value replaces the formula.
		/// </summary>
		public int fixDamage;
		public ParamCalcInfo calcDamage;
		/// <summary>
		/// Weight passed to Global.MultRatio once the base damage is known; at 0 or below the step
		/// is skipped, and damageInc raises it per level.
		/// </summary>
		public int damageAfterWeight;
		public int damageInc;

		public SkillSelfDamageOpInfo(){
			fixDamage = 0;
			damageAfterWeight = 100;
			damageInc = 0;
			calcDamage = new ParamCalcInfo();
		}
		
		/// <summary>
		/// Copies the numeric fields and clones calcDamage through its own Clone.
		/// </summary>
		public object Clone() {
			var ret = new SkillSelfDamageOpInfo();
			ret.fixDamage = this.fixDamage;
			ret.damageAfterWeight = this.damageAfterWeight;
			ret.damageInc = this.damageInc;
			ret.calcDamage = this.calcDamage.Clone() as ParamCalcInfo;
			return ret;
		}

		public void calc(MonsterInfo info, int skillLevel, out int outDmg)
        {
			// 最大値が自傷値
			if (this.fixDamage == -1)
            {
				// The -1 marker is returned as it is, before any formula or level scaling.
				outDmg = -1;
				return;
			}

			// The level bonus is added to the weight, not to the damage: weight 100, damageInc 10
			// and level 3 give MultRatio(dmg, 120). When damageAfterWeight is 0 or below, the
			// level has no effect.
			int addDmg = (skillLevel - 1) * this.damageInc;
			int dmg = 0;
			if (this.fixDamage > 0)
			{
				dmg = this.fixDamage;
			}
			else
			{
				dmg = this.calcDamage.calcResult(info);
			}
			if (this.damageAfterWeight > 0)
			{
				dmg = Global.MultRatio(dmg, this.damageAfterWeight + addDmg);
			}
			outDmg = dmg;
		}
	}
	/// <summary>
	/// Holder for the self damage value produced by calc.
	/// </summary>
	public class SkillSelfDamageOpResult
    {
		public int damage;

	}

    //! 対象にダメージを与えるスキル
    public class SkillDamageOpInfo : System.ICloneable
    {
        public int damageType;					//! ダメージ属性
        public bool applyCritical;				//! クリティカル効果を使う
        public ParamCalcInfo calcDamage;		//! ダメージ計算式 
        /// <summary>
        /// Defaults to 100; before scaling, the level bonus is added to it, which is damageInc
        /// times the levels above 1, truncated to int.
        /// </summary>
        public int damageAfterWeight;			//! ダメージ後に重さ付け
        public float damageInc;					//! レベルごとのダメージ上昇値
		public int bloodsuckingRate;			//! 吸血率

        public SkillDamageOpInfo()
        {
            calcDamage = new ParamCalcInfo();
            damageType = (int)DamageType.Physical;
            applyCritical = false;
            damageAfterWeight = 100;
            damageInc = 0;
            bloodsuckingRate = 0;
        }
		
		public object Clone() {
			var ret = new SkillDamageOpInfo();
			ret.damageType = this.damageType;
			ret.applyCritical = this.applyCritical;
            ret.calcDamage = this.calcDamage.Clone() as ParamCalcInfo;
			ret.damageAfterWeight = this.damageAfterWeight;
			ret.damageInc = this.damageInc;
			ret.bloodsuckingRate = this.bloodsuckingRate;
			return ret;
		}

        public void calc(MonsterInfo info, int skillLevel, out int outDmgType, out int outDmg)
        {
            // damageInc is a float, so the per-level bonus is truncated: inc 2.5 at level 4 gives
            // 7.
            int addDmg = (int)((skillLevel - 1) * this.damageInc);
            int dmg = calcDamage.calcResult(info);
			// ダメージ後に重さ付け
			if (this.damageAfterWeight > 0)
            {
				dmg = Global.MultRatio(dmg, this.damageAfterWeight + addDmg);
			}
            int dmgRate = 0;
			int dmgType = this.damageType;
			{
				// Only the first matching magic attribute, in the order Fire, Water, Thunder,
				// Light, Dark, Earth, adds an element flag. Flags already in damageType are kept
				// by the OR.
				int dmgTypeForMagicAttr = info.getMagicAttrType();
					if((dmgTypeForMagicAttr & (int)MonsterMagicAttributeType.Fire) != 0)
                    {
						dmgType |= (int)DamageType.Fire;
					}
					else if((dmgTypeForMagicAttr & (int)MonsterMagicAttributeType.Water) != 0)
                    {
						dmgType |= (int)DamageType.Ice;
					}
					else if((dmgTypeForMagicAttr & (int)MonsterMagicAttributeType.Thunder) != 0)
                    {
						dmgType |= (int)DamageType.Lightning;
					}
					else if((dmgTypeForMagicAttr & (int)MonsterMagicAttributeType.Light) != 0)
                    {
						dmgType |= (int)DamageType.Holy;
					}
					else if((dmgTypeForMagicAttr & (int)MonsterMagicAttributeType.Dark) != 0)
                    {
						dmgType |= (int)DamageType.Dark;
					}
					else if((dmgTypeForMagicAttr & (int)MonsterMagicAttributeType.Earth)!= 0)
					{
						dmgType |= (int)DamageType.Poison;
					}
				}
			// 各属性ごとにダメージ量補正値を取得
			if((dmgType & (int)DamageType.Physical) != 0)
            {
				// The physical and magic rate modifiers both apply when both flags are set, and
				// the sign of their sum decides between reduction and increase.
				dmgRate += info.getAbility(MonsterAbilityType.AllPhysicalDamRate);
			}
			if((dmgType & (int)DamageType.Magic) != 0)
            {
				dmgRate += info.getAbility(MonsterAbilityType.AllMagicDamRate);
			}
			// ダメージ量補正
			if(dmgRate != 0)
            {
                // ダメージ軽減の場合
                if (dmgRate < 0)
                {
                    // A negative total becomes a reduction applied in slices of at most
                    // damDecBaseRate, each taken from the already reduced damage, so the
                    // reductions compound. Example: a total of -50 with base 20 gives slices of
                    // 20, 20 and 10.
                    dmgRate = -dmgRate;

                    BattleParameter battleParam = BalanceManager.getBattleParameter();
                    int damDecBaseRate = battleParam.damDecBaseRate;

                    int remainRate = dmgRate;
                    while (remainRate > 0)
                    {
                        if (dmg < 0)
                        {
                            break;
                        }
                        int rate = Math.Min(damDecBaseRate, remainRate);
                        dmg = dmg - Global.MultRatio(dmg, rate);
                        remainRate -= damDecBaseRate;
                    }
                    // The reduction never takes damage below 1.
                    dmg = Math.Max(1, dmg);
                }
                // ダメージ軽減以外(加算)の場合
                else
                {
                    // A positive total adds MultRatio(dmg, dmgRate) on top of the damage.
                    dmg += Global.MultRatio(dmg, dmgRate);
                }
			}
			

			// dmgType may now carry an element flag in addition to the configured type.
			outDmgType = dmgType;
			outDmg = dmg;
		}
    }
    public class SkillDamageOpResult
    {
        public int damageType;
        public int damage;
    }

    //! 状態異常を付与するスキル
    public class SkillCurseOpInfo : System.ICloneable
    {
        public int abnormalStateType;	//! 付与する状態異常の種類
        public int keepTime;			//! 維持時間
        public int fixSuccessChance;	//! 基本成功率
        public int successChanceInc;	//! レベルごとの成功率増加値
        public int keepTimeInc;			//! レベルごとの維持ターン数増加値

        public SkillCurseOpInfo()
        {
            abnormalStateType = (int)EAbnormalState.None;
            fixSuccessChance = 0;
            keepTime = 0;
            successChanceInc = 0;
            keepTimeInc = 0;
        }
		
		public object Clone() {
			var ret = new SkillCurseOpInfo();
			ret.abnormalStateType = this.abnormalStateType;
			ret.fixSuccessChance = this.fixSuccessChance;
			ret.keepTime = this.keepTime;
			ret.successChanceInc = this.successChanceInc;
			ret.keepTimeInc = this.keepTimeInc;
			return ret;
		}

        public void calc(MonsterInfo info, int skillLevel, out int outAbnormalStateType, out int outSuccessChance, out int outKeepTime)
        {
            // Chance and duration grow linearly with no clamping: fixSuccessChance 30,
            // successChanceInc 5 and level 4 give 45.
            int addSuccessChance = (skillLevel - 1) * this.successChanceInc;
            int addKeepTime = (skillLevel - 1) * this.keepTimeInc;
            outAbnormalStateType = this.abnormalStateType;
            outSuccessChance = this.fixSuccessChance;
            outSuccessChance += addSuccessChance;
            outKeepTime = (this.keepTime + addKeepTime);
        }
    }
    public class SkillCurseOpResult
    {
        public int abnormalStateType;
        public int successChance;
        public int keepTime;
    }

    //! 祝福型の状態異常を付与するスキル
    public class SkillBlessOpInfo : System.ICloneable
    {
        public int abnormalStateType;	//! 付与する状態異常の種類
        public int fixSuccessChance;	//! 基本成功率
        public int successChanceInc;	//! レベルごとの成功率増加値

        public SkillBlessOpInfo()
        {
            abnormalStateType = (int)EAbnormalState.None;
            fixSuccessChance = 0;
            successChanceInc = 0;
        }
		
		public object Clone() {
			var ret = new SkillBlessOpInfo();
			ret.abnormalStateType = this.abnormalStateType;
			ret.fixSuccessChance = this.fixSuccessChance;
			ret.successChanceInc = this.successChanceInc;
			return ret;
		}

        public void calc(MonsterInfo info, int skillLevel, out int outAbnormalStateType, out int outSuccessChance)
        {
            // Same linear rule as for curses, without a duration: base 20, inc 10 and level 3 give
            // 40.
            int addSuccessChance = (skillLevel - 1) * this.successChanceInc;
            outAbnormalStateType = this.abnormalStateType;
            outSuccessChance = this.fixSuccessChance + addSuccessChance;
        }
    }
    public class SkillBlessOpResult
    {
        public int abnormalStateType;
        public int successChance;
    }

    //! バフスキル
    public class SkillBuffOpInfo : System.ICloneable
    {
        public int abilityType;		//! 対象能力タイプ
		public int						amountType;
        public int fixAmount;       //! 量
        public int keepTime;        //! 維持時間
        public int keepType;        //! 持続タイプ
        /// <summary>
        /// Float increment; calc truncates the summed amount once, so fractional steps add up
        /// before the result is rounded toward zero.
        /// </summary>
        public float amountInc;		//! レベルごとの増加値
        public int keepTimeInc;		//! レベルごとのターン数増加値

        public SkillBuffOpInfo()
        {
            abilityType = (int)MonsterAbilityType.Invalid;
            amountType = 0;
            fixAmount = 0;
            keepTime = 0;
            keepType = (int)MonsterSkillKeepType.OnTime;
            amountInc = 0;
            keepTimeInc = 0;
        }
		
		public object Clone() {
			var ret = new SkillBuffOpInfo();
			ret.abilityType = this.abilityType;
			ret.amountType = this.amountType;
			ret.fixAmount = this.fixAmount;
			ret.keepTime = this.keepTime;
			ret.keepType = this.keepType;
			ret.amountInc = this.amountInc;
			ret.keepTimeInc = this.keepTimeInc;
			return ret;
		}

        public void calc(MonsterInfo info, int skillLevel, out int outAbilityType, out int outAmountType, out int outAmount, out int outKeepTime, out int outKeepType)
        {
            // Example: fixAmount 10, amountInc 2.5 and level 4 give 17.5, truncated to 17.
            // keepTime grows by whole units per level.
            float addAmount = (skillLevel - 1) * this.amountInc;
            int addKeepTime = (skillLevel - 1) * this.keepTimeInc;
            outAbilityType = this.abilityType;
            outAmountType = this.amountType;
            outAmount = (int)(this.fixAmount + addAmount);
            outKeepTime = this.keepTime + addKeepTime;
            outKeepType = this.keepType;
        }
    }
    public class SkillBuffOpResult
    {
        public int abilityType;
        public int amountType;
        public int amount;
        public int keepTime;
        public int keepType;
    }

    //! デバフスキル
    public class SkillDebuffOpInfo : System.ICloneable
    {
        public int abilityType;
        public int amountType;
        public int fixAmount;
        public int keepTime;
        public int keepType;
        public float amountInc;
        public int keepTimeInc;

        public SkillDebuffOpInfo()
        {
            abilityType = (int)MonsterAbilityType.Invalid;
            amountType = 0;
            fixAmount = 0;
            keepTime = 0;
            keepType = (int)MonsterSkillKeepType.OnTime;
            amountInc = 0;
            keepTimeInc = 0;
        }
		
		public object Clone() {
			var ret = new SkillDebuffOpInfo();
			ret.abilityType = this.abilityType;
			ret.amountType = this.amountType;
			ret.fixAmount = this.fixAmount;
			ret.keepTime = this.keepTime;
			ret.keepType = this.keepType;
			ret.amountInc = this.amountInc;
			ret.keepTimeInc = this.keepTimeInc;
			return ret;
		}

        public void calc(MonsterInfo info, int skillLevel, out int outAbilityType, out int outAmountType, out int outAmount, out int outKeepTime, out int outKeepType)
        {
            // Same scaling as for buffs: fixAmount 5, amountInc 1.5 and level 3 give 8.
            float addAmount = (skillLevel - 1) * this.amountInc;
            int addKeepTime = (skillLevel - 1) * this.keepTimeInc;
            outAbilityType = this.abilityType;
            outAmountType = this.amountType;
            outAmount = (int)(this.fixAmount + addAmount);
            outKeepTime = this.keepTime + addKeepTime;
            outKeepType = this.keepType;
        }
    }
    public class SkillDebuffOpResult
    {
        public int abilityType;
        public int amountType;
        public int amount;
        public int keepTime;
        public int keepType;
    }

    //! 回復スキル
    public class SkillHealOpInfo : System.ICloneable
    {
        public int amountType;
        public int fixAmount;
        public ParamCalcInfo calcAmount;
        public int amountAfterWeight;
        public float amountInc;

        public SkillHealOpInfo()
        {
            amountType = 0;
            fixAmount = 0;
            // amountAfterWeight starts at 0, so formula results stay unweighted unless it is
            // configured.
            amountAfterWeight = 0;
            amountInc = 0;
            calcAmount = new ParamCalcInfo();
        }
		
		public object Clone() {
			var ret = new SkillHealOpInfo();
			ret.amountType = this.amountType;
			ret.fixAmount = this.fixAmount;
			ret.amountAfterWeight = this.amountAfterWeight;
			ret.amountInc = this.amountInc;
            ret.calcAmount = this.calcAmount.Clone() as ParamCalcInfo;
			return ret;
		}

        public void calc(MonsterInfo info, int skillLevel, int targetMaxHp, out int outAmountType, out int outAmount)
        {
            int addAmount = (int)((skillLevel - 1) * this.amountInc);
            int amount = 0;
            // A positive fixAmount is used with the level bonus added directly and the weight
            // skipped. Otherwise the formula result is scaled by amountAfterWeight plus the bonus
            // when the weight is above 0.
            if (this.fixAmount > 0)
            {
                amount = (int)(this.fixAmount + addAmount);
            }
            else
            {
                amount = calcAmount.calcResult(info);
                // ダメージ後に重さ付け
                if (this.amountAfterWeight > 0)
                {
                    amount = Global.MultRatio(amount, this.amountAfterWeight + addAmount);
                }
            }
            // HPの割り増し
            if (this.amountType == (int)AmountType.PERCENT && targetMaxHp != 0)
            {
                // In percent mode, the amount so far is read as a percentage of targetMaxHp: 30
                // with targetMaxHp 2000 gives 600. A targetMaxHp of 0 skips this conversion.
                float rate = amount / 100.0f;
                amount = (int)(targetMaxHp * rate);
            }
            // ヒーリング
            amount += Global.MultRatio(amount, info.getAbility(MonsterAbilityType.HealAmtRate));

            // By this point the HealAmtRate bonus has been added through MultRatio on the final
            // amount, and the reported type is always POINT.
            outAmountType = (int)AmountType.POINT;
            outAmount = amount;
        }
    }
    public class SkillHealOpResult
    {
        public int amountType;
        public int amount;
    }
}
