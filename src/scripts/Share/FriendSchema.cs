/*
 * Serializable friend and helper data. Some values sit in Obscured private fields and are exposed
 * as plain int, long or string properties through implicit conversion. HelperInfo.isInCoolTime
 * measures the server ticks since the last help against a mentor or helper delay from the balance
 * parameters. FriendSchema recognises a dummy entry by a fixed name and shows a fixed display name
 * for it. dummy builds such an entry.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using JsonFx.Json;

using Core;

[System.Serializable]
public class AvatarSchema
{
    private ObscuredString _monsterUid;
    private ObscuredInt _raceType;
    private ObscuredInt _roleType;
	private ObscuredInt _grade;
	
    public AvatarSchema()
    {
        _monsterUid = string.Empty;
        // A race of -1 marks no avatar monster, while role and grade start at 0.
        _raceType = -1;
        _roleType = 0;
        _grade = 0;
    }

    public string monsterUid
    {
        get { return _monsterUid; }
        set { _monsterUid = value; }
    }

    public int raceType
    {
        get { return _raceType; }
        set { _raceType = value; }
    }

    public int roleType
    {
        get { return _roleType; }
        set { _roleType = value; }
    }
	
	public int grade
    {
		get { return _grade; }
		set { _grade = value; }
	}

    // 유닛 프리셋(OGPresetDB)을 찾는 키: 아바타 몬스터의 종족
    [JsonIgnore]
    public int unitId
    {
        get { return _raceType; }
    }
}

[System.Serializable]
public class HelperInfo
{
    private ObscuredInt _teamLevel;
    private ObscuredInt _avatarLevel;
    private ObscuredLong _lastHelpTime;

	public string teamName;
	public int teamBattlePower;
    public AvatarSchema avatar;
	public int avatarBattlePower;
	
    public bool isHandShake;
	public bool isAdventurer;
    [JsonIgnore]
    public bool isNew;

    public HelperInfo()
    {
        _teamLevel = 0;
        _avatarLevel = 0;
        _lastHelpTime = 0;
    }
	
	public int teamLevel
    {
		get { return _teamLevel; }
		set { _teamLevel = value; }
	}
	
    public int avatarLevel
    {
		get { return _avatarLevel; }
		set { _avatarLevel = value; }
	}
	
	public long lastHelpTime
    {
		get { return _lastHelpTime; }
		set { _lastHelpTime = value; }
	}
	
	public bool isInCoolTime()
    {
		// diff is the number of server ticks since this helper was last used.
		long diff = TimeUtil.GetCurrentServerTick () - lastHelpTime;

		// The team's mentor is matched by teamName and uses mentorUseDelay instead of
		// helperUseDelay.
		if ( Session.Instance.teamInfo.mentor == teamName )
		{
			if ( diff > BalanceManager.getTeamParameter().mentorUseDelay )
				return false;
			return true;
		}

		// A diff equal to the delay still counts as cooling down. For example, with a delay of 100
		// and a diff of 100, the result is true.
		if ( diff > BalanceManager.getTeamParameter().helperUseDelay )
			return false;

		return true;
	}
}

[System.Serializable]
public class FriendSchema
{
    public static string dummyName = "galrario";

    // 이름이 플레이어한테 노출되지 않게 하는 방법
    public static string dummyVisualName
    {
        get { return "GM 운영자"; }
    }

    public string name;
	public bool isHandShake;
	public int exp;
	public int teamBattlePower;
	public AvatarSchema avatar;
	public long lastPlayDate;
	public string introduceMsg;
	public int totalGraduates;
    public int guildMemberRole;

    private ObscuredLong _lastHelpTime;
    private ObscuredInt _level;

    public FriendSchema()
    {
        _lastHelpTime = 0;
        _level = 0;
    }

    public long lastHelpTime
    {
        get { return _lastHelpTime; }
        set { _lastHelpTime = value; }
    }

    public int level
    {
        get { return _level; }
        set { _level = value; }
    }

    public bool isDummy
    {
        // Any friend whose name equals dummyName is treated as the dummy.
        get { return name == dummyName; }
    }

    public string visualName
    {
        get
        {
            if (isDummy)
            {
                return dummyVisualName;
            }

            // Real names are wrapped in a localized format template.
            return string.Format(Localizer.LT("code.protocol.cs.10"), name);
        }
    }

    public static FriendSchema dummy
    {
        get
        {
            // Each access builds a fresh instance: level 50, a default avatar, and lastPlayDate
            // set to the current server tick.
            FriendSchema info = new FriendSchema()
            {
                name = dummyName,
                level = 50,
                avatar = new AvatarSchema(),
                lastPlayDate = TimeUtil.GetCurrentServerTick(),
                introduceMsg = Localizer.LT("code.protocol.cs.4")
            };
            info.avatar.raceType = 1501; // Corpse;
            return info;
        }
    }
}
