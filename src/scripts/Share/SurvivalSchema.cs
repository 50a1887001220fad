/*
 * Serializable survival-mode data. Rank rows hold a team's round and score, plus a rank used only
 * on the client. State info holds the uid, magic attribute, random seed, a State value, score,
 * per-round records and the current round.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using JsonFx.Json;

[System.Serializable]
public class SurvivalRankInfo
{
    public string teamName;
    public int round;
    public int score;
    /// <summary>
    /// rank is left out of JSON.
    /// </summary>
    [JsonIgnore]
    public int rank;
}

[System.Serializable]
public class SurvivalStateInfo
{
    // state 값
    public static class State
    {
        public const int Close = 1;
        public const int Open = 2;
        public const int Finished = 3;
    }

    public string survivalUid;

    public int magicAttrType;
    public int randSeed;

    public int state;               // OnGoing, Over
    public long lastStateUpdateTime; // END시 reward 확인 시간

    public int score;
    public List<int> records;
    public int round;

    // etc
    public SurvivalStateInfo()
    {
        // records starts as an empty list rather than null.
        this.records = new List<int>();
    }
}
