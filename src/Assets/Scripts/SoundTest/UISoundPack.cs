/*
 * Holds the UI sound clips on one object, reached through Instance, and plays them by UISoundType.
 * On first use, Instance fetches the object from the resource path "Sound/UISoundPack" and caches
 * its component, and Awake keeps that object alive across scene loads. PlaySound and GetLength
 * both ask GetClip to map the enum value to a clip field; PlaySound then hands the clip to
 * SoundPlayer, while GetLength reports its length. Adding a sound needs a clip field, a
 * UISoundType member and a GetClip case; without the case, the type resolves to null.
 */
using UnityEngine;

public class UISoundPack : MonoBehaviour {

	/// <summary>
	/// Cached component. Once it is set, later Instance calls skip the resource load.
	/// </summary>
	static private UISoundPack _instance = null;
	
	/// <summary>
	/// Public clip fields can be assigned in the Unity editor. Any left unset is null, which
	/// PlaySound logs and GetLength reports as 0.
	/// </summary>
	public AudioClip ClickMain;
	public AudioClip ClickBack;
	public AudioClip ClickBattleStart;
	public AudioClip ClickSwitch;
	public AudioClip ClickCrystalRecruit;
	public AudioClip ClickHonorPointRecruit;
    public AudioClip Click1X;
    public AudioClip Click2X;
    public AudioClip ClickAchievement;
    public AudioClip ClickWorldMapPoint;
    public AudioClip ClickSubin;
	public AudioClip ClickTabDetail;
	public AudioClip ClickBag;
	public AudioClip ClickDoorOpen;
	public AudioClip ClickMailBox;
    
    public AudioClip Caption;
	public AudioClip Error;
    public AudioClip Sell;
    public AudioClip TrainingSuccess;
    public AudioClip TrainingFail;
    public AudioClip LevelUpTeam;
    public AudioClip Popup;
    public AudioClip SkillUpgrade;
    public AudioClip SkillDelete;
    public AudioClip ItemUpgrade;
    public AudioClip AchievementSuccess;
    public AudioClip BattleInfoOpen;
    public AudioClip BattleInfoClose;
    public AudioClip MailBoxAccept;
    public AudioClip TeamUpgrade;
    public AudioClip CommonGold; 
    public AudioClip ChatAlarm;
    public AudioClip SetMainTactics;
    public AudioClip SetTacticsLeader;
    public AudioClip ResultPoint;
    public AudioClip ResultHeroLevelUp;
    public AudioClip ResultMenuSwish;
    public AudioClip ResultHeroExp;
    public AudioClip ResultBack;
    public AudioClip ResultGold;
    public AudioClip AdventureAccept;
    public AudioClip ResultStar1;
    public AudioClip ResultStar2;
    public AudioClip ResultStar3;
    public AudioClip Recruit1Star;
    public AudioClip Recruit2Star;
    public AudioClip Recruit3Star;
    public AudioClip Recruit4Star;
    public AudioClip Recruit5Star;
    public AudioClip Summon;
    public AudioClip RecruitStart;
    public AudioClip ClickRecruitAgain;
    public AudioClip FormationIconPick;
    public AudioClip FormationIconPut1;
    public AudioClip FormationIconPut2;
    public AudioClip TacticsBarDown;
    public AudioClip TacticsBarUp;
    public AudioClip BarrelAppear;
    public AudioClip BarrelBreak;
	public AudioClip Reward;
	public AudioClip DailyReward;
    public AudioClip HeroSelect;
    public AudioClip Login;
    public AudioClip StageSelect;
    public AudioClip ChangeCamera;
    public AudioClip PointUp;
    public AudioClip InBattleRewardAcquired;
    public AudioClip CommonDiamond;
    public AudioClip AreaOpen;
    public AudioClip BattleStart;
    public AudioClip SkillUpgradeFail;
    public AudioClip Remodel;

    public static UISoundPack Instance
	{
		get
		{
			if(_instance == null)
			{
				// If the component lookup yields null, _instance stays null and the next access
				// loads the resource again.
				GameObject gameObject = ResourceManager.LoadByPath( "Sound/UISoundPack");
				_instance = gameObject.GetComponent<UISoundPack>();
			}
			return _instance;
		}
	}
	
	void Awake()
	{
		// Keeps the pack and its clips alive when scenes change, so the cached instance does not
		// point at a destroyed object.
		DontDestroyOnLoad( gameObject );
	}
	
	/// <summary>
	/// checkPlayCount, count and delay pass through unchanged to SoundPlayer.PlaySfx. The defaults
	/// are no count check, a count of 0 and no delay.
	/// </summary>
	public void PlaySound(UISoundType type, bool checkPlayCount = false, int count = 0, float delay = 0)
	{
		AudioClip audioClip = GetClip( type);
		if( audioClip == null)
		{
			// A missing clip is logged with the type name and nothing plays, so an unmapped or
			// unassigned sound shows up in the log rather than as an exception.
			Logger.Log("PlaySound() failed. " + type.ToString());
			return;
		}
		
		// Playback, including any count limit and delay, is left to SoundPlayer; this class only
		// picks the clip.
		SoundPlayer.Instance.PlaySfx(audioClip, checkPlayCount, count, delay);
	}
	
	/// <summary>
	/// Returns the clip length in seconds, or 0 when the type maps to nothing or its field is
	/// unset, so callers can add the result to a delay without a null check.
	/// </summary>
	public float GetLength( UISoundType type)
	{
		AudioClip audioClip = GetClip( type);
		if( audioClip == null)
		{
			return 0;
		}
		
		return audioClip.length;
	}
		
	/// <summary>
	/// Maps each listed UISoundType to one field. Any type without a case, including newly added
	/// enum members, falls through to null.
	/// </summary>
	AudioClip GetClip( UISoundType type)
	{
		switch( type)
		{
		case UISoundType.ClickMain:				return ClickMain;
		case UISoundType.ClickBack:				return ClickBack;
		case UISoundType.ClickBattleStart:		return ClickBattleStart;
		case UISoundType.ClickSwitch:			return ClickSwitch;
		case UISoundType.ClickCrystalRecruit:	return ClickCrystalRecruit;
		case UISoundType.ClickHonorPointRecruit:return ClickHonorPointRecruit;
        case UISoundType.ClickAchievement:      return ClickAchievement;
        case UISoundType.ClickWorldMapPoint:    return ClickWorldMapPoint;
        case UISoundType.Caption:				return Caption;
		case UISoundType.Error:					return Error;
        case UISoundType.Sell:                  return Sell;
        case UISoundType.LevelUpTeam:           return LevelUpTeam;
        case UISoundType.TrainingSuccess:       return TrainingSuccess;
        case UISoundType.TrainingFail:          return TrainingFail;
        case UISoundType.Popup:                 return Popup;
        case UISoundType.SkillDelete:           return SkillDelete;
        case UISoundType.SkillUpgrade:          return SkillUpgrade;
        case UISoundType.Click1X:               return Click1X;
        case UISoundType.Click2X:               return Click2X;
        case UISoundType.BattleInfoOpen:        return BattleInfoOpen;
        case UISoundType.BattleInfoClose:       return BattleInfoClose;
        case UISoundType.ItemUpgrade:           return ItemUpgrade;
        case UISoundType.MailBoxAccept:         return MailBoxAccept;
        case UISoundType.TeamUpgrade:           return TeamUpgrade;
        case UISoundType.CommonGold:            return CommonGold;
        case UISoundType.ChatAlarm:             return ChatAlarm;
        case UISoundType.SetMainTactics:        return SetMainTactics;
        case UISoundType.SetTacticsLeader:      return SetTacticsLeader;
        case UISoundType.ResultPoint:           return ResultPoint;
        case UISoundType.ResultHeroLevelUp:     return ResultHeroLevelUp;
        case UISoundType.ResultMenuSwish:       return ResultMenuSwish;
        case UISoundType.ResultHeroExp:         return ResultHeroExp;
        case UISoundType.ResultBack:            return ResultBack;
        case UISoundType.ResultGold:            return ResultGold;
        case UISoundType.AdventureAccept:       return AdventureAccept;
        case UISoundType.AchievementSuccess:    return AchievementSuccess;
        case UISoundType.ResultStar1:           return ResultStar1;
        case UISoundType.ResultStar2:           return ResultStar2;
        case UISoundType.ResultStar3:           return ResultStar3;
        case UISoundType.Recruit1Star:          return Recruit1Star;
        case UISoundType.Recruit2Star:          return Recruit2Star;
        case UISoundType.Recruit3Star:          return Recruit3Star;
        case UISoundType.Recruit4Star:          return Recruit4Star;
        case UISoundType.Recruit5Star:          return Recruit5Star;
        case UISoundType.RecruitStart:          return RecruitStart;
        case UISoundType.ClickRecruitAgain:     return ClickRecruitAgain;
        case UISoundType.Summon:                return Summon;
        case UISoundType.FormationIconPick:     return FormationIconPick;
        case UISoundType.FormationIconPut1:     return FormationIconPut1;
        case UISoundType.FormationIconPut2:     return FormationIconPut2;
        case UISoundType.TacticsBarDown:        return TacticsBarDown;
        case UISoundType.TacticsBarUp:          return TacticsBarUp;
        case UISoundType.BarrelAppear:          return BarrelAppear;
        case UISoundType.BarrelBreak:           return BarrelBreak;
        case UISoundType.ClickSubin:            return ClickSubin;
        case UISoundType.ClickTabDetail:        return ClickTabDetail;
        case UISoundType.ClickBag:              return ClickBag;
		case UISoundType.ClickDoorOpen:         return ClickDoorOpen;
		case UISoundType.ClickMailBox:          return ClickMailBox;
		case UISoundType.Reward:				return Reward;
		case UISoundType.DailyReward:			return DailyReward;
        case UISoundType.HeroSelect:            return HeroSelect;
        case UISoundType.Login:                 return Login;
        case UISoundType.StageSelect:           return StageSelect;
        case UISoundType.ChangeCamera:           return ChangeCamera;
        case UISoundType.PointUp:                return PointUp;
        case UISoundType.InBattleRewardAcquired: return InBattleRewardAcquired;
        // CommonCrystal is served by the CommonDiamond field, so renaming either side must keep
        // this pair together.
        case UISoundType.CommonCrystal:          return CommonDiamond;
        case UISoundType.AreaOpen:               return AreaOpen;
        case UISoundType.BattleStart:              return BattleStart;
        case UISoundType.SkillUpgradeFail:         return SkillUpgradeFail;
        case UISoundType.Remodel:                  return Remodel;
		}
		
		// Reached for unmapped types. Both callers treat null as no sound.
		return null;
	}
}
