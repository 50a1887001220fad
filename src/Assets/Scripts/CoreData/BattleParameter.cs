namespace Core
{
    using System;
    using System.Collections.Generic;
    using Core.BattleHistory;

    // 전투 밸런스 파라미터와 전투 계산식.
    // 비율(Rate) 값은 Global.FloatRes(100) 기준의 백분율, 확률(Chance) 값은 0~100, 시간(Delay) 값은 초 단위.
    public class BattleParameter : BalanceData
    {
        // 데미지 타입 (DamageType 플래그)
        public enum DamageType
        {
            Default = Core.DamageType.None,
            Magic = Core.DamageType.Magic,
        }

        public int compareAbilityBaseVal;
        public ParamCalcInfo hpMaxCalc;             // 체력 -> 최대 HP 계산식
        public int aiThinkDelay;
        public int criticalMinChance;
        public int criticalMaxChance;
        public int criticalDamageRate;
        public int physicDamDefCompareRate;
        public int physicDamDefBaseRate;
        public int physicDamDefMaxRate;
        public int magicDamDefCompareRate;
        public int magicDamDefBaseRate;
        public int magicDamDefMaxRate;
        public int minDamStart;                     // 최소 데미지 비율
        public int damIncModRateByMinusDef;         // 방어력이 공격력보다 낮을 때 데미지 증가 비율
        public int damDecBaseRate;
        public int evadeMinChance;
        public int evadeAddChance;
        public int evadeMaxChance;
        public int aggroMaxPt;
        public int aggroHighBasePt;
        public int newTypeChance;
        public int newTypeMaxChance;
        public int newTypeConditionHpRate;
        public int newTypeAbilityIncRate;
        public int newTypeAbilityMaxIncRate;
        public int newTypeMaxTryCount;
        public int newTypeCheckDelay;
        public int fearRunawayMaxDist;
        public int fearMaxAccumCnt;
        public int magicAttrChainDecDamRate;        // 상대가 강한 속성일 때 데미지 감소 비율
        public int magicAttrChainIncDamRate;        // 상대가 약한 속성일 때 데미지 증가 비율
        public int specialAttrChainDecDamRate;
        public int specialAttrChainIncDamRate;
        public List<int> attackPriorityPointPerBattleType1 = new List<int>();   // 공격 우선순위 1단계: 전투 타입별 점수
        public List<int> attackPriorityPointPerBattleType2 = new List<int>();   // 공격 우선순위 2단계: 전투 타입별 점수
        public List<int> aggressionFallbackHpRatioPerStep = new List<int>();
        public int worldCellSize;
        public int worldGridWidth;
        public int worldGridHeight;
        public int fallbackCheckDelay;
        public int fallbackAfterMovePenaltyDelay;
        public int checkAndCancelLaunchedSkillDelay;
        public int battlePowerCalcParam1;           // 전투력: 공격력 가중치
        public int battlePowerCalcParam2;           // 전투력: 방어력 가중치
        public int battlePowerCalcParam3;           // 전투력: 최대 HP 가중치
        public int battlePowerCalcParam4;           // 전투력: 민첩, 감지력, 지력 가중치
        public int poisoningDamageRate;             // 중독 데미지: 최대 HP 대비 비율
        public int poisoningDamageDelay;
        public int blindAccuracyDebuffPt;
        public List<int> buffPriorityPointPerBattleType = new List<int>();
        public List<int> debuffPriorityPointPerBattleType = new List<int>();
        public int maxContinueNum;

        static int clamp(int val, int min, int max)
        {
            return Math.Max(min, Math.Min(max, val));
        }

        static int pointOf(List<int> table, int battleType)
        {
            if (battleType < 0 || battleType >= table.Count)
                return 0;

            return table[battleType];
        }

        #region HP, 능력치, 전투력
        public int calcHpForStamina(int stamina)
        {
            return hpMaxCalc.calcResultWithAbilities(stamina);
        }

        public int calcMaxHp(MonsterInfo info)
        {
            int hp = hpMaxCalc.calcResult(info);
            return hp + Global.MultRatio(hp, info.getAbility(MonsterAbilityType.MaxHpRate));
        }

        public MonsterHexagonAbilities calcHexagonAbilities(MonsterInfo info)
        {
            return new MonsterHexagonAbilities {
                battle = info.getPower(),
                stamina = info.getAbility(MonsterAbilityType.Stamina),
                defense = info.getAbility(MonsterAbilityType.Defense),
                intelligence = info.getAbility(MonsterAbilityType.Intelligence),
                perception = info.getAbility(MonsterAbilityType.Perception),
                agility = info.getAbility(MonsterAbilityType.Agility),
            };
        }

        public int calcMonsterBattlePower(MonsterInfo info)
        {
            MonsterHexagonAbilities hex = calcHexagonAbilities(info);
            int power = hex.battle * battlePowerCalcParam1
                + hex.defense * battlePowerCalcParam2
                + info.getMaxHp() * battlePowerCalcParam3
                + (hex.agility + hex.perception + hex.intelligence) * battlePowerCalcParam4;
            return power / Global.FloatRes;
        }

        // 전술에 배치된 몬스터들의 전투력 합계.
        public int calcTeamBattlePower(MonsterTeamInfo teamInfo, TeamTacticsInfo tactics)
        {
            int power = 0;
            if (tactics == null)
                return power;

            foreach (MonsterTacticsInfo personal in tactics.personal)
            {
                MonsterInfo info = teamInfo.findMonster(personal.monsterUid);
                if (info != null)
                    power += calcMonsterBattlePower(info);
            }
            return power;
        }

        public float calcMonsterAttackPower(MonsterInfo info, bool magical)
        {
            int atk;
            int rate;
            if (magical)
            {
                atk = info.getAbility(MonsterAbilityType.MagicAtk);
                rate = info.getAbility(MonsterAbilityType.AllMagicDamRate);
            }
            else
            {
                atk = Math.Max(info.getAbility(MonsterAbilityType.MeleeAtk), info.getAbility(MonsterAbilityType.RangeAtk));
                rate = info.getAbility(MonsterAbilityType.AllPhysicalDamRate);
            }
            return atk * (Global.FloatRes + rate) / (float)Global.FloatRes;
        }

        public float calcMoveSpeed(MonsterInfo info)
        {
            int rate = Global.FloatRes + info.getAbility(MonsterAbilityType.MoveSpdRate);
            return info.getDefaultMoveSpeed() * Math.Max(rate, 0) / (float)Global.FloatRes;
        }

        public int calcNewTypeAbilityIncRate(MonsterInfo info)
        {
            int rate = newTypeAbilityIncRate + info.getAbility(MonsterAbilityType.NewTypeAbilitIncRate);
            return Math.Min(rate, newTypeAbilityMaxIncRate);
        }
        #endregion

        #region 데미지
        public int calcCriticalChance(MonsterInfo attacker)
        {
            return clamp(attacker.getAbility(MonsterAbilityType.CriticalChance), criticalMinChance, criticalMaxChance);
        }

        public int calcCriticalDamage(MonsterInfo attacker, int damage)
        {
            return Global.MultRatio(damage, criticalDamageRate + attacker.getAbility(MonsterAbilityType.CriticalDamRate));
        }

        public int calcEvadeChance(MonsterInfo attacker, MonsterInfo target)
        {
            int chance = evadeAddChance + target.getAbility(MonsterAbilityType.EvadeChance) - attacker.getAbility(MonsterAbilityType.AccuracyChance);
            return clamp(chance, evadeMinChance, evadeMaxChance);
        }

        // 데미지는 [최소 데미지, 원래 데미지) 범위에서 랜덤으로 정해진다.
        public int calcMinDamage(MonsterInfo attacker, int damage)
        {
            return Math.Min(Global.MultRatio(damage, minDamStart), damage);
        }

        // 방어력(마법은 지력)과 방어율, 속성 상성으로 데미지를 조정한다.
        public int calcReducedDamageByDef(int atkAbilityType, MonsterInfo attacker, MonsterInfo target, int damageType, int damage, ref bool isStrongDmg, ref bool isWeakDmg)
        {
            bool isMagic = (damageType & (int)DamageType.Magic) != 0;
            int atk = (atkAbilityType >= 0) ? attacker.getAbility((MonsterAbilityType)atkAbilityType) : 0;
            int def = target.getAbility(isMagic ? MonsterAbilityType.Intelligence : MonsterAbilityType.Defense);

            if (def >= atk)
            {
                int compareRate = isMagic ? magicDamDefCompareRate : physicDamDefCompareRate;
                int decRate = (isMagic ? magicDamDefBaseRate : physicDamDefBaseRate)
                    + Global.MultRatio(Global.CalcRatio(def - atk, Math.Max(atk, 1)), compareRate);
                damage -= Global.MultRatio(damage, Math.Min(decRate, isMagic ? magicDamDefMaxRate : physicDamDefMaxRate));
            }
            else
            {
                damage += Global.MultRatio(damage, Global.MultRatio(Global.CalcRatio(atk - def, Math.Max(def, 1)), damIncModRateByMinusDef));
            }

            int defRate = target.getAbility(MonsterAbilityType.AllDefResRate) - attacker.getAbility(MonsterAbilityType.AllDefResIgnoreRate);
            if (isMagic)
                defRate += target.getAbility(MonsterAbilityType.AllMagicResRate) - attacker.getAbility(MonsterAbilityType.AllMagicResIgnoreRate);
            else
                defRate += target.getAbility(MonsterAbilityType.AllPhysicalDefRate) - attacker.getAbility(MonsterAbilityType.AllPhysicalDefIgnoreRate);
            if (defRate > 0)
                damage -= Global.MultRatio(damage, Math.Min(defRate, Global.FloatRes));

            // 속성 상성: X_Weak = X_Strong >> 1, X_Immune = X_Strong << 1
            int strong = MagicAttrType.GetStrongType(attacker.getMagicAttrType());
            if (isMagic && strong != MagicAttrType.None && strong != MagicAttrType.AllAttr)
            {
                int targetAttr = target.getMagicAttrType();
                if ((targetAttr & (strong >> 1)) != 0)
                {
                    isStrongDmg = true;
                    damage += Global.MultRatio(damage, magicAttrChainIncDamRate);
                }
                else if ((targetAttr & (strong | (strong << 1))) != 0)
                {
                    isWeakDmg = true;
                    damage -= Global.MultRatio(damage, magicAttrChainDecDamRate);
                }
            }

            return Math.Max(damage, 1);
        }

        // 대상이 반사하는 데미지.
        public int calcReflectDamage(MonsterInfo attacker, MonsterInfo target, int damageType, int damage)
        {
            bool isMagic = (damageType & (int)DamageType.Magic) != 0;
            int rate = target.getAbility(MonsterAbilityType.AllDamReflectRate)
                + target.getAbility(isMagic ? MonsterAbilityType.AllMagicDamReflectRate : MonsterAbilityType.AllPhysicalDamReflectRate);
            return rate > 0 ? Global.MultRatio(damage, rate) : 0;
        }

        // 대상이 흡수(HP 로 전환)하는 데미지.
        public int calcAbsorbDamage(MonsterInfo attacker, MonsterInfo target, int damageType, int damage)
        {
            bool isMagic = (damageType & (int)DamageType.Magic) != 0;
            int rate = target.getAbility(MonsterAbilityType.AllDamAbsorbRate)
                + target.getAbility(isMagic ? MonsterAbilityType.AllMagicDamAbsorbRate : MonsterAbilityType.AllPhysicalDamAbsorbRate);
            return rate > 0 ? Global.MultRatio(damage, rate) : 0;
        }

        public int calcPoisoningDamage(MonsterInfo target)
        {
            return Math.Max(Global.MultRatio(target.getMaxHp(), poisoningDamageRate), 1);
        }
        #endregion

        #region AI
        // 공격 우선순위 단계(0: 가장 가까운 적)의 전투 타입 점수가 높은 적, 같으면 가까운 적으로 타겟을 바꾼다.
        public bool shouldChangeTargetByAttackPriority(int battleType, float dist, int curBattleType, int curDist, int attackPriorityStep)
        {
            if (attackPriorityStep > 0)
            {
                List<int> table = (attackPriorityStep == 1) ? attackPriorityPointPerBattleType1 : attackPriorityPointPerBattleType2;
                int point = pointOf(table, battleType);
                int curPoint = (curBattleType < 0) ? -1 : pointOf(table, curBattleType);
                if (point != curPoint)
                    return point > curPoint;
            }
            return dist < curDist;
        }

        public int calcBuffPriortyPoint(int battleType)
        {
            return pointOf(buffPriorityPointPerBattleType, battleType);
        }

        public int calcDebuffPriortyPoint(int battleType)
        {
            return pointOf(debuffPriorityPointPerBattleType, battleType);
        }
        #endregion

        // 배틀 종료 후 몬스터의 전투 평가 점수 (0 ~ Global.MaxBattleScore). 참가 1점 + 팀 내 데미지, 피해 비중 + 킬/어시스트 + 지원.
        public int calcBattleScore(Monster member, MatchRecord record)
        {
            PersonalRecord personal = member.getRecord();
            string teamName = member.getTeam().getTeamInfo()._id;

            int score = 1;
            int teamDamage = teamValueOf(record.totalDamages, teamName);
            if (teamDamage > 0)
                score += personal.damage * 4 / teamDamage;
            int teamHarm = teamValueOf(record.totalHarms, teamName);
            if (teamHarm > 0)
                score += personal.harm * 2 / teamHarm;
            score += Math.Min(personal.kill + personal.assist, 2);
            if (personal.healCount + personal.buffCount + personal.blessCount > 0)
                score += 1;

            return Math.Min(score, Global.MaxBattleScore);
        }

        static int teamValueOf(List<MonsterTeamNameInt> values, string teamName)
        {
            MonsterTeamNameInt found = values.Find(v => v.name == teamName);
            return (found != null) ? found.value : 0;
        }
    }
}
