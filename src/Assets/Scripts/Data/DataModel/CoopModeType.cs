namespace Core {
    /*
        단체전 대응 모드 정보
    */
    public enum CoopModeType
    {
        Single,

        WithMonsterHelper,

        WithTeamHelper,

        WithRaidHelper,

        /// <summary>
        /// Max equals the number of modes (4), so it works as a count or loop bound.
        /// </summary>
        Max
    }
}
