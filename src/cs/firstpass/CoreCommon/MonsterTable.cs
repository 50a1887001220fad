/*
 * Defines plain data records for monster balance. These cover roulette pools of weighted units;
 * per-grade evolution, mix, reborn and transcend costs; remodel and reshape settings; race and
 * grade attributes; and a race/role filter for set buffs. Most are field holders whose collections
 * are created in their constructors. The few methods add entries, look values up with defaults,
 * compare roulette pools, or test a monster against a condition.
 */
using System.Collections.Generic;
using System;

namespace Core
{

// 강화 단계 당 진화 수.
public class AbilityStepMap
{
    public Dictionary <int, int> table = new Dictionary <int, int>();
}

// 강화 단계 당 진화 수 + 능력치 종류.
public class AbilityStepMapPerType
{
    public Dictionary <int, AbilityStepMap> table = new Dictionary <int, AbilityStepMap>();
}

// 몬스터 조합식.
public class MonsterUnitInfo
{
    public int	chance;
    public int  grade;
    public int	raceType;
    public int	roleType;
    public int  battleType;
    public List<int> raceGroupTypes;
    
    /// <summary>
    /// -1 in grade, race, role and battle type is the unset default, and raceGroupTypes starts as
    /// an empty list rather than null.
    /// </summary>
    public MonsterUnitInfo ()
    {
        chance = 0;
        grade = -1;
        raceType = -1;
        roleType = -1;
        battleType = -1;
        raceGroupTypes = new List<int>();
    }
}

public class MonsterRouletteInfo
{
    /// <summary>
    /// Units keep their insertion order, and IsEqual compares them position by position.
    /// </summary>
    public List <MonsterUnitInfo>	units;
    public int						price;
    
    public MonsterRouletteInfo ()
    {
        price = 0;
        units = new List <MonsterUnitInfo>();
    }
    
    /// <summary>
    /// A null raceGroupTypes keeps the unit's empty list; a supplied list is stored by reference,
    /// so later changes to that list appear in the unit.
    /// </summary>
    public void addUnit (int chance, MonsterGradeType grade, int raceType = -1, int roleType = -1, int battleType = -1, List<int> raceGroupTypes = null)
    {
        var unit = new MonsterUnitInfo {
            chance = chance,
            grade = (int)grade,
            raceType = raceType,
            roleType = roleType,
            battleType = battleType
        };
        if(raceGroupTypes != null)
        {
            unit.raceGroupTypes = raceGroupTypes;
        }
        units.Add(unit);
    }
    
    /// <summary>
    /// Pools are equal only when the price, the unit count and each unit at the same position match
    /// field by field, including raceGroupTypes element by element. The same units in a different
    /// order compare unequal. raceGroupTypes that are null on one side only, or lists of different
    /// length, fail before the element loop.
    /// </summary>
    public static bool IsEqual(MonsterRouletteInfo lhs, MonsterRouletteInfo rhs )
    {
        if( lhs.price != rhs.price)
        {
            return false;
        }

        if ( lhs.units.Count != rhs.units.Count)
        {
            return false;
        }
        for( int i = 0; i < lhs.units.Count; i++)
        {
            MonsterUnitInfo lunit = lhs.units[i];
            MonsterUnitInfo runit = rhs.units[i];
            if (lunit.chance != runit.chance || lunit.grade != runit.grade || lunit.raceType != runit.raceType || lunit.roleType != runit.roleType
             || lunit.battleType != runit.battleType)
            {
                return false;
            }
            if((lunit.raceGroupTypes == null && runit.raceGroupTypes != null) ||  (lunit.raceGroupTypes != null && runit.raceGroupTypes == null) ||
               (lunit.raceGroupTypes != null && runit.raceGroupTypes != null && lunit.raceGroupTypes.Count != runit.raceGroupTypes.Count) )
            {
                return false;
            }
            // This is reached only when both lists are null or both have equal length, so indexing
            // runit's list stays in range.
            if(lunit.raceGroupTypes != null)
            {
                for(int j = 0; j < lunit.raceGroupTypes.Count; j++)
                {
                    if(lunit.raceGroupTypes[j] != runit.raceGroupTypes[j])
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }
    
}


/// <summary>
/// Holds the price and required monster count for one grade; the two-argument constructor fills
/// both.
/// </summary>
public class MonsterEvolutionInfoPerGrade {
    public int price;
    public int requiredMonsterNum;

    public MonsterEvolutionInfoPerGrade()
    {}

    public MonsterEvolutionInfoPerGrade(int _price, int _requiredMonsterNum) {
        price = _price;
        requiredMonsterNum = _requiredMonsterNum;
    }
}

public class MonsterEvolutionInfo
{
    public List<MonsterEvolutionInfoPerGrade> table;
    
    public MonsterEvolutionInfo ()
    {
        table = new List<MonsterEvolutionInfoPerGrade>();
    }
}


public class MonsterMixInfo
{
    public int reqLevel;
    public int reqStrengthenLevel;
    public Dictionary<int, int> goldPricePerGrade;      // Key : Grade.
    
    public MonsterMixInfo ()
    {
        goldPricePerGrade = new Dictionary <int, int>();
    }
    
    public void setGoldPrice (int grade, int price)
    {
        goldPricePerGrade.Set(grade, price);
    }
    
    public int getGoldPrice (int grade)
    {
        return goldPricePerGrade.Get(grade);
    }
}

public class MonsterRebornInfo
{
    public int reqLevel;
    public int reqStrengthenLevel;
    public int reqGrade;

    public int crystalPrice;
}

public class MonsterSoulStoneInfo
{
    public int soulStoneType;
    public int soulStoneNum;
    
    public int raceType; // 포스가 이 종족으로 환생시 사용함.
}

public class MonsterSkillInfo
{
    public int skillType;
    public int skillLevel;
    public int unlockGrade;
    
    public MonsterSkillInfo ()
    {}
    
    public MonsterSkillInfo (int sklType, int sklLevel, int unlockGrd)
    {
        skillType = sklType;
        skillLevel = sklLevel;
        unlockGrade = unlockGrd;
    }
}

// 몬스터 종족.
public class MonsterRaceInfo : ICloneable
{
    public int			type;
    public int			grade;
    public int			battleType;	// 전투 종류 (근거리, 원거리).
    public int			roleType;	// 몬스터 역할 (딜러, 탱커, 서포터).
    public int			moveSpeed;	// 이동 속도
    public int			magicAttrType;  // 마법 속성 타입.
    public int			specialAttrType; // 특수 속성 타입.
    /// <summary>
    /// Keyed by MonsterAbilityType cast to int, which is how addBonusAbility and getBonusAbility
    /// use it.
    /// </summary>
    public Dictionary <int, int> bonusAbilityMap; // 넘버는 등급, 배치에 따라 일정한 값(강화 포인트)만큼 증가됨.
    
    public int			damageType;		// 준데미지 타입 (물리, 마법)
    public int			fixedMaxHp;			// 고정된 생명력.
    
    // 몬스터 조합, 소환에 사용됨 (비율).
    // 몬스터 조합 종류, 소환 종류에 따라 이 수치는 결과에 영향을 줌.
    public int			raceChanceForMix;
    public int			raceChanceForGotcha;
    
    // 종족이 가진 스킬 리스트.
    public List <MonsterSkillInfo>   skillList;

    // 몬스터 즉사기 수집대상.
    public bool         collectable;

    // 몬스터 코스트(ManaCost).
    public int          costWeight;
    
    // 프롭인지 유무.
    public bool			isProp;
    
    // 오퍼링인지 유무.
    public bool			isOffering;
    
    // 1~6	: 공격 우선순위.
    public int			aggressionStep;	// 원격몹이 짝을 찾을 때 사용하는 공격 우선순위 단계.
    public int			attackPriorityStep;	// 근접몹이 짝을 찾을 때 사용하는 공격 우선순위 단계.

    /// <summary>
    /// collectable starts true, costWeight at 100 and aggressionStep at 2; the other numeric fields
    /// start at 0.
    /// </summary>
    public MonsterRaceInfo ()
    {
        type = 0;
        grade = 0;
        battleType = 0;
        roleType = 0;
        moveSpeed = 0;
        magicAttrType = 0;
        specialAttrType = 0;
        bonusAbilityMap = new Dictionary <int, int>();
        damageType = 0;
        fixedMaxHp = 0;
        raceChanceForMix = 0;
        raceChanceForGotcha = 0;
        skillList = new List <MonsterSkillInfo>();
        collectable = true;
        costWeight = 100;
        isProp = false;
        isOffering = false;
        aggressionStep = 2;
        attackPriorityStep = 0;
    }
    
    /// <summary>
    /// Copies the value fields, but bonusAbilityMap and skillList are the same instances as in the
    /// source, so adding a bonus or skill to the clone also changes the original.
    /// </summary>
    public object Clone()
    {
        var clone = new MonsterRaceInfo
        {
            type = type,
            grade = grade,
            battleType = battleType,
            roleType = roleType,
            moveSpeed = moveSpeed,
            magicAttrType = magicAttrType,
            specialAttrType = specialAttrType,
            bonusAbilityMap = bonusAbilityMap,
            damageType = damageType,
            fixedMaxHp = fixedMaxHp,
            raceChanceForMix = raceChanceForMix,
            raceChanceForGotcha = raceChanceForGotcha,
            skillList = skillList,
            collectable = collectable,
            costWeight = costWeight,
            isProp = isProp,
            isOffering = isOffering,
            aggressionStep = aggressionStep,
            attackPriorityStep = attackPriorityStep
        };

        return clone;
	}
 
    /// <summary>
    /// Uses Add, so a second value for the same ability type throws.
    /// </summary>
    public void addBonusAbility (MonsterAbilityType abilityType, int value)
    {
        bonusAbilityMap.Add((int)abilityType, value);
    }
    
    /// <summary>
    /// A missing ability type gives 0.
    /// </summary>
    public int getBonusAbility (int abilityType)
    {
        if (bonusAbilityMap.ContainsKey(abilityType)) {
            return bonusAbilityMap[abilityType];
        }
        return 0;
    }
    
    public void addSkill (MonsterSkillType skillType, int skillLevel, int unlockGrade)
    {
        skillList.Add(new MonsterSkillInfo { 
            skillType = (int)skillType, 
            skillLevel = skillLevel, 
            unlockGrade = unlockGrade
        });
    }
}

// 몬스터 등급.
public class MonsterGradeInfo
{
	public int		cost;			// 소환, 조합에 필요한 capacity
	public int		baseAbilityVal; // 기본 능력치
	
    public int      sellGoldPrice;  // gold 단위 판매금액
    public int      sellGoldPriceWeightPerLevel; // gold 레벨당 보너스 가중치.
    
	public MonsterGradeInfo ()
    {
    }
}

// transcend information 
public class MonsterTranscendCostInfo
{
    public int maxLevel;
    public int costGold;
    public int costCrystal;
    public List<Tuple2> costItems = new List<Tuple2>();
    
    public MonsterTranscendCostInfo()
    {
    }

    /// <summary>
    /// Returns a new entry with an empty item list that AddItem can extend in a chain, for example
    /// Create(10, 500, 0).AddItem(type, 3).
    /// </summary>
    public static MonsterTranscendCostInfo Create(int _maxLevel, int _costGold, int _costCrystal)
    {
        var info = new MonsterTranscendCostInfo
        {
            maxLevel = _maxLevel,
            costGold = _costGold,
            costCrystal = _costCrystal
        };

        return info;
    }

    /// <summary>
    /// Returns this so several items can be added in one expression.
    /// </summary>
    public MonsterTranscendCostInfo AddItem(ItemType itemType, int itemCount)
    {
        costItems.Add(new Tuple2((int)itemType, itemCount));
        return this;
    }
}

public class MonsterTranscendInfo
{
    public List<MonsterTranscendCostInfo> costTable;
    public int reqGrade;

    public MonsterTranscendInfo()
    {
        costTable = new List<MonsterTranscendCostInfo>();
        reqGrade = 0;
    }
}

// 몬스터 리모델 정보 
public class MonsterRemodelInfo
{
    public int remodelAbilityVal; // 개조 능력치.
    public Dictionary <int, int> monsterRemodelPrice; // Key : RemodelLevel
    public Dictionary <int, int> monsterRemodelPoint; // Key : RemodelLevel
    
    public MonsterRemodelInfo ()
    {
        monsterRemodelPrice = new Dictionary <int, int>();
        monsterRemodelPoint = new Dictionary <int, int>();
    }
    
    public void setGoldPrice (int remodelLevel, int price)
    {
        monsterRemodelPrice.Set(remodelLevel, price);
    }
    
    public int getGoldPrice (int remodelLevel)
    {
        return monsterRemodelPrice.Get(remodelLevel);
    }
    
    public void setRemodelPoint (int remodelLevel, int point)
    {
        monsterRemodelPoint.Set(remodelLevel, point);
    }
    
    public int getRemodelPoint (int remodelLevel)
    {
        return monsterRemodelPoint.Get(remodelLevel);
    }
}
    
// 몬스터 리셰이프 정보.
public class MonsterReshapeInfo
{
    public bool activateReshapeFeature;
    public int defaultMaxReshapePoint;
    public List <int> incMaxReshapePointPerVipLevel;
    public int priceGoldToReshape; // 리셰이프 비용(골드).
    public int resetTime; // 리셰이프 리셋 타임.

    public MonsterReshapeInfo()
    {
        incMaxReshapePointPerVipLevel = new List <int>();
    }
}

// 몬스터의 종류에 따라 특정 버프를 설정하는 조건문.
public class MonsterSetBuffCondition
{
    /// <summary>
    /// This is the same value that Check treats as matching any role.
    /// </summary>
    public const int RoleType_All = 9999;
    public int raceType; // A와 B 인종이 섞일 때는 RaceType.none.
    public int roleType; // 딜러, 탱커 등에 따라 버프를 설정하는 값. AnyRole 이면 모든 몬스터에 적용가능. 
    
    public MonsterSetBuffCondition ()
    {} 
        
    /// <summary>
    /// Both conditions must hold: roleType 9999 matches any role, raceType -1 matches any race, and
    /// any other value must equal the monster's own. For example, raceType -1 with roleType 2
    /// accepts a monster of any race whose roleType is 2.
    /// </summary>
    public bool Check (MonsterInfo info)
    {
        return (roleType == 9999 || roleType == info.roleType) && 
               (raceType == -1 || raceType == info.raceType); 
    }
}

}
