/*
 * Serializable record of a guild's name, score and rank.
 */
using UnityEngine;
using System;
using JsonFx.Json;

[System.Serializable]
public class GuildRankInfo
{
    public string guildName;
    public int score;
    /// <summary>
    /// JsonFx skips rank when reading or writing JSON.
    /// </summary>
    [JsonIgnore]public int rank;
}
