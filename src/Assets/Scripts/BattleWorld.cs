/*
 * Drives the Unity battle scene around a Core.BattleWorld that Sandbox creates and the scene
 * reaches through a proxy. initialize sets the world up in one of three ways: replay playback, an
 * existing proxy, or a fresh world. Each way hooks BattleProtocol events to DispatchEvent and
 * installs a per-tick callback. Run starts the advance coroutine, which steps the core world a few
 * ticks per cycle, dispatches its events and, after game over, plays the end sequence.
 * DispatchEvent turns core events into actions on Combatants keyed by uid. Player commands wait in
 * cmdQueue, are stamped with the tick, recorded into the replay and applied inside the core tick.
 */
using UnityEngine;
using Core;
using Core.Replay;
using TeamProxy = Core.Sandbox.TeamProxy;
using WorldProxy = Core.Sandbox.WorldProxy;
using MonsterProxy = Core.Sandbox.MonsterProxy;

using System;
using System.Collections.Generic;

public class BattleWorld : MonoBehaviour
{
	/// <summary>
	/// Signatures for the public hooks below; DelegateUpdate receives the tick count requested from
	/// the core for that cycle, which is 1, 2 or 3.
	/// </summary>
	public delegate void DelegateStart();
	public delegate void DelegateUpdate( int updateTick );
	public delegate void DelegateCompleteWave();
	public delegate void DelegateClear();
	public delegate void DelegateDefeat();
	public delegate void DelegateCombatantDie( Combatant combatant );
	public delegate void DeleageSpawnCombatant( Combatant combatant );

	/// <summary>
	/// Replayable command that sets automatic new-type use on the core teams; Clone copies both
	/// flags so the copy kept in a replay reproduces the same effect when re-applied.
	/// </summary>
	public class Cmd_AutoUseNewType : ReplayData.Command
	{
		public override void Apply( Core.BattleWorld world )
		{
			foreach ( var team in world.getTeams() ) {
				// allTeam이 혹은 team0 인 경우에만 적용 
				bool newValue = (value && (allTeam || team.getTeamFlag() == 0));
				team.setAutoUseNewType(newValue);
			}
		}

		public override object Clone()
		{
			var command = new Cmd_AutoUseNewType() {
				value = this.value,
				allTeam = this.allTeam
			};
			
			return command;
		}

		public bool allTeam;
		public bool value;
	}

	/// <summary>
	/// Replayable command that makes one monster, found by uid in the core world, use its new type;
	/// a uid that no longer resolves is ignored.
	/// </summary>
	public class Cmd_UseNewType : ReplayData.Command
	{
		public override void Apply( Core.BattleWorld world )
		{
			var monster = world.findMonster(monsteruid);
			if ( monster != null )
				monster.getBrain().useNewType();
		}

		public override object Clone()
		{
			var command = new Cmd_UseNewType() {
				monsteruid = this.monsteruid
			};
			
			return command;
		}

		public string monsteruid;
	}

	/// <summary>
	/// Each hook is null-checked before it is invoked, so leaving any of them unset is allowed.
	/// </summary>
	public DelegateStart OnStart;
	public DelegateCompleteWave OnClearWave;
	public DelegateClear OnClear;
	public DelegateDefeat OnDefeat;
	public DelegateUpdate OnUpdate;
	public DelegateCombatantDie OnCombatantDie;
	public DeleageSpawnCombatant OnCombatantSpawn;
	/// <summary>
	/// Created only on the non-replay paths of initialize; in replay mode it stays null, and
	/// advance returns before the end sequence that uses it.
	/// </summary>
	public BattleWorldHandler handler { get; private set; }

	/// <summary>
	/// Copied from the proxy in startWorld and used to size the stage, the terrain collider and the
	/// debug tile array.
	/// </summary>
	int	_gridWidth = 0, _gridHeight = 0;

	BattleSceneParam _param = null;

	/// <summary>
	/// Built by CreateDebugTile and indexed [x, y] over the grid; ShowTile needs the root to exist.
	/// </summary>
	GameObject	_debugTileRoot = null;
	DebugTile[ , ] _debugTiles;

	BattleStage	_stage = null;
	GameObject _plane = null;

	/// <summary>
	/// While set, advance keeps cycling and dispatching protocol events but stops stepping the core
	/// world.
	/// </summary>
	bool _paused = false;

	/// <summary>
	/// Team proxies in the order they were added; enterAllTeam creates one BattleTeam for each, and
	/// getBattlePower relies on this order for its last-team option.
	/// </summary>
	readonly List<TeamProxy> _teamProxyies = new List<TeamProxy>();
	
	/// <summary>
	/// Last tick reported by the core world; -1 after startWorld or loadFromProxy until the first
	/// step completes.
	/// </summary>
	public int accumTick { get; private set; }
	/// <summary>
	/// Read from the proxy once, at the end of initialize.
	/// </summary>
	public int limitTick { get; private set; }

	/// <summary>
	/// Set by StartBattle; cleared by startWorld, loadFromProxy and OnFailedStartingBattle.
	/// </summary>
	public bool isStarted { get; private set; }
	public bool pause { get { return _paused; } set { _paused = value; } }

	public List<TeamProxy> teamProxies { get { return _teamProxyies; } }
	/// <summary>
	/// Keyed by the proxy uid passed to RegisterCombatant; Dictionary.Add throws on a duplicate
	/// uid.
	/// </summary>
	public Dictionary<string, Combatant> combatants { get; private set; }
	public List<BattleTeam> battleTeams { get; private set; }

	/// <summary>
	/// Skill presentations in start order; FindBattleEvent searches from the newest end.
	/// </summary>
	readonly List<BattleEvent> _battleEvents = new List<BattleEvent>();
	readonly List<ProjectileEffect> _projectiles = new List<ProjectileEffect>();
	readonly List<GameObject> _tombstones = new List<GameObject>();

	public List<GameObject> tombstones { get { return _tombstones; } }

	/// <summary>
	/// Allocates the lists at construction so lookups return null or empty results before
	/// initialize runs.
	/// </summary>
	public BattleWorld()
	{
		battleTeams = new List<BattleTeam>();
		combatants = new Dictionary<string, Combatant>();
	}

	/// <summary>
	/// Linear scan that returns the first team with a matching name, or null.
	/// </summary>
	public BattleTeam findBattleTeam( string teamName )
	{
		foreach ( var team in battleTeams )
			if ( team.teamName == teamName )
				return team;
		return null;
	}
	
	/// <summary>
	/// Reads through _param, so it needs initialize to have run first.
	/// </summary>
	public WorldProxy proxy { get { return _param.worldProxy; } }

	/// <summary>
	/// Generation counter for the advance coroutine: Run increments it and passes the new value,
	/// and any running advance whose captured id no longer matches exits; -1 means no run is
	/// active.
	/// </summary>
	int	_advanceId = -1;
	public int					advanceId {get{return _advanceId;}}

	/// <summary>
	/// Commands waiting to be stamped, recorded and applied by callback_world_game inside the next
	/// core tick.
	/// </summary>
	public List<ReplayData.Command>		cmdQueue		= new List<ReplayData.Command>();

	/// <summary>
	/// Every path registers DispatchEvent on BattleProtocol and installs the update callback before
	/// the world starts. The replay path loads the stored world and uses the replay callback. The
	/// debug path reuses an existing proxy and rebuilds from its teams. The fresh path creates the
	/// world and lets the handler add teams before startWorld and enterAllTeam.
	/// </summary>
	public void initialize()
	{
		_param = SceneParam.Find<BattleSceneParam>();

		if (_param.replayMode)
		{
			BattleSceneParam.ReplayData replayData = _param.replayDatas[_param.replayIdx];

			if (replayData.maxTick == -1)
			{
				// !!! _param.worldProxy.getBattleLimitTick();
				// 이건 새로 입장한 배틀상에서 구한 limitTick
				// 몬스터 스탯 게임 밸런스가 바껴버리면 리플레이 마지막 프레임에서 배틀월드의 limitTick
				// 값이 다르게 나오게 되게 되게 되고 그러면 END연출이 멈춰버림 
				replayData.maxTick = Sandbox.getReplayLength(replayData.replayId);
			}

			_param.worldProxy = Sandbox.loadReplay(replayData.replayId);
			BattleProtocol.Instance.setup(_param.worldProxy);
			BattleProtocol.Instance.dispatchEvent += DispatchEvent;
			// The replay callback only re-applies recorded commands and never records new ones.
			_param.worldProxy.setUpdateCallback(callback_world_replay);

			// startWorld starts the world and loads the stage first; loadFromProxy then clears the
			// old view and rebuilds teams from the proxy's team list.
			startWorld();
			loadFromProxy();

			Logger.Log(string.Format("{0}, {1}", replayData.accumTick, replayData.maxTick));
		}
		else
		{
			// The handler is parented under this object so it is destroyed along with it.
			handler = _param.CreateHandler();
			handler.transform.parent = this.transform;

			if ( _param.worldProxy != null ) {
				// DEBUG : Sandbox에 의해서 Temporary WorldProxy가 생성된 경우에 사용
				BattleProtocol.Instance.setup(_param.worldProxy);
				BattleProtocol.Instance.dispatchEvent += DispatchEvent;
				
				_param.worldProxy.setUpdateCallback(callback_world_game);
				
				startWorld();
				loadFromProxy();
			} else {
				_param.worldProxy = Sandbox.createWorld(_param.battleType, _param.seed, 40, 16, 7);
				BattleProtocol.Instance.setup(_param.worldProxy);
				BattleProtocol.Instance.dispatchEvent += DispatchEvent;

				_param.worldProxy.setUpdateCallback(callback_world_game);
			
				// Teams are added through the handler before startWorld so that enterAllTeam finds
				// their proxies and creates a BattleTeam for each.
				handler.CreateTeam();
				startWorld();
				enterAllTeam();
			}
		}
		
		limitTick = _param.worldProxy.getBattleLimitTick();
	}

	// init
	public void loadFromProxy()
	{
		// Clears HUD info and destroys combatants, teams and tombstones before copying every team
		// proxy from the world and entering them; accumTick and isStarted are reset so the next
		// run starts fresh.
		accumTick = -1;
		isStarted = false;
		
		BattleInfoRenderer.Instance.Clear();

		destroyAllCombatant();
		destroyAllTeam();
		destroyAllTombstone();

		int teamCount = _param.worldProxy.getTeamCount();
		for (int i = 0; i < teamCount; i++)
		{
			TeamProxy teamProxy = _param.worldProxy.getTeam(i);
			_teamProxyies.Add( teamProxy );
		}

		enterAllTeam();
	}

	// init
	public void startWorld()
	{
		// Tears down the previous stage, terrain and tombstones, starts the core world, reads the
		// grid size, resets existing combatants, and then loads a new stage and an invisible
		// terrain collider for getTouchTerrainPosition. Needs _param, since ClearNewType reads the
		// proxy.
		ClearNewType();

		if (_stage != null) {
			GameObject.Destroy(_stage.gameObject);
			_stage = null;
		}

		if (_plane != null) {
			GameObject.Destroy(_plane.gameObject);
			_plane = null;
		}

		destroyAllTombstone();
		
		_param.worldProxy.start();

		_gridWidth = _param.worldProxy.getGridWidth();
		_gridHeight = _param.worldProxy.getGridHeight();

		foreach (var combatant in combatants.Values) {
			combatant.reset();
		}

		_stage = BattleStage.Load(_param.stageType, 1, _gridWidth, _gridHeight);
		_stage.transform.parent = this.transform;

		Vector3 floorPos = Vector3.zero;
		// The terrain is centred on the grid: a 16 x 7 grid with 40-unit cells spans 640 x 280
		// core units, converted to client size and halved.
		floorPos.x = Coordinate.toClientSize(_gridWidth * 40) * 0.5f;
		floorPos.z = Coordinate.toClientSize(_gridHeight * 40) * 0.5f;

		_plane = new GameObject("Terrain");
		_plane.transform.parent = this.transform;
		_plane.transform.localPosition = floorPos;
		BoxCollider collider = _plane.AddComponent<BoxCollider>();
		collider.center = Vector3.one;
		// The collider covers twice the grid extent on each axis, e.g. 1280 x 560 core units for a
		// 16 x 7 grid.
		collider.size = Coordinate.toClientPos(_gridWidth * 40 * 2, _gridHeight * 40 * 2);

		accumTick = -1;
		isStarted = false;
	}
	
	/// <summary>
	/// Casts a ray from the pointer through the battle camera against the terrain collider alone;
	/// returns true with the hit point, or false with pos left at zero.
	/// </summary>
	public bool getTouchTerrainPosition( out Vector3 pos )
	{
		pos = Vector3.zero;
		
		RaycastHit hit;
		
		Vector3 mousePos = AspectUtility.mousePosition;
		Ray ray =  BattleCamera.Instance.camera.ScreenPointToRay(mousePos);
		
		bool isHit = _plane.collider.Raycast(ray, out hit, float.PositiveInfinity);
		if (!isHit) {
			return false;
		}
		
		if (hit.collider != null && hit.collider.gameObject.name == _plane.name) {
			pos = hit.point;
			return true;
		}
		
		return false;
	}

	// 상태 초기화 
	public void reloadWorld()
	{
		// Discards battle events, projectiles, combatants, teams and the handler's handle, then
		// creates a new world with the same seed and repeats the fresh-world setup of initialize.
		// It does not add DispatchEvent to dispatchEvent again.
		_battleEvents.Clear();

		destroyAllProjectile();
		destroyAllCombatant();
		destroyAllTeam();

		_param.destroyHandle();
		
		_param.worldProxy = Sandbox.createWorld(_param.battleType, _param.seed, 40, 16, 7);
		BattleProtocol.Instance.setup(_param.worldProxy);
		_param.worldProxy.setUpdateCallback(callback_world_game);

		handler.CreateTeam();
		startWorld();
		enterAllTeam();
	}
	
	/// <summary>
	/// Fast-forwards the core world and snaps combatants to its snapshot; returns false when
	/// targetTick is not ahead of accumTick. When accumTick is above 0 only the difference is
	/// requested, e.g. accumTick 100 and target 250 asks for 150 ticks; at -1 or 0 the full target
	/// is requested.
	/// </summary>
	public bool jump(int targetTick)
	{
		if (targetTick <= accumTick) {
			return false;
		}
		
		if (accumTick > 0) {
			targetTick -= accumTick;
		}

		// -1 from updateWorld signals game over, and accumTick then keeps its previous value.
		int tick = _param.worldProxy.updateWorld(targetTick, true);
		if (tick == -1) {
			// do nothing
		} else {
			accumTick = tick;
		}

		Snapshot snapshot = _param.worldProxy.makeSnapshot();
		foreach (var snap in snapshot.monsters) {
			Combatant combatant = FindCombatant(snap.uid);
			// The Unity object bool check also skips combatants whose GameObject has been
			// destroyed.
			if (!combatant) {
				continue;
			}
			
			Vector3 position = Coordinate.toClientPos(snap.x, snap.y);
			combatant.setPos(position);
			combatant.combatantHp.Cur = snap.hp;
			combatant.combatantHp.Appear = snap.hp;
			// Position and HP are applied before this check, so a monster that died during the
			// jump plays its death at its final position.
			if (snap.hp <= 0) {
				combatant.StartCoroutine(combatant.dead(null, true));
			}
			
			// A skill that was in progress in the snapshot restarts as a new battle event aimed at
			// its recorded target.
			if (snap.launchSkill != null) {
				BattleEvent battle = new BattleEvent {
					Id = snap.launchSkill.id,
					Invoker = combatant,
					SkillType = snap.launchSkill.skillType,
					SkillMarkType = snap.launchSkill.skillMarkType,
					TargetPos = Coordinate.toClientPos(snap.launchSkill.targetX, snap.launchSkill.targetY)
				};

				StartBattleEvent(battle);
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Full teardown: unsubscribes from BattleProtocol, destroys projectiles, combatants, teams and
	/// tombstones, and finally this GameObject.
	/// </summary>
	public void Destroy()
	{
		if (_stage != null) {
			GameObject.Destroy(_stage.gameObject);
			_stage = null;
		}
		
		if (_plane != null) {
			GameObject.Destroy(_plane.gameObject);
			_plane = null;
		}

		BattleProtocol.Instance.dispatchEvent -= DispatchEvent;
		
		destroyAllProjectile();
		destroyAllCombatant();
		destroyAllTeam();
		destroyAllTombstone();

		_battleEvents.Clear();
		
		GameObject.Destroy(gameObject);
	}

	/// <summary>
	/// HUD text uses the inverse of the scale, e.g. 2x speed gives 0.5; zero or a negative scale
	/// sets it to 0 instead of dividing.
	/// </summary>
	public void SetTimeScale( float scale )
	{
		foreach ( var combatant in combatants.Values )
			combatant.setTimeScale(scale);
		if ( scale > 0 ) {
			HUDText.TimeScale = 1 / scale;
			HUDTextEx.TimeScale = 1 / scale;
		} else {
			HUDText.TimeScale = 0;
			HUDTextEx.TimeScale = 0;
		}
	}

	/// <summary>
	/// With resetSeed the core random sequence restarts from _param.seed. Outside replay mode it
	/// flags helper monsters as adventurers if needed, exports replay data and records its id,
	/// raises OnStart and marks the param started. Every call ends by starting a new advance
	/// coroutine.
	/// </summary>
	public void Run( bool resetSeed = true )
	{
		if (resetSeed) {
			_param.worldProxy.resetSeed(_param.seed);
		}

		// Replay용 Seed만 저장하고 진입한 경우가 아니라면
		if (!_param.replayMode)
		{
			// 혹시 모를 경우에 대비
			if ( !_param.isStarted && _param.helperInfo != null && _param.helperInfo.isAdventurer ) {
				// Helpers are matched by monsterInfo._id through FindCombatantByUid, not by proxy
				// uid; helpers with no combatant are skipped.
				foreach ( var helper in _param.monsterHelperList ) {
					var monster = FindCombatantByUid(helper.MonsterInfo._id);
					if ( monster != null )
						monster.proxy.setAdventurer(true);
				}
			} 

			int replayId = _param.worldProxy.exportReplayData();
			_param.replayDatas.Add(new BattleSceneParam.ReplayData(replayId));

			if (OnStart != null) {
				OnStart();
			}

			_param.isStarted = true;
		}
		
		// The compound assignment yields the new value, so the coroutine captures the incremented
		// id, e.g. -1 becomes 0; any earlier coroutine then sees a mismatch and exits.
		StartCoroutine(advance(_advanceId += 1));
	}

	// 한 루틴이 시작할 때 advanceId를 증가시키고 newAdvanceId에 이전 advanceId를 저장한다.
	// coroutine이 1frame마다 update만 함수를 호출하여 5frame 마다 update를 하면 싸이클이 멈추는 경우를 방지하기 위해서
	// 실제 배틀이 한번에 끝나게 되는 경우에는 카메라가 진행되고 있는 routine만 영향을 받는다.
	// 배틀을 진행시키는 루틴과 카메라의 루틴이 각각 진행되고 있는 도중에 배틀이 끝났다고 가정하면
	// 배틀 진행 routine은 advanceId를 초기화하여 종료되지만, 카메라 진행 루틴은 남아있어 Stage Clear등 UI를 생성할 수 있다.
	// 때문에 updateWorld가 실행되는 routine(A)가 있다면 
	// 그 간격 사이에 advanceId가 증가된 또 다른 routine(B)이 있다면 A는 종료되고 B만 남아있게 된다.

	System.Collections.IEnumerator advance( int newAdvanceId )
	{
		// 게임 처음 시작시 딜레이
		if (_param.replayMode == false) {
			yield return StartCoroutine(_param.waitForSeconds(1.0f));
		}

		// Each cycle waits out pause or zero time scale, steps 1, 2 or 3 ticks, raises OnUpdate,
		// flushes and dispatches events, then waits 0.033 s. On game over it yields until no
		// combatant has pending reserveHits, unless dispatch reported an exception. It then waits
		// 1 s, resets _advanceId and, outside replay mode, runs the result sequence.
		bool isGameOver = false;
		bool exceptionOccurred = false;

		while ( _advanceId == newAdvanceId ) {
			// 배틀 정지
			while ( BattleScene.Instance.paused || BattleScene.Instance.timeScale == 0f ) {
				yield return null;	// 프레임을 양보
			}

			// Checked again after waiting, because Run may have started a newer coroutine while
			// this one was held.
			if ( _advanceId != newAdvanceId )
				yield break;

			// Triple speed is checked before double speed, so with both flags set 3 ticks are
			// requested.
			int updateTick = 1;
			if ( BattleScene.Instance.tribleFastMode )
				updateTick = 3;
			else if ( BattleScene.Instance.fastMode )
				updateTick = 2;

			// When paused, only the world step, OnUpdate and flushEvents are skipped; dispatch
			// below still runs each cycle.
			if ( !_paused )
			{
				// 1만 넣어도 15로 변해서 업데이트된다. 배틀이 멈춘것이 아님.
				int tick = proxy.updateWorld(updateTick, false);
				if (tick == -1) {
					isGameOver = true;
				} else {
					accumTick = tick;
				}

				if (OnUpdate != null) {
					OnUpdate(updateTick);
				}

				proxy.flushEvents();
			}

			// dispatch can set exceptionOccurred; once it is set, the game-over wait no longer
			// waits for pending hits.
			BattleProtocol.Instance.dispatch(ref exceptionOccurred);

			if (isGameOver)
			{
				while (true) {
					bool isDying = false;

					// 오로지 임팩트 이벤트가 끝나지 않은 경우에만 기다린다.
					if ( !exceptionOccurred ) {
						foreach ( var combatant in combatants.Values ) {
							if ( combatant.reserveHits.Count > 0 ) {
								isDying = true;
							}
						}
					}

					if ( isDying ) {
						yield return null;
					}
					else {
						//== 여기는 종료화면으로 넘어가는 딜레이
						yield return new WaitForSeconds(1.0f);
						break;
					}
				}
				
				break;	// while 빠져나감
			}

			// GC 호출
			if ( ( Time.frameCount % 60) == 0 )
				GC.Collect();

			// 1/30 간격으로 한번 업데이트
			yield return new WaitForSeconds(0.033f);
		}

		// 아랫부분은 실행된다.
		_advanceId = -1;

		//== 리플레이 모드일 경우에는 클라이언트 단에서는 더이상 처리할 로직이 없다.
		if (_param.replayMode)
			yield break;

		// Only outside replay mode, since replay mode returns before this point.
		_param.stopWatch.addTick(accumTick);

		// 나머지 후처리들
		int winTeamFlag = proxy.getWinTeamFlag();
		// A win flag of 0 counts as a win here: Survival resets accumTick to -1, and in Raid a
		// boss that disappear reports as gone gets a caption and its die voice.
		if (winTeamFlag == 0) {
			if (_param.battleType == BattleType.Survival) {
				accumTick = -1;
			} else if (_param.battleType == BattleType.Raid) {
				Combatant boss = findRaidBoss();
				if (boss && boss.disappear(true)) {
					float LocalizedMobTalkDelay = 2.0f;
					NoticeCaptionManager.Instance.Show(string.Format(Localizer.LT("code.battleworld.cs.1"), MonsterDescTool.BuildRaceName(boss.monsterInfo.raceType)), LocalizedMobTalkDelay);
					BattleSoundTable.Instance.PlayDieVoice(boss);
				}
			}
		}

		float soundDelay = 0f;
		// Each combatant's gameOver starts 0.2 s after the previous one (0, 0.2, 0.4 s, …); an
		// exception thrown while starting one is caught, so the rest still run.
		foreach ( var item in combatants )
		{
			try
			{
				item.Value.StartCoroutine(item.Value.gameOver(winTeamFlag, soundDelay));
				soundDelay += 0.2f;
			}
			catch
			{
			}
		}

		if ( _param.battleType != BattleType.Survival ) {
			// 한명씩 일정 시간 간격을 두고 죽는 연출
			yield return StartCoroutine(_param.waitForSeconds(2.0f));
		}

		// A win on the last wave and a loss both clear the helper cache and wait for handler.End,
		// then raise OnClear or OnDefeat; a win on an earlier wave raises OnClearWave and starts
		// MoveNextWave without waiting for it.
		if (_param.curWave == _param.maxWave && winTeamFlag == 0) {
			BattleHelperCache.Instance.ClearHelperInfosCache();
			yield return StartCoroutine(handler.End(winTeamFlag));

			if ( OnClear != null )
				OnClear();
		}
		else if ( winTeamFlag != 0 ) {
			BattleHelperCache.Instance.ClearHelperInfosCache();
			yield return StartCoroutine(handler.End(winTeamFlag));

			if ( OnDefeat != null ) {
				OnDefeat();
			}
		}
		else {
			if ( OnClearWave != null )
				OnClearWave();
			
			StartCoroutine( handler.MoveNextWave() );
		}

		// The global victory and defeat events fire only on the last wave, so a loss on an earlier
		// wave raises OnDefeat but neither event.
		if ( _param.curWave == _param.maxWave ) {
			if ( winTeamFlag == 0 ) {
				GameEventManager.Instance.OnVictoryBattle();
			}
			else {
				GameEventManager.Instance.OnDefeatBattle();
			}
		}
	}

	// 리로드시 Init
	void ClearNewType()
	{
		// Clears new-type state on every team proxy and removes the new-type effect from every
		// registered combatant.
		for (int i = 0; i < proxy.getTeamCount(); i++)
		{
			TeamProxy teamProxy = proxy.getTeam(i);
			teamProxy.clearNewType();

			foreach (KeyValuePair<string, Combatant> item in combatants) 
			{
				item.Value.ClearNewTypeEffect();
			}
		}
	}

	// name is too old
	public void StartBattle()
	{
		// Only the first call after a reset reaches handler.StartBattle; OnFailedStartingBattle
		// clears the flag so the start can be tried again.
		if (isStarted)
			return;
		isStarted = true;

		handler.StartBattle();
	}

	public void OnFailedStartingBattle()
	{
		isStarted = false;
	}
	
	/// <summary>
	/// Creates a child object named after the team, attaches a BattleTeam bound to the proxy,
	/// enters it with false and adds it to battleTeams.
	/// </summary>
	public void EnterTeam(TeamProxy teamProxy)
	{
		GameObject teamObj = new GameObject() { name = teamProxy.teamName };

		teamObj.transform.position = Vector3.zero;
		teamObj.transform.parent = this.transform;

		BattleTeam team = teamObj.AddComponent<BattleTeam>();
		team.proxy = teamProxy;
		team.enter(false);
		
		battleTeams.Add(team);
	}

	/// <summary>
	/// The first scheme is added as the main team and every later one as a helper; the result is
	/// true even when AddTeam drops a team.
	/// </summary>
	public bool AddTeamList( int teamFlag, List<MonsterTeamScheme> teamInfoList )
	{
		for ( int i = 0; i < teamInfoList.Count; ++i )
		{
			this.AddTeam ( teamFlag, teamInfoList[i], i != 0 );
		}
		
		return true;
	}

	/// <summary>
	/// Passes the scheme to the core as JSON; a null proxy means the team was not created, and it
	/// is neither flagged as a helper nor tracked.
	/// </summary>
	public void AddTeam(int teamFlag, MonsterTeamInfo teamScheme, bool isHelper = false)
	{
		TeamProxy teamProxy = proxy.addTeam(teamFlag, Serialize.serializeToJson(teamScheme));
		if (teamProxy == null) {
			return;
		}
		teamProxy.setHelper(isHelper);
		_teamProxyies.Add(teamProxy);
	}
	
	/// <summary>
	/// A null combatant is rejected, with a log line in debug builds only.
	/// </summary>
	public void RegisterCombatant( Combatant combatant )
	{
		if (combatant == null ) {
			if (UnityEngine.Debug.isDebugBuild)
				Debug.Log("Combatant is null");
			return;
		}
		combatants.Add(combatant.proxy.uid, combatant );
	}

	/// <summary>
	/// Dictionary lookup by proxy uid; returns null when absent.
	/// </summary>
	public Combatant FindCombatant( string uid )
	{
		Combatant result;
		if (combatants.TryGetValue(uid, out result)) {
			return result;
		}
		
		return null;
	}

	public Combatant FindCombatant( MonsterProxy monster )
	{
		return FindCombatant(monster.uid);
	}

	/// <summary>
	/// Unlike FindCombatant, this matches monsterInfo._id by a linear scan rather than the proxy
	/// uid used as the dictionary key.
	/// </summary>
	public Combatant FindCombatantByUid( string uid )
	{
		foreach ( var item in combatants.Values )
			if ( item.monsterInfo._id == uid )
				return item;
		return null;
	}

	public void addProjectile( ProjectileEffect projectile )
	{
		_projectiles.Add(projectile);
	}

	public void removeProjectile( ProjectileEffect projectile )
	{
		_projectiles.Remove(projectile);
	}

	public int getNumProjectiles()
	{
		return _projectiles.Count;
	}

	/// <summary>
	/// redScheme is deep-copied by a JSON round trip, so appending helpers leaves _param.redScheme
	/// unchanged. Each monster helper joins the main team with its tactics, and team helpers follow
	/// as separate schemes; passed to AddTeamList, index 0 becomes the main team and the rest
	/// helpers.
	/// </summary>
	public List<MonsterTeamScheme> createPlayerTeamWithHelper()
	{
		var teamSchemeList = new List<MonsterTeamScheme>();

		var mainTeam	= Serialize.deserializeFromJson<MonsterTeamScheme>(Serialize.serializeToJson(_param.redScheme));

		_param.monsterHelperList.ForEach	( helper => {
			mainTeam.monsters.Add(helper.MonsterInfo);
			mainTeam.tactics.personal.Add(helper.Tactics);
		});

		teamSchemeList.Add(mainTeam);

		_param.teamHelperList.ForEach( helper => teamSchemeList.Add(helper) );

		return teamSchemeList;
	}
	
	/// <summary>
	/// Same layout, but the main team comes from the session team info built for tacticsUid.
	/// </summary>
	public List<MonsterTeamScheme> createPlayerTeamWithHelper( int tacticsUid, bool onlyIncludeTactics )
	{
		var teamSchemeList = new List<MonsterTeamScheme>();

		MonsterTeamScheme mainTeam = Session.Instance.teamInfo.makeForBattle(tacticsUid, onlyIncludeTactics);
		_param.monsterHelperList.ForEach	( helper => {
			mainTeam.monsters.Add(helper.MonsterInfo);
			mainTeam.tactics.personal.Add(helper.Tactics);
		});

		teamSchemeList.Add(mainTeam);

		_param.teamHelperList.ForEach( helper => teamSchemeList.Add(helper) );

		return teamSchemeList;
	}

	/// <summary>
	/// Returns the first combatant whose race type equals the world boss type, or null outside
	/// WorldBoss battles or when none matches; dictionary enumeration order decides between several
	/// matches.
	/// </summary>
	public Combatant findWorldBoss()
	{
		if (_param.battleType != BattleType.WorldBoss)
		{
			return null;
		}

		WorldBossBattleSceneParam param = SceneParam.Instance<WorldBossBattleSceneParam>();
		foreach (var item in combatants)
		{
			Combatant combatant = item.Value;
			if (combatant.monsterInfo.raceType == param.WorldBossType)
			{
				return combatant;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first combatant whose race type equals the raid's boss mob type, or null outside
	/// Raid battles or when none matches.
	/// </summary>
	public Combatant findRaidBoss()
	{
		if (_param.battleType != BattleType.Raid)
		{
			return null;
		}
		
		RaidBattleSceneParam param = SceneParam.Instance<RaidBattleSceneParam>();
		foreach (var item in combatants)
		{
			Combatant combatant = item.Value;
			RaidInfo raidInfo = BalanceManager.getStageTable().findRaid(param.StartInfo.raidType);
			int bossMobType = raidInfo.bossInfo.mobType;
			if (combatant.monsterInfo.raceType == bossMobType)
			{
				return combatant;
			}
		}
		
		return null;
	}

	/// <summary>
	/// Only a non-null proxy is tracked; the caller gets null when the core does not create the
	/// team.
	/// </summary>
	public TeamProxy addStageMob(int teamFlag, int stageId, int levelIdx, int waveIdx)
	{
		TeamProxy teamProxy = proxy.addStageMob(teamFlag, stageId, levelIdx, waveIdx);
		
		if (teamProxy == null)
			return null;

		_teamProxyies.Add(teamProxy);
		return teamProxy;
	}

	/// <summary>
	/// Passes the raid start info to the core as JSON and tracks the returned team.
	/// </summary>
	public void addRaidMob(int teamFlag, RaidStartInfo raidStartInfo)
	{
		TeamProxy teamProxy = proxy.addRaidMob(teamFlag, Serialize.serializeToJson(raidStartInfo));
		_teamProxyies.Add(teamProxy);
	}

	public TeamProxy addSurvivalMob(int magicAttrType, int waveIdx)
	{
		TeamProxy teamProxy = _param.worldProxy.addSurvivalMob(magicAttrType, 1, waveIdx);
		_teamProxyies.Add(teamProxy);
		return teamProxy;
	}

	void destroyAllProjectile()
	{
		// projectile.destroy must not call removeProjectile, since that would change _projectiles
		// during this foreach; the list is cleared afterwards.
		foreach ( var projectile in _projectiles)
			projectile.destroy();
		_projectiles.Clear();
	}

	void destroyAllCombatant()
	{
		// Clearing after the loop leaves the dictionary empty, so RegisterCombatant can add the
		// same uids again.
		foreach ( var item in combatants )
			item.Value.destroy();
		combatants.Clear();
	}

	void destroyAllTombstone()
	{
		foreach ( var tombstone in _tombstones )
			GameObject.Destroy(tombstone.gameObject);
		_tombstones.Clear();
	}
	
	void destroyAllTeam()
	{
		// Clears both battleTeams and the proxy list, so enterAllTeam enters nothing until proxies
		// are added again.
		foreach ( var team in battleTeams ) 
			GameObject.Destroy(team.gameObject);
		battleTeams.Clear();
		
		_teamProxyies.Clear();
	}

	/// <summary>
	/// Proxies with the flag are removed only when at least one BattleTeam has that flag; otherwise
	/// the proxy list is left as it is.
	/// </summary>
	public void destroyAllTeamByTeamFlag(int teamFlag)
	{
		battleTeams.RemoveAll( t => {
			if ( t.proxy.teamFlag == teamFlag ) {
				GameObject.Destroy(t.gameObject);
				_teamProxyies.RemoveAll(t2 => t2.teamFlag == teamFlag);
				return true;
			}
			return false;
		});
		
	}

	void enterAllTeam()
	{
		// Also clears _param.shiftedMonsterUids once every proxy has been entered.
		foreach ( var item in _teamProxyies ) 
			EnterTeam(item);
		
		_param.shiftedMonsterUids.Clear();
	}

	/// <summary>
	/// With onlyLastTeam only the most recently added proxy with the flag counts, e.g. a main team
	/// plus two helpers on flag 0 gives the last helper's power; otherwise the powers of all
	/// matching proxies are summed, 0 if none match.
	/// </summary>
	public int getBattlePower( int teamFlag, bool onlyLastTeam = false )
	{
		int battlePower = 0;

		if (onlyLastTeam) {
			TeamProxy team = _teamProxyies.FindLast(t => t.teamFlag == teamFlag);
			if (team != null) {
				battlePower = team.getBattlePower();
			}
		} else {
			foreach (var team in _teamProxyies) {
				if (team.teamFlag == teamFlag) {
					battlePower += team.getBattlePower();
				}
			}
		}
		return battlePower;
	}

	/// <summary>
	/// Colosseum always enables automatic use for all teams; in other battles the value follows
	/// doAutoPlay and applies to team flag 0 alone, so doAutoPlay false queues a command that sets
	/// every team to false.
	/// </summary>
	public void AddAutoUseNewType()
	{
		var param = SceneParam.Find<BattleSceneParam>();
		var isColosseum = param.battleType == BattleType.Colosseum;
		// 결투장은 타자팀도 AutoNewType 처리를 하기 위해 allTeam을 true로 변경
		var newValue = param.doAutoPlay || isColosseum;
		var allTeam = param.battleType == BattleType.Colosseum;
		
		var command = new Cmd_AutoUseNewType() {
			value = newValue,
			allTeam = allTeam
		};

		cmdQueue.Add(command);
	}

	/// <summary>
	/// Queued rather than applied at once, so it is recorded with the tick at which the core
	/// applies it.
	/// </summary>
	public void AddUseNewType(string monsteruid)
	{
		var command = new Cmd_UseNewType() {
			monsteruid = monsteruid
		};
		
		cmdQueue.Add(command);
	}

	/// <summary>
	/// Given the core world when the core calls its update callback. Each queued command is stamped
	/// with the world's accumTick, recorded in the current replay and applied, so playback can
	/// re-apply it at the same tick; the queue is then emptied.
	/// </summary>
	public void callback_world_game( Core.BattleWorld world )
	{
		var param = SceneParam.Find<BattleSceneParam>();

		int tick = world.accumTick;
		
		var replay = param.getReplay();

		foreach (var command in cmdQueue)
		{
			command.tick = tick;
			replay.cmds.Add(command);
			
			command.Apply(world);
		}
		
		cmdQueue.Clear();
	}
	
	/// <summary>
	/// Applies every recorded command whose tick equals the world's current accumTick, in recorded
	/// order; nothing is added to the replay.
	/// </summary>
	public void callback_world_replay( Core.BattleWorld world )
	{
		var param = SceneParam.Find<BattleSceneParam>();
		
		int tick = world.accumTick;
		
		var replay = param.getReplay();
		
		foreach (var command in replay.cmds)
		{
			if (command.tick == tick)
				command.Apply(world);
		}
	}

	// 경험치 모드
	internal void setExplorerModeHp()
	{
		// For team flag 0 only, sets each monster's current HP to its stored remaining HP, capped
		// at max HP, e.g. a stored 1500 with max 1200 gives 1200.
		ExplorerModeSchema explorer =  Session.Instance.teamInfo.explorerMode;
		foreach (TeamProxy teamProxy in this.teamProxies)
		{
			if (teamProxy.teamFlag != 0)
				continue;

			for (int i = 0; i < teamProxy.getMonsterNo(); ++i )
			{
				MonsterProxy monsterProxy = teamProxy.getMonster(i);

				int hp = explorer.getRemainHp(monsterProxy.info._id);
				hp = Mathf.Min(hp, monsterProxy.getMaxHp());

				monsterProxy.setCurHp(hp);
			}
		}
	}

	/// <summary>
	/// Needs CreateDebugTile to have created the root.
	/// </summary>
	public void ShowTile( bool show )
	{
		_debugTileRoot.SetActive(show);
	}
	
	//////////

	void CreateDebugTile()
	{
		// One tile per grid cell, placed at the cell centre (x*40+20, y*40+20), e.g. cell (2,1) at
		// (100,60); each starts with collision -1 and the root starts hidden.
		_debugTileRoot = new GameObject() { name = "Tiles" };
		_debugTileRoot.transform.parent = this.transform;
		_debugTiles = new DebugTile[_gridWidth, _gridHeight];
		
		for ( int x = 0; x < _gridWidth; ++x ) {
			for ( int y = 0; y < _gridHeight; ++y ) {
				GameObject debugTileObj = ResourceManager.LoadByPath(ResourcePath.DebugTile);
				Vector3 pos = Coordinate.toClientPos(x * 40 + 20, y * 40 + 20);
				debugTileObj.name = string.Format("({0},{1})", x, y);
				debugTileObj.transform.parent = _debugTileRoot.transform;
				debugTileObj.transform.position = pos;
			
				_debugTiles[x, y] = debugTileObj.GetComponent<DebugTile>();
				_debugTiles[x, y].gridX = x;
				_debugTiles[x, y].gridY = y;
				_debugTiles[x, y].SetCollision(-1);
			}
		}
		
		_debugTileRoot.SetActive(false);
	}
	
	DebugTile FindDebugTile( int x, int y )
	{
		// No bounds check; x and y must lie within the grid built by CreateDebugTile.
		return _debugTiles[x, y];
	}
	
	void UpdateDebugTile()
	{
	}

	//////////

	void DispatchEvent( Core.Event e )
	{
		// Maps one core event onto the combatant named by its receiver; most cases ignore a
		// receiver with no combatant. After the switch, for every event type, the receiver's
		// current enemy and its buff and debuff HUD flags are refreshed.
		switch (e.type) {
		// Only the first BattleTeam with the event's team flag enters the monster, and
		// OnCombatantSpawn fires only when enterMonster reports a spawn.
		case BattleEventType.Spawn:
			foreach ( var battleTeam in battleTeams ) {
				if ( e.teamFlag == battleTeam.teamFlag ) {
					var isSpawnCombatant = battleTeam.enterMonster( e.receiver, true );
					if ( isSpawnCombatant && OnCombatantSpawn != null )
						OnCombatantSpawn( this.FindCombatant(e.receiver) );
					
					break;
				}
			}
			break;
		case BattleEventType.Despawn: {
			Combatant combatant = FindCombatant(e.receiver);
			
			if (combatant != null) {
				combatant.despawn();
			}
		}
			break;
		case BattleEventType.Appear:	{
			Combatant combatant = FindCombatant(e.receiver);
			
			if (combatant != null) {
				combatant.appear();
			}
		}
			break;
		case BattleEventType.Disappear:	{
			Combatant combatant = FindCombatant(e.receiver);
			
			if (combatant != null) {
				combatant.disappear(true);
			}
		}
			break;
		case BattleEventType.Move: {	// deprecated
			Combatant combatant = FindCombatant(e.receiver);
			Vector3 pos = Coordinate.toClientPos(e.pos);
			Vector3 targetPos = Coordinate.toClientPos(e.targetPos);

			if (combatant != null) {
				combatant.move(pos, targetPos);
			}
		}
			break;
		case BattleEventType.WarpTeleport: {
			Combatant combatant = FindCombatant(e.receiver);
			Vector3 pos = Coordinate.toClientPos(e.pos);
			Vector3 targetPos = Coordinate.toClientPos(e.targetPos);
			
			if (combatant != null) {
				combatant.warp(pos, targetPos);
			}
		}
			break;
		case BattleEventType.WarpPush: {
			Combatant combatant = FindCombatant(e.receiver);
			Vector3 pos = Coordinate.toClientPos(e.pos);
			Vector3 targetPos = Coordinate.toClientPos(e.targetPos);
			if (combatant != null) {
				combatant.push(targetPos);
			}
		}
			break;
		case BattleEventType.WarpPull: {
			Combatant combatant = FindCombatant(e.receiver);
			Vector3 pos = Coordinate.toClientPos(e.pos);
			Vector3 targetPos = Coordinate.toClientPos(e.targetPos);

			if (combatant != null) {
				combatant.push(targetPos);
			}
		}
			break;
		// The presentation is keyed by the frame's eventId so later AddBattleFrame and CancelSkill
		// events can find it.
		case BattleEventType.LaunchSkill:	{
			Combatant combatant = FindCombatant(e.receiver);
			if (combatant != null) {
				BattleEvent battle = new BattleEvent {
					Id = e.frame.eventId,
					Invoker = combatant,
					SkillType = e.frame.skillType,
					SkillMarkType = e.frame.skillMarkType,
					TargetPos = Coordinate.toClientPos(e.pos)
				};

				StartBattleEvent(battle);
			}
		}
			break;
		// Cancels the animation and drops the presentation; RemoveBattleEvent logs when no event
		// has the id.
		case BattleEventType.CancelSkill:
		{
			Combatant combatant = FindCombatant(e.receiver);
			if (combatant != null) {
				combatant.cancelSkill();
				RemoveBattleEvent(e.frame.eventId);
			}
		}
			break;
		case BattleEventType.ExecuteSkill:	// deprecated
		{
			BattleEvent battle = FindBattleEvent(e.frame.eventId);
			if (battle != null) {
				battle.TargetPos = Coordinate.toClientPos(e.pos);
				battle.Execute();
			}
		}
			break;
		// The frame is appended to its presentation if that is still tracked; the flags below are
		// independent, so one frame can trigger several effects.
		case BattleEventType.AddBattleFrame:
		{
			BattleEvent battle = FindBattleEvent(e.frame.eventId);
			if (battle != null)
			{
				battle.AddFrame(e);
			}

			// The target's list is replaced, not merged: it is cleared, optionally given a leading
			// entry carrying newTypeIncRate, then filled with Clone copies of the frame's entries.
			if (e.frame.updateBuffDebuff) {
				Combatant target = FindCombatant(e.target.uid);
				if (target != null) {
					target.buffDebuffs.Clear();

					// 시네마 인디스트럭티블 임시용추가 코드
					if (e.frame.newTypeIncRate != 0)
					{
						Tuple2 t = new Tuple2();
						t.x = 99999;
						t.y = (int)e.frame.newTypeIncRate;
						target.buffDebuffs.Add(t);
					}

					foreach(Tuple2 item in e.frame.buffDebuffs) {
						target.buffDebuffs.Add(item.Clone() as Tuple2);
					}
					
					// The shield effect stays only while some entry has x equal to 33 with a
					// positive y; otherwise it is destroyed.
					bool removeShield = true;
					foreach (Tuple2 s in target.buffDebuffs) {
						if ( s.x == 33 && s.y > 0 ) {
							removeShield = false;
							break;
						}
					}
					if ( removeShield ) target.destroyShieldEffect();
				}
			}

			if (e.frame.isReflection) {
				Combatant combatant = FindCombatant(e.receiver);
				Combatant target = FindCombatant(e.target);
				combatant.hitReflected(target, e);
			}
			if (e.frame.isAbsorb) {
				Combatant combatant = FindCombatant(e.receiver);
				Combatant target = FindCombatant(e.target);
				if (target != null)
					target.hitAbsorbed(e);
			}
			if (e.frame.isBloodsucking) {
				Combatant combatant = FindCombatant(e.receiver);
				if (combatant != null)
					combatant.bloodsucking(e);
			}
			if (e.frame.isPoisoning) {
				Combatant combatant = FindCombatant(e.receiver);
				Combatant	enemy	= FindCombatant(e.target);
				if (combatant != null)
					combatant.StartCoroutine(combatant.hit(0f, enemy, e));
			}
			if (e.frame.isFallbackStarted) {
				Combatant combatant = FindCombatant(e.receiver);
				if (combatant != null)
					combatant.showSweatEffect();
			}
			if (e.frame.isFallbackStopped) {
				Combatant combatant = FindCombatant(e.receiver);
				if (combatant != null)
					combatant.hideSweatEffect();
			}
		}
			break;
		case BattleEventType.Die:
			break;
		case BattleEventType.StateAdd:
		{
			Combatant combatant = FindCombatant(e.receiver);
			if (combatant != null) {
				combatant.addState(e);
			}
		}
			break;
		case BattleEventType.StateRemove:
		{
			Combatant combatant = FindCombatant(e.receiver.uid);
			if (combatant != null) {
				combatant.removeState(e);
			}
		}
			break;
		}

		// Runs for every event type, including those without a case; the enemy is updated only
		// when the event carries one.
		Combatant target2 = FindCombatant(e.receiver.uid);
		if (target2 != null)
		{
			if (e.enemy != null)
				target2.enemy = FindCombatant(e.enemy.uid);

			target2.combatantHud.SetHasBuff(e.hasBuff);
			target2.combatantHud.SetHasDebuff(e.hasDebuff);
		}
	}
	
	/// <summary>
	/// The event is listed before Start so it can be found by id while it runs.
	/// </summary>
	public void StartBattleEvent( BattleEvent battle )
	{
		_battleEvents.Add(battle);

		battle.Start();
	}
	
	/// <summary>
	/// Returns as soon as the first match is removed, so the foreach never continues over the
	/// changed list.
	/// </summary>
	public bool RemoveBattleEvent( int id )
	{
		foreach (var battle in _battleEvents) {
			if (battle.Id == id) {
				_battleEvents.Remove(battle);
				return true;
			}
		}
		
		Logger.Log("RemoveBattleEvent failed: " + id);
		return false;
	}

	/// <summary>
	/// An id of -1 returns null without logging; the search runs from newest to oldest, so a reused
	/// id finds the latest event.
	/// </summary>
	public BattleEvent FindBattleEvent( int id )
	{
		if (id == -1) {
			return null;
		}

		for ( int i = _battleEvents.Count - 1; i >= 0; i-- ) {
			if ( _battleEvents[i].Id == id ) {
				return _battleEvents[i];
			}
		}
		
		Logger.Log("FindBattleEvent failed: " + id);
		return null;
	}
}
