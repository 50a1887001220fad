/*
 * Holds the raid helper widgets. HelperSpawnListWidget rebuilds its grid from its own helper list:
 * it gives each helper a free tactics cell, registers it in the battle parameters, hides one call
 * slot per helper and then reloads the world. It also forwards tick, spawn, despawn and wave
 * events to every child. HelperSpawnWidget runs a per-helper state machine. Spawn moves it from
 * Idle to Prepare at a touched terrain point, the next OnUpdate asks the proxy to spawn the
 * helper, Spawn counts down the keep time, and Cooltime counts down back to Idle.
 * MonsterHelperInfoWidget and TeamHelperInfoWidget only display a name, a level and, for monsters,
 * a portrait.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Core;

/// <summary>
/// Raid ai 정보를 통해 생성된 도우미 리스트를 보여주고, 소환...
/// </summary>
public class HelperSpawnListWidget : MonoBehaviour 
{	
	public GameObject		HelperPrefab;
	public UIGrid			HelperList;
	public GameObject[]		HelperCallWidgets;	
	public GameObject		HelpMsg;
	
	/// <summary>
	/// Copied from the raid info on each Invalidate and held as the anti-cheat library's
	/// ObscuredInt.
	/// </summary>
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt	_spawnKeepTime		= 0;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt	_spawnCoolTime		= 0;	
	List<HelperSpawnWidget>						_helperSpawnWidgets	= new List<HelperSpawnWidget>();
	List<MonsterHelperInfo>						_helperInfos		= new List<MonsterHelperInfo>();
	
	/// <summary>
	/// Returns with nothing changed when there are no raid parameters. Otherwise it destroys every
	/// grid child and rebuilds from _helperInfos, so the battle's helper list ends up holding
	/// exactly these entries, in order.
	/// </summary>
	public void Invalidate()
	{
		var param = SceneParam.Instance<RaidBattleSceneParam>();
		if (param == null)
			return;		
		
		_spawnKeepTime = param.RaidInfo.helperSpawnKeepTIme;
		_spawnCoolTime = param.RaidInfo.helperSpawnCoolTime;
			
		UnityHelper.DestroyAllChilds(HelperList.gameObject);
		_helperSpawnWidgets.Clear();
		
		HelperList.repositionNow = true;		
		Array.ForEach(HelperCallWidgets, obj => obj.SetActive(true));
		
		// Cleared before the loop because the position filter below reads this list, which rejects
		// cells already taken by helpers placed earlier in the same pass.
		BattleScene.Instance.param.monsterHelperList.Clear();
		
		var raidTeam = Session.Instance.teamInfo.makeForBattle(60,true);
				
		_helperInfos.ForEach(val => {
			
			// Searches around the player's battle-team tactics with a filter that refuses cells
			// used by helpers already added; the chosen cell is written back into the helper's own
			// Tactics position through the ref arguments.
			TeamTacticsUtil.findEmptyPos( 
				raidTeam.tactics
				, ref val.Tactics.posx
				, ref val.Tactics.posy
				,(x,y)=> {
					foreach ( var d in BattleScene.Instance.param.monsterHelperList ) {
						if ( d.Tactics.posx == x && d.Tactics.posy == y )
							return false;
					}
					return true;
				});
			BattleScene.Instance.param.monsterHelperList.Add( val );
									
			var child = NGUITools.AddChild(HelperList.gameObject, HelperPrefab);
			var helper = child.GetComponent<HelperSpawnWidget>();
			helper.Set(val.MonsterInfo);
			
			UIUtil.BindButtonMessage(child, gameObject, "SelectHelper");
			
			// Each helper hides the call slot at its own index. With 2 helpers and 3 slots, slots
			// 0 and 1 are hidden and slot 2 stays visible; helpers past the slot count hide
			// nothing.
			if(_helperSpawnWidgets.Count < HelperCallWidgets.Length)
			{
				HelperCallWidgets[_helperSpawnWidgets.Count].SetActive(false);
			}
			_helperSpawnWidgets.Add(helper);			
			
		});
		
		// The world is reloaded only after the helper list is complete. The help message stays
		// visible while fewer helpers than the raid maximum are set.
		BattleScene.Instance.world.reloadWorld();
		HelpMsg.SetActive(_helperInfos.Count < param.RaidInfo.maxNumHelperTeams);
	}
	
	void Update() {
		
	}
	
	/// <summary>
	/// Every child receives the same tick count, so all helper countdowns advance together.
	/// </summary>
	public void OnUpdate(int updateTick) {	
		_helperSpawnWidgets.ForEach(helper =>helper.OnUpdate(updateTick));		
	}
	
	public void OnSpawn(Combatant combatant)
	{		
		_helperSpawnWidgets.ForEach(helper => helper.OnSpawn(combatant));		
	}
	
	public void OnDespawn(Combatant combatant)
	{
		_helperSpawnWidgets.ForEach(helper => helper.OnDespawn(combatant));
	}
	
	public void OnCompleteWave()
	{
		_helperSpawnWidgets.ForEach(helper => helper.OnCompleteWave());
	}
		
	void SelectHelper(GameObject obj)
	{
	}
	
	void CallHelper(GameObject obj)
	{
	}
}



public class HelperSpawnWidget : MonoBehaviour
{
	/// <summary>
	/// Idle is the only state that accepts Spawn; Prepare lasts until the next OnUpdate; Spawn
	/// counts down the keep time; Cooltime counts down to Idle.
	/// </summary>
	enum SpawnState {		
		Idle,
		Prepare,
		Spawn,
		Cooltime
	};
	
	public MonsterPortraitWidget	Portrait;
	public GameObject				GradeStars;
	public GameObject				Selected;
	public GameObject				Disabled;
	
	public GameObject				RemainTimeRoot;
	public UILabel					LabelRemainTimeType;
	public UILabel					LabelRemainTime;
	
	MonsterInfo						_monsterInfo;
	
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _spawnKeepTime;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _coolTime;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _remainSpawnKeepTick;
	CodeStage.AntiCheat.ObscuredTypes.ObscuredInt _remainCoolTimeTick;
	
	public string			MonsterUid		{ get { return _monsterInfo._id; } }
	
	Vector3					_spawnPos;
	SpawnState			    _state			= SpawnState.Idle;	// 이것에 따라서 쿨타임도 관리함. 
	
	/// <summary>
	/// Binds the monster and resets to Idle with the timer hidden, which abandons any countdown
	/// that was running.
	/// </summary>
	public void Set(MonsterInfo info)
	{
		_monsterInfo = info;
		Portrait.Set(_monsterInfo.raceType, _monsterInfo.roleType);
		MonsterDescTool.SetGrade(_monsterInfo, GradeStars, false);
		
		RemainTimeRoot.SetActive(false);
		
		ChangeState(SpawnState.Idle);
	}
	
	/// <summary>
	/// Ignored before the world starts, outside Idle, or when no terrain point lies under the
	/// touch; the Idle check stops a second spawn during an active spawn or cooldown.
	/// </summary>
	public void Spawn(int spawnKeepTime, int coolTime)
	{
		if(!BattleScene.Instance.world.isStarted)
			return;
		
		if(_state != SpawnState.Idle)
			return;
		
		if(!BattleScene.Instance.world.getTouchTerrainPosition(out _spawnPos))
			return;
		
		RemainTimeRoot.SetActive(true);
		
		_spawnKeepTime 			= spawnKeepTime;
		_coolTime				= coolTime;
		_remainSpawnKeepTick	= Global.timeToTick(spawnKeepTime);      // 지속시간 
				
		ChangeState(SpawnState.Prepare);
	}
	
	public void OnUpdate(int updateTick)
	{ 
		// Prepare lasts exactly one update. The state switches first, then the terrain point is
		// converted to core units and divided by 40 for the grid cell; a core x of 200 gives cell
		// 5.
		if (_state == SpawnState.Prepare)
		{
			ChangeState(SpawnState.Spawn);			
			int spawnX = Coordinate.toCoreSize(_spawnPos.x) / 40;
			int spawnY = Coordinate.toCoreSize(_spawnPos.z) / 40;		
			
			BattleScene.Instance.world.proxy.spawnHelper(Serialize.serializeToJson(_monsterInfo), spawnX, spawnY, _spawnKeepTime);						
		}
		else if (_state == SpawnState.Spawn)		
		{			
			// Counts down in ticks. At zero or below, the cooldown begins; otherwise the label
			// shows the converted remaining time.
			_remainSpawnKeepTick -= updateTick;
			if (_remainSpawnKeepTick <= 0)
			{
				ChangeState(SpawnState.Cooltime);
			}
			else 
			{
				int time = Global.tickToTime(_remainSpawnKeepTick);
				LabelRemainTime.text = time.ToString();	
			}
		}
		else if (_state == SpawnState.Cooltime)
		{
			_remainCoolTimeTick -= updateTick;
			if (_remainCoolTimeTick <= 0)
			{
				ChangeState(SpawnState.Idle);
			}
			else 
			{
				int time = Global.tickToTime(_remainCoolTimeTick);
				LabelRemainTime.text = time.ToString();	
			}
		}

	}
	
	/// <summary>
	/// Entering Cooltime is what loads the cooldown ticks from _coolTime, so every path into
	/// Cooltime restarts the full cooldown.
	/// </summary>
	void ChangeState(SpawnState state)
	{
		_state = state;
		
		switch(_state) {
		case SpawnState.Cooltime:
			_remainCoolTimeTick = Global.timeToTick(_coolTime);      // 쿨타임
			RemainTimeRoot.SetActive(true);
			LabelRemainTimeType.text = Localizer.LT("code.helperspawnwidget.cs.1");
			break;
		case SpawnState.Idle:
			RemainTimeRoot.SetActive(false);
			break;
		case SpawnState.Prepare:
			RemainTimeRoot.SetActive(false);
			break;
		case SpawnState.Spawn:			
			RemainTimeRoot.SetActive(true);
			LabelRemainTimeType.text = Localizer.LT("code.helperspawnwidget.cs.2");
			break;
		}
	}
	
	// 외부에서 세틀해줌. 
	public void OnSpawn(Combatant combatant)
	{
		if (_state != SpawnState.Spawn)
			return;
	}
	
	public void OnDespawn(Combatant combatant)
	{
		if (_state != SpawnState.Spawn)
			return;
		
		// 현재 Despawn시키는 제어코드 없음.
	}
	
	public void Select()
	{
		Selected.SetActive(true);
	}
	
	public void Unselect()
	{
		Selected.SetActive(false);
	}
	
	/// <summary>
	/// A finished wave ends an active spawn early and moves it into cooldown, but sends a pending
	/// Prepare back to Idle with no cooldown.
	/// </summary>
	public void OnCompleteWave()
	{
		if(_state == SpawnState.Spawn)
		{
			ChangeState(SpawnState.Cooltime);
		}
		else if (_state == SpawnState.Prepare)
		{
			ChangeState(SpawnState.Idle);
		}
	}
};

// 습득한 도우미 monster 정보.
public class MonsterHelperInfoWidget : MonoBehaviour 
{
	public  UILabel					labelHelperName;
	public  UILabel					labelMonsterLevel;	
	public  MonsterPortraitWidget	portrait;	
	
	/// <summary>
	/// Activates its own object before filling it, so a hidden entry appears once it is set.
	/// </summary>
	public void Set(MonsterInfo monsterInfo)
	{
		gameObject.SetActive(true);		
		labelHelperName.text = monsterInfo.teamName;
		labelMonsterLevel.text = string.Format("LV.{0}", monsterInfo.level);
		portrait.Set(monsterInfo.raceType, monsterInfo.roleType);
	}
};

// 습득한 도우미 Team 정보.
public class TeamHelperInfoWidget : MonoBehaviour
{
	public UILabel		labelHelperName;
	public UILabel		labelHelperLevel;
	
	/// <summary>
	/// Shows the scheme's _id as the name.
	/// </summary>
	public void Set(MonsterTeamScheme teamScheme)
	{
		gameObject.SetActive(true);		
		labelHelperName.text = teamScheme._id;
		labelHelperLevel.text = string.Format("LV.{0}", teamScheme.level);
	}
}
