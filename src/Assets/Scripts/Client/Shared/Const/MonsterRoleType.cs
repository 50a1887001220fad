namespace Core
{
    ///<summary>
    ///몬스터 역할 타입.
    ///</summary>
    public enum MonsterRoleType
    {
        /// <summary>
        /// Real roles run from 0 to 22, and MaxCount (23) counts them. default(MonsterRoleType) is
        /// Defender, not None.
        /// </summary>
        Defender        = 0,                    //디펜더(방어 역할)
        Assassin        = 1,                    //어쌔신(암살자)
        Warrior         = 2,                    //워리어(전사 역할)
        Healer          = 3,                    //힐러(힐러 역할)
        Bard            = 4,                    //바드(유틸형)
        Sniper          = 5,                    //스나이퍼
        Archer          = 6,                    //아쳐
        Wizard          = 7,                    //위저드(마법사 역할)
        Thief           = 8,                    //시프(도둑 역할)
        StickMan        = 9,                    //스틱맨(범용 역할)

        Fighter         = 10,                   //파이터(전사 역할)
        SwordMan        = 11,                   //소드맨(Fighter상위)
        ShieldMan       = 12,                   //쉴드맨(Defender상위)
        Summoner        = 13,                   //소환사(마법 역할)
        NewDefender     = 14,                   //New디펜더(방어 역할)
        NewWarrior      = 15,                   //New 워리어(전사 역할)
        BigSwordMan     = 16,                   //빅 소드맨(New Fighter상위)
        NewHealer       = 17,                   //New 힐러(힐러 역할)
        NewArcher       = 18,                   //New 아쳐(NewWarrior상위)
        ShortSwordMan   = 19,                   //숏 소드맨(New Fighter상위)
        WizardImp       = 20,                   //위저드 임프
        WhipMan         = 21,                   //채찍맨(NewFighter 상위)
        NewSwordMan     = 22,                   //New 소드맨(NewWarrior 상위)

        MaxCount        = 23,

        //다른 이름 (같은 역할)
        Tank            = Defender,
        /// <summary>
        /// These aliases share values with roles above, so ToString may return either name, and a
        /// switch cannot list both as cases.
        /// </summary>
        Shielder        = ShieldMan,
        Magician        = Wizard,
        Pastor          = Healer,

        //이 게임의 몬스터에는 없는 역할 (예전 역할표)
        Knight          = 100,
        /// <summary>
        /// Legacy roles, from Knight 100 to Mystic 111, lie above MaxCount and outside the 0 to 22
        /// range.
        /// </summary>
        Melee           = 101,
        Buffer          = 102,
        Debuffer        = 103,
        Special         = 104,
        Leader          = 105,
        Invader         = 106,
        Smasher         = 107,
        Crusher         = 108,
        Hitter          = 109,
        Striker         = 110,
        Mystic          = 111,

        /// <summary>
        /// GroupBegin and BladeAtkGroup share 1000. Weapon groups run from 1000 to 1008 and armor
        /// groups from 1100 to 1103, with melee and ranged following at 1104 and 1105.
        /// </summary>
        GroupBegin      = 1000,
        BladeAtkGroup   = 1000,                 //블레이드 공격 그룹
        BluntAtkGroup   = 1001,                 //블런트 공격 그룹
        SpearAtkGroup   = 1002,                 //창 공격 그룹
        HandAtkGroup    = 1003,                 //맨몸 공격 그룹
        BowAtkGroup     = 1004,                 //활 공격 그룹
        GunAtkGroup     = 1005,                 //총 공격 그룹
        MagicAtkGroup   = 1006,                 //마법 공격 그룹
        HealGroup       = 1007,                 //치료 그룹
        SwordGroup      = 1008,                 //검 그룹

        HeavyArmorGroup = 1100,                 //중갑 그룹
        LightArmorGroup = 1101,                 //경갑 그룹
        JacketGroup     = 1102,                 //자켓 그룹
        RobeGroup       = 1103,                 //로브 그룹

        MeleeAtkGroup   = 1104,                 //근거리 공격 그룹
        RangeAtkGroup   = 1105,                 //원거리 공격 그룹

        /// <summary>
        /// All is 9999 and None is -1, both outside every other range.
        /// </summary>
        All             = 9999,                 //전체
        None            = -1,                   //없음
    }
}
