using System.Collections.Generic;
using UnityEngine;
using Core;

// 게임 이벤트(튜토리얼 등)를 GameEventInfo 데이터에서 읽어, 조건이 맞으면 실행하고 진행중인 이벤트에 알림을 전달한다
public class GameEventManager : MonoBehaviour
{
	static GameEventManager _instance;
	public static GameEventManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("GameEventManager").AddComponent<GameEventManager>();
			}
			return _instance;
		}
	}

	List<GameEventInfo>		_eventList			= new List<GameEventInfo>();
	List<FirstGameMercInfo>	_firstGameMercList	= new List<FirstGameMercInfo>();
	GameEvent				_currentEvent;

	// 첫 게임(튜토리얼 전투)에 쓰는 용병 목록
	public List<FirstGameMercInfo> FirstGameMercList
	{
		get { return _firstGameMercList; }
	}

	public bool IsRunning
	{
		get { return _currentEvent != null; }
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	// 서버에서 받은 GameEventInfo 파일을 다시 읽는다
	public void Reload()
	{
		_eventList.Clear();
		_firstGameMercList.Clear();

		string text = API.Instance.loadServerGameEventInfo();
		if (string.IsNullOrEmpty(text))
		{
			Logger.Log("GameEventInfo is empty");
			return;
		}

		LitJson.JsonData json = LitJson.JsonMapper.ToObject(text);
		LitJson.JsonData eventList = json["GameEventList"];
		for (int i = 0; i < eventList.Count; ++i)
		{
			_eventList.Add(GameEventInfo.Create(eventList[i]));
		}
		LitJson.JsonData mercList = json["FirstGameMercList"];
		for (int i = 0; i < mercList.Count; ++i)
		{
			_firstGameMercList.Add(FirstGameMercInfo.Create(mercList[i]));
		}
	}

	// 조건이 맞는 이벤트가 있으면 시작한다. 이벤트가 진행중이면 true
	public bool CheckAndRun()
	{
		if (IsRunning)
		{
			return true;
		}
		foreach (GameEventInfo info in _eventList)
		{
			if (CanStart(info))
			{
				StartEvent(info, 0.5f);
				return true;
			}
		}
		return false;
	}

	// force이면 시작 조건을 보지 않는다
	public void StartEvent(int id, float delay = 0.5f, bool force = false)
	{
		GameEventInfo info = _eventList.Find(e => e.ID == id);
		if (info == null || IsRunning || (!force && !CanStart(info)))
		{
			return;
		}
		StartEvent(info, delay);
	}

	void StartEvent(GameEventInfo info, float delay)
	{
		Logger.Log("GameEvent Start. ID:" + info.ID);
		_currentEvent = new GameObject("GameEvent_" + info.ID).AddComponent<GameEvent>();
		_currentEvent.Info = info;
		_currentEvent.StartCoroutine(_currentEvent.Begin(delay));
	}

	// 진행중인 이벤트가 끝났을 때 (GameEvent에서 호출)
	public void OnEndEvent()
	{
		EndCurrentEvent();
		CheckAndRun();
	}

	public void Logout()
	{
		EndCurrentEvent();
	}

	void EndCurrentEvent()
	{
		if (_currentEvent != null)
		{
			Destroy(_currentEvent.gameObject);
			_currentEvent = null;
		}
	}

	public bool IsCompletedEvent(int id)
	{
		foreach (GameEventSchema schema in Session.Instance.teamInfo.gameEventList)
		{
			if (schema.gameEventId == id)
			{
				return schema.completed;
			}
		}
		return false;
	}

	// 이 레벨을 깨면 시작될, 아직 끝내지 않은 이벤트가 있는지
	public bool HasUncompletedGameEventForStage(int stageId, int levelIdx)
	{
		foreach (GameEventInfo info in _eventList)
		{
			if (info.ReqStage != null && info.ReqStage.StageId == stageId && info.ReqStage.LevelIdx == levelIdx && !IsCompletedEvent(info.ID))
			{
				return true;
			}
		}
		return false;
	}

	bool CanStart(GameEventInfo info)
	{
		MonsterTeamScheme teamInfo = Session.Instance.teamInfo;
		if (teamInfo == null || IsCompletedEvent(info.ID) || teamInfo.isCanceledGameEvent(info.ID))
		{
			return false;
		}
		// StartCondition: 이벤트를 시작할 씬
		if (!string.IsNullOrEmpty(info.StartCondition) && info.StartCondition != SceneLoader.Instance.CurrentSceneType.ToString())
		{
			return false;
		}
		if (info.ReqEventID != -1 && !IsCompletedEvent(info.ReqEventID))
		{
			return false;
		}
		if (info.ReqAchievementID != -1 && !AchievementHelper.hasWaitOrCompletedAchievement(teamInfo.achievement, info.ReqAchievementID))
		{
			return false;
		}
		foreach (int achievementId in info.ReqCompletedAchievementIDs)
		{
			if (!teamInfo.isCompletedAchievement(achievementId))
			{
				return false;
			}
		}
		if (info.ReqTeamLevel != -1 && teamInfo.level < info.ReqTeamLevel)
		{
			return false;
		}
		if (info.ReqStage != null && !teamInfo.isClearedLevel(info.ReqStage.StageId, info.ReqStage.LevelIdx))
		{
			return false;
		}
		// ReqLevelSelectWindow: 레벨 선택창이 열려 있어야 하는 스테이지
		if (info.ReqLevelSelectWindow != -1)
		{
			WorldMapScene worldMap = WorldMapScene.Instance;
			if (worldMap == null || !worldMap.levelSelectWidget.gameObject.activeInHierarchy || worldMap.levelSelectWidget.StageId != info.ReqLevelSelectWindow)
			{
				return false;
			}
		}
		return true;
	}

	void ProcessEvent(GameEventRequireEventType type, string val)
	{
		if (_currentEvent != null)
		{
			_currentEvent.ProcessEvent(type, val);
		}
	}

	public void OnEnterScene(SceneType sceneType)
	{
		ProcessEvent(GameEventRequireEventType.EnterScene, sceneType.ToString());
	}

	public void OnStartWave(int waveIdx)
	{
		ProcessEvent(GameEventRequireEventType.StartWave, waveIdx.ToString());
	}

	public void OnVictoryBattle()
	{
		ProcessEvent(GameEventRequireEventType.VictoryBattle, string.Empty);
	}

	public void OnDefeatBattle()
	{
		ProcessEvent(GameEventRequireEventType.DefeatBattle, string.Empty);
	}

	// "역할,x,y"
	public void OnChangeTacticsPosition(MonsterInfo monsterInfo, int x, int y)
	{
		ProcessEvent(GameEventRequireEventType.ChangeTacticsPosition, string.Format("{0},{1},{2}", (MonsterRoleType)monsterInfo.roleType, x, y));
	}

	public void OnChangeTacticsAggressive(MonsterInfo monsterInfo, int aggressionStep)
	{
		ProcessEvent(GameEventRequireEventType.ChangeTacticsAggressive, aggressionStep.ToString());
	}

	public void OnChangeTacticsAttackPriority(MonsterInfo monsterInfo, int attackPriorityStep)
	{
		ProcessEvent(GameEventRequireEventType.ChangeTacticsAttackPriority, attackPriorityStep.ToString());
	}

	public void OnOpenPersonalTactics()
	{
		ProcessEvent(GameEventRequireEventType.OpenPersonalTactics, string.Empty);
	}

	public void OnShowMessageWindow()
	{
		ProcessEvent(GameEventRequireEventType.ShowMessageWindow, string.Empty);
	}

	public void OnGotcha()
	{
		ProcessEvent(GameEventRequireEventType.Gotcha, string.Empty);
	}

	public void OnMercWakeUp()
	{
		ProcessEvent(GameEventRequireEventType.MercWakeUp, string.Empty);
	}

	void OnApplicationPause(bool pause)
	{
		ProcessEvent(GameEventRequireEventType.ApplictionPause, pause.ToString());
	}
}
