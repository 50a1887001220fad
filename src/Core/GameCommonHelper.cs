/*
 * Holds shared integer rules for the battle and progression code. These include bitmask constants
 * for elemental attributes and skill marks with helpers that test them, and role and battle-type
 * classifiers written as extension methods. There are also numeric id ranges that tell achievement
 * and stage kinds apart, plus fixed-point and tick conversions. All of it is static and stateless.
 * Masks are plain ints combined with | and tested either through Global.isFlagSet or checkTypeOr
 * (any shared bit) or through checkType (every bit), so callers choose between any-match and
 * all-match meaning. The skill-mark helpers call Global.isFlagSet, and isCompatible builds on
 * isGroupType and isInGroup.
 */
using System.Runtime.Serialization.Formatters.Binary;

#pragma warning disable 0162

namespace Core {
    #region 属性(attr)

    /// <summary>
    /// モンスター能力タイプ。
    /// </summary>
    public static class MonsterAbilityTypeUtil
    {
        // 勝利ポイント計算で、数字をそのまま対象値に足し込むタイプの能力かどうか
        public static bool isNonPercentAbility(int type)
        {
            // Only types 0 through 8 return true; 99999 and every other value, negatives included,
            // return false.
            if (type == 99999) {
                return false;
            }
            if (type >= 0 &&
                type <= 8) {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// 属性の種別。
    /// </summary>
    public static class MagicAttrType
    {
        /// <summary>
        /// Six elements each own three adjacent bits in the order Weak, Strong, Immune. Element n
        /// (Fire 0, Ice 1, Lightning 2, Poison 3, Holy 4, Dark 5) uses bits 3n to 3n+2, so all
        /// eighteen flags fit in bits 0 to 17.
        /// </summary>
        public const int None                                     = 0;            // 属性無し
        public const int Fire_Weak                                = 1 << 0;
        public const int Fire_Strong                              = 1 << 1;
        public const int Fire_Immune                              = 1 << 2;
        public const int Ice_Weak                                 = 1 << 3;
        public const int Ice_Strong                               = 1 << 4;
        public const int Ice_Immune                               = 1 << 5;
        public const int Lightning_Weak                           = 1 << 6;
        public const int Lightning_Strong                         = 1 << 7;
        public const int Lightning_Immune                         = 1 << 8;
        public const int Poison_Weak                              = 1 << 9;
        public const int Poison_Strong                            = 1 << 10;
        public const int Poison_Immune                            = 1 << 11;
        public const int Holy_Weak                                = 1 << 12;
        public const int Holy_Strong                              = 1 << 13;
        public const int Holy_Immune                              = 1 << 14;
        public const int Dark_Weak                                = 1 << 15;
        public const int Dark_Strong                              = 1 << 16;
        public const int Dark_Immune                              = 1 << 17;
        
        /// <summary>
        /// Each preset pairs one element's Strong or Immune bit with the Weak bit of the next
        /// element in the cycle: Fire with Ice, Ice with Lightning, Lightning with Poison, Poison
        /// with Fire, and Holy and Dark with each other. For example, FireAttr is 2 | 8 = 10.
        /// </summary>
        public const int FireAttr                                 = Fire_Strong | Ice_Weak;
        public const int FireImmuneAttr                           = Fire_Immune | Ice_Weak;
        public const int IceAttr                                  = Ice_Strong | Lightning_Weak;
        public const int IceImmuneAttr                            = Ice_Immune | Lightning_Weak;
        public const int LightningAttr                            = Lightning_Strong | Poison_Weak;
        public const int LightningImmuneAttr                      = Lightning_Immune | Poison_Weak;
        public const int PoisonAttr                               = Poison_Strong | Fire_Weak;
        public const int PoisonImmuneAttr                         = Poison_Immune | Fire_Weak;
        public const int DarkAttr                                 = Dark_Strong | Holy_Weak;
        public const int DarkImmuneAttr                           = Dark_Immune | Holy_Weak;
        public const int HolyAttr                                 = Holy_Strong | Dark_Weak;
        public const int HolyImmuneAttr                           = Holy_Immune | Dark_Weak;

        /// <summary>
        /// Magic4 masks cover Fire, Ice, Lightning and Poison, Magic2 masks cover Holy and Dark,
        /// and the MagicAll masks are their union. For example, Magic4ImmuneAttr is 4 | 32 | 256 |
        /// 2048 = 2340.
        /// </summary>
        public const int Magic4ImmuneAttr                         = Fire_Immune
                                                                        | Ice_Immune
                                                                        | Lightning_Immune
                                                                        | Poison_Immune;
        public const int Magic4StrongAttr                         = Fire_Strong
                                                                        | Ice_Strong
                                                                        | Lightning_Strong
                                                                        | Poison_Strong;
        public const int Magic4WeakAttr                           = Fire_Weak
                                                                        | Ice_Weak
                                                                        | Lightning_Weak
                                                                        | Poison_Weak;
        public const int Magic2ImmuneAttr                         = Dark_Immune | Holy_Immune;
        public const int Magic2StrongAttr                         = Dark_Strong | Holy_Strong;
        public const int Magic2WeakAttr                           = Dark_Weak | Holy_Weak;
        public const int MagicAllImmuneAttr                       = Magic4ImmuneAttr | Magic2ImmuneAttr;
        public const int MagicAllStrongAttr                       = Magic4StrongAttr | Magic2StrongAttr;
        public const int MagicAllWeakAttr                         = Magic4WeakAttr | Magic2WeakAttr;

        /// <summary>
        /// -1 has every bit set in two's complement, so both any-bit and all-bit tests against it
        /// succeed, including tests for bits above 17.
        /// </summary>
        public const int AllAttr                                  = -1;

        // サバイバルの波の属性（L1: 有利のみ, L2: 無効）
        public const int Normal                                   = None;
        /// <summary>
        /// L1 wave types set only a Strong bit, while L2 uses an Immune preset that also carries a
        /// Weak bit. Fire and Water reuse the Strong-plus-Weak presets.
        /// </summary>
        public const int FireL1                                   = Fire_Strong;
        public const int WaterL1                                  = Ice_Strong;
        public const int LightL2                                  = HolyImmuneAttr;
        public const int Fire                                     = FireAttr;
        public const int Water                                    = IceAttr;

        //有利属性を一つだけ取り出す（優先順 火→氷→雷→毒→光→闇）
        public static int GetStrongType(int attrType) {
            // AllAttr is checked first because -1 also has Fire_Strong set and would otherwise
            // come back as Fire_Strong.
            if (attrType == MagicAttrType.AllAttr) return MagicAttrType.AllAttr;
            // The first Strong bit found in the order Fire, Ice, Lightning, Poison, Holy, Dark
            // wins, so IceAttr | DarkAttr gives Ice_Strong.
            if ((attrType & MagicAttrType.Fire_Strong) != 0) return MagicAttrType.Fire_Strong;
            if ((attrType & MagicAttrType.Ice_Strong) != 0) return MagicAttrType.Ice_Strong;
            if ((attrType & MagicAttrType.Lightning_Strong) != 0) return MagicAttrType.Lightning_Strong;
            if ((attrType & MagicAttrType.Poison_Strong) != 0) return MagicAttrType.Poison_Strong;
            if ((attrType & MagicAttrType.Holy_Strong) != 0) return MagicAttrType.Holy_Strong;
            if ((attrType & MagicAttrType.Dark_Strong) != 0) return MagicAttrType.Dark_Strong;
            // Weak and Immune bits are ignored, so an immune preset such as FireImmuneAttr (4 | 8)
            // yields None.
            return MagicAttrType.None;
        }
    }
    #endregion 

    #region スキル
    //! モンスタースキルマーク（ツールチップのアイコン表示）
    public static class MonsterSkillMarkType
    {
        /// <summary>
        /// Mark bits 0 to 19 and 21 to 31 are all taken; bit 20 stays free, as the note further
        /// down says.
        /// </summary>
        public const int Passive                = 1 <<  0;  //!< パッシブ
        public const int NewType                = 1 <<  1;  //!< Newマーク
        public const int NewActiveType          = 1 <<  2;  //!< Newマーク(アクティブ)
        public const int Damage                 = 1 <<  3;  //!< ダメージ
        public const int Heal                   = 1 <<  4;  //!< 回復
        public const int Buff                   = 1 <<  5;  //!< バフ
        public const int Debuff                 = 1 <<  6;  //!< デバフ
        public const int Curse                  = 1 <<  7;  //!< 呪い
        public const int Bless                  = 1 <<  8;  //!< 祝福
        public const int MeleeAnger             = 1 <<  9;  //!< 近距離怒り
        public const int RangeAnger             = 1 << 10;  //!< 遠距離怒り
        public const int MagicAnger             = 1 << 11;  //!< 魔法遠距離怒り
        public const int AllAnger               = 1 << 14;  //!< 全怒り（単体ターゲットだけど、マスや怒り状態で効果変化）

        /// <summary>
        /// AllPurpose covers bits 3 to 11 plus bit 14. It skips the movement bits 12 and 13, which
        /// are declared after it.
        /// </summary>
        public const int AllPurpose             = Damage | Heal | Buff | Debuff | Curse | Bless
                                                | MeleeAnger | RangeAnger | MagicAnger | AllAnger;  // 効果・怒り系マーク全て
        
        public const int NearToTarget           = 1 << 12;  //!< 対象に近づく
        public const int FarToTarget            = 1 << 13;  //!< 対象から離れる

        public const int OnlySelf               = 1 << 15;  //!< 自分だけに効果を発揮するスキル

        /// 各マスに効果発揮するスキル
        public const int Area                   = 1 << 16;

        /// 日常的に使われる攻撃スキルのマーク
        public const int Default                = 1 << 17;

        public const int Global                 = 1 << 18;  //!< グローバルスキル

        public const int Focus                  = 1 << 19;  //!< 集中
        
        public const int Blunt                  = 1 << 24;
        public const int Blade                  = 1 << 25;
        public const int Hand                   = 1 << 26;
        public const int Spear                  = 1 << 27;
        /// <summary>
        /// Blow spans the four close-weapon bits 24 to 27, so an isFlagSet test against it matches
        /// when any one of them is present.
        /// </summary>
        public const int Blow                   = Blunt | Blade | Hand | Spear;

        public const int Bow                    = 1 << 28;
        public const int Gun                    = 1 << 29;

        public const int Magic                  = 1 << 30;

        public const int BuffDebuff             = Buff | Debuff;
        public const int WakeUp                 = 1 << 21;  //!< 特殊行動中に使う目覚めスキル
        public const int AttackPassive          = 1 << 22;  //!< 冒険者も使えるスキル
        public const int ForcingTarget          = 1 << 23;  //!< 使い終わるとバフ・デバフ更新
        /// <summary>
        /// 1 &lt;&lt; 31 is the sign bit, so PriorityMan equals int.MinValue and any mark carrying
        /// it is negative.
        /// </summary>
        public const int PriorityMan            = 1 << 31;  //!< 対象を人数順で探す
        //! 空きビットがないため（1 << 20 は Const.eSkillMarkType）、このゲームのスキルには付かないマーク
        public const int LongDist               = 0;
        public const int MiddleDist             = 0;
        public const int FrontBigBox            = 0;
        public const int FrontSmallBox          = 0;
        public const int LimitSmallTarget       = 0;
        public const int LimitMiddleTarget      = 0;
        public const int LimitLargeTarget       = 0;
        public const int LimitSupporter         = 0;


        /// <summary>
        /// Returns true only when Default is set together with at least one Blow, Bow or Gun bit.
        /// Default | Blade gives true, while Default | Magic gives false, and so does Blade without
        /// Default.
        /// </summary>
        public static bool isDefaultPhysicalAtkSkillMarkType(int mark) {
            if (Core.Global.isFlagSet(mark, MonsterSkillMarkType.Default)) {
                if (Core.Global.isFlagSet(mark, MonsterSkillMarkType.Blow)
                 || Core.Global.isFlagSet(mark, MonsterSkillMarkType.Bow)
                 || Core.Global.isFlagSet(mark, MonsterSkillMarkType.Gun)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 新手向けスキルだけど、演出はスペシャル扱いとして使用.
        /// </summary>
        public static bool isNewTypeSkill(int mark) {
            // Only the NewType bit is tested; NewActiveType is a separate bit and does not count.
            return Core.Global.isFlagSet(mark, MonsterSkillMarkType.NewType);
        }


        /// <summary>
        /// 魔法円を表示できるスキルかどうかの判定.
        /// </summary>
        public static bool canShowMagicCircle(int mark) {
            // Magic or Heal wins even when Default is also set. Default on its own hides the
            // circle, and a mark with none of the three, including 0, shows it.
            if (Core.Global.isFlagSet(mark, MonsterSkillMarkType.Magic))  return true;
            if (Core.Global.isFlagSet(mark, MonsterSkillMarkType.Heal))  return true;
            if (Core.Global.isFlagSet(mark, MonsterSkillMarkType.Default)) return false;
            return true;
        }

        /// <summary>
        /// 詠唱メッセージを表示できるスキルかどうかの判定.
        /// </summary>
        public static bool canShowCastMessage(int mark) {
            // The checks run in the same order as in canShowMagicCircle, so both methods give the
            // same answer for every mark.
            if (Core.Global.isFlagSet(mark, MonsterSkillMarkType.Magic))  return true;
            if (Core.Global.isFlagSet(mark, MonsterSkillMarkType.Heal))  return true;
            if (Core.Global.isFlagSet(mark, MonsterSkillMarkType.Default)) return false;
            return true;
        }
    }
    #endregion

}

public static class MonsterBattleTypeUtil
{
    /// <summary>
    /// Only the three Supporter battle types return true; every other value returns false.
    /// </summary>
    public static bool hasHealSkill(this Core.MonsterBattleType battleType)
    {
        if (battleType == Core.MonsterBattleType.Supporter_Magic ||
            battleType == Core.MonsterBattleType.Supporter_Physical_Melee ||
            battleType == Core.MonsterBattleType.Supporter_Physical_Range) {
            return true;
        }
        return false;
    }
}

public static class MonsterRoleTypeUtil
{
    public static bool isGroupType(this Core.MonsterRoleType roleType)
    {
        // Group roles are told apart from single roles only by numeric value: anything at 1000 or
        // above counts as a group.
        if ((int)roleType >= 1000) {
            return true;
        }

        return false;
    }

    // type が グループ groupType に含まれる
    public static bool isInGroup(this Core.MonsterRoleType roleType, Core.MonsterRoleType groupType)
    {
        // The armor chain and the weapon chain below are separate if statements, so a role can
        // belong to one armor group and several attack groups. Tank, for instance, is in
        // HeavyArmorGroup, MeleeAtkGroup and SpearAtkGroup.
        if (groupType == Core.MonsterRoleType.HeavyArmorGroup) {
            if (roleType == Core.MonsterRoleType.Tank ||
                roleType == Core.MonsterRoleType.NewDefender) {
                return true;
            }
        } else if (groupType == Core.MonsterRoleType.LightArmorGroup) {
            if (roleType == Core.MonsterRoleType.Warrior ||
                roleType == Core.MonsterRoleType.SwordMan ||
                roleType == Core.MonsterRoleType.StickMan ||
                roleType == Core.MonsterRoleType.NewWarrior ||
                roleType == Core.MonsterRoleType.BigSwordMan ||
                roleType == Core.MonsterRoleType.ShortSwordMan ||
                roleType == Core.MonsterRoleType.NewSwordMan) {
                return true;
            }
        } else if (groupType == Core.MonsterRoleType.JacketGroup) {
            if (roleType == Core.MonsterRoleType.Assassin ||
                roleType == Core.MonsterRoleType.Fighter ||
                roleType == Core.MonsterRoleType.Archer ||
                roleType == Core.MonsterRoleType.Sniper ||
                roleType == Core.MonsterRoleType.NewArcher) {
                return true;
            }
        } else if (groupType == Core.MonsterRoleType.RobeGroup) {
            if (roleType == Core.MonsterRoleType.Wizard ||
                roleType == Core.MonsterRoleType.Healer ||
                roleType == Core.MonsterRoleType.WizardImp ||
                roleType == Core.MonsterRoleType.NewHealer ||
                roleType == Core.MonsterRoleType.WhipMan) {
                return true;
            }
        }

        // MeleeAtkGroup holds every role of the heavy, light and jacket armor groups except
        // Archer, Sniper and NewArcher, which makes eleven roles.
        if (groupType == Core.MonsterRoleType.MeleeAtkGroup) {
            if (roleType == Core.MonsterRoleType.Assassin ||
                roleType == Core.MonsterRoleType.SwordMan ||
                roleType == Core.MonsterRoleType.Warrior ||
                roleType == Core.MonsterRoleType.Tank ||
                roleType == Core.MonsterRoleType.NewDefender ||
                roleType == Core.MonsterRoleType.NewWarrior ||
                roleType == Core.MonsterRoleType.BigSwordMan ||
                roleType == Core.MonsterRoleType.ShortSwordMan ||
                roleType == Core.MonsterRoleType.Fighter ||
                roleType == Core.MonsterRoleType.StickMan ||
                roleType == Core.MonsterRoleType.NewSwordMan) {
                return true;
            }
        } else if (groupType == Core.MonsterRoleType.RangeAtkGroup) {
            if (roleType == Core.MonsterRoleType.Archer ||
                roleType == Core.MonsterRoleType.Sniper ||
                roleType == Core.MonsterRoleType.NewArcher) {
                return true;
            }
        } else if (groupType == Core.MonsterRoleType.GroupBegin) {
            if (roleType == Core.MonsterRoleType.Assassin ||
                roleType == Core.MonsterRoleType.SwordMan ||
                roleType == Core.MonsterRoleType.BigSwordMan ||
                roleType == Core.MonsterRoleType.ShortSwordMan ||
                roleType == Core.MonsterRoleType.NewSwordMan) {
                return true;
            }
        } else if (groupType == Core.MonsterRoleType.SwordGroup) {
            if (roleType == Core.MonsterRoleType.SwordMan ||
                roleType == Core.MonsterRoleType.NewSwordMan ||
                roleType == Core.MonsterRoleType.BigSwordMan ||
                roleType == Core.MonsterRoleType.ShortSwordMan) {
                return true;
            }
        } else if (groupType == Core.MonsterRoleType.BluntAtkGroup) {
            if (roleType == Core.MonsterRoleType.Warrior ||
                roleType == Core.MonsterRoleType.NewWarrior) {
                return true;
            }
        } else if (groupType == Core.MonsterRoleType.SpearAtkGroup) {
            if (roleType == Core.MonsterRoleType.Tank ||
                roleType == Core.MonsterRoleType.NewDefender ||
                roleType == Core.MonsterRoleType.StickMan) {
                return true;
            }
        } else if (groupType == Core.MonsterRoleType.HandAtkGroup) {
            if (roleType == Core.MonsterRoleType.Fighter) {
                return true;
            }
        } else if (groupType == Core.MonsterRoleType.BowAtkGroup) {
            if (roleType == Core.MonsterRoleType.Archer ||
                roleType == Core.MonsterRoleType.NewArcher) {
                return true;
            }
        } else if (groupType == Core.MonsterRoleType.GunAtkGroup) {
            if (roleType == Core.MonsterRoleType.Sniper) {
                return true;
            }
        } else if (groupType == Core.MonsterRoleType.MagicAtkGroup) {
            if (roleType == Core.MonsterRoleType.Wizard ||
                roleType == Core.MonsterRoleType.WizardImp ||
                roleType == Core.MonsterRoleType.WhipMan) {
                return true;
            }
        } else if (groupType == Core.MonsterRoleType.HealGroup) {
            if (roleType == Core.MonsterRoleType.Healer ||
                roleType == Core.MonsterRoleType.NewHealer) {
                return true;
            }
        }
        
        // A groupType with no branch here returns false, as does a role missing from its group's
        // list.
        return false;
    }
    
    // 上位0~3/下位0~3/初回登場モンスター/モンスター個別 の制約チェック.
    public static bool isCompatible(this Core.MonsterRoleType roleType, Core.MonsterRoleType reqRoleType)
    {
        // The checks run in order: exact match, the All wildcard, then group membership. A
        // non-group requirement that differs from roleType is rejected.
        if (roleType == reqRoleType) {
            // 完全一致
            return true;
        }

        if (reqRoleType == Core.MonsterRoleType.All) {
            return true;
        }

        // isInGroup is consulted only when the requirement's value is 1000 or more.
        if (reqRoleType.isGroupType()) {
            // グループ制限
            if (roleType.isInGroup(reqRoleType)) {
                return true;
            }
        }
        
        return false;
    }
}

namespace Core {

public class AchievementId
{
    // ゲーム通常動作で用いられる通常の実績
    public static bool IsNormal(int id) {
        // Every id outside the two special ranges counts as normal, including 0 and negative ids.
        return !IsDailyQuest(id) && !IsRecommend(id);
    }
    // デイリークエスト
    public static bool IsDailyQuest(int id) {
        // The range is half-open: 2000000 is a daily quest, but 3000000 is not.
        return (2000000 <= id && id < 3000000);
    }
    // レコメンド用時限発動クエスト
    public static bool IsRecommend(int id) {
        // Ids 40000 to 49999 inclusive are recommend quests; 50000 falls back to normal.
        return (40000 <= id && id < 50000);
    }
}

//! モンスターの六角数値
public class MonsterHexagonAbilities
{
    public int battle;
    public int stamina;
    public int defense;
    public int intelligence;
    public int perception;
    public int agility;

    public MonsterHexagonAbilities()
    {
    }

    /// <summary>
    /// Index order differs from field order: stamina is index 5, not 1, and any index outside 0 to
    /// 5 yields 0.
    /// </summary>
    public float getValue(int idx)
    {
        switch (idx) {
            case 0: return battle;
            case 1: return defense;
            case 2: return intelligence;
            case 3: return perception;
            case 4: return agility;
            case 5: return stamina;
            default: return 0.0f;
        }
    }
}

public class StageID
{
    public const int AllArea = 999990; // 全マスター　/ 究極

    //! エリアID判定
    public static bool IsForAreaID(int stageId) {
        // Area stage ids run from 900000 to AllArea, both ends inclusive.
        if (900000 <= stageId && stageId <= AllArea) return true;
        return false;
    }

    //! ステージIDからエリアID
    public static int ToAreaID(int stageId) {
        // This is the inverse of ToStageID for multiples of 10, so 900120 gives 12. Integer
        // division drops the last digit, so 900125 also gives 12, and AllArea gives 9999.
        return (stageId - 900000) / 10;
    }
    //! エリアIDからステージID
    public static int ToStageID(int areaId) {
        return 900000 + areaId * 10;
    }

    //! 通常クエスト
    public static bool IsNormalStage(int stageId) {
        // The stage ranges are half-open and do not overlap: normal is 10 to 9999, elite is 10000
        // to 19999 and dungeon is 100000 to 199999. Ids 0 to 9 and 20000 to 99999 fall in none of
        // them.
        return (10 <= stageId && stageId < 10000);
    }
    //! ダンジョンクエスト
    public static bool IsDungeonStage(int stageId) {
        return (100000 <= stageId && stageId < 200000);
    }
    
    //! 通常エリチャレ
    public static bool IsEliteStage(int stageId) {
        return (10000 <= stageId && stageId < 20000);
    }
}

//! 我流のバトルロジックだと非常にかわりづらい場所なので、共通で柔軟に対応できるようなパラメータを調整できるようにしておく。
public static class Global
{
    /// <summary>
    /// This is the fixed-point scale: a ratio of 1.0 is stored as 100, so the ratio helpers below
    /// work in whole hundredths.
    /// </summary>
    public const int FloatRes = 100;                     //!< 少数の分解能
    public const int WorldTickTime = 33;                 //!< 33msで1Tick
    
    public const int UndefinedEventID = -1; //!< イベントIDが不明な時
    public const int MaxBattleScore   = 10; //!< ターン戦1回で与えることのできる戦闘評価値の最大値
    public const int InfinitySkillUseCount  = 0; // スキル無限.
    public const int NoSkillUseCountReset = 0;   // スキル不毀.
    public const int SkillDistOffset  = 5; //!< 魔法攻撃が到達するのにかかる補正値

    public const int InfinityHp = 99999999; //!< HPが無限のモンスターのHP値

    public const int DistMax = 999;  //!< 距離の最大値
    public const int InfinityTime = -1;   //!< 時間の無限

    //1 / floatRes を 浮動小数点でキャストするコードが多いためここで定義
    //10進数の計算ができないライブラリのための再現
    public static int Float(int val) {
        // Float(3) is 300. An input above int.MaxValue / 100, about 21.47 million, overflows int.
        return val * FloatRes;
    }
    public static int CalcRatio(int val, int max) {
        // The result is in hundredths and truncated, so CalcRatio(30, 120) = 3000 / 120 = 25. A
        // max of 0 throws DivideByZeroException.
        return Float(val) / max;
    }
    public static int MultRatio(int val, int ratio) {
        // ratio is in hundredths, so MultRatio(200, 150) = 30000 / 100 = 300; integer division
        // truncates toward zero.
        return (val*ratio) / FloatRes;
    }

    //! タイムからwolrdTickに変換
    public static int timeToTick(int sec) {
        // Integer division by 33 truncates, so 1000 gives 30 ticks, and tickToTime(30) gives back
        // only 990. A round trip can lose up to 32 units.
        return sec /WorldTickTime;
    }

    //! worldTickからタイムに変換
    public static int tickToTime(int tick) {
        return tick*WorldTickTime;
    }

    //! NotEquip もしくは NotEquipItem
    public const int NotEquip = -1;
    //! NullItem
    public const int NullItem = -1;
    //! ヌルモンスター
    public const int NullMonster = -1;

    //! srcType が tarType と一致
    public static bool checkType(int srcType, int tarType)
    {
        // Every bit of tarType must be present in srcType: checkType(7, 5) is true and
        // checkType(4, 5) is false. A tarType of 0 always gives true.
        int res = srcType & tarType;
        if (res == tarType) {
            return true;
        }
        return false;
    }

    //! srcType が tarType か一致
    public static bool checkTypeOr(int srcType, int tarType)
    {
        // One shared bit is enough, so checkTypeOr(4, 5) is true; a tarType of 0 always gives
        // false.
        int res = srcType & tarType;
        if (res != 0) {
            return true;
        }
        return false;
    }
    
    #region Flag管理.
    /// <summary>
    /// 全ビットが立った値（全属性など）.
    /// </summary>
    public static T AllBit<T>()
    {
        // Convert.ChangeType turns -1 into -1 for signed integer types, which sets all bits. It
        // throws OverflowException for unsigned types and gives -1.0 for floating-point types.
        return (T)System.Convert.ChangeType(-1, typeof(T));
    }

    /// <summary>
    /// flagが立っているかどうかを調べる.
    /// </summary>
    public static bool isFlagSet(int value, int check)
    {
        // This is an any-bit test, the same as checkTypeOr, and a check of 0 always gives false.
        return ((value & check) != 0);
    }

    /// <summary>
    /// flagが立っているかどうかを調べる.
    /// </summary>
    public static bool isFlatSet(this int value, int check)
    {
        // Extension-method form of isFlagSet with the same result.
        return ((value & check) != 0);
    }
    #endregion
}
}
