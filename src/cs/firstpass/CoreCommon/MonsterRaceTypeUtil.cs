namespace Core
{

// MonsterRaceType 의 번호 구간으로 종족 종류와 그룹을 판별한다.
public static class MonsterRaceTypeUtil
{
    static bool inRange (int raceType, MonsterRaceType begin, MonsterRaceType end)
    {
        return (int)begin <= raceType && raceType < (int)end;
    }
    
    // 야생몹 (신 종족 + 보스몹). 레이드, 월드 보스, 제물 몹은 제외.
    public static bool IsWildMob (int raceType)
    {
        return inRange(raceType, MonsterRaceType.LittleMalabu, MonsterRaceType.Max_NormalWildMob);
    }
    
    public static bool IsRaidMob (int raceType)
    {
        return inRange(raceType, MonsterRaceType.Burtren, MonsterRaceType.Max_RaidWildMob);
    }
    
    public static bool IsWorldBoss (int raceType)
    {
        return inRange(raceType, MonsterRaceType.Dragon, MonsterRaceType.Max_WorldBossMob);
    }
    
    // 강화 던전 몹.
    public static bool IsStrengthenMob (int raceType)
    {
        return inRange(raceType, MonsterRaceType.Strengthen_Kobolt_G1, MonsterRaceType.Max_StrengthenMob);
    }
    
    // 진급 던전 몹.
    public static bool IsEvolutionMob (int raceType)
    {
        return inRange(raceType, MonsterRaceType.Evolution_Kobolt_G1, MonsterRaceType.Max_EvolutionMob);
    }
    
    // 강화/진급 재료로 바치는 몹.
    public static bool IsOfferingMob (int raceType)
    {
        return IsStrengthenMob(raceType) || IsEvolutionMob(raceType);
    }
    
    // Group_XXX 값 (종족 번호 100 단위의 바로 앞 번호).
    public static bool isGroupType (int raceType)
    {
        return raceType > 0 && raceType % 100 == 99;
    }
    
    public static int getGroupType (int raceType)
    {
        if (raceType < (int)MonsterRaceType.Group_MaskMan) {
            return (int)MonsterRaceType.Group_Goblin;
        }
        return raceType - (raceType + 1) % 100;
    }
    
    // raceType 이 그룹 groupType 에 포함된다.
    public static bool checkIsInGroup (int raceType, int groupType)
    {
        return getGroupType(raceType) == groupType;
    }
    
    // 종족 제한 체크 (완전 일치, 전체 종족, 그룹 제한).
    public static bool isCompatible (int raceType, int reqRaceType)
    {
        if (raceType == reqRaceType || reqRaceType == (int)MonsterRaceType.AllRace) {
            return true;
        }
        return isGroupType(reqRaceType) && checkIsInGroup(raceType, reqRaceType);
    }
}
}
