/*
 * Numbers item icons in bands of hundreds: equipment below 100, soul stones from 200, enhancement
 * materials from 300, blueprints from 400, runes from 420, experience potions from 500, boxes from
 * 1000 and element materials from 2000. In the 300 band the tens digit picks the substance and the
 * unit digit the tier, so Material_Ore4 is 320 + 3 = 323. Each value is explicit, so a new member
 * can go anywhere without shifting existing codes.
 */
namespace Core { 
    public enum ItemIconType
    {
        // [ 무기 ]
        Bible               = 1,
        Bow                 = 2,
        Gun                 = 3,
        HeavyArmor          = 4,
        LightArmor          = 5,
        Jacket              = 6,
        Mace                = 7,
        Marble              = 8,  // 조약돌
        Necklace            = 9,
        Ring                = 10,
        Robe                = 11,
        
        /// <summary>
        /// No member has a value from 12 to 17, so a cast such as (ItemIconType)12 yields an
        /// unnamed value whose ToString() is just "12".
        /// </summary>
        Sword               = 18, 
        Wand                = 19,
        Claw                = 20,
        Spear               = 21,
        Glove               = 22,
        Stick               = 23, 
        Shield              = 24,  // 방패

        

        // [ 소울 스톤 ]
        FocusStone          = 200,
        HealStone           = 201,
        LuckStone           = 202,
        PowerStone          = 203,
        ShieldStone         = 204,
        SpellStone          = 205,
        
        // [ 강화 재료 ]
        Material_Bone1          = 300,
        Material_Bone2          = 301,
        Material_Bone3          = 302,
        Material_Herb1          = 310,
        Material_Herb2          = 311,
        Material_Herb3          = 312,
        Material_Ore1           = 320,
        Material_Ore2           = 321,
        Material_Ore3           = 322,
        Material_Ore4           = 323,
        Material_Ore5           = 324,
        Material_Diamond1       = 330,
        Material_Mithril1       = 340,
        Material_Silver1        = 350,
        Material_Gold1          = 360,
        Material_Wood1          = 370,

        // [ 장비 창조 재료 ]
        BluePrint_Bible         = 400,
        /// <summary>
        /// Blueprints follow the equipment list, but not by a fixed offset: Bible 1 maps to 400 and
        /// Robe 11 to 410, yet Sword 18 maps to 411, and Accessory and Group sit between Glove and
        /// Stick.
        /// </summary>
        BluePrint_Bow           = 401,
        BluePrint_Gun           = 402,
        BluePrint_HeavyArmor    = 403,
        BluePrint_LightArmor    = 404,
        BluePrint_Jacket        = 405,
        BluePrint_Mace          = 406,
        BluePrint_Marble        = 407,
        BluePrint_Necklace      = 408,
        BluePrint_Ring          = 409,
        BluePrint_Robe          = 410,
        BluePrint_Sword         = 411,
        BluePrint_Wand          = 412,
        BluePrint_Claw          = 413,
        BluePrint_Spear         = 414,
        BluePrint_Glove         = 415,
        BluePrint_Accessory     = 416,
        BluePrint_Group         = 417,
        BluePrint_Stick         = 418,
        BluePrint_Shield        = 419,
        
        // [ 룬 ]
        Rune_A_N                = 420,
        /// <summary>
        /// The tens digit selects the rune set (A at 42x, B at 43x, C at 44x) and the unit digit
        /// the N, M, R, E suffix; experience potions reuse that suffix order at 500 to 503.
        /// </summary>
        Rune_A_M                = 421,
        Rune_A_R                = 422,
        Rune_A_E                = 423,
        Rune_B_N                = 430,
        Rune_B_M                = 431,
        Rune_B_R                = 432,
        Rune_B_E                = 433,
        Rune_C_N                = 440,
        Rune_C_M                = 441,
        Rune_C_R                = 442,
        Rune_C_E                = 443,

        // [ 경험치 물약 ]
        ExpPotion_N             = 500,
        ExpPotion_M             = 501,
        ExpPotion_R             = 502,
        ExpPotion_E             = 503,
        
        // [ 박스 ]
        BoxItem                 =  1000,
        BoxMonster              =  1001,
        BoxEnergy               =  1002,
        BoxGold                 =  1003,
        BoxCrystal              =  1004,
        BoxHonorPoint           =  1005,
        
        /// <summary>
        /// Element materials use 2000 + 100 × element index + (tier − 1), with elements in
        /// DamageType's Fire, Ice, Lightning, Poison, Holy, Dark order, so Material_Holy2 is 2000 +
        /// 400 + 1 = 2401.
        /// </summary>
        Material_Fire1          = 2000,
        Material_Fire2          = 2001,
        Material_Fire3          = 2002,

        Material_Ice1           = 2100,
        Material_Ice2           = 2101,
        Material_Ice3           = 2102,

        Material_Lightning1     = 2200,
        Material_Lightning2     = 2201,
        Material_Lightning3     = 2202,

        Material_Poison1        = 2300,
        Material_Poison2        = 2301,
        Material_Poison3        = 2302,

        Material_Holy1          = 2400,
        Material_Holy2          = 2401,
        Material_Holy3          = 2402,

        Material_Dark1          = 2500,
        Material_Dark2          = 2501,
        Material_Dark3          = 2502,
    }
}
