/*
 * Serializable raid data: participants with scores, five shield values addressed by index, a
 * team-name lookup, and a comparison that ranks participants.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class RaidParticipantSchema
{
    public string teamName;
    public int score;
    public bool rewardCompleted;
    public int battleRemainCount; // 소탕전 횟수

    public static int comparison(RaidParticipantSchema a, RaidParticipantSchema b)
    {
        // Orders by descending score, so higher scores sort first; equal scores return 0.
        if (a.score < b.score)
            return 1;

        if (a.score > b.score)
            return -1;

        return 0;
    }
}

[System.Serializable]
public class RaidSchema
{
    public string _id;
    public int raidType;
    public string creator;
    public long clearLimitTime;
    public List<RaidParticipantSchema> participants;
    public int totalPoint;
    public int totalDamage;
    
    public int shield1;
    public int shield2;
    public int shield3;
    public int shield4;
    public int shield5;

    public int maxNumParticipants;
    public int decEnergyAmount;
    public int battleLimitCount; // 소탕전 최대 횟수

    public RaidSchema()
    {
        this.participants = new List<RaidParticipantSchema>();
    }

    /// <summary>
    /// Indices 0 to 4 map to shield1 through shield5. Any other index reads 0.
    /// </summary>
    public int getShield(int idx)
    {
        if ( idx == 0 )
            return shield1;
        if ( idx == 1 )
            return shield2;
        if ( idx == 2 )
            return shield3;
        if ( idx == 3 )
            return shield4;
        if ( idx == 4 )
            return shield5;
        return 0;
    }

    /// <summary>
    /// Out-of-range indices change nothing.
    /// </summary>
    public void setShield(int idx , int amt)
    {
        if ( idx == 0 )
            shield1 = amt;
        if ( idx == 1 )
            shield2 = amt;
        if ( idx == 2 )
            shield3 = amt;
        if ( idx == 3 )
            shield4 = amt;
        if ( idx == 4 )
            shield5 = amt;
    }
    
    public RaidParticipantSchema find(string teamName)
    {
        // Returns the first participant with that team name, or null.
        foreach( RaidParticipantSchema info in participants )
        {
            if ( info.teamName == teamName )
                return info;
        }

        return null;
    }
}
