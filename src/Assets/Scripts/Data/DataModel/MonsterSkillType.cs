namespace Core {
    // 몬스터 스킬 번호. SkillTable 의 키이자 SkillInfo.type 값.
    public enum MonsterSkillType
    {
        None = -1,

        // 통솔(리더) 스킬: 아군 전체의 능력치 배율을 올린다.
        Leader_IncAllPhysicalDamRate = 10001,   // 전체 물리 데미지 배율
        Leader_IncAllMagicDamRate = 10002,      // 전체 마법 데미지 배율
        Leader_IncAllPhysicalDefRate = 10003,   // 전체 물리 방어율
        Leader_IncAllMagicResRate = 10004,      // 전체 마법 저항율
    }
}
