/*
 * Positions and aims the battle camera every LateUpdate, according to the effective mode: the
 * override first, then Mode. Free mode always wins. Cinematic mode frames the center of the living
 * combatants and derives distance and height from how far apart they are, with optional slow
 * rotation and wobble. Manual mode pans a virtual target with a one-finger drag and zooms with a
 * pinch. Free mode flies with WASD and right mouse, or orbits a touched combatant. Follow writes
 * _followTarget, which UpdateQuarterViewCamera eases toward. A close-view target replaces the
 * quarter view with an orbit around one combatant, and a focus-view target bends the look point
 * and field of view toward one combatant while DoSetFocus runs.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BattleCamera : MonoBehaviour {
	/// <summary>
	/// Skill has the same underlying value as Cinematic, so every comparison or switch case on
	/// Cinematic also matches Skill.
	/// </summary>
	public enum CameraModeType{
		Cinematic,
		Manual,
		Free,
		None,
		Skill = Cinematic,	// 스킬 연출 중 (시네마틱)
	}
	
	/// <summary>
	/// A predicate given to CalculateCenterPosition; a combatant for which it returns false is left
	/// out of both the center average and the spread list.
	/// </summary>
	public delegate bool FilterType(Combatant val);
	
	/// <summary>
	/// Ties shadow distance linearly to camera height. With the defaults, a height of 8.75 gives
	/// rate (8.75-2.5)/12.5 = 0.5 and a shadow distance of 40. Heights at or below 2.5 give 20, and
	/// heights at or above 15 give 60. minCameraDist and maxCameraDist must differ.
	/// </summary>
	[System.Serializable]
	public class ShadowDistance{
		public float minCameraDist = 2.5f;
		public float minShadowDist = 20f;
		public float maxCameraDist = 15f;
		public float maxShadowDist = 60f;
		
		public void UpdateShadowDistance(float d){
			float rate = Mathf.Clamp01((d - minCameraDist)/(maxCameraDist - minCameraDist));
			float dist = Mathf.Lerp(minShadowDist, maxShadowDist, rate);
			QualitySettings.shadowDistance = dist;
		}
	}
	
	/// <summary>
	/// Base framing. Manual mode uses QuarterViewHeight and QuarterViewDist directly, and Cinematic
	/// replaces them each frame. QuarterViewAngle seeds _viewAngle in Start and Reset.
	/// QuarterViewDist also normalizes the manual drag speed, and the two smooth times are
	/// SmoothDamp times for Cinematic placement.
	/// </summary>
	[System.Serializable]
	public class QuarterViewConfig{
		public float CameraSmoothTime = 0.1f;
		public float CameraTargetSmoothTime = 0.1f;
		public float QuarterViewHeight = 20f;
		public int QuarterViewAngle = -223;
		public float QuarterViewDist = 30f;
	}
	
	/// <summary>
	/// MinMoveSpeed and MaxMoveSpeed are blended by the camera's distance ratio in
	/// ProcessManualMove. MinMoveAmt and MaxMoveAmt clamp the accumulated pan per axis (only x and
	/// z are read). Pinch input must exceed TouchMinPinchSpeed pixels per second on both fingers.
	/// </summary>
	[System.Serializable]
	public class ManualModeConfig{
		public Vector3 MinMoveSpeed;
		public Vector3 MaxMoveSpeed;
		public Vector3 MinMoveAmt;
		public Vector3 MaxMoveAmt;
		public float TouchMinPinchSpeed = 1f;
		public float TouchVarianceInDistances = 2f;
		public float MaxMoveOffset = 10f;
		
		public float PositionInterpolationSpeed = 2f;
		public float OffsetInterpolationSpeed = 5f;
	}
	
	/// <summary>
	/// DistFator and HightFactor multiply the combatant spread to give distance and height.
	/// FocusRatio shrinks both while a focus target is set. MinSpreadDist floors the spread. The
	/// rotate fields drive the back-and-forth sweep of the view angle, and CameraTargetY is the
	/// fixed height the camera looks at.
	/// </summary>
	[System.Serializable]
	public class CinematicModeConfig{
		public float DistFator = 2.5f;
		public float HightFactor = .8f;
		public float ViewAngleRotateSpeed = 10f;
		public float ViewAngleRotateRange = 45f;
		public Vector2 ViewAngleRotateTerm = new Vector2(5f, 10f);
		public float WobbleAmt = .1f;
		public float PositionInterpolationSpeed = 2f;
		public float OffsetInterpolationSpeed = 5f;
		public float FocusDuration = 1.5f;
		public float FocusRatio = .8f;
		public float LastHitTimeScale_Melee = .05f;
		public float LastHitTimeScale_Range = .5f;
		public float CameraTargetY = 1;
		public float MinSpreadDist = 2;
	}
	
	/// <summary>
	/// Fly drives WASD and right-mouse flight when no combatant is touched, and Movie drives the
	/// orbit around the touched combatant.
	/// </summary>
	[System.Serializable]
	public class FreeModeConfig{
		[System.Serializable]
		public class FlyConfig{
			public float MainSpeed = 100f;
			public float CamSens = .25f;
			public float OutOfScreenSens = 50f;
			public float RotateSmoothTime = 1f;
			public float MoveSmoothTime = 1f;
		}
		
		/// <summary>
		/// Movie.Distance is changed at runtime by the scroll wheel in UpdateFreeMode and has no
		/// clamp.
		/// </summary>
		[System.Serializable]
		public class MovieConfig{
			public float YMinLimit = 0f;
			
			public float Distance = 10.0f;
			public float SmoothTime = 0.3f;
			public float YMaxLimit = 80.0f;
			public float XSpeed = 250.0f;
			public float YSpeed = 120.0f;
			public float TargetOffsetY = 0.5f;
			public float ZoomSmoothTime = 1f;
			public float ZoomSens = 10f;
		}
		
		public FlyConfig Fly;
		public MovieConfig Movie;
		
		public float MoveSpeedMultiplier = 2f;
	}
	
	/// <summary>
	/// InitialAngle is indexed by a combatant's teamFlag in CloseViewContext.Set, so it needs an
	/// entry for every team flag value a target can have. Each entry holds yaw in x and pitch in y.
	/// </summary>
	[System.Serializable]
	public class CloseViewModeConfig{
		public float YMinLimit = 0f;
		public float SmoothTime = 0.3f;
		public float YMaxLimit = 80.0f;
		public float XSpeed = 250.0f;
		public float YSpeed = 120.0f;
		public float TargetOffsetY = 1;
		public float ZoomSmoothTime = 1f;
		public float ZoomSens = 10f;
		public float MinDistance = 1f;
		public float MaxDistance = 20f;
		public Vector2[] InitialAngle;
	}
	
	/// <summary>
	/// easeIn, duration and easeOut are seconds for the three phases of DoSetFocus, and fov is the
	/// field of view reached at full ease.
	/// </summary>
	[System.Serializable]
	public class FocusViewModeConfig{
		public float easeIn;
		public float duration;
		public float easeOut;
		public float fov;
	}

	/// <summary>
	/// Per-target orbit state. X and Y are the raw yaw and pitch, and XSmooth and YSmooth are their
	/// damped values. Distance -1 means the zoom distance has not been initialized yet.
	/// LastTeamFlag -1 makes the first Set with a target always apply the initial angle.
	/// </summary>
	[System.Serializable]
	private class CloseViewContext{
		public float X;
		public float Y = 25f;
		public float XSmooth;
		public float YSmooth = 25f;
		public float XVelocity;
		public float YVelocity;
		public Vector3 PosSmooth;
		public float Zoom;
		public float ZoomVelocity;
		public float Distance = -1f;
		public int LastTeamFlag = -1;
		public Combatant Target;
		
		/// <summary>
		/// Angles reset to the team's InitialAngle only when the team flag changes, so switching
		/// between combatants of the same team keeps the current orbit. A null value clears Target
		/// but keeps the angles and LastTeamFlag.
		/// </summary>
		internal void Set(Combatant value, CloseViewModeConfig CloseViewConfig){
			Target = value;
			if(Target != null){
				if(LastTeamFlag != Target.teamFlag){
					X = CloseViewConfig.InitialAngle[Target.teamFlag].x;
					XSmooth = CloseViewConfig.InitialAngle[Target.teamFlag].x;
					Y = CloseViewConfig.InitialAngle[Target.teamFlag].y;
					YSmooth = CloseViewConfig.InitialAngle[Target.teamFlag].y;
				}
				LastTeamFlag = Target.teamFlag;
			}
		}
	}
	
	/// <summary>
	/// Besides the default manual zoom, this 0.1 also serves as the pinch scale, the SmoothDamp
	/// time for close view, the touch-hold threshold in seconds and the music volume rate during a
	/// ranged last hit.
	/// </summary>
	private const float DefaultManualModeZoomRate = 0.1f;
	public GameObject darken;
	public Color darkenColor = Color.black;
	public Camera focusedCamera;
	
	public bool EnableTouchCombatant = true;						// 전투원 터치/클릭시 움직일건지
	
	[HideInInspector]
	public bool EnableCinematicRotate = true;				// 시네마틱모드일때 회전할껀지?
	[HideInInspector]
	public bool EnableCinematicWobble = true;				// 시네마틱모드일때 위아래로 굴곡연출 할껀지?
	[HideInInspector]
	public float InterpolationRatio = 1;						// 카메라가 따라 갈때 보간 속도
	[HideInInspector]
	public float CinematicCameraDistRatio = 1;				// 시네마틱 모드일때 카메라 거리 계산하는 값에 곱함
	[HideInInspector]
	public float CinematicCameraHeightRatio = 1;			// 시네마틱 모드일때 카메라 높이 계산하는 값에 곱함
	
	/// <summary>
	/// Fraction removed from view distance and height: a value of 0.1 keeps 90 percent. Manual
	/// pinch clamps it to 0..0.8, and Cinematic forces it to 0.
	/// </summary>
	private float _zoomRate = DefaultManualModeZoomRate; 
	/// <summary>
	/// The three -1 values below are sentinels for "no previous value": the next frame snaps to the
	/// target instead of interpolating.
	/// </summary>
	private Vector3 _lastQuarterViewOffset = new Vector3(-1f, -1f, -1f);
	private Vector3 _prevCameraPos = new Vector3(-1f, -1f, -1f);
	private float _prevCimenaticCameraHeight = -1f;
	private float _prevCinematicCameraDist = -1f;
	
	/// <summary>
	/// None means no override, so GetCurrentMode falls back to Mode.
	/// </summary>
	private CameraModeType _overrideMode = CameraModeType.None;
	
	private Vector3 _flyModeLastMouse = new Vector3(255, 255, 255); // kind of in the middle of the screen, rather than at the top (play)
	
	bool _enableFollow = true;
	
	private static BattleCamera _instance;

	public Camera HudCamera;
	public QuarterViewConfig BaseConfig;
	public ManualModeConfig ManualConfig;
	public CinematicModeConfig CinematicConfig;
	public FreeModeConfig FreeConfig;
	public CloseViewModeConfig CloseViewConfig;
	public FocusViewModeConfig FocusViewConfig;
	public CameraModeType Mode;
	public ShadowDistance shadowDistance;
	public GameObject OnCameraModeChangedTarget;
	
	/// <summary>
	/// Lazily resolves the singleton. It returns the cached instance, else any BattleCamera in the
	/// scene, else a new one added to the main camera's GameObject, and caches the result.
	/// </summary>
	public static BattleCamera Instance{
		get{
			if(_instance != null){
				return _instance;
			}
			
			_instance = (BattleCamera)UnityEngine.Object.FindObjectOfType(typeof(BattleCamera));
			
			if(_instance != null){
				return _instance;
			}
			
			_instance = Camera.main.gameObject.AddComponent<BattleCamera>();
			
			return _instance;
		}
	}
	
	/// <summary>
	/// Follow passes this to CalculateCenterPosition. ResetVirtualTarget ignores it and always uses
	/// every living combatant.
	/// </summary>
	[HideInInspector]
	public BattleCamera.FilterType Filter;
	
	/// <summary>
	/// When false, Follow returns at once and leaves _followTarget as it was, so the camera keeps
	/// easing toward the last computed point.
	/// </summary>
	public bool EnableFollow{
		private get{
			return _enableFollow;
		}
		set{
			_enableFollow = value;
		}
	}
	
	/// <summary>
	/// Write-only. It creates the context on first use. Setting null clears the target, which
	/// returns UpdateQuarterViewCamera to the normal quarter-view branch.
	/// </summary>
	public Combatant CloseViewTarget{
		set{
			if(_closeViewContext == null){
				_closeViewContext = new CloseViewContext();
			}
			_closeViewContext.Set(value, CloseViewConfig);
		}
	}
	
	/// <summary>
	/// Uses the same context type and CloseViewConfig as close view, so the target's teamFlag must
	/// also index InitialAngle.
	/// </summary>
	public Combatant FocusViewTarget{
		set{
			if(_focusViewContext == null){
				_focusViewContext = new CloseViewContext();
			}
			_focusViewContext.Set(value, CloseViewConfig);
		}
	}
	
	/// <summary>
	/// The getter reports Free whenever Mode is Free, whatever was set. The setter resets _zoomRate
	/// for Manual (0.1) and Cinematic (0), leaves it for other values, and re-centers the virtual
	/// target.
	/// </summary>
	public CameraModeType OverrideMode{
		get{
			return Mode == CameraModeType.Free ? Mode : _overrideMode;
		}
		set{
			switch(value){
			case CameraModeType.Manual:
				_zoomRate = DefaultManualModeZoomRate;
				break;
			case CameraModeType.Cinematic:
				_zoomRate = 0f;
				break;
			}
			ResetVirtualTarget();
			_overrideMode = value;
		}
	}

	private Vector3 _cameraVelocity;
	private Vector3 _cameraTargetVelocity;
	
	private Transform _cachedTransform;

	/// <summary>
	/// Recomputed on each read from the current transform and _cameraTargetPos, which
	/// UpdateQuarterViewCamera writes at the end of each frame; reading it before Start fails
	/// because _cachedTransform is unset.
	/// </summary>
	public float DistanceFromTarget{
		get{
			Vector3 a = _cachedTransform.transform.position - _cameraTargetPos;
			_distanceFromTarget = a.magnitude;
			return _distanceFromTarget;
		}
	}
	
	
	/// <summary>
	/// Example: Mode Manual with override Cinematic gives Cinematic; Mode Free gives Free because
	/// the OverrideMode getter returns Mode in that case.
	/// </summary>
	public CameraModeType GetCurrentMode(){
		if(OverrideMode != CameraModeType.None){
			return OverrideMode;
		}
		
		return Mode;
	}

	/// <summary>
	/// Countdown in seconds; Follow recomputes the combatant center only when it falls to zero or
	/// below, then sets it to 0.25.
	/// </summary>
	float _followDelay;
	
	Vector3 _followTarget;
	
	Combatant _touchingTarget;
	
	float _touchElapsedTime;
	
	Transform _audioListener;
	
	/// <summary>
	/// A positive value postpones the next center recompute in Follow by that many seconds.
	/// </summary>
	public float FollowDelay{
		set{
			_followDelay = value;
		}
	}
	
	GrayscaleEffect _grayscale;
	
	float _spreadDist = 0f;
	
	/// <summary>
	/// Used as a per-second rate: UpdateQuarterViewCamera multiplies it by deltaTime to get the
	/// Slerp fraction for the camera center.
	/// </summary>
	float PositionInterplationSpeed{
		get{
			float speed =
				GetCurrentMode() == CameraModeType.Cinematic ? 
					CinematicConfig.PositionInterpolationSpeed : ManualConfig.PositionInterpolationSpeed;
			speed *= InterpolationRatio;
			return speed;
		}
	}
	
	float OffsetInterpolationSpeed{
		get{
			float speed =
				GetCurrentMode() == CameraModeType.Cinematic ? 
					CinematicConfig.OffsetInterpolationSpeed : ManualConfig.OffsetInterpolationSpeed;
			speed *= InterpolationRatio;
			return speed;
		}
	}
	
	float _originalFov;
	
	/// <summary>
	/// _cachedTransform must be set and _virtualTarget created before ResetVirtualTarget, which
	/// reads the camera rotation and positions the virtual target.
	/// </summary>
	void Start(){
		_originalFov = camera.fieldOfView;
		_grayscale = GetComponent<GrayscaleEffect>();
		
		_cachedTransform = transform;
		_viewAngle = BaseConfig.QuarterViewAngle;
		
		// Reuses a scene object named AudioListener or creates one; UpdateQuarterViewCamera moves
		// it to the look point each frame.
		if(_audioListener == null){
			GameObject go = GameObject.Find("AudioListener");
			
			if(go != null){
				_audioListener = go.transform;
			}else{
				_audioListener = new GameObject("AudioListener").transform;
				_audioListener.gameObject.AddComponent<AudioListener>();
			}
		}
		
		if(_virtualTarget == null){
			_virtualTarget = new GameObject("VirtualTarget").transform;
		}
		
		ResetVirtualTarget();
		
		LoadCameraModeConfig();
	}
	
	/// <summary>
	/// Replay always uses Cinematic. Otherwise Mode comes from the saved enum name, defaulting to
	/// Cinematic when none is saved. Any exception, such as Enum.Parse rejecting an unknown name,
	/// is swallowed and Mode keeps its previous value.
	/// </summary>
	public void LoadCameraModeConfig(){
		try {
			if(BattleScene.Instance.param != null && BattleScene.Instance.param.replayMode){
				Mode = CameraModeType.Cinematic;
			}else{
				string modeStr = LocalSaveData.GetString("CameraMode");
	            if (!string.IsNullOrEmpty(modeStr))
	            {
	                Mode = (CameraModeType)Enum.Parse(typeof(CameraModeType), modeStr);
	            }
	            else
	            {
	                Mode = CameraModeType.Cinematic;
	            }
			}
        }
        catch (Exception)
        {
        }
	}
	
	/// <summary>
	/// Clears the position and offset sentinels so the next frame snaps. It picks a fresh rotate
	/// pause and zeroes _followDelay so Follow recomputes the center on the next frame. The
	/// cinematic height and distance smoothing values are not cleared here.
	/// </summary>
	public void Reset(){
		EnableFollow = true;
		_viewAngle = BaseConfig.QuarterViewAngle;
		_viewAngleDelta = 0f;
		_viewAngleRotateDir = false;
		_viewAngleRotateTerm = UnityEngine.Random.Range(CinematicConfig.ViewAngleRotateTerm.x, CinematicConfig.ViewAngleRotateTerm.y);
		_prevCameraPos = new Vector3(-1f, -1f, -1f);
		_lastQuarterViewOffset = new Vector3(-1f, -1f, -1f);
		_followDelay = 0
		;
		ResetVirtualTarget();
	}
	
	/// <summary>
	/// Places the virtual target at the center of all living combatants and copies the camera
	/// rotation, so later Translate calls in UpdateManualMode move relative to the camera. Clearing
	/// the total move and rebasing discards any pan. Before Start creates the target this does
	/// nothing.
	/// </summary>
	private void ResetVirtualTarget(){
		if(_virtualTarget == null){
			return;
		}
		float spreadDist = 0f;
		_virtualTarget.position = CalculateCenterPosition(null, ref spreadDist);
		_virtualTarget.rotation = _cachedTransform.rotation;
		
		_virtualTargetTotalMove = Vector3.zero;
		_virtualTargetBasePosition = _virtualTarget.position;
		
	}
	
	/// <summary>
	/// Seconds left before the cinematic sweep resumes; it is redrawn from ViewAngleRotateTerm each
	/// time the sweep reverses.
	/// </summary>
	float _viewAngleRotateTerm;
	
	/// <summary>
	/// Accumulated time whose sine drives the cinematic wobble.
	/// </summary>
	float _elapsedTime;
	
	private Vector3 _cameraTargetPos;
	
	private float _distanceFromTarget;
	
	/// <summary>
	/// True between StartLastHit and OnHit. It blocks FocusTarget and keeps the cinematic view
	/// angle rotating.
	/// </summary>
	private bool _lastHitStarted;
	
	/// <summary>
	/// When set, Follow tracks this object's position every frame instead of the combatant center,
	/// and UpdateCinematicMode moves the camera closer by FocusRatio.
	/// </summary>
	GameObject _focusTarget;
	
	/// <summary>
	/// Incremented per FocusTarget call so only the newest coroutine may clear _focusTarget.
	/// </summary>
	int _focusId = 0;
	
	private Vector3 _flyModeRotateVelocity;
	private Vector3 _flyModeMoveVelocity;
	bool _flyModeRotating;
	
	/// <summary>
	/// Runs after every Update, so combatant positions read here are final for the frame. Free mode
	/// skips Follow and the quarter view entirely.
	/// </summary>
	void LateUpdate() {
		
		if(!LocalSaveData.LowQualityShadow){
			shadowDistance.UpdateShadowDistance(transform.position.y);
		}
		
		_elapsedTime += Time.deltaTime;
		
		if(GetCurrentMode() == CameraModeType.Free){
			UpdateFreeMode();
			return;
		}
		
		Follow();
		
		// update quarterview camera
		UpdateQuarterViewCamera();
	}
	
	
	/// <summary>
	/// Sweep direction: true increases _viewAngleDelta, false decreases it.
	/// </summary>
	bool _viewAngleRotateDir;
	
	/// <summary>
	/// Offset added to _viewAngle; Cinematic sweeps it within plus or minus ViewAngleRotateRange,
	/// and Manual zeroes it every frame.
	/// </summary>
	float _viewAngleDelta;
	
	float _viewAngle;
	
	
	/// <summary>
	/// Orbit state for Free mode's touched-combatant view: raw and damped yaw and pitch, their
	/// velocities, pivot and zoom.
	/// </summary>
	float _movieX, _movieY, _movieXSmooth, _movieYSmooth, _movieXVelocity, _movieYVelocity;
	Vector3 _moviePosSmooth;
	float _movieZoom, _movieZoomVelocity;
	
	CloseViewContext _closeViewContext;
	CloseViewContext _focusViewContext;
	
	/// <summary>
	/// Works only in Cinematic and not during a last hit. A null target clears the focus at once.
	/// Otherwise it focuses for FocusDuration seconds.
	/// </summary>
	public void FocusTarget(GameObject target){
		if(GetCurrentMode() != CameraModeType.Cinematic){
			return;
		}

		if(_lastHitStarted){
			return;
		}
		
		if(target == null){
			_focusTarget = null;
			return;
		}
		
		StartCoroutine(FocusTarget_Internal(target, ++_focusId, CinematicConfig.FocusDuration));
	}
	
	/// <summary>
	/// Example with duration 1.5: call A at t=0 gets id 1 and call B at t=1 gets id 2. A wakes at
	/// 1.5, sees a different id and leaves B's target alone, and B clears it at 2.5. WaitForSeconds
	/// uses scaled time, so a slowed time scale stretches the wait.
	/// </summary>
	IEnumerator FocusTarget_Internal(GameObject target, int followId, float duration){
		_focusTarget = target;
		
		yield return new WaitForSeconds(duration);
		
		if(followId == _focusId){
			_focusTarget = null;
		}
	}
	
	/// <summary>
	/// Does nothing in replay, in Survival battles or outside Cinematic. It focuses the attacker
	/// and slows time to the melee or ranged scale. Ranged hits also play the last-hit sound and
	/// scale music volume for that clip's length. The slow motion lasts until OnHit.
	/// </summary>
	public void StartLastHit(Combatant attacker, bool isMelee){
		
		// 리포트 볼때는 작동 안함
        if (BattleScene.Instance.param.replayMode || BattleScene.Instance.param.battleType == Core.BattleType.Survival)
        {
			return;
		}
		
		if(GetCurrentMode() != CameraModeType.Cinematic){
			return;
		}
		
		_lastHitStarted = true;
		
		_focusTarget = attacker.gameObject;
		
		BattleScene.Instance.SetTimeScale(isMelee ? CinematicConfig.LastHitTimeScale_Melee : CinematicConfig.LastHitTimeScale_Range);
		
		if(!isMelee){
			SoundPlayer.Instance.PlaySfx(BattleSoundTable.Instance.lastHit, 1);
			SoundPlayer.Instance.SetMusicVolumeRate(DefaultManualModeZoomRate, BattleSoundTable.Instance.lastHit.length);
		}
		
	}
	
	/// <summary>
	/// Ends a last hit: it restores normal time scale and hands the focus to the hit combatant. No
	/// timer is attached, so this focus stays until another call changes _focusTarget.
	/// </summary>
	public void OnHit(Combatant target){
		if(!_lastHitStarted){
			return;
		}
		
		_focusTarget = target.gameObject;
		
		BattleScene.Instance.SetTimeScale(1f);
		_lastHitStarted = false;
	}
	
	/// <summary>
	/// During a last hit, the camera follows the projectile until OnHit moves the focus to the
	/// target.
	/// </summary>
	public void OnFireProjectile(GameObject projectile){
		if(!_lastHitStarted){
			return;
		}
		
		_focusTarget = projectile;
	}
	
	/// <summary>
	/// Chooses the follow point in priority order: the manual virtual target, a focus target, then
	/// a throttled recompute of the filtered combatant center that also refreshes _spreadDist. With
	/// no combatants it keeps the previous point.
	/// </summary>
	private void Follow(){
		if(!EnableFollow){
			return;
		}
		
		// manual cam의 경우 소스 한군데에서만 계산한다
		if(GetCurrentMode() == CameraModeType.Manual){
			// Flattening to ground level matches the y of 0 that CalculateCenterPosition gives
			// before its +2 lift.
			_followTarget = _virtualTarget.position;
			_followTarget.y = 0;
			return;
		}
		
		if(BattleScene.Instance.combatants == null || BattleScene.Instance.combatants.Count == 0){
			return;
		}
		
		if(_focusTarget != null){
			_followTarget = _focusTarget.transform.position;
			return;
		}
		
		_followDelay -= Time.deltaTime;
		
		if(_followDelay > 0f){
			return;
		}
		
		_followDelay = 0.25f;
		
		_followTarget = new Vector3(0f, 0f, 0f);
		
		_spreadDist = 0f;
		_followTarget = CalculateCenterPosition(Filter, ref _spreadDist);
	}
	
	/// <summary>
	/// Returns the pinch delta, which is positive when the fingers spread. Example: separation
	/// going from 200 to 220 pixels with deltaTime 0.02 gives 20 * 0.02 * 0.1 = 0.04. It returns 0
	/// while any UI is selected or hovered, or unless there are exactly two touches with at least
	/// one moving.
	/// </summary>
	private float GetZoomAmount(){
		if(UICamera.selectedObject != null || UICamera.hoveredObject != null){
			return 0f;
		}
		
		if(!(Input.touchCount == 2 && (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved))){
			return 0f;
		}
		
		var touchZero = Input.GetTouch(0);
		var touchOne = Input.GetTouch(1);

		var touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
		var touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

		var prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
		var touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

		float deltaMagnitudeDiff = (touchDeltaMag - prevTouchDeltaMag);

		float touch0Speed = Input.GetTouch(0).deltaPosition.magnitude / Input.GetTouch(0).deltaTime;
		float touch1Speed = Input.GetTouch(1).deltaPosition.magnitude / Input.GetTouch(1).deltaTime;
		
		// Together the two branches accept any change in separation, provided both fingers move
		// faster than TouchMinPinchSpeed pixels per second; slower pinches give 0.
		if(deltaMagnitudeDiff + ManualConfig.TouchVarianceInDistances <= 1f && touch0Speed > ManualConfig.TouchMinPinchSpeed && touch1Speed > ManualConfig.TouchMinPinchSpeed){
			return deltaMagnitudeDiff * Time.deltaTime * DefaultManualModeZoomRate;
		}else if(deltaMagnitudeDiff + ManualConfig.TouchVarianceInDistances > 1f && touch0Speed > ManualConfig.TouchMinPinchSpeed && touch1Speed > ManualConfig.TouchMinPinchSpeed){
			return deltaMagnitudeDiff * Time.deltaTime * DefaultManualModeZoomRate;
		}else{
			return 0f;
		}
		
	}
	
	/// <summary>
	/// Gives a camera-relative pan for this frame in moveAmt.x and moveAmt.z, and returns false
	/// when close view is active, the mode is not Manual, UI has focus or there is no single moving
	/// touch. Speed blends from Min to Max by distance: at distance 15 with QuarterViewDist 30 the
	/// ratio is 0.5, halfway between.
	/// </summary>
	private bool ProcessManualMove(ref Vector3 moveAmt){
		
		if(_closeViewContext != null && _closeViewContext.Target != null){
			return false;	
		}
		
		if(GetCurrentMode() != CameraModeType.Manual){
			return false;	
		}
		
		if(UICamera.selectedObject != null || UICamera.hoveredObject != null){
			return false;
		}
		
		float distanceRate = DistanceFromTarget / BaseConfig.QuarterViewDist;
		if(distanceRate >= 1f){
			distanceRate = 1f;
		}
		
		Vector3 speedMax = ManualConfig.MaxMoveSpeed - ManualConfig.MinMoveSpeed;
		Vector3 curMoveSpeed = ManualConfig.MinMoveSpeed + speedMax * distanceRate;
	
		// cur only for mobile(smart phone)
		if(!(Input.touchCount == 1 && (Input.GetTouch(0).phase == TouchPhase.Moved))){
			return false;
		}
		
		// Screen x becomes world x and screen y becomes world z. Both are negated so the scene
		// moves with the finger rather than against it.
		Vector2 frameMove = Input.touches[0].deltaPosition * Time.deltaTime;
		
		frameMove.x *= curMoveSpeed.x;
		frameMove.y *= curMoveSpeed.y;

		frameMove.x *= -1;
		frameMove.y *= -1;
		
		if(frameMove.magnitude <= 0f){
			return false;
		}
		
		moveAmt.x = frameMove.x;
		moveAmt.z = frameMove.y;
		
		return true;
	}
	
	Vector3 _virtualTargetTotalMove;
	
	Transform _virtualTarget;
	
	Vector3 _virtualTargetBasePosition;
	
	/// <summary>
	/// Rebuilds the virtual target from its base position each frame and translates it by the
	/// clamped total in its own camera-aligned axes, so the pan can never drift past MinMoveAmt and
	/// MaxMoveAmt. Pinch adds to _zoomRate, clamped to 0..0.8, so the view keeps at least 20
	/// percent of its distance. Either input sets skipTouchMonster so the same gesture does not
	/// also select a combatant.
	/// </summary>
	void UpdateManualMode(ref bool skipTouchMonster) {
		Vector3 frameTargetMove = Vector3.zero;
		bool performed = ProcessManualMove(ref frameTargetMove);
		
		if(performed){
			skipTouchMonster = true;
			
			_virtualTargetTotalMove.x = Mathf.Clamp(_virtualTargetTotalMove.x + frameTargetMove.x, ManualConfig.MinMoveAmt.x, ManualConfig.MaxMoveAmt.x);
			_virtualTargetTotalMove.z = Mathf.Clamp(_virtualTargetTotalMove.z + frameTargetMove.z, ManualConfig.MinMoveAmt.z, ManualConfig.MaxMoveAmt.z);
			
			_virtualTarget.position = _virtualTargetBasePosition;
			_virtualTarget.rotation = _cachedTransform.rotation;
			_virtualTarget.Translate(_virtualTargetTotalMove);
		}
		
		float zoomAmount = GetZoomAmount();
		if(zoomAmount != 0){
			skipTouchMonster = true;
			_zoomRate += zoomAmount;
			_zoomRate = Mathf.Clamp(_zoomRate, 0.0f, 0.8f);
		}
		
		_viewAngleDelta = 0f;
	}
	
	/// <summary>
	/// Example with defaults and spread 4: height 3.2 and distance 10, or 2.56 and 8 while focused.
	/// Each then eases 2*deltaTime of the way from last frame's value. Wobble adds sin(elapsed)
	/// times WobbleAmt, scaled by spread/10 below 10, so spread 4 gives 0.04. Ratio fields of zero
	/// or less leave the values unchanged.
	/// </summary>
	void UpdateCinematicMode(ref float cameraHeight, ref float cameraDist) {
		_zoomRate = 0f;
		
		float spreadDist = _spreadDist;
		
		if(spreadDist < CinematicConfig.MinSpreadDist){
			spreadDist = CinematicConfig.MinSpreadDist;
		}
		
		
		cameraHeight = spreadDist * CinematicConfig.HightFactor;
		cameraDist = spreadDist * CinematicConfig.DistFator;
		
		if(_focusTarget != null){
			cameraDist = cameraDist * CinematicConfig.FocusRatio;
			cameraHeight = cameraHeight * CinematicConfig.FocusRatio;
		}else{
			if(CinematicCameraDistRatio > 0){
				cameraDist = cameraDist * CinematicCameraDistRatio;
			}
			if(CinematicCameraHeightRatio > 0){
				cameraHeight = cameraHeight * CinematicCameraHeightRatio;
			}
		}
		
		if(_prevCimenaticCameraHeight == -1f){
			_prevCimenaticCameraHeight = cameraHeight;
		}else{
			cameraHeight = Mathf.Lerp(_prevCimenaticCameraHeight, cameraHeight, Time.deltaTime * 2f);
			_prevCimenaticCameraHeight = cameraHeight;
		}
		
		if(_prevCinematicCameraDist == -1f){
			_prevCinematicCameraDist = cameraDist;
		}else{
			cameraDist = Mathf.Lerp(_prevCinematicCameraDist, cameraDist, Time.deltaTime * 2f);
			_prevCinematicCameraDist = cameraDist;
		}
		
		if(EnableCinematicWobble){
			float amt = CinematicConfig.WobbleAmt;
			if(spreadDist < 10f){
				amt = amt * (spreadDist / 10f);
			}
			cameraHeight += (float)System.Math.Sin(_elapsedTime) * amt;
		}
		
		// The sweep starts when the pause runs out or a last hit is active. Passing plus or minus
		// the range reverses the direction and draws a new pause, so the camera rests at each
		// extreme before sweeping back.
		if(EnableCinematicRotate){
			_viewAngleRotateTerm -= Time.deltaTime;
			if(_viewAngleRotateTerm <= 0 || _lastHitStarted){
				_viewAngleDelta += Time.deltaTime * (_viewAngleRotateDir ? CinematicConfig.ViewAngleRotateSpeed : -CinematicConfig.ViewAngleRotateSpeed);
				
				if(_viewAngleDelta > CinematicConfig.ViewAngleRotateRange){
					_viewAngleRotateDir = false;
					_viewAngleRotateTerm = UnityEngine.Random.Range(CinematicConfig.ViewAngleRotateTerm.x, CinematicConfig.ViewAngleRotateTerm.y);
				}else if(_viewAngleDelta < -CinematicConfig.ViewAngleRotateRange){
					_viewAngleRotateDir = true;
					_viewAngleRotateTerm = UnityEngine.Random.Range(CinematicConfig.ViewAngleRotateTerm.x, CinematicConfig.ViewAngleRotateTerm.y);
				}
			}
		}
	}

	/// <summary>
	/// Mode updates first adjust height, distance, zoom and angle. The center then slerps from last
	/// frame's value toward _followTarget, and the offset is built from distance and angle, with
	/// height as y, and slerped. Example: distance 30 and height 20 with _zoomRate 0.1 give an
	/// offset of length 27 and y 18.
	/// </summary>
	void UpdateQuarterViewCamera() {
		bool skipTouchMonster = false;
		
		float cameraHeight = BaseConfig.QuarterViewHeight;
		float cameraDist = BaseConfig.QuarterViewDist;	
		
		switch(GetCurrentMode()){
		case CameraModeType.Manual :
			UpdateManualMode(ref skipTouchMonster);
			break;
		case CameraModeType.Cinematic :
			UpdateCinematicMode(ref cameraHeight, ref cameraDist);
			break;
		}
		
		float posInter = PositionInterplationSpeed;
		float offsetInter = OffsetInterpolationSpeed;
		
		Vector3 cameraCenter;
		
		if(_prevCameraPos.x == -1f && _prevCameraPos.y == -1f && _prevCameraPos.z == -1f){
			cameraCenter = _followTarget;
		}else{
			cameraCenter = Vector3.Slerp(_prevCameraPos, _followTarget, Time.deltaTime * posInter);
		}
		
		_prevCameraPos = cameraCenter;
		
		float zoomRate = 1f - _zoomRate;
		
		float viewDist = cameraDist * zoomRate;
		
		Vector3 targetLocalPos = new Vector3(viewDist, 0, 0);
		targetLocalPos = MathHelper.RotateVector(targetLocalPos, _viewAngle + _viewAngleDelta);
		targetLocalPos.y = cameraHeight * zoomRate;

		Vector3 quarterViewOffset;
		
		if(_lastQuarterViewOffset.x == -1f && _lastQuarterViewOffset.y == -1f && _lastQuarterViewOffset.z == -1f){
			quarterViewOffset = targetLocalPos;
		}else{
			quarterViewOffset = Vector3.Slerp(_lastQuarterViewOffset, targetLocalPos, Time.deltaTime * offsetInter);
		}
		
		_lastQuarterViewOffset = quarterViewOffset;

		Vector3 cameraPos = cameraCenter + quarterViewOffset;
		
		// camera position & rotation
		Vector3 finalCameraPos = Vector3.zero;
		Vector3 finalCameraTargetPos = Vector3.zero;
		
		// Close view orbits one combatant. Rotation input comes from right mouse or, overriding
		// it, the first touch, only when no pinch is active. Distance starts halfway through
		// (Max-Min)/2, which is 9.5 with the defaults. Pinching out lowers it and moves closer.
		// Orbit input is applied only while the smoothed zoom is not above the target distance.
		if(_closeViewContext != null && _closeViewContext.Target != null){
			var x = 0f;
			var y = 0f;
			
			var zoomAmount = GetZoomAmount();
			
			if(zoomAmount == 0){
			
				if(Input.GetMouseButton(1)){
					x = Input.GetAxis("Mouse X");
					y = Input.GetAxis("Mouse Y");
				}
				
				if(Input.touchCount > 0){
					
					x = Input.touches[0].deltaPosition.x * 0.5f;
					y = Input.touches[0].deltaPosition.y * 0.5f;
				}
			}
			
			var dist = zoomAmount * CloseViewConfig.ZoomSens;
			
			if(_closeViewContext.Distance == -1f){
				_closeViewContext.Distance = (CloseViewConfig.MaxDistance - CloseViewConfig.MinDistance) / 2;
			}
			
			_closeViewContext.Distance += -dist;
			_closeViewContext.Distance = Mathf.Clamp(_closeViewContext.Distance, CloseViewConfig.MinDistance, CloseViewConfig.MaxDistance);
			_closeViewContext.Zoom = Mathf.SmoothDamp(_closeViewContext.Zoom, _closeViewContext.Distance, ref _closeViewContext.ZoomVelocity, DefaultManualModeZoomRate);
			
			var distGap = _closeViewContext.Zoom - _closeViewContext.Distance;
			
			if(distGap < 0.001f){
			
				_closeViewContext.X += x * CloseViewConfig.XSpeed * 0.02f;
				_closeViewContext.Y -= y * CloseViewConfig.YSpeed * 0.02f;
		
				_closeViewContext.Y = MathHelper.ClampAngle(_closeViewContext.Y, CloseViewConfig.YMinLimit, CloseViewConfig.YMaxLimit);
		
				_closeViewContext.XSmooth = Mathf.SmoothDamp(_closeViewContext.XSmooth, _closeViewContext.X, ref _closeViewContext.XVelocity, DefaultManualModeZoomRate);
				_closeViewContext.YSmooth = Mathf.SmoothDamp(_closeViewContext.YSmooth, _closeViewContext.Y, ref _closeViewContext.YVelocity, DefaultManualModeZoomRate);
				_closeViewContext.YSmooth = MathHelper.ClampAngle(_closeViewContext.YSmooth, CloseViewConfig.YMinLimit, CloseViewConfig.YMaxLimit);
			}
			
			var rotation = Quaternion.Euler(_closeViewContext.YSmooth, _closeViewContext.XSmooth, 0);
			_closeViewContext.PosSmooth = _closeViewContext.Target.cachedTransform.position;
			_closeViewContext.PosSmooth.y += CloseViewConfig.TargetOffsetY;
			
			_cachedTransform.rotation = rotation;
			_cachedTransform.position = (rotation * new Vector3(0f, 0f, -_closeViewContext.Zoom)) + _closeViewContext.PosSmooth;
			
			_audioListener.position = _closeViewContext.Target.cachedTransform.position;
			
			_cameraTargetPos = _closeViewContext.Target.cachedTransform.position;
			
			ProcessTouch();
		}else{
			// Manual places the camera directly. Cinematic looks at the fixed CameraTargetY height
			// and damps the position over CameraSmoothTime.
			switch(GetCurrentMode()){
			case CameraModeType.Manual :
				finalCameraPos = cameraPos;
				finalCameraTargetPos = cameraCenter;
				break;
			case CameraModeType.Cinematic :
				cameraCenter.y = CinematicConfig.CameraTargetY;
				
				finalCameraPos = Vector3.SmoothDamp(_cachedTransform.position, cameraPos, ref _cameraVelocity, BaseConfig.CameraSmoothTime);
				finalCameraTargetPos = Vector3.SmoothDamp(cameraCenter, cameraCenter, ref _cameraTargetVelocity, BaseConfig.CameraTargetSmoothTime);
				break;
			}
			
			// Focus view runs after mode placement so its blend of look point and field of view
			// overrides both modes.
			if(_focusViewContext != null && _focusViewContext.Target != null){
				UpdateFocused(ref finalCameraPos, ref finalCameraTargetPos);
			}
			
			_cachedTransform.position = finalCameraPos;
			_cachedTransform.LookAt(finalCameraTargetPos);
				
			// Skipped when a manual drag or pinch already used this frame's touch.
			if(!skipTouchMonster){
				ProcessTouch();
			}
			
			_audioListener.position = finalCameraTargetPos;
			
			// Feeds DistanceFromTarget, which the next frame's manual pan speed reads.
			_cameraTargetPos = finalCameraTargetPos;
		}
	}
	/// <summary>
	/// Eased blend from 0 (no focus) to 1 (full focus), written only by DoSetFocus.
	/// </summary>
	float _focusViewEaseValue;
	/// <summary>
	/// Slerps the look point toward the focus combatant's ground position and lerps the field of
	/// view from the value saved in Start toward FocusViewConfig.fov, both by the ease value. The
	/// field of view is copied to focusedCamera so both cameras frame alike.
	/// </summary>
	private void UpdateFocused(ref Vector3 finalCameraPos, ref Vector3 finalCameraTargetPos){
		Vector3 targetPos = _focusViewContext.Target.transform.position;
		targetPos.y = 0f;
		finalCameraTargetPos = Vector3.Slerp(finalCameraTargetPos, targetPos, _focusViewEaseValue);
		camera.fieldOfView = Mathf.Lerp(_originalFov, FocusViewConfig.fov, _focusViewEaseValue);
		focusedCamera.fieldOfView = camera.fieldOfView;
	}
	
	/// <summary>
	/// Maps 0..1 to 0..1 with zero slope at both ends: val - sin(2*pi*val)/(2*pi). Example: 0.25
	/// gives about 0.09, 0.5 gives 0.5 and 1 gives 1.
	/// </summary>
	float GetEaseVal(float val){
		val -= Mathf.Sin(val * Mathf.PI*2f) / (Mathf.PI*2f);
		return val;
	}
	
	/// <summary>
	/// Clears close view and sets Mode to Cinematic, without saving it, before starting the focus
	/// sequence.
	/// </summary>
	public void SetFocus(Combatant target){
		CloseViewTarget = null;
		
		Mode = CameraModeType.Cinematic;
		
		StartCoroutine(DoSetFocus(target, FocusViewConfig.easeIn, FocusViewConfig.duration, FocusViewConfig.easeOut));
	}
	
	/// <summary>
	/// Turns on the darken overlay and focused camera and moves the target to the Focused layer.
	/// Over easein seconds it raises the ease and the overlay alpha from 0 to darkenColor's alpha,
	/// then holds for duration. Overlays and layer are reverted before the ease-out, so only the
	/// look point and field of view ease back. One frame after the ease value reaches 0, the focus
	/// target is cleared.
	/// </summary>
	IEnumerator DoSetFocus(Combatant target, float easein, float duration, float easeout){
		const string colorId = "_TintColor";
		var col = darkenColor;
		var inAlpha = col.a;
		
		darken.SetActive(true);
		focusedCamera.gameObject.SetActive(true);
		
		UnityHelper.SetLayer(LayerMask.NameToLayer("Focused"), target.gameObject);
		
		FocusViewTarget = target;
		var elapsed = 0f;
		while(elapsed < easein){
			elapsed += Time.deltaTime;
			
			_focusViewEaseValue = GetEaseVal(Mathf.Clamp01(elapsed / easein));
			
			col.a = Mathf.Lerp(0f, inAlpha, _focusViewEaseValue);
			
			darken.renderer.material.SetColor(colorId, col);
			
			yield return null;
		}
		
		yield return new WaitForSeconds(duration);
		
		darken.SetActive(false);
		focusedCamera.gameObject.SetActive(false);
		
		UnityHelper.SetLayer(LayerMask.NameToLayer("Default"), target.gameObject);
		
		elapsed = 0f;
		while(elapsed < easeout){
			elapsed += Time.deltaTime;
			
			_focusViewEaseValue = 1f - GetEaseVal(Mathf.Clamp01(elapsed / easeout));
			
			col.a = Mathf.Lerp(0f, inAlpha, _focusViewEaseValue);
			
			darken.renderer.material.SetColor(colorId, col);
			
			yield return null;	
		}
		
		_focusViewEaseValue = 0f;
		yield return null;
		
		FocusViewTarget = null;
	}
	
	/// <summary>
	/// Drops any pending touch so the next touch starts a fresh selection.
	/// </summary>
	public void ResetTouchingTarget(){
		_touchingTarget = null;
		_touchElapsedTime = 0f;
	}
	
	/// <summary>
	/// Selects a combatant from a single touch. In Cinematic without close view, whatever lies
	/// under the finger is selected every frame. Otherwise Began records a candidate, and a release
	/// selects it as a tap. Holding still on the same combatant selects it once 0.1 s has passed,
	/// and again every further 0.1 s. Moving, cancelling or changing target discards it.
	/// </summary>
	bool ProcessTouch(){

		if(!EnableTouchCombatant){
			return false;
		}
		
		if(UICamera.selectedObject != null || UICamera.hoveredObject != null){
			return false;
		}
		
		// UICheck
		if(UITouch.HasAnyExclusive()){
			return false;
		}
		
		// 모바일 용
		if(Input.touchCount != 1){
			// Zero or multiple touches cancel any pending selection.
			_touchingTarget = null;
			_touchElapsedTime = 0;
			return false;
		}
		
		Combatant foundTarget = GetTouchingTarget();
		
		if(GetCurrentMode() == CameraModeType.Cinematic &&
			(_closeViewContext == null || _closeViewContext.Target == null)){
			_touchingTarget = foundTarget;
		}else{
			switch(Input.GetTouch(0).phase){
			case TouchPhase.Began :
				_touchingTarget = foundTarget;
				_touchElapsedTime = 0f;
				return true;
			case TouchPhase.Stationary :
				if(_touchingTarget != foundTarget){
					_touchingTarget = null;
					_touchElapsedTime = 0f;
					return false;
				}
				
				_touchElapsedTime += Time.deltaTime;
				
				if(_touchElapsedTime < DefaultManualModeZoomRate){
					return true;
				}
				break;
			case TouchPhase.Moved :
			case TouchPhase.Canceled :
				_touchingTarget = null;
				_touchElapsedTime = 0f;
				return false;
			}
		}
		
		if(_touchingTarget != null){
			BattleScene.Instance.Select(_touchingTarget);
		}

		_touchElapsedTime = 0;

		return true;
	}

	/// <summary>
	/// Raycasts through the pointer and takes the Combatant on each hit collider's parent. Among
	/// those it picks the one whose position projects closest on screen to the pointer, not the
	/// nearest along the ray. Returns null when nothing is hit.
	/// </summary>
	Combatant GetTouchingTarget(){
	
		Vector3 mousePos = AspectUtility.mousePosition;
		
		RaycastHit[] hits = Physics.RaycastAll(camera.ScreenPointToRay(mousePos), float.PositiveInfinity);
		
		if(hits.Length == 0){
			return null;
		}
		
		float minDist = 9999999f;
		Combatant minDistCom = null;
		
		foreach(RaycastHit hit in hits){
			if(hit.collider == null){
				continue;
			}
			
			Combatant c = hit.collider.transform.parent.GetComponent<Combatant>();
			
			if(c == null){
				continue;
			}
			
			Vector3 screenPos = camera.WorldToScreenPoint(c.transform.position);
			
			float dist = (mousePos - screenPos).magnitude;
			if(dist < minDist){
				minDist = dist;
				minDistCom = c;
			}
		}
		
		return minDistCom;
	}
	
	public void ToggleGrayscale(bool onoff, float delay, float strength){
	}
	
	/// <summary>
	/// Checked selects Manual and unchecked selects Cinematic. The name is saved under the key
	/// LoadCameraModeConfig reads, and the virtual target is re-centered.
	/// </summary>
	private void ChangeCameraMode(GameObject obj){
		if(!obj.GetComponent<UICheckbox>().isChecked){
	        Mode = CameraModeType.Cinematic;
		} else {
            Mode = CameraModeType.Manual;
		}
		
		LocalSaveData.SetString("CameraMode", Mode.ToString());
		ResetVirtualTarget();
	}
	
	/// <summary>
	/// Without a touched combatant, WASD moves the camera through a SmoothDamp from the old to the
	/// translated position, and right mouse rotates it. With one, right mouse orbits it and the
	/// scroll wheel zooms. The orbit updates only while the button is held.
	/// </summary>
	void UpdateFreeMode() {
		ProcessTouch();
		
		if(_touchingTarget == null){
			Vector3 moveAmt = GetFlyModeBaseInput();
			moveAmt *= FreeConfig.Fly.MainSpeed;
			
			Vector3 prePos = _cachedTransform.position;
			_cachedTransform.Translate(moveAmt);
			Vector3 postPos = _cachedTransform.position;
			
			moveAmt = Vector3.SmoothDamp(prePos, postPos, ref _flyModeMoveVelocity, FreeConfig.Fly.MoveSmoothTime);
			_cachedTransform.position = moveAmt;
			
			
			
			if(Input.GetMouseButton(1))
			{
				Vector3 pos = AspectUtility.mousePosition;
				Vector3 screenCenter = new Vector3(Screen.width/2f, Screen.height/2f, 0f);
				Vector3 towardCenter = pos - screenCenter;
				
				// The last mouse position is stored unadjusted, so at or past an edge the push
				// toward the edge adds to every frame's delta and the camera keeps turning.
				if (pos.x <= 0 || pos.x >= Screen.width || pos.y <= 0 || pos.y >= Screen.height){
				    pos += towardCenter.normalized * FreeConfig.Fly.OutOfScreenSens;
				}
				
				Vector3 curRotateVector;
				// The first frame of a hold uses a zero delta so a stale last position cannot
				// cause a jump.
				if(_flyModeRotating)
				{
					curRotateVector = pos - _flyModeLastMouse;
				}else{
					_flyModeRotating = true;
					curRotateVector = Vector3.zero;
				}
				
				// Horizontal mouse motion yaws and vertical motion pitches, inverted; roll is
				// always forced to zero.
				curRotateVector = new Vector3(-curRotateVector.y, curRotateVector.x, 0) * FreeConfig.Fly.CamSens;
				curRotateVector = new Vector3(_cachedTransform.eulerAngles.x + curRotateVector.x, _cachedTransform.eulerAngles.y + curRotateVector.y, 0);
				Vector3 newRotVector = Vector3.SmoothDamp(_cachedTransform.eulerAngles, curRotateVector, ref _flyModeRotateVelocity, FreeConfig.Fly.RotateSmoothTime);
				newRotVector.z = 0f;
				_cachedTransform.eulerAngles = newRotVector;
				
				_flyModeLastMouse = AspectUtility.mousePosition;
			}
			else
			{
				_flyModeRotating = false;
			}	
		}else{
			if(Input.GetMouseButton(1)){
				_movieX += Input.GetAxis("Mouse X") * FreeConfig.Movie.XSpeed * 0.02f;
				_movieY -= Input.GetAxis("Mouse Y") * FreeConfig.Movie.YSpeed * 0.02f;
				
				_movieXSmooth = Mathf.SmoothDamp(_movieXSmooth, _movieX, ref _movieXVelocity, FreeConfig.Movie.SmoothTime);
				_movieYSmooth = Mathf.SmoothDamp(_movieYSmooth, _movieY, ref _movieYVelocity, FreeConfig.Movie.SmoothTime);
				_movieYSmooth = MathHelper.ClampAngle(_movieYSmooth, FreeConfig.Movie.YMinLimit, FreeConfig.Movie.YMaxLimit);
				
				Quaternion rotation = Quaternion.Euler(_movieYSmooth, _movieXSmooth, 0);
				_moviePosSmooth = _touchingTarget.cachedTransform.position;
				_moviePosSmooth.y += FreeConfig.Movie.TargetOffsetY;
				
				float zoomDif = -(Input.GetAxis("Mouse ScrollWheel") * FreeConfig.Movie.ZoomSens);
				FreeConfig.Movie.Distance += zoomDif;
				_movieZoom = Mathf.SmoothDamp(_movieZoom, FreeConfig.Movie.Distance, ref _movieZoomVelocity, FreeConfig.Movie.ZoomSmoothTime);	
				

				_cachedTransform.rotation = rotation;
				_cachedTransform.position = (rotation * new Vector3(0f, 0f, -_movieZoom)) + _moviePosSmooth;
			}
		}
	}
	
	/// <summary>
	/// Opposite keys cancel out, and diagonals are not normalized, so W plus D has length of about
	/// 1.41.
	/// </summary>
	static Vector3 GetFlyModeBaseInput(){
		var result = new Vector3();
        if (Input.GetKey(KeyCode.W))
            result += new Vector3(0, 0, 1);
        if (Input.GetKey(KeyCode.S))
            result +=  new Vector3(0, 0, -1);
        if(Input.GetKey(KeyCode.A))
            result +=  new Vector3(-1, 0, 0);
        if(Input.GetKey(KeyCode.D))
            result +=  new Vector3(1, 0, 0);
        return result;
	}
	
	/// <summary>
	/// Shows the current follow point in the editor as a green wire sphere.
	/// </summary>
	void OnDrawGizmos(){
		Color oldColor = Gizmos.color;
		Gizmos.color = Color.green;
		Gizmos.DrawWireSphere(_followTarget, 0.5f);
		Gizmos.color = oldColor;
	}
	
	/// <summary>
	/// Averages living, filter-accepted combatants on the ground plane, then sorts their distances
	/// from that mean in descending order. With more than two, it shifts the center toward the
	/// farthest by half the gap to the second farthest. Example: x = 0, 0, 0, 12 gives a mean of 3,
	/// distances 9 and 3, and a center of 6. spreadDist is the largest unshifted distance, at least
	/// 1, and is left untouched when none qualify. The result is lifted by 2.
	/// </summary>
	private static Vector3 CalculateCenterPosition(FilterType filter, ref float spreadDist){
		if(BattleScene.Instance.combatants == null){
			return Vector3.zero;
		}
		
		Vector3 center = Vector3.zero;
		int count = 0;
		foreach(Combatant combatant in BattleScene.Instance.combatants.Values){
			if(combatant.didDead){
				continue;
			}
		
			if(filter != null && !filter(combatant)){
				continue;
			}
			
			center += combatant.cachedTransform.position;
			++count;
		}
		
		if(count > 0){
			center /= count;
			center.y = 0;
		}

		List<Spread> spreadList = new List<Spread>();
		foreach(Combatant combatant in BattleScene.Instance.combatants.Values){
			if(combatant.didDead){
				continue;
			}
		
			if(filter != null && !filter(combatant)){
				continue;
			}
			
			Vector3 pos = combatant.cachedTransform.position;
			pos.y = 0;
			float dist = (center - pos).magnitude;
			
			spreadList.Add(new Spread{
					Dist = dist,
					Pos = pos
				});
		}
		
		spreadList.Sort((a, b) => {
			if(a.Dist > b.Dist){
				return -1;
			}else if(a.Dist < b.Dist){
				return 1;
			}
			return 0;
		});

		if(spreadList.Count > 2){
			float farDist = spreadList[0].Dist;
			float secondFarDist = spreadList[1].Dist;
			Vector3 diff = spreadList[0].Pos - center;
			
			center += diff.normalized * ((farDist - secondFarDist) * 0.5f);
		}
		
		if(spreadList.Count > 0){
			spreadDist = spreadList[0].Dist;
			
			if(spreadDist <= 1f){
				spreadDist = 1f;
			}
		}
		
		center.y += 2;
		
		return center;
	}
	
	/// <summary>
	/// Pairs a flattened combatant position with its distance from the mean for sorting.
	/// </summary>
	private class Spread{
		public Vector3 Pos;
		public float Dist;
	}
	
	/// <summary>
	/// Unlike the checkbox overload, it does not save the mode. It notifies
	/// OnCameraModeChangedTarget through SendMessage.
	/// </summary>
	private void ChangeCameraMode(CameraModeType mode){
		Mode = mode;
		
		if(OnCameraModeChangedTarget != null)
		{
			OnCameraModeChangedTarget.SendMessage("OnCameraModeChanged");
		}
		
	}
}
