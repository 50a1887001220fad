namespace Core {
    // 캐시 상점 설계도 뽑기의 룰렛 종류 (rouletteType 값).
    public enum BluePrintType
    {
        PlayingTanks = 1,
        Booster = 2,
        Weapon = 3,
    }
}
