namespace Core
{
    ///<summary>
    ///몬스터 능력치 타입.
    ///</summary>
    public enum MonsterAbilityType
    {
        /// <summary>
        /// Invalid is another name for None (-1), which lies below every range.
        /// </summary>
        None = -1,
        Invalid = None,

        //기본 베이스 능력치.
        BaseAbilityStart = 0,
        /// <summary>
        /// Start and end markers here are inclusive. Base abilities run from 0 (Stamina) to 8
        /// (Intelligence), and battle abilities from 4 (MeleeAtk) to 7 (Heal).
        /// </summary>
        Stamina = 0,                        //체력
        Defense,                            //방어력
        Agility,                            //민첩
        Perception,                         //감지력

        //기본 전투 능력치.
        BattleAbilityStart,
        MeleeAtk = BattleAbilityStart,      //근접 공격력
        RangeAtk,                           //원거리 공격력
        MagicAtk,                           //마법 공격력
        Heal,                               //치유력
        /// <summary>
        /// A battle ability added after Heal must also become BattleAbilityEnd, or it falls outside
        /// the battle range.
        /// </summary>
        BattleAbilityEnd = Heal,

        /// <summary>
        /// Intelligence takes 8, one past BattleAbilityEnd. It is a base ability but not a battle
        /// ability.
        /// </summary>
        Intelligence,       //지력

        BaseAbilityEnd = Intelligence,

        //확장 능력치.
        ExAbilityStart = 14,

        /// <summary>
        /// Pinned to 14, which leaves 9 to 13 unused.
        /// </summary>
        NewTypeAbilitIncRate = 14,          //특수 능력 증가율
        FearSucChance,                      //공포 성공 확률
        FearDefChance,                      //공포 저항 확률
        SilenceSucChance,                   //침묵 성공 확률
        SilenceDefChance,                   //침묵 저항 확률
        StunSucChance,                      //기절 성공 확률
        StunDefChance,                      //기절 저항 확률
        BlindSucChance,                     //암흑 성공 확률
        BlindDefChance,                     //암흑 저항 확률
        FrozenSucChance,                    //빙결 성공 확률
        FrozenDefChance,                    //빙결 저항 확률
        PoisoningSucChance,                 //중독 성공 확률
        PoisoningDefChance,                 //중독 저항 확률
        AllPhysicalDamRate,                 //전체 물리 데미지 배율
        AllMagicDamRate,                    //전체 마법 데미지 배율
        CriticalChance,                     //크리티컬 확률
        EvadeChance,                        //회피 확률
        NewTypeChance,                      //특수 능력 발동 확률
        AllPhysicalDefIgnoreRate,           //전체 물리 방어 무시율
        AllPhysicalDefRate,                 //전체 물리 방어율
        AllMagicResIgnoreRate,              //전체 마법 저항 무시율
        AllMagicResRate,                    //전체 마법 저항율
        MaxHpRate,                          //최대 체력 증감율
        DefaultActionDelayRate,             //기본 행동 딜레이 증감 (높을수록 늦게 행동함)
        CriticalDamRate,                    //크리티컬 데미지 증감율
        AngerSucChance,                     //분노 성공 확률
        AngerDefChance,                     //분노 저항 확률
        HealAmtRate,                        //힐 증감율
        MoveSpdRate,                        //이동 속도 증감율
        AllPhysicalDamReflectRate,          //전체 물리 피해 반사율
        AllMagicDamReflectRate,             //전체 마법 피해 반사율
        AllPhysicalDamAbsorbRate,           //전체 물리 피해 흡혈율
        AllMagicDamAbsorbRate,              //전체 마법 데미지 흡혈율
        AccuracyChance,                     //명중 성공 확률
        AllDamRate,                         //전체 피해 증감율
        AllDefResRate,                      //전체 방어 저항율
        AllDamReflectRate,                  //전체 피해 반사율
        AllDamAbsorbRate,                   //전체 피해 흡혈율
        AllDefResIgnoreRate,                //전체 방어 무시율
        AllAbnormalStateDefChance,          //이상 상태 방어 확률 (무조건 막음)

        /// <summary>
        /// ExAbilityEnd is 53. Abilities appended after AllAbnormalStateDefChance must move it.
        /// </summary>
        ExAbilityEnd = AllAbnormalStateDefChance,

        /// <summary>
        /// MaxCount is 54, so an array sized by it has 54 slots, including the unused 9 to 13.
        /// </summary>
        MaxCount,
    }
}
