/*
 * Drives one clickable world map point: it picks its icon, banners and clear flag from a lock,
 * clear or default state, shows event bonus text with a countdown, marks stages holding a searched
 * item or monster, and plays star and unlock effects. Invalidate must run before any state is
 * applied, because it caches the three icon layouts that are later copied onto one shared sprite.
 * While the point is enabled, a coroutine polls once a second for event changes. A pending unlock
 * event holds the lock look until ShowUnlockEffect releases it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldMapPointWidget : MonoBehaviour
{
	public enum StateType
	{
		Default,
		Lock,
		Clear,
	}
	
	/// <summary>
	/// Snapshot of one icon object's sprite name, local position and scale, so a single sprite can
	/// take any of the three looks by copying values. A null object leaves the defaults: a null
	/// name and zero vectors.
	/// </summary>
	public class State
	{
		public State(GameObject obj)
		{
			if (obj == null)
				return;

			SpriteName = obj.GetComponent<UISprite>().spriteName;
			LocalPosition = obj.transform.localPosition;
			LocalScale = obj.transform.localScale;
		}
		
		public string SpriteName { get; private set; }
		public Vector3 LocalPosition { get; private set; }
		public Vector3 LocalScale { get; private set; }
		
		public void Transform(UISprite target)
		{
			target.spriteName = SpriteName;
			target.transform.localPosition = LocalPosition;
			target.transform.localScale = LocalScale;
		}
	}
	
	public WorldMapPointType Type;
	public ModelViewer AvatarViewer;
	
	public GameObject ClearFlag;
	public GameObject DefaultIcon;
	public GameObject LockIcon;
	public GameObject ClearIcon;
	public GameObject DefaultBanner;
	public GameObject LockBanner;
	
	public GameObject EventBox;
	public UILabel EventLabel;
	public UILabel EventTimeLabel;
	public GameObject[] Stars;
	public WorldMapSearchMarker SearchMarker;

	private long _initialEventTime;
	private long _remainedEventTime;
	/// <summary>
	/// While set, the parameterless InvalidateState does nothing, so the lock look stays until
	/// ShowUnlockEffect clears it.
	/// </summary>
	private bool _dontInvalidateState;
	
	private Dictionary<StateType, State> _states = new Dictionary<StateType, State>();
	private UISprite _stateIcon;
	/// <summary>
	/// Starts at -1, so unless the manager's id is also -1, the first poll refreshes the event box.
	/// </summary>
	private int _lastEventBonusRefreshRevisionId = -1;

	public int AreaId { get; set;}
	private int _stageId = -1;
	/// <summary>
	/// Parsed lazily from the GameObject name, so a name of "1203" gives 1203; a name that is not
	/// an integer gives -1, and the parse is tried again on each read.
	/// </summary>
	public int StageId
	{
		get
		{
			if(_stageId == -1)
			{
				try
				{
					_stageId = System.Convert.ToInt32(gameObject.name);
				}
				catch
				{
					_stageId = -1;
				}
			}
			return _stageId;
		}
	}

	public void OnEnable()
	{
		StartCoroutine(UpdateStageEventState());
		InvalidateStageMark();
	}
	
	public void Invalidate()
	{
		// On the first call, the three looks are cached before anything changes the shared sprite;
		// DefaultIcon's sprite becomes the display target, the lock icon is hidden, and the clear
		// icon is hidden only for Episode points.
		if (_states.Count == 0) {
			_states.Add(StateType.Default, new State(DefaultIcon));
			_states.Add(StateType.Lock, new State(LockIcon));
			_states.Add(StateType.Clear, new State(ClearIcon));

			_stateIcon = DefaultIcon.GetComponent<UISprite>();
			LockIcon.SetActive(false);
			if (Type == WorldMapPointType.Episode)
				ClearIcon.SetActive(false);
		}

		if (SceneParam.Instance<WorldMapSceneParam>().CheckStageUnlockEvent(StageId, false))
		{
			InvalidateState(StateType.Lock);
			_dontInvalidateState = true;
		}
		else
		{
			InvalidateState();
		}
		
		InvalidateStageMark();

		// Stars are set here without animation, and only for cleared stages whose clear event is
		// not pending.
		if (!SceneParam.Instance<WorldMapSceneParam>().CheckStageClearEvent(StageId, false) && Session.Instance.teamInfo.isClearedStage(StageId)) {
			var stage = Session.Instance.teamInfo.findStage(StageId);
			var avgRank = stage.getAverageRank();

			for (var i = 0; i < Stars.Length; ++i) {
				var show = i < avgRank;
				if (show == Stars[i].activeSelf) {
					continue;
				}

				Stars[i].SetActive(show);
			}
		}
	}

	/// <summary>
	/// Uses the same star rule as Invalidate, but each newly shown star replays its tween and plays
	/// a sound for the first three positions, then waits 0.2 s; hiding a star does not wait.
	/// </summary>
	public IEnumerator ShowStar()
	{
		var stage = Session.Instance.teamInfo.findStage(StageId);
		var avgRank = stage.getAverageRank();
		
		for (var i = 0; i < Stars.Length; ++i) {
			var show = i < avgRank;
			if (show == Stars[i].activeSelf) {
				continue;
			}

			if (show) {
				Stars[i].SetActive(true);
				Stars[i].GetComponent<TweenReset>().Reset();

				if (i == 0)
					UISoundPack.Instance.PlaySound(UISoundType.ResultStar1);
				else if (i == 1)
					UISoundPack.Instance.PlaySound(UISoundType.ResultStar2);
				else if (i == 2)
					UISoundPack.Instance.PlaySound(UISoundType.ResultStar3);

				yield return new WaitForSeconds(0.2f);
			}
			else {
				Stars[i].SetActive(false);
			}
			
			
		}
	}

	/// <summary>
	/// For a stage the player has not cleared, the cursor ends on the last listed level that can be
	/// entered, or keeps its old level if none can be entered. For a cleared stage it goes to level
	/// 0. The cursor changes only when it points at another stage or has no level.
	/// </summary>
	void OnClick()
	{
		if (GetCurrentState() == StateType.Lock)
			return;
		
		var stage = Core.BalanceManager.getStageTable().findStage(StageId);
		if (stage == null)
			return;

		if (LocalSaveData.WorldMapCursor.StageId != StageId || LocalSaveData.WorldMapCursor.LevelIdx == -1) {
			LocalSaveData.WorldMapCursor.StageId = StageId;
			if (!Session.Instance.teamInfo.isClearedStage(StageId)) {
				foreach (var level in stage.levels) {
					if (Session.Instance.teamInfo.canEnterLevel(StageId, level.levelIdx)) {
						LocalSaveData.WorldMapCursor.LevelIdx = level.levelIdx;
					}
				}

				LocalSaveData.SaveWorldMapCursor();
			} else {
				LocalSaveData.WorldMapCursor.LevelIdx = 0;
				LocalSaveData.SaveWorldMapCursor();
			}
		}
		
		WorldMapScene.Instance.Select(this);
	}

	public void Select()
	{
		ShowModel();
		AvatarViewer.Load(Session.Instance.teamInfo.getAvatar());
	}

	public void Unselect()
	{
		AvatarViewer.Cleanup();
		HideModel();
	}

	public void ShowModel()
	{
		AvatarViewer.Show();
	}

	public void HideModel()
	{
		AvatarViewer.Hide();
	}

	public void CleanupModel()
	{
		AvatarViewer.Cleanup();
	}

	/// <summary>
	/// Each second it reloads the event info only when the stored countdown has run out or the
	/// manager's revision has changed. For example, a 3600-tick countdown read at tick 1000
	/// triggers once the current tick passes 4600.
	/// </summary>
	IEnumerator UpdateStageEventState()
	{
		while (true)
		{
			yield return new WaitForSeconds(1f);
			
			var invalidate = false;
			
			if (_remainedEventTime > 0 && TimeUtil.GetCurrentTick() - _initialEventTime > _remainedEventTime)
			{
				invalidate = true;
				_remainedEventTime = 0;
			}

			if (StageEventManager.Instance.RefreshRevisionId != _lastEventBonusRefreshRevisionId)
			{
				invalidate = true;
				_lastEventBonusRefreshRevisionId = StageEventManager.Instance.RefreshRevisionId;
			}
			
			if (!invalidate)
				continue;

			long remainedTime;

			var info = StageEventManager.Instance.GetStageEventInfoByStageId(StageId, out remainedTime);
			if (info != null)
			{
				if (remainedTime > 0)
				{
					InvalidateState();

					if (GetCurrentState() != StateType.Lock)
					{
						EventBox.SetActive(true);
					}

					EventLabel.text = ServiceEventDescTool.BuildStageBonusText(info);
					EventTimeLabel.text = TimeUtil.GetRemainTimeString(remainedTime) + Localizer.LT("code.worldmappointwidget.cs.1");

					_initialEventTime = TimeUtil.GetCurrentTick();
					_remainedEventTime = remainedTime;
				}
				else
				{
					InvalidateState();
					EventBox.SetActive(false);
				}
			}
			else
			{
				InvalidateState();
				EventBox.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The collider is off only in the lock state, so a locked point cannot be hit.
	/// </summary>
	void InvalidateState()
	{
		if (_dontInvalidateState)
			return;

		switch (GetCurrentState())
		{
		case StateType.Default:
			InvalidateState(StateType.Default);
			collider.enabled = true;
			break;
		case StateType.Clear:
			InvalidateState(StateType.Clear);
			collider.enabled = true;
			break;
		case StateType.Lock:
			InvalidateState(StateType.Lock);
			
			collider.enabled = false;
			break;
		}
	}

	/// <summary>
	/// An item mark takes priority over a monster mark, and both use the same localized format.
	/// </summary>
	void InvalidateStageMark()
	{
		int itemId;
		if (SceneParam.Instance<WorldMapSceneParam>().HasMarkedItemForStageId(StageId, out itemId))
		{
			var message = string.Format(Localizer.LT("code.worldmappointwidget.cs.2"), ItemDescTool.BuildName(itemId));
			
			SearchMarker.Show(message);
		}
		else
		{
			int monsterRaceId;
			if (SceneParam.Instance<WorldMapSceneParam>().HasMarkedMonsterForStageId(StageId, out monsterRaceId))
			{
				var message = string.Format(Localizer.LT("code.worldmappointwidget.cs.2"), MonsterDescTool.BuildRaceName(monsterRaceId));
				
				SearchMarker.Show(message);
			}
			else
			{
				SearchMarker.Hide();
			}
		}
	}

	/// <summary>
	/// Checks run in this order: a cleared Episode stage is Clear; a stage whose level 0 cannot be
	/// entered is Lock; a stage in an event area that is not open is Lock; anything else is
	/// Default. Points that are not Episode points never report Clear.
	/// </summary>
	private StateType GetCurrentState()
	{
		if (Type == WorldMapPointType.Episode && Session.Instance.teamInfo.isClearedStage(StageId))
		{
			return StateType.Clear;
		}
		if (!Session.Instance.teamInfo.canEnterLevel(StageId, 0))
		{
			return StateType.Lock;
		}
		var worldMapWidget = WorldMapScene.Instance.FindAreaByAreaId(AreaId);
		// NOTE : worldMapWidget can be null in some case.
		StageEventManager.EventAreaReturnParam eventAreaOpenedReturn = StageEventManager.Instance.IsEventAreaOpened(AreaId);

		if (worldMapWidget != null && worldMapWidget.IsEventArea && !eventAreaOpenedReturn.isOpened)
			return StateType.Lock;

		return StateType.Default;
	}

	private void InvalidateState(StateType type)
	{
		if (ClearFlag != null)
		{
			if (type == StateType.Clear)
			{
				ClearFlag.SetActive(true);
			}
			else
			{
				ClearFlag.SetActive(false);
			}
		}
		if (DefaultBanner != null)
		{
			DefaultBanner.SetActive(type != StateType.Lock);
		}
		if (LockBanner != null)
		{
			LockBanner.SetActive(type == StateType.Lock);
		}
		// Throws if Invalidate has not yet filled _states.
		_states[type].Transform(_stateIcon);
	}

	/// <summary>
	/// Clears the hold set by Invalidate before refreshing, so the point takes its real state. Only
	/// a non-final effect waits one second before the coroutine ends.
	/// </summary>
	public IEnumerator ShowUnlockEffect(bool lastEffect)
	{
		_dontInvalidateState = false;
		
		UISoundPack.Instance.PlaySound(UISoundType.AreaOpen);
		
		InvalidateState();
		
		var effect = ResourceManager.LoadByPath("Ui/_Prefab/Adventure/WorldMapPointUnlockEffect");
		effect.transform.parent = transform;
		effect.transform.localPosition = new Vector3(0, 0, -100);
		effect.transform.localScale = Vector3.one;

		if (!lastEffect)
			yield return new WaitForSeconds(1);
	}
}
