/*
 * Serializable world-boss data: the current boss state with battle counts, and one row per team in
 * the ranking.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using JsonFx.Json;

[System.Serializable]
public class WorldBossStateInfo
{
	// state 값
	public enum BossState
	{
		WAITING = 1,
		ACTIVE = 2,
		COMPLETED = 3,
	}

	/// <summary>
	/// Holds one of the BossState values as a plain int.
	/// </summary>
	public int state;
    public long lastStateUpdateTime;
	
    public string bossUid;
    public int bossType;

    public int score;
    public int battleRemainCount;
    public int battleLimitCount;
}

[System.Serializable]
public class WorldBossRankInfo
{
    public int score;
    public string teamName;
    public int battleRemainCount;
    /// <summary>
    /// rank is left out of JSON and is filled on the client.
    /// </summary>
    [JsonIgnore]
    public int rank;
}
