/*
 * Serializable service-event schedule: event type, start and end dates, and a data payload. The
 * payload covers display text and image, stage bonuses for listed stages, gacha settings with a
 * roulette, gifts, in-app purchase limits and event areas. Several values live in Obscured fields
 * behind int or long properties. matchStageId decides whether a stage, or its area, is covered.
 * DungeonScheduleSchema gives an area a weekday value and hourly plans.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class ServiceEventDataSchema
{
    public int eventOrder;

    public string eventTitle;
    public string eventMessage;

    public int eventImageType;
    public string eventImageUrl;
    public string eventImageAction;

    public List<int> stageIdList;
    public bool doesOpenStage;

    private ObscuredInt _stageBonusGold;
    private ObscuredInt _stageBonusTeamExp;
    private ObscuredInt _stageBonusMonsterExp;
    private ObscuredInt _stageBonusItemDrop;
    private ObscuredInt _stageBonusMonsterDrop;

    public int gotchaEventType; // ServiceEventType
    public int gotchaLimitPerTeam;
    public RouletteInfo gotchaRouletteInfo;

    public int giftEnergy;

    public int giftFastPlay;
    
    public int giftFastGold;
    public int giftFastGoldRate;
    public int giftFastGoldType;
    
    public int giftFastMExp;
    public int giftFastMExpRate;
    public int giftFastMExpType;
    
    public int giftFastMDrop;
    public int giftFastMDropRate;
    public int giftFastMDropType;
    
    public int giftGold;
    public int giftCrystal;
    public int giftHonorPoint;
    public int giftClearCard;

    public int giftItemType;
    public int giftItemNum;
    
    public int giftMonsterGrade;
    public int giftMonsterRaceType;
    public int giftMonsterRoleType;
    
    public int giftMonsterGotchaGradeMin;
    public int giftMonsterGotchaGradeMax;
    public int giftMonsterGotchaNum;

    public string iapEventType; // ex) Normal_IapEvent, 특정 ProductId
    public int iapEventLimitPerTeam;
    public int iapEventParticipatedNum;
    public string iapEventProductId; // ex) crystal_normal_2

    public List<int> eventAreaIdList;
    private ObscuredInt _eventAreaMaxBattleCount;

    public ServiceEventDataSchema()
    {
        // A new event gets an eventOrder of 100.
        this.eventOrder = 100;

        // These go through the properties so that the obscured backing fields hold a value.
        this.stageBonusGold = 0;
        this.stageBonusTeamExp = 0;
        this.stageBonusMonsterExp = 0;
        this.stageBonusItemDrop = 0;
        this.stageBonusMonsterDrop = 0;

        this.stageIdList = new List<int>();

        // -1 marks no gift item or monster. A gacha gift defaults to one pull.
        giftItemType = -1;
        giftMonsterGrade = -1;
        giftMonsterRaceType = -1;
        giftMonsterRoleType = -1;
        
        giftMonsterGotchaGradeMin = -1;
        giftMonsterGotchaGradeMax = -1;
        giftMonsterGotchaNum = 1;

        this.eventAreaIdList = new List<int>();
        this.eventAreaMaxBattleCount = 0;

        // The roulette starts non-null with an empty unit list.
        this.gotchaRouletteInfo = new RouletteInfo();
    }

    public int eventAreaMaxBattleCount
    {
        get { return _eventAreaMaxBattleCount; }
        set { _eventAreaMaxBattleCount = value; }
    }

    public int stageBonusGold
    {
        get { return _stageBonusGold; }
        set { _stageBonusGold = value; }
    }

    public int stageBonusTeamExp
    {
        get { return _stageBonusTeamExp; }
        set { _stageBonusTeamExp = value; }
    }

    public int stageBonusMonsterExp
    {
        get { return _stageBonusMonsterExp; }
        set { _stageBonusMonsterExp = value; }
    }

    public int stageBonusItemDrop
    {
        get { return _stageBonusItemDrop; }
        set { _stageBonusItemDrop = value; }
    }

    public int stageBonusMonsterDrop
    {
        get { return _stageBonusMonsterDrop; }
        set { _stageBonusMonsterDrop = value; }
    }

    public bool matchStageId(int stageId , int areaId = -1)
    {
        // Area checks run only for a positive areaId, and the default of -1 skips them. On this
        // path the list entry 999990 matches any stage.
        if ( areaId > 0 )
        {
            if ( stageIdList.Contains(999990) )// 유저 모두
                return true;
            // Looks for the area's own stage id, built from areaId, in the list.
            int areaStageId = Core.StageID.ToStageID( areaId ); // 지역 id로 지역 stageId 넣으면 지역 stage 돈다.
			if (stageIdList.Contains(areaStageId))
                return true;
        }

        // Without an area match, the stage id itself must be listed.
        if ( stageIdList.Contains(stageId) )
            return true;

        return false;
    }

    public bool matchEventAreaId(int areaId)
    {
        if (eventAreaIdList.Contains(areaId))
            return true;

        return false;
    }
}

[System.Serializable]
public class ServiceEventScheduleSchema
{
    public string _id;

    private ObscuredInt _eventType;
    private ObscuredLong _startDate;
    private ObscuredLong _endDate;

    public ServiceEventDataSchema data;

    public static class Data
    {
        // data.gotchaEventType 값
        public static class GachaEventType
        {
            public const int NormalItem = 0;
            public const int RareItem = 1;
        }
    }

    public int eventType
    {
        get { return _eventType; }
        set { _eventType = value; }
    }
    public long startDate
    {
        get { return _startDate; }
        set { _startDate = value; }
    }
    public long endDate
    {
        get { return _endDate; }
        set { _endDate = value; }
    }
}

// DungeonScheduleSchema
[System.Serializable]
public class DungeonScheduleSchema
{
    public int areaId;

    // ex) Constant.WeekDayMask | DayOfWeek.Monday
    //     Constant.WeekDayMask | DayOfWeek.Tueday
    //     -1,
    //                         
    public int weekDay;
    public List<int> hourlyPlans;
}
