/*
 * Drives one battle scene. On pre-load it picks team tactics for the battle type, builds the
 * player's main team into the scene parameters, and creates a fresh BattleWorld through Reset,
 * which also resets either the replayer or the live player. The scene owns the battle clock: a
 * base scale plus a stack of overrides yields one effective scale, which InvalidateTimeScale
 * pushes to the world and the effect classes. The pause and speed methods change that base scale.
 * It also tracks the selected combatant and a kill count per monster.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using Core;
using static Core.Sandbox;
using LitJson;

public class BattleScene : UnifiedSceneBase {
	private static BattleScene _instance;

	public BattleMonsterInfoWidget monsterInfoWidget;

	private float _timeScale = 1f;
	/// <summary>
	/// Works as a stack: when it has entries, its last entry replaces _timeScale as the effective
	/// scale.
	/// </summary>
	private List<float> _timeScaleOverrides = new List<float>();

	public override SceneType SceneType { get { return SceneType.Battle; } }

	public Combatant selectedCombatant { get; private set; }

	public BattleWorld world { get; private set; }
	public BattleSceneParam param { get; private set; }
	public bool paused { get; set; }

	public Dictionary<string, Combatant> combatants { get { return world != null ? world.combatants : null; } }

	public int accumTick { get { return world != null ? world.accumTick : 0; } }

	/// <summary>
	/// Reads the saved preference only when the battle both allows fast mode and has fast play;
	/// otherwise it reports false whatever is saved. The setter always writes the preference.
	/// </summary>
	public bool fastMode
	{
		get
		{
			if (param == null) return false;
			if (param.canUseFastMode && param.hasFastPlay)
				return LocalSaveData.TurnedOnFastPlay;
			else
				return false;
		}
		set
		{
			LocalSaveData.TurnedOnFastPlay = value;
		}
	}

	/// <summary>
	/// Same gating as fastMode, applied to the separate triple-speed preference.
	/// </summary>
	public bool tribleFastMode
	{
		get
		{
			if (param == null) return false;
			if (param.canUseFastMode && param.hasFastPlay)
				return LocalSaveData.TurnedOnTriblePlay;
			else
				return false;
		}
		set
		{
			LocalSaveData.TurnedOnTriblePlay = value;
		}
	}

	protected override void OnPreLoad()
	{
		param = SceneParam.Find<BattleSceneParam>();
		
		// Tactics are chosen only before the battle has started. Adventure uses the main tactics
		// and the other three listed types use fixed numbered tactics; any other type, or a null
		// lookup, leaves teamInfo.tactics as it was.
		if (param.isStarted == false)
		{
			TeamTacticsInfo tacticInfo = null;

			switch (param.battleType)
			{
			case BattleType.Adventure:
				tacticInfo = Session.Instance.teamInfo.getMainTactics ();
				break;
			case BattleType.Colosseum:
				tacticInfo = Session.Instance.teamInfo.getTactics(98);
				break;
			case BattleType.Survival:
				tacticInfo = Session.Instance.teamInfo.getTactics(50);
				break;
			case BattleType.Raid:
				tacticInfo = Session.Instance.teamInfo.getTactics(60);
				break;
			}
			
			if (tacticInfo != null)
				Session.Instance.teamInfo.tactics = tacticInfo;
		}

		// Outside replays and the two test types, the report params are cleared and redScheme is
		// replaced by a freshly built main team.
		if (param.replayMode == false && 
		    param.battleType != BattleType.Test && 
		    param.battleType != BattleType.TestAdventure)
		{
			BattleReportSceneParams.clear();
			var info = Session.Instance.teamInfo.makeMainTeam(false);
			// When coming back from the Tactics scene with an earlier redScheme, each monster that
			// has tactics in the new team but none in the old scheme is added to
			// shiftedMonsterUids before the old scheme is overwritten.
			if (SceneLoader.Instance.PrevSceneType == SceneType.Tactics && 
				param.redScheme != null)
            {
				for (int i = 0; i < info.monsters.Count; ++i)
				{
					var monster = info.monsters[i];
					var tacticInfo = info.tactics.find(monster._id);
					if (tacticInfo != null)
					{
						if (param.redScheme.tactics.find(monster._id) == null)
						{
							param.shiftedMonsterUids.Add(monster._id);
						}
					}
				}
            }
			param.redScheme = info;
		}
		
		// Needs param to be set above, since Reset branches on replayMode.
		Reset();
		/////////////////////////////////////////////
		// 여기서는 아무일도 안합니다. 
		// 그래도 sound타입을 초기화 하기 위해서 넣어줌
		BattleSoundTable.Instance.DoNothing();
		/////////////////////////////////////////////

		if (param.replayMode == false)
		{
			// In live play the new world stays inactive until OnPostLoad turns it back on.
			world.gameObject.SetActive(false);
		}
	}

	protected override void OnPostLoad()
	{
		if (param.replayMode == false)
		{
			world.gameObject.SetActive(true);
		}
		
		if (world.handler != null)
			world.handler.OnEnterScene();
		
		GameEventManager.Instance.OnEnterScene(SceneType.Battle);
	}

    protected override void OnCurtainOpenAfter()
    {
    }

    protected override void OnClose()
    {
        if (BattleInfoRenderer.Instance != null)
            BattleInfoRenderer.Instance.Clear();

        if (world != null)
        {
            world.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Rebuilds the world from scratch and then asks it to jump to tick, so every seek starts from
	/// a new world. Unlike Reset, it does not reset the player, replayer or resource pool.
	/// </summary>
	public void Jump(int tick)
	{
		selectedCombatant = null;
		
		world.Destroy();
		world = new GameObject("BattleWorld").AddComponent<BattleWorld>();
		world.transform.parent = transform;
		world.initialize();
		
		world.jump(tick);
	}

	public static BattleScene Instance {
		get {
			// Unity's bool check treats a destroyed instance as missing, so a stale reference
			// triggers a new scene search; the result is null when no BattleScene exists.
			if (_instance) return _instance;

			_instance = (BattleScene)FindObjectOfType(typeof(BattleScene));
			return _instance;
		}
	}

	// 플레이어 팀은 항상 0 번 팀 (도우미도 이 팀에 붙는다)
	public int PlayerTeamIndex {
		get { return 0; }
	}

	/// <summary>
	/// Example: base 1.5 with overrides [0.5, 0] gives 0; one pop gives 0.5 and a second pop gives
	/// 1.5.
	/// </summary>
	public float timeScale {
		get {
			if (_timeScaleOverrides.Count > 0)
				return _timeScaleOverrides[_timeScaleOverrides.Count - 1];
			return _timeScale;
		}
	}

	public void Reset()
	{
		selectedCombatant = null;

		if (world)
		{
			world.Destroy();
			world = null;
		}

		world = new GameObject("BattleWorld").AddComponent<BattleWorld> ();
		world.transform.parent = transform;
		world.initialize ();

		if (param.replayMode) {
			BattleReplayer.Instance.Reset();
		} else {
			BattlePlayer.Instance.Reset(world);
		}
		BattleResourcePool.Instance.reset ();
	}

	public void SetTimeScale(float scale) {
		_timeScale = scale;
		InvalidateTimeScale();
	}

	public void PushTimeScaleOverride(float scale) {
		_timeScaleOverrides.Add(scale);
		InvalidateTimeScale();
	}

	/// <summary>
	/// Must pair with an earlier push, because RemoveAt on an empty list throws
	/// ArgumentOutOfRangeException.
	/// </summary>
	public void PopTimeScaleOverride() {
		_timeScaleOverrides.RemoveAt(_timeScaleOverrides.Count - 1);
		InvalidateTimeScale();
	}

	/// <summary>
	/// Sends the effective scale, not _timeScale, to the world and every effect class, so an active
	/// override still wins after SetTimeScale.
	/// </summary>
	void InvalidateTimeScale() {
		var curTimeScale = timeScale;
		world.SetTimeScale (curTimeScale);
		HUDText.TimeScale = curTimeScale;
		HUDTextEx.TimeScale = curTimeScale;
		ProjectileEffect.TimeScale = curTimeScale;
		PoolingEffect.ChangeTimeScale (curTimeScale);
	}

	/// <summary>
	/// Selecting the current combatant again does nothing. Otherwise the old selection is released
	/// before the new one is marked and shown in the info widget.
	/// </summary>
	public void Select (Combatant combatant) {
		if (combatant == selectedCombatant)
			return;

		if (selectedCombatant) {
			selectedCombatant.unselect();
		}

		selectedCombatant = combatant;
		selectedCombatant.Select();

		monsterInfoWidget.Show(combatant);
	}

	/// <summary>
	/// The widget is hidden and the camera target reset even when nothing is selected.
	/// </summary>
	public void Unselect () {
		monsterInfoWidget.Hide();

		BattleCamera.Instance.ResetTouchingTarget();

		if (!selectedCombatant)
			return;
		
		selectedCombatant.unselect();
		selectedCombatant = null;
	}

	public void StartBattle () {
		// Calls made after the world has started are ignored.
		if (world.isStarted)
			return;

		// A fresh adventure battle in an event area is refused with an error notice when the area
		// is closed or its remaining time is zero or less.
		if (param.isStarted == false && param.battleType == BattleType.Adventure)
		{
			AdventureBattleSceneParam advParam = (AdventureBattleSceneParam)param;
			if (advParam.IsEventArea)
			{
				string eventIsOver = Localizer.LT("Error_Adventure_EventIsOver");
			
				StageEventManager.EventAreaReturnParam eventAreaParam = StageEventManager.Instance.IsEventAreaOpened(advParam.AreaId);
				if (eventAreaParam.isOpened == true)
				{
					if (eventAreaParam.remainedTime <= 0)
					{
						NoticeWindow.Show(eventIsOver, NoticeWindow.NoticeType.Error);
						return;
					}
				}
				else
				{
					NoticeWindow.Show(eventIsOver, NoticeWindow.NoticeType.Error);
					return;
				}
			}
		}

		// 도움형 레이드
		if (	param.coopMode == Core.CoopModeType.WithMonsterHelper
		     || param.coopMode == Core.CoopModeType.WithTeamHelper )
		{
			// In the helper co-op modes, the first wave of a fresh battle asks for confirmation
			// when no helper team name is set and starts only on Yes; every other case starts at
			// once.
			if (param.isStarted == false && param.curWave == 1) 
			{
				if (param.helperInfo == null || string.IsNullOrEmpty(param.helperInfo.teamName))
				{
					string message = Localizer.LT("code.battlescene.cs.1");
					MessageWindow.Show(message, (result) => {
						if (result == MessageWindowResultType.Yes)
						{
							world.StartBattle();
						}
					});
				}
				else
				{
					world.StartBattle();
				}
			}
			else
			{
				world.StartBattle();
			}
		}
		else
		{
			world.StartBattle();
		}
	}

	public void UpdateFastMode()
	{
		// Triple speed takes priority over fast mode when both preferences are on.
		if (tribleFastMode == true)
		{
			ChangeToTribleFastMode();
		}
		else if (fastMode == true)
		{
			ChangeToFastMode();
		}
		else
		{
			ChangeToNormalMode();
		}
	}

	/// <summary>
	/// Freezes the clock by setting the base scale to 0; an override pushed on top would still take
	/// effect.
	/// </summary>
	public void Pause() {
		if (paused)
			return;
		
		HUDText.Pause = true;
		HUDTextEx.Pause = true;
		paused = true;
		SetTimeScale(0f);
		
		BattleCamera.Instance.ToggleGrayscale(true, 1f, 0.6f);
	}
	
	/// <summary>
	/// The three speed methods follow one pattern: lift the grayscale if paused, unpause HUD text,
	/// write both saved preferences, then set the base scale to 1, 1.5 or 2.
	/// </summary>
	public void ChangeToNormalMode() {
		if (paused)
			BattleCamera.Instance.ToggleGrayscale(false, 0.5f, 0);
		
		HUDText.Pause = false;
		HUDTextEx.Pause = false;
		
		paused = false;
		fastMode = false;
		tribleFastMode = false;
		
		SetTimeScale(1f);
	}

	public void ChangeToFastMode () {
		if (paused)
			BattleCamera.Instance.ToggleGrayscale(false, 0.5f, 0);
		
		HUDText.Pause = false;
		HUDTextEx.Pause = false;
		
		paused = false;
		fastMode = true;
		tribleFastMode = false;
		
		SetTimeScale(1.5f);
	}

	public void ChangeToTribleFastMode()
	{
		if (paused)
			BattleCamera.Instance.ToggleGrayscale(false, 0.5f, 0);
		
		HUDText.Pause = false;
		HUDTextEx.Pause = false;
		
		paused = false;
		fastMode = false;
		tribleFastMode = true;
		
		SetTimeScale(2f);
	}

	/// <summary>
	/// Releases the battle param handle before loading the training center with a preset menu.
	/// </summary>
	private void SelectEquipItem()
	{
		param.destroyHandle();
		TrainingCenterSceneParams tcParam = SceneParam.Instance<TrainingCenterSceneParams>();
        tcParam.MenuType = TrainingCenterMenuType.BlackSmith;
		SceneLoader.Instance.Load(SceneType.TrainingCenter);
	}
	
	private void SelectLearnSkill()
	{
		param.destroyHandle();
		TrainingCenterSceneParams tcParam = SceneParam.Instance<TrainingCenterSceneParams>();
        tcParam.MenuType = TrainingCenterMenuType.SkillLearn;
		SceneLoader.Instance.Load(SceneType.TrainingCenter);
	}
	
	private void SelectTrainingCenter()
	{
		param.destroyHandle();
		SceneLoader.Instance.Load(SceneType.TrainingCenter);
	}

	/// <summary>
	/// Counts time in scaled seconds. At scale 2 a delay of 1 ends after about 0.5 real seconds,
	/// and at scale 0 it does not advance until the scale changes.
	/// </summary>
	public IEnumerator Wait (float delay) {
		float elapsed = 0f;
		
		while (true) {
			elapsed += UnityEngine.Time.deltaTime * timeScale;
			if (elapsed >= delay)
				break;
			
			yield return null;
		}
	}

	/// <summary>
	/// AddKill returns the running total including this kill, so the first kill for a uid returns
	/// 1.
	/// </summary>
	Dictionary<string, int> killTable = new Dictionary<string, int> ();
	public int AddKill (string monsterUid) {
		int killCount = killTable.Get (monsterUid, 0);
		killCount++;
		killTable.Set (monsterUid, killCount);
		return killCount;
	}
}
