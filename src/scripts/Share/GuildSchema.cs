/*
 * Serializable guild data: skills, members, join requesters, a gold box with its change records,
 * and the guild itself with scores and ranks. The constructors create empty lists and a gold box,
 * so these members are never null on a new object.
 */
using LitJson;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class GuildSkillSchema
{
    public int skillType;
    public int level;
}

[System.Serializable]
public class GuildMemberInfo
{
    public string teamName;
    public int level;
    public int teamBattlePower;
    public AvatarSchema avatar;
    public int avatarLevel;
    public int avatarBattlePower;
    public long lastPlayDate;
    public int roleType;
}

[System.Serializable]
public class GuildMemberRequesterSchema
{
    public long reqDate;
    public string teamName;
}

[System.Serializable]
public class GuildGoldBoxRecordSchema
{
    public long recDate;
    public string teamName;
    public int change;
}

[System.Serializable]
public class GuildGoldBoxSchema
{
    public int gold;
    public List<GuildGoldBoxRecordSchema> recordList;

    public GuildGoldBoxSchema()
    {
        this.recordList = new List<GuildGoldBoxRecordSchema>();
    }

    public void sort()
    {
        // Sorts by descending recDate, newest first. For example, records dated 5 and 9 end up as
        // 9 then 5.
        this.recordList.Sort((a, b) =>
        {
            if (a.recDate < b.recDate)
                return 1;
            if (a.recDate > b.recDate)
                return -1;
            return 0;
        });
    }
}

[System.Serializable]
public class GuildSchema
{
    public enum CreateOption
    {
        Basic, Full, List
    }

    public string _id;
    public long createDate;
    public int markType;
    public string notice;
    public int joinType;
    public int joinReqLevel;
    public int numMembers;
    public int numMemberRequesters;
    public List<GuildSkillSchema> guildSkillList;
    public GuildGoldBoxSchema goldBox;
    public int weeklyScore;
    public int totalScore;
    public int numCastle;
    public List<int> unlockGuildMarkTypes;
    public bool joinRequested;
    public int guildCoin;

    public int weeklyRank;
    public int totalRank;
    public int totalGuildNum;

    public GuildSchema()
    {
        this.guildSkillList = new List<GuildSkillSchema>();
        this.goldBox = new GuildGoldBoxSchema();
        this.unlockGuildMarkTypes = new List<int>();
        // -1 marks a rank or guild count that is not yet known.
        this.weeklyRank = -1;
        this.totalRank = -1;
        this.totalGuildNum = -1;
    }

    public GuildSkillSchema findSkill(int skillType)
    {
        foreach (GuildSkillSchema skillInfo in guildSkillList)
        {
            if (skillInfo.skillType == skillType)
            {
                return skillInfo;
            }
        }

        // findSkill never returns null. A missing skill type is added at level 1, so a lookup can
        // grow guildSkillList. Later calls for the same type return that same instance.
        GuildSkillSchema newSchema = new GuildSkillSchema()
        {
            skillType = skillType,
            level = 1
        };
        guildSkillList.Add(newSchema);

        return newSchema;
    }
}
