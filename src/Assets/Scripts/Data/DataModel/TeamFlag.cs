namespace Core {
    // 배틀 월드의 진영. MonsterTeam.getTeamFlag() 값.
    public enum TeamFlag
    {
        None = -1,
        red = 0,
        blue = 1,
    }
}
