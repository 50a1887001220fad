/*
 * Carries the settings and running state of one battle into the battle scene. BattleSceneParam
 * holds team schemes, helpers, replay records, a stopwatch and saved combatant positions, and uses
 * a Core.Sandbox.WorldProxy to shift members and answer death checks. AdventureBattleSceneParam
 * reads wave, boss, co-op, energy and map values from the stage table by StageId and LevelIdx.
 * ColosseumBattleSceneParam returns fixed single-wave values. Each subclass creates its own
 * BattleWorldHandler.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

#region Battle Scene Params
public class AdventureBattleSceneParam : BattleSceneParam
{
	/// <summary>
	/// Stored as an obscured 1 or 0, and any positive stored value reads as true.
	/// </summary>
	private ObscuredInt		_isEventArea	= 0;
	public bool IsEventArea
	{
		get { return _isEventArea > 0; }
		set { _isEventArea = (ObscuredInt)(value ? 1 : 0); }
	}
	public string			StageEventId;
	/// <summary>
	/// Ids and indexes live in ObscuredInt fields and are exposed as plain ints through the
	/// properties.
	/// </summary>
	private ObscuredInt		_areaId			= 0;
	public int				AreaId			{ get { return _areaId; } set { _areaId = (ObscuredInt)value; } }
	private ObscuredInt		_stageId		= 0;
	public int				StageId			{ get { return _stageId; } set { _stageId = (ObscuredInt)value; } }
	private ObscuredInt		_levelIdx		= 0;
	public int				LevelIdx		{ get { return _levelIdx; } set { _levelIdx = (ObscuredInt)value; } }

	private ObscuredInt		_waveIdx		= 0;
	public int				WaveIdx			{ get { return _waveIdx; } set { _waveIdx = (ObscuredInt)value; } }
	private ObscuredInt		_continuedNum	= 0;
	public int				ContinuedNum	{ get { return _continuedNum; } set { _continuedNum = (ObscuredInt)value; } }

	/// <summary>
	/// WaveIdx is zero-based, so WaveIdx 2 is wave 3; in a three-wave level isLastWave is then
	/// true.
	/// </summary>
	public override int		curWave => WaveIdx + 1;
	public override int		maxWave
	{
		get
		{
			Core.LevelInfo level = Core.BalanceManager.getStageTable().findLevel(StageId, LevelIdx);
			// A level missing from the table reports zero waves, so isLastWave stays false for it
			// while WaveIdx is not negative.
			return (level != null) ? level.waves.Count : 0;
		}
	}
	public override Core.BattleType	battleType => Core.BattleType.Adventure;
	public override SceneType		nextScene => SceneType.WorldMap; 
	public override bool			isBossStage
	{
		get
		{
			Core.StageInfo stage = Core.BalanceManager.getStageTable().findStage(StageId);
			// The last level of a stage is its boss; e.g. with five levels, LevelIdx 4 is the boss
			// stage.
			return stage.levels.Count - 1 == LevelIdx;
		}
	}
	public override Core.CoopModeType coopMode
	{
		get
		{
			Core.LevelInfo level = Core.BalanceManager.getStageTable().findLevel(StageId, LevelIdx);
			return (Core.CoopModeType)level.coOpMode;
		}
	}

	public override int decEnergyAmount
	{
		get
		{
			Core.LevelInfo level = Core.BalanceManager.getStageTable().findLevel(StageId, LevelIdx);
			return level.decEnergyAmount;
		}
	}

    public override BattleStageType		stageType
    {
        get
        {
            var stage = Core.BalanceManager.getStageTable().findStage(StageId);
            // An unknown stage falls back to the Club backdrop, while a known stage with an
            // unlisted map type falls back to Desert.
            if (stage == null)
                return BattleStageType.Club;
            
            switch((Core.MapType)stage.mapType)
            {
                case Core.MapType.DesertIsland      : return BattleStageType.Desert;
                case Core.MapType.JungleForest      : return BattleStageType.Forest;
                case Core.MapType.VolcanoIsland		: return BattleStageType.Volcano;
                case Core.MapType.IceIsland			: return BattleStageType.IceLand;

                case Core.MapType.SpecialDungeon	: return BattleStageType.SpecialDungeon;
                case Core.MapType.SpecialDungeon2	: return BattleStageType.SpecialDungeon2;	
                case Core.MapType.Prison			: return BattleStageType.Prison;

                case Core.MapType.AncientIsland		: return BattleStageType.Ancient;
                case Core.MapType.BlackSmith		: return BattleStageType.BlackSmith;
                case Core.MapType.Castle			: return BattleStageType.Castle;
                case Core.MapType.Cave				: return BattleStageType.Cave;
                case Core.MapType.CliffTemple		: return BattleStageType.CliffTemple;
                case Core.MapType.Club				: return BattleStageType.Club;
                case Core.MapType.Colosseum			: return BattleStageType.Colosseum;
                case Core.MapType.Market			: return BattleStageType.Market;
                case Core.MapType.Marsh				: return BattleStageType.Marsh;

                default: return BattleStageType.Desert;
            }
        }
    }
    
    public override int continueReqCrystal
    {
	    get { return Core.BalanceManager.getStageTable().contineReqCrystal; }
    }

	public override bool isContinuable { get { return true;  } }
	public override bool canUseFastMode { get { return true; } }

    /// <summary>
    /// The setter discards its value, so hasFastPlay always reads true.
    /// </summary>
    public override bool hasFastPlay
    {
	    get { return true; }
	    set { return; }
    }

    public override BattleWorldHandler CreateHandler()
	{
		// Each call builds a new GameObject carrying its own handler component.
		return new GameObject("AdventureBattleWorldHandler").AddComponent<AdventureBattleWorldHandler>();
	}
}

public class ColosseumBattleSceneParam : BattleSceneParam
{
	public string			ColosseumUid;
	public int				ColosseumGrade;
	public string			TargetTeamName;
	public int				TargetColosseumGrade;
	public bool				Rechallenge;

	/// <summary>
	/// A colosseum battle is one wave, costs no energy and cannot be continued, so every wave is
	/// the last.
	/// </summary>
	public override int		curWave	=> 1;
	public override int		maxWave	=> 1;
	public override Core.BattleType	battleType		=> Core.BattleType.Colosseum;
	public override	SceneType		nextScene		=> SceneType.Colosseum;
	public override bool			isBossStage		=> false;
	public override Core.CoopModeType coopMode		=> Core.CoopModeType.Single;
	public override int				decEnergyAmount	=> 0;
    public override BattleStageType	stageType		=> BattleStageType.Colosseum;
    public override int				continueReqCrystal => 0;
	public override bool			isContinuable	=> false;
	public override bool			canUseFastMode	=> true;

	/// <summary>
	/// As in adventure mode, assignments to hasFastPlay are ignored.
	/// </summary>
	public override bool			hasFastPlay	{ get { return true; } set { return; } }

	public override BattleWorldHandler CreateHandler()
	{
		return new GameObject("ColosseumBattleWorldHandler").AddComponent<ColosseumBattleWorldHandler>();
	}
}

public abstract class BattleSceneParam : SceneParam
{
	#region Nested Class
	/// <summary>
	/// A value of -1 marks a field as unset; the constructor fills replayId and, if given,
	/// accumTick, and leaves maxTick at -1.
	/// </summary>
	[System.Serializable]
	public class ReplayData
	{
		public int	maxTick		= -1;
		public int	accumTick	= -1;
		public int	replayId	= -1;

		public ReplayData(int replayId, int accumTick = -1)
		{
			this.replayId	= replayId;
			this.accumTick	= accumTick;
		}
	}

	[System.Serializable]
	public class Stopwatch
	{
		private ObscuredFloat _value;

		public Stopwatch ()
		{
			_value = 0.0f;
		}

		public void addTick(int tick)
		{
			// Each tick counts as 0.033 seconds, halved when the session can use fast play; e.g.
			// 30 ticks add 0.99 s, or 0.495 s in fast play.
			float time = 0.033f * tick;
			// ๋น ๋ฅด๊ฒ ์ป์ ๊ฒฝ์ฐ
			if( Session.Instance.CanUseFastPlay )
				time /= 2.0f;
			_value = _value + time;
		}

		public void addTime(float time)
		{
			_value = _value + time;
		}

		public float getValue()
		{
			return (float)_value;
		}
	}
	#endregion
	public MonsterTeamScheme	redScheme;
	public MonsterTeamScheme	blueScheme;
	/// <summary>
	/// Picked once when the param object is built, from 0 to 9999, since the int overload excludes
	/// the upper bound.
	/// </summary>
	public int				seed			= Random.Range(0, 10000);

	public HelperInfo		helperInfo;
	public List<MonsterTeamScheme>	teamHelperList = new List<MonsterTeamScheme>();
	public List<MonsterHelperInfo>	monsterHelperList = new List<MonsterHelperInfo>();
	/// <summary>
	/// The list reference is readonly and only its contents change; isShiftedMonster searches it by
	/// uid.
	/// </summary>
	public readonly List<string>		shiftedMonsterUids = new List<string>();

	public readonly List<ReplayData>		replayDatas = new List<ReplayData>();
	public readonly Stopwatch				stopWatch = new Stopwatch();
	
	public List<AcquiredRewardType>	acquiredItems = new List<AcquiredRewardType>();		// ์ด๋ฒ ์ ํฌ๋ก ํ๋ํ ์์ดํ
	public List<AcquiredRewardType>	acquiredMonsters = new List<AcquiredRewardType>();	// ์ด๋ฒ ์ ํฌ๋ก ํ๋ํ ๋ชฌ์คํฐ ๋ฆฌ์คํธ

	public abstract Core.BattleType			battleType	{ get; }
	public abstract SceneType		nextScene	{ get; }
	public abstract bool			isBossStage	{ get; }
	public bool isLastWave { get => curWave == maxWave; }
	public bool isStarted { get; set; }
	public bool doAutoPlay { get; set; }
	public bool isContinued { get; set; }
	public abstract int	curWave { get; }
	public abstract int maxWave { get; }
	public abstract BattleWorldHandler CreateHandler();

	public abstract Core.CoopModeType     coopMode        { get; }
	public abstract int         decEnergyAmount { get; }
    public abstract BattleStageType     stageType       { get; } 
	public abstract int         continueReqCrystal { get; }
    public abstract bool        isContinuable   { get; }
	public abstract bool        canUseFastMode  { get; }
    public abstract bool        hasFastPlay     { get; set; }

	public bool skipGuideEnemy = false;
	public bool skipAddMoreMonsterOnTacticsWarning = false;
	public bool skipChangeTacticsWarning = false;

	public Core.Sandbox.WorldProxy worldProxy;
	public bool					replayMode = false;
	public int					replayIdx;
	/// <summary>
	/// Returns 0 outside replay mode; in replay mode replayIdx must be a valid index into
	/// replayDatas.
	/// </summary>
	public int					getCurrentReplayLength()
	{
		return replayMode ? replayDatas[replayIdx].maxTick : 0;
	}

	public bool	canAutoShift
	{
		// Automatic member shifting is allowed only after the battle has started, and never while
		// replaying.
		get { return this.isStarted && (!this.replayMode); }
	}

	public override void OnDestroy()
	{
		// Base cleanup runs first, then destroyHandle resets the battle state.
		base.OnDestroy();

		destroyHandle();
	}

	public void destroyHandle()
	{
		// Drops the world proxy and empties the reward lists; helper lists, replay data and the
		// stopwatch are kept, and clearHelperInfo handles helpers.
		isStarted = false;
		worldProxy = null;

		acquiredItems.Clear();
		acquiredMonsters.Clear();
	}

	public string getHelperTeamName(int teamFlag)
	{
		// Only the Red team has helpers, so every other flag yields an empty name.
		switch(teamFlag)
		{
		case (int)BattleObjectAttribute.TeamFlag.Red:
			if (helperInfo != null)
				return helperInfo.teamName;
			break;
		}

		return string.Empty;
	}

	public int getHelperBattlePower(int teamFlag)
	{
		switch(teamFlag)
		{
		case (int)BattleObjectAttribute.TeamFlag.Red:
			{
				// A team helper takes precedence with its battle power under its main tactics;
				// otherwise the first monster helper's power is used, else 0.
				if (teamHelperList.Count > 0)
					return teamHelperList[0].getBattlePower(teamHelperList[0].getMainTactics());
				if (monsterHelperList.Count > 0)
					return monsterHelperList[0].MonsterInfo.getBattlePower();
			}
			break;
		}

		return 0;
	}

	public List<Core.MonsterInfo> getMonsterHelper(int teamFlag)
	{
		switch(teamFlag)
		{
		case (int)BattleObjectAttribute.TeamFlag.Red:
			{
				// Red gets a fresh list, which may be empty, while any other flag gets null, so
				// callers must tell the two apart.
				List<Core.MonsterInfo> ret = new List<Core.MonsterInfo>();
				monsterHelperList.ForEach((val) => ret.Add(val.MonsterInfo));
				return ret;
			}
		}
		return null;
	}

	public MonsterTeamScheme getTeamHelper(int teamFlag)
	{
		switch (teamFlag)
		{
		case (int)BattleObjectAttribute.TeamFlag.Red:
			if (teamHelperList.Count > 0)
			{
				// Only the first team helper is ever returned.
				return teamHelperList[0];
			}
			break;
		}

		return null;
	}

	public void clearHelperInfo()
	{
		helperInfo = null;
		teamHelperList.Clear();
		monsterHelperList.Clear();
	}

	public int shiftMembers(string teamInfoId, Core.TeamTacticsInfo tacticsInfo)
	{
		// Helper tactics are merged into a Clone rather than into tacticsInfo itself; the merged
		// tactics then give the min and max monster counts that bound the shift.
		Core.TeamTacticsInfo tempTactics = tacticsInfo.Clone() as Core.TeamTacticsInfo;
		monsterHelperList.ForEach((helperMonster) => tempTactics.change(helperMonster.Tactics));
		
		var minNum = Session.Instance.teamInfo.getMinNumMonstersInTactics(tempTactics.tacticsUid);
		var maxNum = Session.Instance.teamInfo.getMaxNumMonstersInTactics(tempTactics.tacticsUid);
		
		// worldProxy must be set, and its result is returned unchanged.
		int maxShiftCount = worldProxy.shiftMembers(teamInfoId, tempTactics, maxNum, minNum);
		
		// After the shift, each combatant reloads its max and current HP from its proxy monster;
		// combatants the proxy does not know keep their values.
		foreach (var combatant in BattleScene.Instance.world.combatants)
		{
			Combatant c = combatant.Value;

			var monsterProxy = worldProxy.findMonster(combatant.Key);
			if (monsterProxy == null)
				continue;

			c.combatantHp.Max = monsterProxy.getMaxHp();
			c.combatantHp.Cur = monsterProxy.getCurHp();
		}

		return maxShiftCount;
	}

	public int autoShiftMembers(string teamInfoId, Core.TeamTacticsInfo tacticsInfo)
	{
		Core.TeamTacticsInfo tempTactics = tacticsInfo.Clone() as Core.TeamTacticsInfo;
		monsterHelperList.ForEach((helperMonster) => tempTactics.change(helperMonster.Tactics));
		
		var minNum = Session.Instance.teamInfo.getMinNumMonstersInTactics(tempTactics.tacticsUid);
		var maxNum = Session.Instance.teamInfo.getMaxNumMonstersInTactics(tempTactics.tacticsUid);
		// Prepares the tactics as shiftMembers does, and adds the session's cap on how many
		// members may change; HP is not resynced here.
		var maxNumChange = Session.Instance.teamInfo.maxMemberChangeNum;
		
		var shiftedMemberNum = worldProxy.autoShiftMembers(teamInfoId, tempTactics, maxNum, minNum, maxNumChange);
		
		return shiftedMemberNum;
	}

	public static bool isDead(string uid)
	{
		// Looks up the current BattleSceneParam; a missing param, proxy or monster all count as
		// not dead.
		BattleSceneParam sceneParam = SceneParam.Find<BattleSceneParam>();
		if (sceneParam == null)
			return false;

		if (sceneParam.worldProxy == null)
			return false;

		Core.Sandbox.MonsterProxy proxy = sceneParam.worldProxy.findMonster(uid);
		if (proxy == null)
			return false;

		return proxy.isDead();
	}

	public bool isHelper(string monsterUId)
	{
		foreach (MonsterHelperInfo monsterHelper in monsterHelperList)
		{
			// The first helper whose MonsterInfo id matches wins.
			if (monsterHelper.MonsterInfo._id == monsterUId)
				return true;
		}

		return false;
	}

	public MonsterHelperInfo getMonsterHelperInfo(string monsterUid)
	{
		foreach (MonsterHelperInfo monsterHelper in monsterHelperList)
		{
			if (monsterHelper.MonsterInfo._id == monsterUid)
				return monsterHelper;
		}

		return null;
	}

	public void backupHelperTactics()
	{
		foreach (MonsterHelperInfo monsterHelper in monsterHelperList)
		{
			// Must run before restoreHelperTactics, which calls Clone on PrevTactics and would
			// throw on a null backup.
			monsterHelper.PrevTactics = (Core.MonsterTacticsInfo)monsterHelper.Tactics.Clone();
		}
	}

	public void restoreHelperTactics()
	{
		foreach (MonsterHelperInfo monsterHelper in monsterHelperList)
		{
			monsterHelper.Tactics = (Core.MonsterTacticsInfo)monsterHelper.PrevTactics.Clone();
		}
	}
	
	public void setHelperPosition(string monsterUid, int posX, int posY)
	{
		foreach (MonsterHelperInfo monsterHelper in monsterHelperList)
		{
			// Every helper with a matching id is updated, because the loop does not stop at the
			// first match.
			if (monsterHelper.MonsterInfo._id != monsterUid)
				continue;

			// ์ ์ด๋ฏธ์ง๊ฐ ์ ์ฉ๋์ง ์์. ์๋ฒ๋ก ๋ณด๋ด์ ๋ฌธ์ ๊ฐ ์๊ธฐ๊ธฐ ๋๋ฌธ์
			// ๋ก์ปฌ ๋ฐฐํ๋ง ๋ณ๊ฒฝํ ํ ์ ์ฒญ์์ ์ ์ฉํด์ผ ํจ.
			monsterHelper.Tactics.posx = posX; 
			monsterHelper.Tactics.posy = posY;
		}
	}

    public bool isShiftedMonster(string monsterUid)
	{
        // Linear scan with an exact string match.
        var len = shiftedMonsterUids.Count;
        for (var i = 0; i < len; i++)
        {
            if (shiftedMonsterUids[i] == monsterUid)
                return true;
        }

        return false;
	}
	
	public IEnumerator waitForSeconds(float duration)
	{
		// The duration is added before waiting, so it is counted even if the coroutine is stopped
		// during the wait.
		stopWatch.addTime(duration);
		yield return new WaitForSeconds(duration);
	}

	// restoreCombatantPosition
	public bool restoreCombatantPosition;
	public List<CombantPosition> _combatantPositions = new List<CombantPosition>();

	public class CombantPosition 
	{
		public string uid;
		public Vector3 pos;
	}

	public void saveCombatantPositions()
	{
		// The restore flag is set even when no world exists and the list stays empty.
		restoreCombatantPosition = true;

		_combatantPositions.Clear();
		if (BattleScene.Instance.world != null)
		{
			foreach (Combatant combatant in BattleScene.Instance.world.combatants.Values)
			{
				// Records one entry per combatant, keyed by its proxy uid and holding its current
				// world position.
				_combatantPositions.Add(new CombantPosition()
											{
												uid = combatant.proxy.uid,
												pos = combatant.cachedTransform.position
											});
			}
		}
	}

	public Vector3? getPrevCombatantPosition(string uid)
	{
		foreach(CombantPosition combatantPosition in _combatantPositions)
		{
			if (combatantPosition.uid == uid)
			{
				return combatantPosition.pos;
			}
		}

		// A null result means no position was saved for that uid.
		return null;
	}

	internal Core.Replay.ReplayData getReplay()
	{
		// Replay mode reads the entry at replayIdx, otherwise the entry added last, so replayDatas
		// must not be empty.
		ReplayData data = (replayMode ? replayDatas[replayIdx] : replayDatas[replayDatas.Count - 1]);
		return Core.Replay.Manager.instance.getReplay(data.replayId);		
	}
}
#endregion
