/*
 * Serializable roulette data: a price and the units it can produce. Each unit has a chance out of
 * 10000 and uses -1 for an unset grade, race, role or item type.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UnitInfo
{
    public int chance;      //! 확률 = chance/10000
    public int grade;
    public int raceType;
    public int roleType;
    public int itemType;

    public UnitInfo()
    {
        grade = -1;
        raceType = -1;
        roleType = -1;
        itemType = -1;
    }
};

[Serializable]
public class RouletteInfo
{
    public List<UnitInfo> units;         //! 생성 가능 유닛들.
    public int price;                    //! 돌림판 가격

    public RouletteInfo()
    {
        units = new List<UnitInfo>();        
    }
};
