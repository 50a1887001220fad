/*
 * Drives the guild camp camera. Each frame, a left click that misses the NGUI interface picks the
 * nearest guild member under the pointer, puts a role-specific badge over it and glides the camera
 * toward it. Clicking the already badged member of another team offers to visit that team's camp
 * scene, storing where to return. Look restarts a coroutine keyed by _lookId, so a newer call ends
 * the older loop. Clicking empty ground, or a blocked scene, clears the badge and returns the
 * camera to the position captured on first enable.
 */
using UnityEngine;
using System.Collections;

public class GuildCampCamera : MonoBehaviour {
	public UnityEngine.GameObject MasterBadgePrefab;
	public UnityEngine.GameObject MemberBadgePrefab;
	public float BadgeOffset;
	public float BadgeOffsetForGuildMaster;
	public float LookSmoothTime = 1.0f;
	public float LookDistance = 3.0f;

	public Vector3 LookCameraOffset;

	private bool _init;
	private Vector3 _baseCameraPosition;
	private Quaternion _baseCameraRotation;

	private GuildCampMemberBadgeWidget _activeBadge;

	#region private function
	private void Init() {
		if( _init ) return;
		_init = true;
		// Captured only once, so later enables don't take wherever the camera was left as its home
		// position.
		_baseCameraPosition = transform.position;
		_baseCameraRotation = transform.rotation;
	}
	#endregion

	#region mono override
	private void OnEnable() {
		Init();
	}
	
	private void OnDisable() {
		if( _activeBadge != null ) {
			_activeBadge.gameObject.SetActive( false );
			Destroy( _activeBadge.gameObject );
		}
	}

	private void Update() {
		if( GuildScene.Instance.BlockMonsterTouch() ) {
			UnselectMember();
		}
		else {
			ProcessTouch();
		}
	}

	private void ProcessTouch() {
		if( !Input.GetMouseButtonDown(0) ) return;
		if( !UITouch.IsEnabled() ) return;
		// Clicks that land on NGUI widgets are left to the interface.
		if( UICamera.selectedObject != null || UICamera.hoveredObject != null ) return;

		Appearance appearance = GetTouchingTarget();
		if( appearance == null ) {
			UnselectMember ();
			return;
		}

		GuildCampMember member = appearance.transform.parent.GetComponent<GuildCampMember>();
		if( member != null) {
			// Members are matched by team name, so a second click on the badged member does not
			// reselect it.
			if ( _activeBadge != null && 
			    	member.Info.teamName == _activeBadge.Info.teamName) {
				if( member.Info.teamName != Session.Instance.TeamName) {
					MessageWindow.Show( Localizer.LT("code.guildcampcamera.cs.1"), delegate( MessageWindowResultType result ) {
						if( result != MessageWindowResultType.Ok ) return;

						// Records the guild view to come back to before switching to the friend
						// camp scene for that team.
						GuildSceneParam param = SceneParam.Instance<GuildSceneParam>();
						param.lastEntryPoint = GuildSceneParam.EntryPoint.GuildMain;
						param.lastEntryGuildName = GuildScene.Instance.GuildName;

						FriendCampSceneParam fParam = SceneParam.Instance<FriendCampSceneParam>();
						fParam.TeamName = member.Info.teamName;
						fParam.TacticsType = TeamInfoTacticsType.Main;

						SceneLoader.Instance.Load( SceneType.FriendCamp );
					} );
				}
				return;
			}
			
			SelectMember( member );
		}
	}

	private void SelectMember( GuildCampMember member ) {
		if( _activeBadge != null ) {
			_activeBadge.gameObject.SetActive(false);
			Destroy( _activeBadge.gameObject );
		}

		if( HUDRoot.Instance != null ) {
			UnityEngine.GameObject badgePrefab = MemberBadgePrefab;
			// roleType 1 is the guild master, which gets its own badge prefab and height offset.
			if (member.Info.roleType == 1) {
				badgePrefab = MasterBadgePrefab;
			}
			_activeBadge = NGUITools.AddChild( HUDRoot.Instance, badgePrefab ).GetComponent<GuildCampMemberBadgeWidget>();
			_activeBadge.Set( member.Info );

			UIFollowTarget follow = _activeBadge.GetComponent<UIFollowTarget>();
			follow.target = member.transform;
			if (member.Info.roleType == 1) {
				follow.heightOffset = BadgeOffsetForGuildMaster;
			} else {
				follow.heightOffset = BadgeOffset;
			}

			UISoundPack.Instance.PlaySound( UISoundType.HeroSelect );
		}

		Look( member );
	}

	private void UnselectMember() {
		if( _activeBadge != null ) {
			_activeBadge.gameObject.SetActive(false);
			Destroy( _activeBadge.gameObject );
			_activeBadge = null;
		}

		Look( null );
	}

	private Appearance GetTouchingTarget() {
		Vector3 touchPos = AspectUtility.mousePosition;
		// Every hit is checked, not just the first, and the Appearance whose origin is nearest the
		// pointer in screen space wins.
		RaycastHit[] hitInfos = Physics.RaycastAll( camera.ScreenPointToRay(touchPos), float.PositiveInfinity );
		if( hitInfos.Length == 0 ) return null;

		float minDist = 9999999;
		Appearance nearestMember = null;
		System.Array.ForEach( hitInfos, delegate( RaycastHit hit ) {
			if(hit.collider == null ) return;

			Appearance appearance = hit.collider.transform.GetComponent<Appearance>();
			if( appearance == null ) return;

			Vector3 appearScreenPos = camera.WorldToScreenPoint( appearance.transform.position );
			float dist = (touchPos - appearScreenPos).magnitude;
			if( dist < minDist ) {
				minDist = dist;
				nearestMember = appearance;
			}
		});

		return nearestMember;
	}

	public void Look( GuildCampMember target) {
		// Nothing to do when already heading back to the base position.
		if(target == null && _target == null)
			return;

		_target = target;
		// Incrementing _lookId makes any running Look coroutine leave its loop on its next frame.
		StartCoroutine (Look(++_lookId, _target));
	}

	// if you set param is null, it will return own base position.
	private IEnumerator Look( int id, GuildCampMember target ) {
		if (target != null) {
			target.State = GuildCampMember.AIState.Wait;
			StartCoroutine( target.Appearance.TransitionToIdle() );
			
			// Clear sound (birth voice)
			target.audio.Stop();
			OGUnitPreset desc = OGPresetDB.Instance.FindOGUnitPresetByUnitId( target.Info.avatar.unitId );
			MonsterSoundPack.Instance.PlayVoice( desc.RaceType, target.audio );
		}

		UISoundPack.Instance.PlaySound( UISoundType.ChangeCamera );
		while( _lookId == id ) {

			if( target != null ) {
				// The member turns to face the camera's home spot on the ground plane.
				target.Appearance.CachedTransform.LookAt( new Vector3( _baseCameraPosition.x, 0, _baseCameraPosition.z ) );
				
				Vector3 targetPos = target.CachedTransform.position;
				Vector3 dir = _baseCameraPosition - targetPos;
				// The camera sits LookDistance along the line from member to home position: target
				// (4,0,0) and home (0,5,-10) give a dir length of about 11.87, so with distance 3
				// the point is about (2.99,1.26,-2.53) before LookCameraOffset is added.
				Vector3 cameraPos = targetPos + dir.normalized * LookDistance;
				cameraPos += LookCameraOffset;
				transform.position = Vector3.SmoothDamp( transform.position, cameraPos, ref _lookVelocity, LookSmoothTime );
			}
			else {
				transform.position = Vector3.SmoothDamp( transform.position, _baseCameraPosition, ref _lookVelocity, LookSmoothTime );
			}
			
			yield return null;
		}

		// Once superseded, non-master members go back to wandering; the master stays waiting.
		if (target != null && target.Info.roleType != 1) {
			target.State = GuildCampMember.AIState.Wander;
		}
	}
	#endregion

	private int _lookId;
	private Vector3 _lookVelocity;
	private GuildCampMember _target;
}
