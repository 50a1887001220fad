/*
 * Lazily created singleton holding the combine recipes. The first Instance access runs the
 * constructor, which loads the server's mixed-monster JSON through API.Instance and turns each
 * entry of its "mixedMonster" array into a MonsterCombineInfo. The list is filled only there.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;
using LitJson;

public class MonsterCombineData
{
	private static MonsterCombineData _instance;
	private List<MonsterCombineInfo> _combineList = new List<MonsterCombineInfo>();
	
    public MonsterCombineData()
    {
        InitCombineData();
    }
	public List<MonsterCombineInfo> CombineList {get {return _combineList;}}
    
    public static MonsterCombineData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new MonsterCombineData();
            }
            return _instance;
        }
    }
    
    private void InitCombineData()
    {
        string jsStr = API.Instance.loadServerMixedMonsterInfo();

        int jsStrLength = jsStr.Length;
        JsonData jsonMap = JsonMapper.ToObject(jsStr);
        JsonData combineListJs = jsonMap.OptArray("mixedMonster");

        // When OptArray gives null, the recipe list stays empty.
        if (combineListJs != null)
        {
            for (int i = 0, length = combineListJs.Count; i < length; i++)
            {
                MonsterCombineInfo combineInfo = CreateCombineInfo(combineListJs[i]);
                CombineList.Add(combineInfo);   
            }
        }
    }
    private MonsterCombineInfo CreateCombineInfo(JsonData jsondata)
    {
        if (jsondata == null)
        {
            return null;
        }

        MonsterCombineInfo info = new MonsterCombineInfo();

        // "monsterGain" names the race the recipe produces. Each "monster" entry adds its raceType
        // and grade at the same index of the two need lists, so entries {raceType 5, grade 2} and
        // {raceType 7, grade 3} give needRaceIDs [5,7] and needGrades [2,3].
        info.id = (int)jsondata["id"];
        info.targetRaceId = (int)jsondata["monsterGain"];

        JsonData monsters = jsondata.OptArray("monster");
        if (monsters != null)
        {
            for (int i = 0, length = monsters.Count; i < length; i++)
            {
                info.needRaceIDs.Add((int)monsters[i]["raceType"]);
                info.needGrades.Add((int)monsters[i]["grade"]);
            }
        }

        return info;
    }
}
