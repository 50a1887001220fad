/*
 * Defines serializable records for battle outcomes, raid state, monster rewards and collision map
 * layout, each built from or written to LitJson data. The static Create methods read fixed keys
 * from a JsonData object through explicit casts. CreateList and CollisionMapInfo.Load walk a JSON
 * array and call the per-element Create for each item in order. Load and WorldSize.Create first
 * parse a raw string with JsonMapper. Only BattleResultInfo and RaidStartInfo write JSON back out.
 */
using System.Collections.Generic;

using LitJson;

[System.Serializable]
public class MonsterReward {
	public int raceType; // monster race type
	public string uid; // monster uid

	public static MonsterReward Create(int _raceType, string _uid)
	{
		return new MonsterReward(){
			raceType = _raceType, 
			uid = _uid
		};
	}
	
	public static MonsterReward Create(JsonData json) {
		return new MonsterReward() {
			raceType = (int)json["raceType"],
			uid = (string)json["uid"],
		};
	}

	/// <summary>
	/// Builds one MonsterReward per array element and keeps the array order, so an empty array
	/// yields an empty list.
	/// </summary>
	public static List<MonsterReward> CreateList(JsonData json) {
		var datas = new List<MonsterReward>();
		for (int i = 0; i < json.Count; ++i) {
			datas.Add(Create(json[i]));
		}
		return datas;
	}
}

[System.Serializable]
public class BattleResultInfo {
	public int winTeamFlag;
    public int accumTick;

    /// <summary>
    /// Writes the two fields under the same key names that Create reads, so ToJson output can be
    /// fed back into Create.
    /// </summary>
    public JsonData ToJson()
    {
        JsonData json = new JsonData();
		json["winTeamFlag"] = winTeamFlag;
		json["accumTick"] = accumTick;

		return json;
    }

	public static BattleResultInfo Create(JsonData json) {
		var info = new BattleResultInfo () {
			 winTeamFlag = (int)json["winTeamFlag"],
			 accumTick = (int)json ["accumTick"],
		};
		return info;
	}
}

[System.Serializable]
public class RaidStartInfo {
    public int raidType;
	public int totalPoint;
	public int totalDamage;
    public int shield1;
    public int shield2;
    public int shield3;
    public int shield4;
    public int shield5;

	/// <summary>
	/// Maps a zero-based index onto the five numbered shield fields: 0 returns shield1 and 4
	/// returns shield5. Any other index, including negatives or 5, returns 0 rather than failing.
	/// </summary>
	public int GetShield(int idx) {
		if (idx == 0)
			return shield1;
		if (idx == 1)
			return shield2;
		if (idx == 2)
			return shield3;
		if (idx == 3)
			return shield4;
		if (idx == 4)
			return shield5;
		return 0;
	}
		
    /// <summary>
    /// Serializes all eight fields under their own names and returns the JSON text, not a JsonData
    /// object.
    /// </summary>
    public string ToJsonStr()
    {
        JsonData json = new JsonData();
        json["raidType"] = raidType;
        json["totalPoint"] = totalPoint;
        json["totalDamage"] = totalDamage;
        json["shield1"] = shield1;
        json["shield2"] = shield2;
        json["shield3"] = shield3;
        json["shield4"] = shield4;
        json["shield5"] = shield5;
        return json.ToJson(false, true);
    }
}

[System.Serializable]
public class RaidResultInfo {
	public int winTeamFlag;
	public int accumTick;
	public int addPoint;
	public int addDamage;
	public int decShield1;
	public int decShield2;
	public int decShield3;
	public int decShield4;
	public int decShield5;

    /// <summary>
    /// Reads nine fixed keys by exact name, one per field.
    /// </summary>
    public static RaidResultInfo Create(JsonData json) {
        RaidResultInfo info = new RaidResultInfo()
        {
			winTeamFlag = (int)json ["winTeamFlag"],
			accumTick = (int)json ["accumTick"],
			addPoint = (int)json ["addPoint"],
			addDamage = (int)json ["addDamage"],
			decShield1 = (int)json ["decShield1"],
			decShield2 = (int)json ["decShield2"],
			decShield3 = (int)json ["decShield3"],
			decShield4 = (int)json ["decShield4"],
			decShield5 = (int)json ["decShield5"],
        };
        return info;
    }
}

[System.Serializable]
public class ColosseumResultInfo {
	public int score;
	public int accumTick;
	public int winTeamFlag;

	/// <summary>
	/// ColosseumResultInfo, SurvivalResultInfo and WorldBossResultInfo share the same three fields
	/// and read the same three keys.
	/// </summary>
	public static ColosseumResultInfo Create(JsonData json) {
		var info = new ColosseumResultInfo () {
			score = (int)json ["score"],
			accumTick = (int)json ["accumTick"],                                
			winTeamFlag = (int)json ["winTeamFlag"],
		};
		return info;
	}
}

[System.Serializable]
public class SurvivalResultInfo {
	public int score;
	public int accumTick;
	public int winTeamFlag;

	public static SurvivalResultInfo Create(JsonData json) {
		var info = new SurvivalResultInfo () {
			score = (int)json ["score"],
			accumTick = (int)json ["accumTick"],                                
			winTeamFlag = (int)json ["winTeamFlag"],
		};
		return info;
	}
}

[System.Serializable]
public class WorldBossResultInfo {
	public int score;
	public int accumTick;
	public int winTeamFlag;

	public static WorldBossResultInfo Create(JsonData json) {
		var info = new WorldBossResultInfo () {
			score = (int)json ["score"],
			accumTick = (int)json ["accumTick"],                                
			winTeamFlag = (int)json ["winTeamFlag"],
		};
		return info;
	}
}

[System.Serializable]
public class CollisionGridInfo {
	public int id;
	public int x;
	public int y;

	public static CollisionGridInfo Create(JsonData json) {
		var info = new CollisionGridInfo () {
			id = (int)json ["id"],
			x = (int)json ["x"],
			y = (int)json ["y"],
		};
		return info;
	}
}

[System.Serializable]
public class CollisionMapInfo {
	/// <summary>
	/// readonly stops the list from being replaced but not from being filled, which is how Load
	/// adds entries in JSON order.
	/// </summary>
	public readonly List<CollisionGridInfo> grids = new List<CollisionGridInfo>();

	/// <summary>
	/// Expects a top-level object with a "grids" array, and each entry becomes one
	/// CollisionGridInfo through its Create.
	/// </summary>
	public static CollisionMapInfo Load(string str) {
		JsonData json = JsonMapper.ToObject(str);
		JsonData gridsJson = json["grids"];
		var info = new CollisionMapInfo();
		for (int i = 0; i < gridsJson.Count; ++i) {
			info.grids.Add(CollisionGridInfo.Create(gridsJson[i]));
		}
		return info;
	}
}

[System.Serializable]
public class WorldSize {
	public int gridWidth;
	public int gridHeight;

	/// <summary>
	/// Parses the string itself and reads only gridWidth and gridHeight.
	/// </summary>
	public static WorldSize Create(string str) {
		JsonData json = JsonMapper.ToObject(str);
		var size = new WorldSize () {
			gridWidth = (int)json ["gridWidth"],
			gridHeight = (int)json ["gridHeight"],
		};
		return size;
	}
}
