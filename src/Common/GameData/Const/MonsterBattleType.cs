namespace Core
{
    ///<summary>
    ///전투력 타입.
    ///</summary>
    public enum MonsterBattleType
    {
        Tanker_Physical = 0,            /** 탱커_물리*/
        Tanker_Magic,                   /** 탱커_마법*/
        Dealer_Physical_Melee,          /** 공격수_물리_근거리*/
        Dealer_Physical_Range,          /** 공격수_물리_원거리*/
        Dealer_Magic,                   /** 공격수_마법*/
        Supporter_Physical_Melee,       /** 서포터_물리_근거리*/
        Supporter_Physical_Range,       /** 서포터_물리_원거리*/
        Supporter_Magic,                /** 서포터_마법*/

        /// <summary>
        /// MaxCount is 8 and counts the types 0 to 7.
        /// </summary>
        MaxCount,
        None = -1,

        Tanker_Melee = Tanker_Physical, /** 탱커_근거리 (=물리)*/
        /// <summary>
        /// Normal shares 2 with Dealer_Physical_Melee. default(MonsterBattleType) is still
        /// Tanker_Physical (0).
        /// </summary>
        Normal = Dealer_Physical_Melee, /** 보통 (정보가 없을 때)*/
        Max = MaxCount,
    }
}
