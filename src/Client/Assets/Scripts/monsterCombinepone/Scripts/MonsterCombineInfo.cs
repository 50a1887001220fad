/*
 * One combine recipe: the race it produces, plus parallel lists that pair each required race with
 * its grade by index.
 */
using System.Collections.Generic;
public class MonsterCombineInfo
{
    public int id;
    public int targetRaceId;
    public List<int> needRaceIDs;
	public List<int> needGrades;

    public MonsterCombineInfo()
    {
        id = 0;
        targetRaceId = 0;
        needRaceIDs = new List<int>();
        needGrades = new List<int>();
    }

}
