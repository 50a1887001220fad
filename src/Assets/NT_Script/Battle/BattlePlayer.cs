/*
 * Drives the battle scene's interface and audio from preparation through victory or defeat. Reset
 * is the entry point: it wires the world's start, wave-clear, clear and defeat callbacks to this
 * component, sets up the prepare menu and info panels for the battle type, and may start a guide
 * sequence that the camera and special-tag coroutines play out. The _completeGuide flag is shared
 * by Reset, Update and the guide coroutines, so a tap can cut every wait short. Targeting lines,
 * battle power labels and helper selection are recomputed whenever the team or helpers change
 * before the battle starts.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using static Core.Sandbox;
using System.Linq;

public class BattlePlayer : MonoBehaviour
{
	#region Unity Editor
	[System.Serializable]
	public class SoundGroup
	{
		public AudioClip Guide;
		public AudioClip BossAlert;
		public AudioClip ClearMusic;
		public AudioClip DefeatMusic;
		public AudioClip PrepareMusic;
		public AudioClip[] NormalStageMusic;
		public AudioClip[] BossStageMusic;
		public AudioClip[] SurvivalMusic;
		public AudioClip[] Ready;
		public AudioClip[] ReadyForBattle;
		public AudioClip[] Fight;
		public AudioClip[] Clear;
		public AudioClip Incoming;
	}

	/// <summary>
	/// Used by UseEnergy both as the time the energy widget stays up and as the time added to the
	/// battle stopwatch, so the two always match.
	/// </summary>
	private const float EnergyAndTicketUseTime = 2f;

	/// <summary>
	/// Filled lazily by Instance on first access and reused afterwards.
	/// </summary>
	private static BattlePlayer _instance;

	public GameObject DefeatMenu;

	public LabelWidget ExitButton = null;

	public LabelWidget ShowFirstTargetingButton = null;

	public GameObject BossAppearEffect;
	public GameObject ClearEffect;
	public GameObject VictoryEffect;
	public GameObject DefeatEffect;

	public GameObject StartEffect;

	public BattleGameMenuWidget GameMenu;
	public BattlePrepareMenuWidget PrepareMenu;
	public HelperCallWidget HelperCallWidget;

	public GameObject BtnContinue;
	public GameObject BtnNoContinue;
	public UILabel LabelCurrentCrystal;
	public UILabel LabelContinueCost;
	public UILabel LabelRemainedContinueNum;
	public GameObject UseEnergyHolder;
	public GameObject UseEnergyPrefab;

	public BattleTweenController tweenControl;
	public GameObject subMenuRoot;
	public GameObject[] subMenus;
	public GameObject[] subMenusToHideAfter1stWave;

	public UILabel[] LabelBattlePower;

	public GameObject[] hideObjectsWhenRaidBattle;
	public RaidHelperListWidget RaidHelperList;
	public SurvivalMagicAttrInfoWidget SurvivalMagicAttrInfo;
	public GameObject RaidHelperHelpMsg;
	public RaidStateWidget RaidStateWidget;
	public GameObject WaveInfo;
	public GameObject RewardInfo;

	public NewTypeWidget NewTypeController;

	public SoundGroup Sounds;

	[System.Serializable]
	public class LookHelperTeamConfiguration
	{
		/// <summary>
		/// Read only by LookHelperTeam: the interpolation ratio, distance and height ratios are
		/// applied while the camera frames the helper team, then HoldDuration and BackDuration time
		/// the hold and the return to manual mode.
		/// </summary>
		public float InterpolationRatio = 0.3f;
		public float CameraDistRatio = 1.5f;
		public float CameraHeightRatio = 1.5f;
		public float HoldDuration = 2.0f;
		public float BackDuration = 1.0f;
	}

	public float HelperBarrelEffectDuration = 1.0f;
	public LookHelperTeamConfiguration LookHelperTeamConfig = null;

	public GameObject SkipGuideText;
	#endregion

	/// <summary>
	/// Searches the scene once with FindObjectOfType and caches the result; later calls return the
	/// cached component and search again only if the cache is null.
	/// </summary>
	public static BattlePlayer Instance
	{
	    get
	    {
	        if (_instance == null)
	            _instance = (BattlePlayer)FindObjectOfType(typeof(BattlePlayer));
	        return _instance;
	    }
	}

	/// <summary>
	/// Set by Reset when it receives a non-null world; the targeting lines, battle power labels,
	/// special tags, Continue and GoToReport all read it, so Reset must have received a world
	/// first.
	/// </summary>
	BattleWorld _world;
	/// <summary>
	/// True once the enemy guide has finished or been skipped; the guide coroutines poll it every
	/// frame so a tap in Update ends their waits early.
	/// </summary>
	bool _completeGuide;
	/// <summary>
	/// Incremented for each helper-team camera shot; a LookHelperTeam coroutine whose token no
	/// longer matches stops without touching the camera, so only the newest shot restores the
	/// camera.
	/// </summary>
	int _lookHelperId;

	/// <summary>
	/// For stage 990 the sub menu root is hidden as soon as the component wakes; Reset and
	/// FinshTween apply the same check again.
	/// </summary>
	void Awake()
	{
		AdventureBattleSceneParam param = SceneParam.Find<AdventureBattleSceneParam>();
		if (param != null && param.StageId == 990)
		{
			subMenuRoot.SetActive (false);
		}
	}

	/// <summary>
	/// Can run more than once; when world is null the callbacks and _world set by an earlier call
	/// are kept. guideDelay is passed on to GuideEnemy and only matters when the guide actually
	/// plays.
	/// </summary>
	public void Reset(BattleWorld world, float guideDelay = 0f)
	{
		BattleScene.Instance.Unselect();

		AdventureBattleSceneParam advSceneParam = SceneParam.Find<AdventureBattleSceneParam>();
		if (advSceneParam != null && advSceneParam.StageId == 990)
		{
			ExitButton.gameObject.SetActive(false);
		}
		else
		{
			ExitButton.gameObject.SetActive(!BattleScene.Instance.param.isStarted);
		}

		// Auto play counts only for a battle that has started and was not continued, with
		// doAutoPlay set; in that case the prepare menu and sub menus stay hidden and the guide
		// runs without camera work.
		bool isAutoPlay = BattleScene.Instance.param.isStarted && !BattleScene.Instance.param.isContinued && BattleScene.Instance.param.doAutoPlay == true;

		if (world != null)
		{
			_world = world;
			_world.OnStart = OnStart;
			_world.OnClearWave = OnClearWave;
			_world.OnClear = OnClear;
			_world.OnDefeat = OnDefeat;
		}

		VictoryEffect.SetActive( false );
		ClearEffect.SetActive( false );
		DefeatEffect.SetActive(false);
		DefeatMenu.SetActive( false );
		BossAppearEffect.SetActive( false );


		// Raid battles show the raid state panel and hide every object in
		// hideObjectsWhenRaidBattle before the shared setup below.
		if( BattleScene.Instance.param.battleType == BattleType.Raid)
		{
			RaidStateWidget.Show();

			System.Array.ForEach(hideObjectsWhenRaidBattle, (val) => { val.SetActive(false); });
		}


		// Reward info is shown only for Adventure battles; every other type hides it.
		switch (BattleScene.Instance.param.battleType)
		{
		    case BattleType.Adventure:
				RewardInfo.SetActive(true);
		        break;
		    default:
				RewardInfo.SetActive(false);
		        break;
		}

		// Wave info is shown for Adventure and Survival and hidden for all other types.
		switch (BattleScene.Instance.param.battleType)
		{
		    case BattleType.Adventure:
		    case BattleType.Survival:
			WaveInfo.SetActive(true);
			    break;
		    default:
			WaveInfo.SetActive(false);
			    break;
		}



		// Both branches start the same prepare and info tweens. A raid that has already started
		// stops after hiding the sub menus and refreshing battle power: it skips helper info,
		// music, ambient sound and the guide.
		if ( BattleScene.Instance.param.isStarted && BattleScene.Instance.param.battleType == BattleType.Raid )
		{
			PrepareMenu.Init();
			tweenControl.gameMenu.SetActiveTargets( false );
			tweenControl.prepareMenu.SetActiveTargets( true );
			tweenControl.prepareMenu.Forward( true );
			tweenControl.infoMenu.SetActiveTargets( true );
			tweenControl.infoMenu.Forward( true );
			Array.ForEach( subMenus, ( val ) => { val.SetActive( false ); } );

			
			InvalidateBattlePower();

		}
		else
		{
			PrepareMenu.Init();
			tweenControl.gameMenu.SetActiveTargets( false );
			tweenControl.prepareMenu.SetActiveTargets( true );
			tweenControl.prepareMenu.Forward( true );
			tweenControl.infoMenu.SetActiveTargets( true );
			tweenControl.infoMenu.Forward( true );

			if (isAutoPlay == false)
			{
				PrepareMenu.gameObject.SetActive( true );
				if (advSceneParam != null && advSceneParam.StageId == 990)
				{
					subMenuRoot.SetActive( false );
				}
				else
				{
					subMenuRoot.SetActive( true );
				}
			}
			else
			{
				PrepareMenu.gameObject.SetActive( false );
				subMenuRoot.SetActive( false );
			}

			SetHelperInfo( );
			SetEnergyInfo();
			SetWaveInfo();
			
			// Once the battle has started, the objects meant only for the first wave are hidden
			// again on each later Reset.
			if( BattleScene.Instance.param.isStarted )
			{
				Array.ForEach( subMenusToHideAfter1stWave, ( val ) => { val.SetActive( false ); } );
			}
			
			SoundPlayer.Instance.PlayMusic( Sounds.PrepareMusic , true, 0 );

			// Stage types not listed here leave the ambient track as it was.
			switch( BattleScene.Instance.param.stageType )
			{
				case BattleStageType.Desert:
					SoundPlayer.Instance.PlayAmbient( "Sound/Amb/Map_desert" );
					break;
				case BattleStageType.Forest:
					SoundPlayer.Instance.PlayAmbient( "Sound/Amb/Map_forest" );
					break;
				case BattleStageType.IceLand:
					SoundPlayer.Instance.PlayAmbient( "Sound/Amb/Map_ice" );
					break;
				case BattleStageType.Volcano:
					SoundPlayer.Instance.PlayAmbient( "Sound/Amb/Map_lava" );
					break;
				case BattleStageType.SpecialDungeon:
					SoundPlayer.Instance.PlayAmbient( "Sound/Amb/Map_dungeon" );
					break;
			}
			
			InvalidateBattlePower();

			// Raids never play the enemy guide.
			if( BattleScene.Instance.param.battleType == BattleType.Raid )
			{
				BattleScene.Instance.param.skipGuideEnemy = true;
			}

			// The skip text is shown only while the guide is still pending.
			_completeGuide = BattleScene.Instance.param.skipGuideEnemy;
			SkipGuideText.SetActive( !_completeGuide );
			if( !_completeGuide )
				TweenAlpha.Begin( SkipGuideText, 0.5f, 1.0f, 0.0f, -1.0f );
			// The flag is set to true before the coroutine starts, so a later Reset in the same
			// scene skips the guide. The prepare and info tweens are switched off here and
			// switched back on by GuideEnemy once the camera tour ends.
			if( !BattleScene.Instance.param.skipGuideEnemy )
			{
				BattleCamera.Instance.EnableTouchCombatant = false;
				BattleScene.Instance.param.skipGuideEnemy = true;

                tweenControl.prepareMenu.SetActiveTargets(false);
                tweenControl.infoMenu.SetActiveTargets(false);

				StartCoroutine( GuideEnemy(guideDelay) );
			}
			else
			{
				BattleCamera.Instance.EnableTouchCombatant = true;

				// Without a guide, the camera goes straight to manual mode, tags are shown at
				// once, and the tactics warning and game events are checked here instead of at the
				// end of GuideEnemy.
				if (isAutoPlay == false)
				{
                    BattleCamera.Instance.EnableCinematicRotate = false;
                    BattleCamera.Instance.EnableCinematicWobble = false;
                    BattleCamera.Instance.OverrideMode = BattleCamera.CameraModeType.Manual;
                    
                    StartCoroutine(ShowSpecialTag(1));

					SetWarning();
					GameEventManager.Instance.CheckAndRun();
				}
			}

			BattleCamera.Instance.LoadCameraModeConfig();

			if (BattleScene.Instance.param.battleType == BattleType.Survival)
			{
				SurvivalBattleSceneParam sp = SceneParam.Instance<SurvivalBattleSceneParam>();
				if (sp != null)
				{
					SurvivalMagicAttrInfo.Show(sp.MagicAttrType);
				}
			}
		}

		// Targeting lines are drawn now only if the guide is already complete; otherwise
		// GuideEnemy or the tap handled in Update draws them when the guide ends.
		InvalidateShowFirstTargetingLineButton();
		if (_completeGuide)
			ShowFirstTargetingLines();
	}

	/// <summary>
	/// Shows the saved setting as ON or OFF on the toggle button.
	/// </summary>
	private void InvalidateShowFirstTargetingLineButton()
	{
		ShowFirstTargetingButton.Set(LocalSaveData.ShowFirstTargetingLine ? "ON" : "OFF");
	}

	/// <summary>
	/// Flips the saved setting, refreshes the button and either redraws the lines or clears every
	/// line on the renderer.
	/// </summary>
	private void ToggleShowFirstTargetingLine()
	{
		bool show = LocalSaveData.ShowFirstTargetingLine;
		show = !show;
		LocalSaveData.ShowFirstTargetingLine = show;
		InvalidateShowFirstTargetingLineButton();

		if (show)
			ShowFirstTargetingLines();
		else
			BattleInfoRenderer.Instance.Clear();
	}

	/// <summary>
	/// Builds two temporary teams, the player side plus monster helpers and the helper team,
	/// leaving out any member that cannot be found or is already dead. It asks the sandbox for each
	/// attacker's first target and draws one line per pair. Returns early and draws nothing when
	/// the setting is off, no battle param exists, or no tactics can be found.
	/// </summary>
	private void ShowFirstTargetingLines()
	{
		if (!LocalSaveData.ShowFirstTargetingLine)
		{
			return;
		}

		BattleSceneParam param = SceneParam.Find<BattleSceneParam>();
		if (param == null)
		{
			return;
		}

		MonsterTeamInfo monsterTeamInfo = new MonsterTeamInfo();
		monsterTeamInfo.tactics = new TeamTacticsInfo();

		TeamTacticsInfo tactics = null;
		
		// After the start, tactics come from team 0 of the running world proxy. Before it, they
		// depend on the battle type, and types not listed here leave tactics null, which ends the
		// method.
		if (param.isStarted)
		{
			tactics = param.worldProxy.getTeam ( 0 ).getTeamInfo().tactics;
		}
		else
		{
			if (param.battleType == BattleType.Adventure)
			{
				tactics = Session.Instance.teamInfo.getTactics(Session.Instance.teamInfo.mainTacticsUid);
			}
			else if (param.battleType == BattleType.Colosseum)
			{
				tactics = Session.Instance.teamInfo.getTactics(98);
			}
			else if (param.battleType == BattleType.Survival)
			{
				tactics = Session.Instance.teamInfo.getTactics(50);
			}
			else if (param.battleType == BattleType.Raid)
			{
				tactics = Session.Instance.teamInfo.getTactics(60);
			}
		}
		
		if (tactics == null)
		{
			return;
		}

		// Only members found in the session team and still alive are copied, so the sandbox never
		// gets an entry without a MonsterInfo.
		foreach (Core.MonsterTacticsInfo tacticsInfo in tactics.personal)
		{
			Core.MonsterInfo monsterInfo = Session.Instance.teamInfo.findMonster(tacticsInfo.monsterUid);
			if (monsterInfo == null)
			{
				continue;
			}
			if (BattleSceneParam.isDead(monsterInfo._id))
			{
				continue;
			}

			monsterTeamInfo.tactics.personal.Add(tacticsInfo);
			monsterTeamInfo.monsters.Add(Session.Instance.teamInfo.findMonster(tacticsInfo.monsterUid));
		}

		// Monster helpers join the player-side team with their own tactics, with the same null and
		// death checks.
		foreach (var monsterHelper in param.monsterHelperList)
		{
			Core.MonsterInfo monsterInfo = monsterHelper.MonsterInfo;
			if (monsterInfo == null)
			{
				continue;
			}
			if (BattleSceneParam.isDead(monsterInfo._id))
			{
				continue;
			}
			
			monsterTeamInfo.tactics.personal.Add(monsterHelper.Tactics);
			monsterTeamInfo.monsters.Add(monsterHelper.MonsterInfo);
		}



		// FindLast takes the last team proxy whose teamFlag is 1; if there is none the helper team
		// stays empty.
		TeamProxy helperTeam = BattleScene.Instance.world.teamProxies.FindLast(delegate(TeamProxy t) { return t.teamFlag == 1; });

		MonsterTeamInfo helperTeamInfo = new MonsterTeamInfo();
		helperTeamInfo.tactics = new TeamTacticsInfo();
		
		if ( null != helperTeam )
		{
			foreach ( Core.MonsterTacticsInfo tacticsInfo in helperTeam.getTeamInfo().tactics.personal )
			{
				Core.MonsterInfo monsterInfo = helperTeam.getTeamInfo().findMonster(tacticsInfo.monsterUid);
				if (monsterInfo == null)
				{
					continue;
				}
				if ( BattleSceneParam.isDead(monsterInfo._id) )
				{
					continue;
				}
				
				helperTeamInfo.tactics.personal.Add(tacticsInfo);
				helperTeamInfo.monsters.Add(helperTeam.getTeamInfo().findMonster(tacticsInfo.monsterUid));
			}
		}



		// The result maps attacker uid to target uid; a null result draws nothing, but the
		// renderer is still cleared just below.
		var dic = Core.Sandbox.getTargetingInfo( (int)param.battleType, param.seed, 40, 16, 7, monsterTeamInfo, helperTeamInfo );


		BattleInfoRenderer.Instance.Clear();
		if (dic != null)
		{
			foreach ( var key in dic.Keys )
			{
				// Pairs whose attacker or target has no combatant in the current world are
				// skipped.
				Combatant attacker = _world.FindCombatantByUid( key );
				Combatant target = _world.FindCombatantByUid( dic[key] );

				if ( null == attacker || null == target )
				{
					continue;
				}

				
				Core.MonsterTacticsInfo attackerTacticsInfo = null;

				// Non-helpers take their tactics from the team tactics found above; helpers take
				// them from their MonsterHelperInfo, and a helper with none is skipped.
				if ( !attacker.isHelper )
				{
					attackerTacticsInfo = tactics.find( key );
				}
				else
				{
					MonsterHelperInfo monsterHelper = param.getMonsterHelperInfo(key);
					
					if ( null == monsterHelper )
					{
						continue;
					}

					attackerTacticsInfo = monsterHelper.Tactics;
				}



				// The attack priority step picks the line layer and a depth offset: steps 0 and 1
				// give layer 3 and offset 0, step 2 gives layer 4 and 0.5, steps 3 and 4 give
				// layer 5 and 1.0. Any other step keeps the defaults of 3 and 0.
				int layer = 3;
				float randOffset = 0.0f;
				switch ( attackerTacticsInfo.attackPriorityStep )
				{
					case 0:
					case 1:
						layer = 3;
						randOffset = 0.0f;
						break;
					case 2:
						layer = 4;
						randOffset = 0.5f;
						break;
					case 3:
					case 4:
						layer = 5;
						randOffset = 1.0f;
						break;
				}


				// The small random jitter keeps overlapping lines from sharing one depth. For step
				// 2, z falls between 1.0 and 1.05.
				float z = 0.5f + UnityEngine.Random.value * 0.05f + randOffset;

				BattleInfoRenderer.Instance.CreateTargetingLine ( attacker, target, layer, z );
			}
		}
	}


	/// <summary>
	/// Label 0 shows team 0's power and label 1 shows team 1's, each with a different flag; it
	/// needs at least two labels and a world set by Reset.
	/// </summary>
	void InvalidateBattlePower()
	{
		LabelBattlePower[0].text = _world.getBattlePower( 0, false ).ToString( );
		LabelBattlePower[1].text = _world.getBattlePower( 1, true ).ToString( );
	}
	
	/// <summary>
	/// Called by the world when the battle starts. It clears targeting lines, hides special tags,
	/// returns the camera to automatic mode, swaps the prepare menu for the game menu, and starts
	/// the intro sound and music.
	/// </summary>
	void OnStart()
	{
		BattleInfoRenderer.Instance.Clear();

		// The boss alert plays only on a first start of a boss stage's last wave. For any other
		// wave the start effect and voice clips below play instead, so a given start gets one
		// intro or the other.
		if( !BattleScene.Instance.param.isStarted && BattleScene.Instance.param.isBossStage && BattleScene.Instance.param.curWave == BattleScene.Instance.param.maxWave )
		{
			SoundPlayer.Instance.PlaySfx( Sounds.BossAlert , false );
			BossAppearEffect.SetActive( true );
		}

		StopCoroutine("ShowSpecialTag");

		foreach ( var combatant in _world.combatants.Values )
		{
			if (combatant.combatantHud != null)
			{
				combatant.combatantHud.HideSpecialTag(false);
			}
		}

		BattleCamera.Instance.EnableCinematicRotate = true;
		BattleCamera.Instance.EnableCinematicWobble = true;
		BattleCamera.Instance.OverrideMode = BattleCamera.CameraModeType.None;
		BattleCamera.Instance.Filter = null;
		SoundPlayer.Instance.StopAmbient();
		UIBlocker.Block();

		// Input is blocked until the prepare menu has finished tweening out; the callback then
		// turns on the game menu tween and unblocks.
		tweenControl.prepareMenu.Reverse( true, delegate( )
		{
			tweenControl.prepareMenu.SetActiveTargets( false );
			PrepareMenu.OnHidden( );
			tweenControl.gameMenu.SetActiveTargets( true );
			tweenControl.gameMenu.Forward( true );
			UIBlocker.Unblock( );
			} );
		
		GameMenu.gameObject.SetActive( true );
		GameMenu.Invalidate();
		
		NewTypeController.Set(BattleScene.Instance.param.worldProxy.getTeam(0));
		NewTypeController.gameObject.SetActive(true);

		StartCoroutine( UIUtil.Hide( ExitButton.gameObject, -600, 1.5f ) );
		
		PrepareMenu.HideWarning();
		RaidHelperHelpMsg.SetActive( false );

		// go!
		if( !BattleScene.Instance.param.isBossStage || BattleScene.Instance.param.curWave != BattleScene.Instance.param.maxWave )
		{
			StartEffect.SetActive(true);

			// Ready plays at once, while Fight and Incoming share a 1.5 second delay; each voice
			// is a random pick from its array, which must not be empty.
			SoundPlayer.Instance.PlaySfx( Sounds.Ready[ UnityEngine.Random.Range( 0, Sounds.Ready.Length ) ], false, 0, 0.0f );
			SoundPlayer.Instance.PlaySfx( Sounds.Fight[ UnityEngine.Random.Range( 0, Sounds.Fight.Length ) ], false, 0, 1.5f );
			SoundPlayer.Instance.PlaySfx( Sounds.Incoming, false, 0, 1.5f );
		}


		// The prepare music fades over half a second before PlayMusic picks the battle track.
		SoundPlayer.Instance.FadeOutMusic( 0.5f );
		PlayMusic( );

		BattleScene.Instance.world.AddAutoUseNewType();
	}

	void OnContinue()
	{
	}

	/// <summary>
	/// Called by the world after each wave. Survival forwards the event to its HUD when one exists;
	/// every other type shows the victory effect.
	/// </summary>
	void OnClearWave()
	{
		NewTypeController.gameObject.SetActive(false);

		if (BattleScene.Instance.param.battleType == BattleType.Survival)
		{
			if (BattleHud_Survival.Instance != null)
			{
				BattleHud_Survival.Instance.OnClearWave();
			}
		}
		else VictoryEffect.SetActive( true );
    }

	/// <summary>
	/// Called by the world when the battle is won; the NewType panel is hidden in every case.
	/// </summary>
	void OnClear()
	{
		NewTypeController.gameObject.SetActive(false);

		AdventureBattleSceneParam param = SceneParam.Find<AdventureBattleSceneParam>();
		if (param != null && param.StageId == 990)
		{
			// For stage 990 the session team's monsters, personal tactics and id are cleared
			// instead of playing the clear effect and music.
			Session.Instance.teamInfo.monsters.Clear();
			Session.Instance.teamInfo.tactics.personal.Clear();
			Session.Instance.teamInfo._id = string.Empty;
		}
		else
		{
			ClearEffect.SetActive( true );

			SoundPlayer.Instance.PlaySfx( Sounds.Clear[ UnityEngine.Random.Range( 0, Sounds.Clear.Length ) ], false, 0, 0.0f );
			SoundPlayer.Instance.PlayMusic( Sounds.ClearMusic, false );
		}
	}

	/// <summary>
	/// Called by the world when the battle is lost. Defeat music plays first in every case; stage
	/// 990 then clears the session team and returns before the grayscale filter.
	/// </summary>
	void OnDefeat()
	{
		NewTypeController.gameObject.SetActive(false);
		SoundPlayer.Instance.PlayMusic( Sounds.DefeatMusic,false );

		AdventureBattleSceneParam param = SceneParam.Find<AdventureBattleSceneParam>();
		if (param != null && param.StageId == 990)
		{
			Session.Instance.teamInfo.monsters.Clear();
			Session.Instance.teamInfo.tactics.personal.Clear();
			Session.Instance.teamInfo._id = string.Empty;
			return;
		}
		else
		{
			// The defeat menu appears only for continuable battles; otherwise only the music and
			// grayscale apply.
			if( BattleScene.Instance.param.isContinuable )
			{
				tweenControl.gameMenu.Reverse( true, delegate( )
				{
					tweenControl.gameMenu.SetActiveTargets( false );
				} );

				DefeatEffect.SetActive( true );

				DefeatMenu.SetActive( true );
				LabelCurrentCrystal.text = string.Format( "{0}", Session.Instance.teamInfo.crystal );
				LabelContinueCost.text = string.Format( "-{0}", BattleScene.Instance.param.continueReqCrystal );

				AdventureBattleSceneParam advBattleSceneParam = SceneParam.Find<AdventureBattleSceneParam>();
				if( advBattleSceneParam != null )
				{
					// Remaining continues are the balance maximum minus continues already used.
					// With a maximum of 3 and 1 used, 2 are left and the label is filled with 2
					// and 3. At 0 left, or outside Adventure, only the no-continue button is
					// shown.
					int maxContinueNum = Core.BalanceManager.getBattleParameter().maxContinueNum;
					int leftContinueNum = maxContinueNum - advBattleSceneParam.ContinuedNum;
					if ( leftContinueNum > 0 )
					{
						BtnNoContinue.SetActive( false );
						LabelRemainedContinueNum.text = string.Format( Localizer.LT( "code.battleplayer.cs.4" ), leftContinueNum, maxContinueNum );
					}
					else
					{
						BtnContinue.SetActive( false );
						BtnNoContinue.SetActive( true );
					}
				}
				else
				{
					BtnContinue.SetActive( false );
					BtnNoContinue.SetActive( true );
				}
			}
		}
		// Reached for every path except stage 990.
		BattleCamera.Instance.ToggleGrayscale(true, 1.0f, 1.0f);
	}

	/// <summary>
	/// Plays the opening camera tour of team flag 1: a short cinematic view, the special tags with
	/// per-monster poses, then a return to manual camera. After that it restores the menus, checks
	/// warnings and draws the targeting lines. In auto play the UI stays blocked throughout, and
	/// the battle is started and unblocked at the end.
	/// </summary>
	IEnumerator GuideEnemy(float delay)
	{
		BattleSceneParam param = SceneParam.Find<BattleSceneParam>( );
		bool doAutoPlay = param != null && param.isStarted && !param.isContinued && param.doAutoPlay == true;
		if( doAutoPlay )
			UIBlocker.Block();

		// Waits one frame before the optional delay.
		yield return null;
		if( delay > 0.0f )
			yield return new WaitForSeconds( delay );


		if (doAutoPlay == false)
		{
			// The cinematic camera is limited to combatants with team flag 1 for the first 0.2
			// seconds, cut short if the player taps.
			BattleCamera.Instance.OverrideMode = BattleCamera.CameraModeType.Cinematic;
			BattleCamera.Instance.Filter = delegate ( Combatant val ) {
				
				if ( val.teamFlag != 1 )
				{
					return false;
				}

				return true;
			};


			
			float elapsedTime = 0.0f;
			while( elapsedTime < 0.2f && !_completeGuide )
			{
				elapsedTime += Time.deltaTime;
				yield return null;
			}
		}


		// Waits until every tag has been shown, so the camera stays on the enemy side while the
		// poses play.
		if( !_completeGuide )
                yield return StartCoroutine( ShowSpecialTag( 1 ) );


		if (doAutoPlay == false)
		{
			BattleCamera.Instance.InterpolationRatio = 0.3f;

			BattleCamera.Instance.Filter = null;

			BattleCamera.Instance.OverrideMode = BattleCamera.CameraModeType.Manual;
			if( !_completeGuide )
			{
				// Random.Range with integers excludes 100, so 51 of the 100 possible values play a
				// ready voice.
				if (UnityEngine.Random.Range(0, 100) <= 50)
				{
					int nIdx = UnityEngine.Random.Range(0, Sounds.ReadyForBattle.Length);
					SoundPlayer.Instance.PlaySfx(Sounds.ReadyForBattle[nIdx], false, 1, 0.0f);
				}

				UISoundPack.Instance.PlaySound( UISoundType.ChangeCamera );
				yield return new WaitForSeconds( 1.0f );
			}
		}
		
		// Restores the tweens that Reset switched off before starting the guide.
		tweenControl.prepareMenu.SetActiveTargets( true );
		tweenControl.prepareMenu.Forward( true );
		tweenControl.infoMenu.SetActiveTargets( true );
		tweenControl.infoMenu.Forward( true );

		if (doAutoPlay == false)
		{
			SetWarning();
		
			GameEventManager.Instance.CheckAndRun();
		}


		// If no tap already finished the guide, this finishes it the same way Update does and
		// draws the targeting lines.
		if ( !_completeGuide )
		{
			_completeGuide = true;
			BattleCamera.Instance.EnableTouchCombatant = true;
			TweenAlpha.Begin( SkipGuideText, 0.5f, 0.0f, 1.0f, -1.0f );

			ShowFirstTargetingLines();
		}


		// The battle starts and the camera's interpolation returns to 1 only after this pause, so
		// the lighter 0.3 ratio set above covers the move back to manual mode.
		yield return new WaitForSeconds(1.5f);


		if( doAutoPlay )
		{
			BattleScene.Instance.StartBattle( );
			UIBlocker.Unblock( );
		}
		
		BattleCamera.Instance.InterpolationRatio = 1.0f;
	}

    /// <summary>
    /// Finds the bosses and every living combatant with one of four skill mark bits in team
    /// teamFlag, then puts a Boss, Taunt or Strong tag on each. While the guide is running and not
    /// in auto play, each monster also poses and plays a voice for up to half a second. All waits
    /// stop early once _completeGuide is set.
    /// </summary>
    IEnumerator ShowSpecialTag( int teamFlag )
    {
    	List<Combatant> strongMonsters = new List<Combatant>( );
    	List<Combatant> bossMonsters  = new List<Combatant>( );
    	List<Combatant> tauntMonsters = new List<Combatant>( );
    	
    	//準備。
        BattleSceneParam param = SceneParam.Find<BattleSceneParam>();
		// The same auto play test as Reset: with it, the tags appear with no poses or waits.
		bool skipDelay = false;
		if (param.isStarted && !param.isContinued && param.doAutoPlay)
		{
			skipDelay = true;
		}
    	
    	for ( int idx = 0; idx < _world.battleTeams.Count; idx++ )
    	{
    		BattleTeam battleTeam = _world.battleTeams[ idx ];
    		
    		//指定したチームであれば準備
    		if ( battleTeam.proxy.teamFlag != teamFlag )
    		{
    			continue;
    		}
    		
    		//ボスを探す
    		Combatant boss = battleTeam.getBoss();
   			//見つけたらリストに突っ込む
    		if ( null != boss)
    	   		{
    		   		bossMonsters.Add( boss );
    		}
			
    		// Dead combatants are not checked for skills, but a dead boss is still added through
    		// getBoss.
    		foreach ( Combatant combatant in battleTeam.combatants )
    		{
    			//死んでいたら挑発持ちの判定を行わない
    			if ( combatant.didDead )
    				{
    					continue;
    				}
    			
    			//スキルを調べて、挑発か調べる
    			Core.MonsterInfo monsterInfo = combatant.monsterInfo;
    			List<Core.SkillSlotInfo> defaultSkillList = monsterInfo.getDefaultSkillList();

				foreach (Core.SkillSlotInfo skill in defaultSkillList)
				{
					Core.SkillInfo skillInfo = Core.BalanceManager.getSkillTable( ).getInfo( skill.skillType );

					// A combatant is added once for each default skill that carries any of these
					// four bits.
					if ( ( skillInfo.header.skillMarkType & 512 ) != 0
						|| ( skillInfo.header.skillMarkType & 1024 ) != 0
						|| ( skillInfo.header.skillMarkType & 2048 ) != 0
						|| ( skillInfo.header.skillMarkType & 16384 ) != 0 )
					{
						tauntMonsters.Add( combatant );
					}
				}
			}
		}
		
    	
		//ボス、挑発の順番でリストを作る
		for ( int i = 0; i < bossMonsters.Count; i++ )
		{
			strongMonsters.Add(bossMonsters[i]);
		}

		for (int i = 0; i < tauntMonsters.Count; i++)
		{
			strongMonsters.Add(tauntMonsters[i]);
		}

    	
    	// Bosses come first, then the rest, so boss tags and poses come first; a monster in both
    	// lists gets the Boss tag.
    	for ( int i = 0; i < strongMonsters.Count; i++ )
    	{
    		
    		//ボスか調べてボスならボスのフラグ
    		Combatant monster = strongMonsters[ i ];
    		bool isBoss = false;
    		foreach ( Combatant boss in bossMonsters )
    		{
    			if (boss == monster)
    			{
    				isBoss = true;
    			}
    		}
    		
    		//挑発かどうか
    		bool isTaunt = false;
    		foreach ( Combatant taunt in tauntMonsters )
    		{
    			if (taunt == monster)
    			{
    				isTaunt = true;
    			}
    		}

    		if (isBoss)
    		{
    			monster.combatantHud.ShowSpecialTag(CombatantHud.SpecialTagType.Boss);
    		}
    		else if (isTaunt)
    		{
    			monster.combatantHud.ShowSpecialTag(CombatantHud.SpecialTagType.Taunt);
    		}
    		else
    		{
    			monster.combatantHud.ShowSpecialTag(CombatantHud.SpecialTagType.Strong);
    		}

			// Each pose lasts up to 0.5 seconds, then the monster is sent back to idle.
			if ( !_completeGuide && !skipDelay )
			{
				monster.appearance.ChangeAnimationState( AnimationStateType.Win, true );
				SoundPlayer.Instance.PlaySfx( Sounds.Guide, monster.GetComponent<AudioSource>() );
				BattleSoundTable.Instance.PlayRandomVoice( monster.monsterInfo.raceType, monster.GetComponent<AudioSource>() );
				float elapsed = 0.0f;
				while ( elapsed < 0.5f && !_completeGuide )
				{
					elapsed += Time.deltaTime;
					yield return null;
				}
				StartCoroutine(monster.appearance.TransitionToIdle());
			}
    	}
    	
		// A closing pause of 1 second, or 1.5 seconds when no tagged monsters were found, so the
		// guide still holds for a moment.
		if ( !_completeGuide && !skipDelay )
        {
			float delay = 0.0f;

			if (strongMonsters.Count == 0)
			{
				delay += 0.5f;
			}
			delay += 1.0f;

            float elapsed = 0.0f;
            while( elapsed < delay && !_completeGuide ) 
            {
                elapsed += Time.deltaTime;
                yield return null;
            }
        }
    }

	public delegate void CallRaidHelperCallback( List<MonsterHelperInfo> MonsterHelperList );
	/// <summary>
	/// Works only before the battle starts and only in raid-helper co-op mode. The prepare menu,
	/// exit button and HUD are hidden while the helper widget is open and restored when it returns.
	/// The callback gets the chosen helper list, or null when the widget returns no result.
	/// </summary>
	public void SelectRaidHelper(CallRaidHelperCallback callback, DelegateHelperFilter filter)
	{
		if ( BattleScene.Instance.param.isStarted )
		{
			NoticeWindow.Show( Localizer.LT( "code.battleplayer.cs.2" ), NoticeWindow.NoticeType.Error );
			return;
		}

		if (BattleScene.Instance.param.coopMode != CoopModeType.WithRaidHelper)
			return;


		tweenControl.prepareMenu.SetActiveTargets( false );
        ExitButton.gameObject.SetActive(false);
        HUDRoot.Instance.SetActive(false);
		HelperCallWidget.gameObject.SetActive(true);
		HelperCallWidget.Init(BattleHelperType.Raid, 
			delegate(HelperCallWidget.CallbackResult result)
			{
				tweenControl.prepareMenu.SetActiveTargets( true );
		        ExitButton.gameObject.SetActive(true);
		        HUDRoot.Instance.SetActive(true);
				BattleInfoRenderer.Instance.Clear();

				if ( null != result )
				{
					callback.Invoke( result.MonsterHelperList );
				}
				else
				{
					callback.Invoke( null );
				}

				ShowFirstTargetingLines();
			},
			filter );
	}

	/// <summary>
	/// Picks a monster or team helper before the battle starts. A result is written to the battle
	/// param, then the world is reloaded and battle power refreshed. Raid co-op returns here
	/// because SelectRaidHelper handles it, and modes not listed keep the Monster default.
	/// </summary>
	private void SelectHelper()
	{
		if (BattleScene.Instance.param.isStarted)
		{
			NoticeWindow.Show( Localizer.LT( "code.battleplayer.cs.2" ), NoticeWindow.NoticeType.Error );
			return;
		}

		BattleHelperType helperType = BattleHelperType.Monster;
		switch ( BattleScene.Instance.param.coopMode )
		{
		case CoopModeType.WithMonsterHelper:
			helperType = BattleHelperType.Monster;
			break;
		case CoopModeType.WithTeamHelper:
			helperType = BattleHelperType.Team;
			break;
		case CoopModeType.WithRaidHelper:
			return;
		}

		tweenControl.prepareMenu.SetActiveTargets( false );
        ExitButton.gameObject.SetActive(false);
        HUDRoot.Instance.SetActive(false);
		HelperCallWidget.gameObject.SetActive(true);
		HelperCallWidget.Init(helperType,
			delegate(HelperCallWidget.CallbackResult result)
			{
				tweenControl.prepareMenu.SetActiveTargets( true );
		        ExitButton.gameObject.SetActive(true);
		        HUDRoot.Instance.SetActive(true);
				BattleInfoRenderer.Instance.Clear();

				// The helper list is replaced before reloadWorld so the reloaded world includes
				// the new helpers.
				if (result != null)
				{
					BattleSceneParam sceneParam = SceneParam.Find<BattleSceneParam>();
					sceneParam.helperInfo = result.HelperInfo;
					sceneParam.helperInfo.isNew = true;
					sceneParam.monsterHelperList = result.MonsterHelperList;
					sceneParam.teamHelperList = result.TeamHelperList;

					SetHelperInfo();
					BattleScene.Instance.world.reloadWorld();

					if (sceneParam.teamHelperList.Count > 0)
					{
						// Each team helper pick starts a new camera shot with a fresh id, so an
						// earlier shot still waiting stops and does not undo this one.
						StartCoroutine(LookHelperTeam(sceneParam.helperInfo.teamName, ++_lookHelperId));
					}
					
					InvalidateBattlePower();
				}

				ShowFirstTargetingLines();
			});
	}

	/// <summary>
	/// Frames the helper team's members, chosen by team name, for HoldDuration, then returns to
	/// manual mode and restores the interpolation after BackDuration. The id checks after each wait
	/// let a newer call take over the camera.
	/// </summary>
	IEnumerator LookHelperTeam(string teamName, int lookHelperId)
	{
		BattleCamera.Instance.InterpolationRatio = LookHelperTeamConfig.InterpolationRatio;
		BattleCamera.Instance.OverrideMode = BattleCamera.CameraModeType.Cinematic;
		BattleCamera.Instance.CinematicCameraDistRatio = LookHelperTeamConfig.CameraDistRatio;
		BattleCamera.Instance.CinematicCameraHeightRatio = LookHelperTeamConfig.CameraHeightRatio;
		BattleCamera.Instance.Filter = delegate(Combatant val) { 
			if (val.monsterInfo.teamName != teamName)
			{
				return false;
			}			
			return true; 
		};

		yield return new WaitForSeconds( LookHelperTeamConfig.HoldDuration );
		
		if (lookHelperId != _lookHelperId)
		{
			yield break;
		}

		BattleCamera.Instance.CinematicCameraDistRatio = 1.0f;
		BattleCamera.Instance.CinematicCameraHeightRatio = 1.0f;

		BattleCamera.Instance.Filter = null;
		BattleCamera.Instance.OverrideMode = BattleCamera.CameraModeType.Manual;

		yield return new WaitForSeconds( LookHelperTeamConfig.BackDuration );

		if (lookHelperId != _lookHelperId)
		{
			yield break;
		}

		BattleCamera.Instance.InterpolationRatio = 1.0f;
	}
	
	/// <summary>
	/// Flags the warning being shown so it is skipped next time, then opens the tactics scene.
	/// After the start only member shifting is allowed; before it the edit mode follows the battle
	/// type, and the param handle is released first.
	/// </summary>
	public void EditTactics(   )
	{
		switch (PrepareMenu.CurWarningType)
		{
		case BattlePrepareMenuWidget.WarningType.AddMoreMonsterOnTactics:
			BattleScene.Instance.param.skipAddMoreMonsterOnTacticsWarning = true;
			break;
		case BattlePrepareMenuWidget.WarningType.ChangeTactics:
			BattleScene.Instance.param.skipChangeTacticsWarning = true;
			break;
		}

		TacticsSceneParam tacticsSceneParam = SceneParam.Instance<TacticsSceneParam>( );
		if( BattleScene.Instance.param.isStarted )
			tacticsSceneParam.EditMode = TacticsEditModeType.ShiftMember;
		else
		{
			BattleScene.Instance.param.destroyHandle();
			switch( BattleScene.Instance.param.battleType )
			{
				case BattleType.Colosseum:
					tacticsSceneParam.EditMode = TacticsEditModeType.ColosseumAtk;
					break;
				case BattleType.Survival:
					tacticsSceneParam.EditMode = TacticsEditModeType.Survival;
					break;
				case BattleType.Raid:
					tacticsSceneParam.EditMode = TacticsEditModeType.Raid;
					break;
				case BattleType.Explorer:
					tacticsSceneParam.EditMode = TacticsEditModeType.Explorer;
					break;
				default:
				    tacticsSceneParam.EditMode = TacticsEditModeType.Main;
				    break;
			}
		}

        // Shifted member uids are cleared before loading, so the tactics scene starts from an
        // empty list.
        BattleScene.Instance.param.shiftedMonsterUids.Clear( );
        SceneLoader.Instance.Load( SceneType.Tactics );
    }
	
	/// <summary>
	/// The prepare menu shows the first monster helper, or else the first monster of the first team
	/// helper, which must have at least one monster. With no helpers both values are null.
	/// </summary>
	private void SetHelperInfo()
	{
		BattleSceneParam param = BattleScene.Instance.param;
		MonsterInfo monsterInfo = null; 
		if (param.monsterHelperList.Count > 0)
		{
			monsterInfo = param.monsterHelperList[0].MonsterInfo;
		}
		else if (param.teamHelperList.Count > 0)
		{
			monsterInfo = param.teamHelperList[0].monsters[0];
		}
		
		if (monsterInfo != null)	
		{
			PrepareMenu.SetHelperInfo( param.helperInfo, monsterInfo );
		}
		else
		{
			PrepareMenu.SetHelperInfo( null, null );
		}
	}

	private void SetEnergyInfo( )
	{
		PrepareMenu.InvalidateEnergyInfo(  );
	}
	
	private void SetWaveInfo()
	{
		PrepareMenu.InvalidateWaveInfo();
	}

	/// <summary>
	/// Shows a warning on the prepare menu when the team could be improved. Before wave 1 it warns
	/// if some unused monster would still fit under the cost cap. After wave 2 it warns if some
	/// member has lost HP while member changes are available. Battle types not listed set no
	/// tactics and return with the warning unchanged.
	/// </summary>
	private void SetWarning()
	{
		TeamTacticsInfo tactics = null;
		int numMonstersLimit = BalanceManager.getTeamParameter().maxNumMonstersInTactics;
		switch (BattleScene.Instance.param.battleType)
		{
		case BattleType.Colosseum:
			tactics = Session.Instance.teamInfo.getTactics(98);
			break;
		case BattleType.Survival:
			tactics = Session.Instance.teamInfo.getTactics(50);
			numMonstersLimit = Core.BalanceManager.getStageTable().survivalInfo.maxNumMonstersInTactics;
			break;
		case BattleType.Raid:
			tactics = Session.Instance.teamInfo.getTactics(60);
			numMonstersLimit = Core.BalanceManager.getStageTable().raidCommonInfo.maxNumMonstersInTactics;
			break;
		case BattleType.Adventure:
			if (BattleScene.Instance.param.isStarted == false)
			{
				tactics = Session.Instance.teamInfo.getTactics(Session.Instance.teamInfo.mainTacticsUid);
			}
			else
			{
				tactics = Session.Instance.teamInfo.tactics;
			}
			break;
		}

		if (tactics == null)
		{
			return;
		}

		int useCost = tactics.getCost(Session.Instance.teamInfo);
		int maxCost = Session.Instance.teamInfo.getMaxCost();
		int tacticsMemberNo = tactics.getCombatantNo();

		// With a used cost of 30 and a cap of 40, an unused monster costing 8 makes 38, which
		// fits, so the add-more warning is shown; if every unused monster costs over 10, it is
		// hidden.
		if ( !BattleScene.Instance.param.isStarted 
			&& BattleScene.Instance.param.curWave == 1
			&& tacticsMemberNo < numMonstersLimit )
		{
			bool isWarned = false;
			foreach ( MonsterInfo monsterInfo in Session.Instance.teamInfo.monsters )
			{
				if ( tactics.find( monsterInfo._id ) != null )
				{
					continue;
				}

				if ( monsterInfo.getCost() + useCost <= maxCost )
				{
					isWarned = true;
					break;
				}
			}

			if ( !isWarned )
			{
				PrepareMenu.HideWarning(  );
			}
			else
			{
				PrepareMenu.ShowWarning( BattlePrepareMenuWidget.WarningType.AddMoreMonsterOnTactics );
            }
		}
		else if ( BattleScene.Instance.param.isStarted 
			&& BattleScene.Instance.param.curWave == 2
            && Session.Instance.teamInfo.calcRemainedMemberChangeNum(tactics) >= Session.Instance.teamInfo.maxMemberChangeNum )
		{
			// Only members in the tactics are checked; any with current HP below maximum triggers
			// the change warning.
			bool isWarned = false;
			foreach ( MonsterInfo monsterInfo in Session.Instance.teamInfo.monsters )
			{
				if ( tactics.find( monsterInfo._id ) == null )
				{
					continue;
				}

				MonsterProxy monsterProxy = SceneParam.Find<BattleSceneParam>().worldProxy.findMonster( monsterInfo._id );

				// If a member has no proxy in the world, the method returns and the warning stays
				// as it was.
				if ( null == monsterProxy )
				{
					return;
				}

				if ( monsterProxy.getCurHp() < monsterInfo.getMaxHp() )
				{
					isWarned = true;
					break;
				}
			}

			if ( !isWarned )
			{
				PrepareMenu.HideWarning(  );
			}
			else
			{
				PrepareMenu.ShowWarning( BattlePrepareMenuWidget.WarningType.ChangeTactics );
			}
		}
		else
		{
			PrepareMenu.HideWarning(  );
		}
	}
	
	/// <summary>
	/// Raids, Colosseum and world boss battles always pick a random boss track, and Survival picks
	/// from its own list. Other types use a boss track only on a boss stage's last wave, otherwise
	/// a normal track. The chosen array must not be empty.
	/// </summary>
	public void PlayMusic()
	{
		switch( BattleScene.Instance.param.battleType )
		{
			case BattleType.Colosseum:
			case BattleType.Raid:
			case BattleType.WorldBoss:
				int nBIdx = UnityEngine.Random.Range(0, Sounds.BossStageMusic.Length);
				SoundPlayer.Instance.PlayMusic( Sounds.BossStageMusic[nBIdx] );
				break;
			case BattleType.Survival:
				int nSIdx = UnityEngine.Random.Range(0, Sounds.SurvivalMusic.Length);
				SoundPlayer.Instance.PlayMusic( Sounds.SurvivalMusic[nSIdx] );
				break;  
			default:
				if ( BattleScene.Instance.param.isBossStage && BattleScene.Instance.param.curWave == BattleScene.Instance.param.maxWave )
                {
					int nBossIdx = UnityEngine.Random.Range(0, Sounds.BossStageMusic.Length);
					SoundPlayer.Instance.PlayMusic( Sounds.BossStageMusic[nBossIdx] );
                }
                else
                {
					int nIdx = UnityEngine.Random.Range(0, Sounds.NormalStageMusic.Length);
					SoundPlayer.Instance.PlayMusic( Sounds.NormalStageMusic[nIdx] );
				}
				break;
		}
	}

	/// <summary>
	/// Blocks input while a floating energy cost widget is shown for two seconds, and adds the same
	/// time to the battle stopwatch so the pause counts toward it.
	/// </summary>
	public IEnumerator UseEnergy( int amt )
	{
		UIBlocker.Block();
		
		GameObject widget = NGUITools.AddChild( UseEnergyHolder, UseEnergyPrefab );
		widget.GetComponent<UseEnergyWidget>().labelAmt.text = string.Format( "-{0}", amt );

		PrepareMenu.InvalidateEnergyInfo(  );
		
		BattleScene.Instance.param.stopWatch.addTime(EnergyAndTicketUseTime);
		
		yield return new WaitForSeconds( EnergyAndTicketUseTime );
		Destroy( widget );
		UIBlocker.Unblock();
	}

	/// <summary>
	/// Hands the continue to the world's handler; needs a world from Reset.
	/// </summary>
	private void Continue()
	{
		_world.handler.Continue();
		OnContinue();
	}

	public void GoToReport()
	{
		_world.handler.MoveToReport(0.0f);
	}

	/// <summary>
	/// Asks for confirmation and leaves only when the player answers Yes.
	/// </summary>
	public void Exit()
	{
		MessageWindow.Show( Localizer.LT( "code.battleplayer.cs.1" ), delegate( MessageWindowResultType result )
		{
			if ( result == MessageWindowResultType.Yes )
				ExitWithoutPrompt();
		} );
	}
	
	/// <summary>
	/// Destroys the battle scene param, if there is one, before going back so the next scene does
	/// not find it.
	/// </summary>
	public void ExitWithoutPrompt()
	{
		BattleSceneParam param = SceneParam.Find<BattleSceneParam>( );
		if( param != null )
		{
			SceneParam.Destroy( param );
		}
		
		SceneLoader.Instance.BackToPrev( SceneType.Unknown );
	}


	/// <summary>
	/// While the skip text is shown, any press of the primary mouse button or touch ends the guide:
	/// it fades the text, draws the targeting lines and lets touch input back in half a second
	/// later.
	/// </summary>
	void Update()
	{
		if ( !SkipGuideText.activeSelf )
		{
			return;
		}


		if ( Input.GetMouseButton(0) && !_completeGuide )
		{
			_completeGuide = true;
			TweenAlpha.Begin( SkipGuideText, 0.5f, 0.0f, 1.0f, -1.0f );
			StartCoroutine( RecoverEnableTouchState() );
			ShowFirstTargetingLines();
		}
	}

	/// <summary>
	/// The delay keeps the tap that skipped the guide from also selecting a combatant.
	/// </summary>
	IEnumerator RecoverEnableTouchState()
	{
		yield return new WaitForSeconds(0.5f);
		
		BattleCamera.Instance.EnableTouchCombatant = true;
	}

	/// <summary>
	/// Hides the sub menu root for stage 990, as Awake and Reset do.
	/// </summary>
	void FinshTween()
	{

		AdventureBattleSceneParam param = SceneParam.Find<AdventureBattleSceneParam>();
		if (param != null && param.StageId == 990)
		{
			subMenuRoot.SetActive(false);

		}
	}
}
