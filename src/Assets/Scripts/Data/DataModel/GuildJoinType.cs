namespace Core {
    public enum GuildJoinType
    {
        Public = 1,

        Private,

        /// <summary>
        /// Free and Auto alias Public (1) and Private (2) and are the same values.
        /// </summary>
        Free = Public,      // 조건(레벨)만 맞으면 가입
        Auto = Private      // 가입 신청 불가
    }

    public enum GuildRoleType
    {
        /// <summary>
        /// Role values are explicit and non-contiguous (1, 2, 10, 20), so they are not dense
        /// indexes.
        /// </summary>
        None = 0,
        Master = 1,
        SubMaster = 2,
        Captain = 10,
        Normal = 20
    }

    public enum GuildSkillType
    {
        None = 0,
        CastleWall = 1,     // 성벽 useparam1(체력) 
        GoldBox = 2,        // 금고 useparam1(횟수)
        Catapult = 3,       // 투석기 useparam1(데미지)
        Barricade = 4       // 방책 useparam1(시간초)
    }
}
