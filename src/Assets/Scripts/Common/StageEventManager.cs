using System.Collections.Generic;
using UnityEngine;
using System;

// 스테이지 이벤트(보너스 스테이지, 이벤트 지역, 던전 일정)를 서버에서 받아 관리한다
public class StageEventManager : MonoBehaviour
{
    // IsEventAreaOpened의 결과
    public class EventAreaReturnParam
    {
        public bool isOpened = false;
        public string eventId = string.Empty;
        public long remainedTime = 0;
        public int maxBattleCount = 0;     // -1이면 횟수 제한 없음
    }

    // 보너스 스테이지 이벤트
    List<ServiceEventScheduleSchema> _stageEventList = new List<ServiceEventScheduleSchema>();

    // 열린 이벤트 지역
    List<ServiceEventScheduleSchema> _eventAreaList = new List<ServiceEventScheduleSchema>();

    // 던전 일정
    List<DungeonScheduleSchema> _dungeonSchedules = new List<DungeonScheduleSchema>();

    // 마지막으로 정보를 받아온 시간
    DateTime _lastRefreshTime = new DateTime(0);

    #region singleton
    static StageEventManager mInstance = null;
    public static StageEventManager Instance {
        get {
            if(mInstance == null)
            {
                mInstance = FindObjectOfType(typeof (StageEventManager)) as StageEventManager;
                if (mInstance == null)
                {
                    GameObject obj = new GameObject("StageEventManager");
                    mInstance = obj.AddComponent<StageEventManager>();
                }
            }
            return mInstance;
        }
    }

    public static void Destroy() {
        if (mInstance != null) {
            Destroy(mInstance.gameObject);
            mInstance = null;
        }
    }

    #endregion

    #region properties

    public List<ServiceEventScheduleSchema> StageEventList { get { return _stageEventList; } }
    public List<ServiceEventScheduleSchema> EventAreaList { get { return _eventAreaList; } }

    // 정보를 새로 받을 때마다 증가
    public int RefreshRevisionId { get; private set; }

    #endregion

    #region MonoBehaviour

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    #endregion

    public delegate void RefreshCallback();

    // force가 아니면 같은 시간대(1시간)에 받은 정보를 그대로 쓴다
    public void Refresh(bool force, RefreshCallback callback)
    {
        DateTime now = DateTime.Now;
        if (!force && _lastRefreshTime.Date == now.Date && _lastRefreshTime.Hour == now.Hour)
        {
            callback();
            return;
        }

        GameClient.Instance.GetStageEventList(delegate (ResponseType responseType, LitJson.JsonData data) {
            if (responseType != ResponseType.OK)
                return false;

            TimeManager.Instance.SyncTick((long)data["curTick"]);
            _lastRefreshTime = now;

            _stageEventList.Clear();
            _eventAreaList.Clear();
            LitJson.JsonData events = data["events"];
            for (int i = 0; i < events.Count; ++i)
            {
                ServiceEventScheduleSchema schedule = Serialize.deserializeFromJson<ServiceEventScheduleSchema>(events[i]);
                if (schedule.eventType == (int)ServiceEventType.StageEvent)
                    _stageEventList.Add(schedule);
                else if (schedule.eventType == (int)ServiceEventType.EventArea)
                    _eventAreaList.Add(schedule);
            }
            _stageEventList.Sort((a, b) => a.data.eventOrder.CompareTo(b.data.eventOrder));

            _dungeonSchedules.Clear();
            LitJson.JsonData dungeonSchedules = data["dungeonSchedules"];
            for (int i = 0; i < dungeonSchedules.Count; ++i)
            {
                _dungeonSchedules.Add(Serialize.deserializeFromJson<DungeonScheduleSchema>(dungeonSchedules[i]));
            }

            ++RefreshRevisionId;
            callback();
            return true;
        });
    }

    // 지금 진행중인 stageId(또는 areaId 지역)의 보너스 이벤트
    public ServiceEventScheduleSchema GetStageEventInfoByStageId(int stageId, out long remainedTime, int areaId = -1)
    {
        foreach (ServiceEventScheduleSchema schedule in _stageEventList)
        {
            if (!IsInProgress(schedule) || !schedule.data.matchStageId(stageId, areaId))
                continue;

            remainedTime = ServiceEventUtil.GetTimeRemained(schedule);
            return schedule;
        }

        remainedTime = 0;
        return null;
    }

    public EventAreaReturnParam IsEventAreaOpened(int areaId)
    {
        EventAreaReturnParam result = new EventAreaReturnParam();
        foreach (ServiceEventScheduleSchema schedule in _eventAreaList)
        {
            if (!IsInProgress(schedule) || !schedule.data.matchEventAreaId(areaId))
                continue;

            result.isOpened = true;
            result.eventId = schedule._id;
            result.remainedTime = ServiceEventUtil.GetTimeRemained(schedule);
            result.maxBattleCount = schedule.data.eventAreaMaxBattleCount;
            break;
        }
        return result;
    }

    public DungeonScheduleSchema FindDungeonSchedule(int areaId)
    {
        return _dungeonSchedules.Find(schedule => schedule.areaId == areaId);
    }

    static bool IsInProgress(ServiceEventScheduleSchema schedule)
    {
        long now = TimeUtil.GetCurrentServerTick();
        return schedule.startDate <= now && now < schedule.endDate;
    }
}
