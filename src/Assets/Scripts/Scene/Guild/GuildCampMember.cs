/*
 * One guild member's avatar in the camp. Create builds the Appearance model under a new object
 * named after the team and places it, and enabling starts an AI coroutine. While State is Wander
 * the member keeps walking to random nearby points and idling; Wait freezes it, as the camera does
 * for a selected member.
 */
using UnityEngine;
using System.Collections;

public class GuildCampMember : MonoBehaviour
{
	public enum AIState {
		Wander,
		Wait,
	}
	
	private Appearance _appearance;
	private GuildMemberInfo _memberInfo;
	
	public AIState State { get; set; }

	public Transform CachedTransform { get; private set; }

	private Vector3 _offset;
	
	public static GuildCampMember Create( GuildMemberInfo info, Vector3 pos ) {
		Appearance appear = Appearance.Create(info.avatar);
		if( !appear ) return null;
		
		GuildCampMember comp = new GameObject(info.teamName).AddComponent<GuildCampMember>();
		comp.Init( info, pos, appear );
		return comp;
	}
	
	private void Init( GuildMemberInfo info,  Vector3 pos, Appearance appearance ) {
		// Only the spawn height is kept; wandering moves in x and z and adds this height back.
		_offset = new Vector3( 0, pos.y, 0);
		_appearance = appearance;
		_appearance.transform.parent = transform;
		_appearance.transform.localPosition = Vector3.zero;
		
		
		
		_memberInfo = info;
		CachedTransform = transform;
		CachedTransform.position = pos;
		CachedTransform.localScale *= ModelInfoDB.Instance.GlobalScaleMultiplier;
		
		// audio
		this.gameObject.AddComponent<AudioSource>();
	}

	public Appearance Appearance { get { return _appearance; } }

	public GuildMemberInfo Info { get { return _memberInfo; } }
	
	#region mono override
	private void OnEnable() {
		Think();
	}
	
	private void Think() {
		StartCoroutine( Advance() );
	}
	
	private IEnumerator Advance() {
		yield return null;

		Vector3 startPos = CachedTransform.position;
		Vector3 destPos = Vector3.zero;
		Vector3 dir = Vector3.zero;
		Vector3 nextPos = Vector3.zero;
		
		// AI Loop
		while( true ) {
			// If Is Wait State or Wander
			if( State == AIState.Wait ) {
				yield return null;
				continue;
			}

			while( true ) {
				// Destinations stay within 2 units of the spawn point on each axis, not of the
				// current position, and a blocked pick is retried the next frame.
				destPos.x = startPos.x + Random.Range( -2.0f, 2.0f );
				destPos.y = 0;
				destPos.z = startPos.z + Random.Range( -2.0f, 2.0f );

				if( GuildCampManager.Instance.CanMove( CachedTransform.position, destPos ) )
					break;
			
				yield return null;
			}

			while( State == AIState.Wander ) {
				dir.x = destPos.x - CachedTransform.position.x;
				dir.z = destPos.z - CachedTransform.position.z;
				dir.y = 0;

				// A member counts as arrived within 0.5 units; it moves at 1 unit per second along
				// the ground.
				if( dir.magnitude < 0.5f ) break;

				dir.Normalize();

				// docile move
				nextPos.x = CachedTransform.position.x + dir.x * (1.0f *Time.deltaTime);
				nextPos.z = CachedTransform.position.z + dir.z * (1.0f *Time.deltaTime);
				CachedTransform.position = nextPos + _offset;

				_appearance.Look( destPos + _offset );
				_appearance.ChangeAnimationState( AnimationStateType.Move, true );

				yield return null;
			}

			if( _appearance.CurAnimationState == AnimationStateType.Move ) {
				// Random.Range with integers excludes the maximum, so the pause is 5 to 9 seconds;
				// it also follows a walk cut short by Wait.
				int idleTime = Random.Range(5,10);
				StartCoroutine( _appearance.TransitionToIdle() );
				yield return new WaitForSeconds(idleTime);
			}
		}
	}
	#endregion
}
