/*
 * Moves a projectile from a shooter to either a target combatant or a fixed point, draws an
 * optional line trail, and then applies hits and an explosion effect. Either Fire overload sets
 * the shared fields and starts the advance coroutine. Each frame, advance moves the object with
 * acceleration and starts createTrail once the projectile is a tenth of the way along. On arrival
 * it hits the event's target or each listed target. It then waits until the trail has faded before
 * returning the object to BattleResourcePool and unregistering it from the world, reading
 * BattleScene's pause flag and time scale on every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ProjectileEffect : MonoBehaviour
{
	private BattleWorld 	_world;
	private Combatant		_shooter		= null;		// ๋ฏธ๋ฆฌ ์ฌ์์ ๋์ง์ง ์์ ๊ฒฝ์ฐ์๋ Shooter๋ null์ด๋ค.
	private Combatant		_target			= null;
	
	private Core.Event		_event			= null;
	private List<Core.Event>_events			= null;
	private Vector3			_startPos;
	private Vector3			_targetPos;
	private Vector3			_moveDir;
	private Vector3			_effectDir;
	private Vector3			_currentPos;
	private Transform 		_cachedTransform;
	
	private LineRenderer	_lineRenderer	= null;
	
	private int				_damageType; // BattleConst.DamageType.Physical ๋๋ Magic;
	private bool 			_trailDestroyed = false;
	
	/// <summary>
	/// Units per second that the trail head moves from the start toward the target, scaled by the
	/// battle time scale.
	/// </summary>
	public float			trailSpeed		= 25.0f;
	/// <summary>
	/// Speed at which the trail tail catches up with the head; at 0 or below, createTrail skips
	/// that phase and hides the line as soon as the head arrives.
	/// </summary>
	public float			trailAfterImageSpeed = 30.0f; // 0์ด๋ฉด ์๊ณ๊น์ง ์ง์์๋๊ฐ๋ค.
	/// <summary>
	/// Starting speed and its gain per scaled second; each Fire resets the current speed to _speed,
	/// so a pooled instance does not keep the previous flight's speed.
	/// </summary>
	private float			_speed			= 20.0f;	//๊ธฐ๋ณธ ์๋
	private float			_accel			= 5.0f;		//๊ฐ์๋
	private float			_currentSpd		= 0.0f;
	
	// Apply speed
	public static float		TimeScale       = 1.0f;
	/// <summary>
	/// Caches the last applied static TimeScale; advance compares the two so child particle
	/// playback speeds are only rewritten after the static value changes.
	/// </summary>
	private float			_timeScale		= 1.0f;
	Core.SkillInfo 			_skillInfo		= null;

	// Use this for initialization
	void Awake () 
	{
		_cachedTransform = transform;
		_lineRenderer = gameObject.GetComponent<LineRenderer>();
	}
	
	// Shooter๊ฐ Monster ์ ๋๋ฉ์ด์๊ณผ ๋์ผํ gameObject ๊ณ์ธต๊ตฌ์กฐ๋ฅผ ์ง๋ ๊ฒฝ์ฐ ์ฌ์ฉ
	public void Fire(BattleWorld world, Combatant shooter, Core.Event frame, int damageType, Core.SkillInfo skillInfo)
	{
		// The shooter is assigned before getStartPosition runs, because the start point is read
		// from the shooter's hand bone or centre.
		_world = world;
		_shooter 		= shooter;
		_currentSpd 	= _speed;
		_skillInfo 		= skillInfo;
		_startPos 		= getStartPosition();
		_damageType 	= damageType;
		_event 			= frame;
		_target 		= BattleScene.Instance.world.FindCombatant(frame.target);

		// When the event's target cannot be found, the method stops here: the object is not
		// positioned, advance does not start and the world does not register it.
		if (_target == null)
		{
			return;
		}
		
		_cachedTransform.position = _startPos;
		
		_targetPos 		= _target.cachedTransform.position;
		_moveDir 		= _targetPos - _startPos;	
		// Used only to orient the zone explosion in spawnExplosion, pointing from the shooter's
		// centre to the target's centre.
		_effectDir		= _target.centerPos - _shooter.centerPos;
		
		_cachedTransform.LookAt(_cachedTransform.position + _moveDir);

		StartCoroutine(advance());
		_world.addProjectile(this);
	}
	
	/// <summary>
	/// Point-targeted shot that carries several events; each event's target is looked up and hit
	/// separately on arrival.
	/// </summary>
	public void Fire(BattleWorld world, Combatant shooter, Vector3 targetPos, List<Core.Event> events, int damageType, Core.SkillInfo skillInfo)
	{
		_world 			= world;
		_event 			= null;
		_events 		= events;
		_shooter 		= shooter;
		_currentSpd 	= _speed;
		_targetPos 		= targetPos;
		_damageType 	= damageType;
		_skillInfo		= skillInfo;

		// ShootingPoint ๋จ์๋ก ๊ฐ์ฃฝ์ ๊ฐ์ ธ์ผ ํ๊ณ , target์ ShootingPoint ํฌ์ง์์ด ํ์ํจ
		_startPos 		= getStartPosition();
		
		_cachedTransform.position = _startPos;
		_moveDir 		= targetPos - _startPos;
		// The explosion direction uses the raw targetPos, not the point raised by 0.5 that the
		// flight aims at.
		_effectDir		= targetPos - _shooter.centerPos;
		
		_cachedTransform.LookAt(_cachedTransform.position + _moveDir);
		
		StartCoroutine(advance());
		_world.addProjectile(this);
	}

	// remark : ๋๋ฌ์ผ ํ๋ ๋ชฌ์คํฐ ์ค ์ผ๋จ์ ๋งจ ์์์ ๋๋ฌํ ๋ชฌ์คํฐ ๊ธฐ์ค
	private IEnumerator advance()
	{
		// elapsedTime counts battle-scaled seconds; trailCreated makes createTrail start at most
		// once per flight.
		float elapsedTime = 0f;
		bool trailCreated = false;

		while(true)
		{
			if ( TimeScale != _timeScale ) {
				_timeScale = TimeScale;
				
				ParticleSystem[] particleSystems = this.GetComponentsInChildren<ParticleSystem>();
				foreach( ParticleSystem particle in particleSystems ) {
					particle.playbackSpeed = _timeScale;
				}
			}
			
			while( BattleScene.Instance.paused )
				yield return null;

			// The battle time scale multiplies both the step and the speed, so progress per real
			// second grows with its square: at timeScale 2 the flight covers ground about four
			// times as fast.
			float timeScale = BattleScene.Instance.timeScale;
			float deltaTime = Time.deltaTime * timeScale;
			_currentSpd = _currentSpd + _accel * deltaTime;
			float speed = _currentSpd * timeScale;
			Vector3 dir = getTargetPosition() - _startPos;
			
			// Duration is recomputed every frame from the live distance and current speed, so
			// ratio is elapsed time over what the whole flight would take now; e.g. a distance of
			// 10 at speed 20 gives 0.5 s, so after 0.05 scaled seconds ratio is about 0.1 and the
			// trail starts.
			float duration = dir.magnitude / speed;
			
			elapsedTime += deltaTime;
			float ratio = elapsedTime / duration;

			Vector3 endPos = getTargetPosition();
			
			// Vector3.Lerp clamps ratio to 1, so the projectile stops at endPos even when the last
			// frame overshoots.
			_currentPos = Vector3.Lerp(_startPos, endPos, ratio);
			
			this._cachedTransform.position = _currentPos;
			
			_cachedTransform.LookAt(getTargetPosition());
			
			//Trail Renderer
			if (trailCreated == false)
			{
				// The trail starts only after a tenth of the flight, and never when the object has
				// no LineRenderer.
				if ( (ratio >= 0.1f) && (_lineRenderer != null) )
				{
					trailCreated = true;
					StartCoroutine(createTrail());
				}
			}
			
			if ( ratio >= 1.0f) break;
			
			yield return null;
		}

		// Hits and the explosion coroutine run on the targets and on BattleScene rather than on
		// this object, which is about to be pooled.
		if( _event != null && _target != null )
		{
			_target.StartCoroutine(_target.hit(0f, _shooter, _event));
			BattleScene.Instance.StartCoroutine(spawnExplosion(0f));
		}
		else if( _events != null )
		{
			foreach( Core.Event e in _events )
			{
				Combatant target2 = BattleScene.Instance.world.FindCombatant(e.target);
				// Targets that are missing or inactive are skipped, but the explosion still spawns
				// once for the whole list.
				if( target2 != null && target2.gameObject.activeSelf )
				{
					target2.StartCoroutine(target2.hit(0f, _shooter, e));
				}
			}
			BattleScene.Instance.StartCoroutine(spawnExplosion(0f));
		}
		
		// Pooling waits for createTrail to set _trailDestroyed, so the line finishes fading on
		// this object first.
		while(trailCreated)
		{
			if(_trailDestroyed) break;
			yield return null;
		}

		BattleResourcePool.Instance.poolResource(gameObject);
		_world.removeProjectile(this);

	}
	
	/// Trail Renderer Effect
	private IEnumerator createTrail()
	{
		// Works in two phases: the head runs from the start toward the target at trailSpeed, then
		// the tail catches up at trailAfterImageSpeed; vertex 0 is the tail and vertex 1 the head.
		_trailDestroyed = false;
		_lineRenderer.enabled = true;
		_lineRenderer.SetVertexCount(2);

		Vector3 trailStartPos = _startPos;
		Vector3 trailCurPos = trailStartPos;
		
		while(true)
		{
			while( BattleScene.Instance.paused )
				yield return null;
			
			float speed = trailSpeed * BattleScene.Instance.timeScale * Time.deltaTime;
			Vector3 toTarget = getTargetPosition() - trailCurPos;
			Vector3 amt = toTarget.normalized * speed;
			Vector3 nextPos = trailCurPos + amt;
			
			// The head stops when the next step would overshoot the remaining distance, and then
			// snaps to the projectile's current position rather than to the target.
			if( (nextPos - trailCurPos).sqrMagnitude > toTarget.sqrMagnitude )
			{
				trailCurPos = _currentPos;
				_lineRenderer.SetPosition(0, trailStartPos);
				_lineRenderer.SetPosition(1, trailCurPos);
				break;
			}
			else
			{
				trailCurPos = nextPos;
				_lineRenderer.SetPosition(0, trailStartPos);
				_lineRenderer.SetPosition(1, trailCurPos);
				yield return null;
			}
		}
		
		if(trailAfterImageSpeed > 0.0f)
		{
			while(true)
			{
				while( BattleScene.Instance.paused )
					yield return null;
				
				float speed = trailAfterImageSpeed * BattleScene.Instance.timeScale * Time.deltaTime;
				// The tail moves along the line toward the head; the step that would pass the head
				// is still applied, and then the loop ends.
				Vector3 toTarget = trailCurPos - trailStartPos;
				Vector3 amt = toTarget.normalized * speed;
				Vector3 nextPos = trailStartPos + amt;
				
				if( (nextPos - trailStartPos).sqrMagnitude > toTarget.sqrMagnitude )
				{
					trailStartPos = nextPos;
					_lineRenderer.SetPosition(0, trailStartPos);
					break;
				}
				else
				{
					trailStartPos = nextPos;
					_lineRenderer.SetPosition(0, trailStartPos);
					yield return null;
				}
			}
		}

		// Setting _trailDestroyed releases advance to pool the object.
		_lineRenderer.enabled = false;
		_trailDestroyed = true;
	}
	
	public void destroy()
	{
		// Only objects with a LineRenderer have a line to clear; with zero vertices nothing is
		// drawn if the pooled object is reused.
		if( _lineRenderer != null )
		{
			_lineRenderer.enabled = false;
			_lineRenderer.SetVertexCount(0);
		}

		BattleResourcePool.Instance.poolResource(gameObject);
	}

	Vector3 getStartPosition()
	{
		// Starts at the shooter's right-hand bone when it has one, else 0.5 units above its
		// centre.
		return (_shooter.rightHandBone != null)
				? _shooter.rightHandBone.position
				: _shooter.centerPos + new Vector3(0f, 0.5f, 0f);
	}

	Vector3 getTargetPosition()
	{
		// With a target, the flight homes on that target's live centre each frame; otherwise it
		// aims 0.5 units above the fixed point.
		return (_target != null)
				? _target.centerPos
				: _targetPos + new Vector3(0, 0.5f, 0f);
	}

	IEnumerator spawnExplosion(float delay)
	{
		// A zero delay skips the wait, and both callers pass 0.
		if( delay > 0f )
			yield return BattleScene.Instance.StartCoroutine(BattleScene.Instance.Wait(delay));

		// Default physical attack skills get no explosion. Single-enemy skills show a single
		// effect without sound, and the area kinds show a zone effect along _effectDir plus a
		// sound, all at _targetPos. Any other target type shows nothing.
		if( Core.MonsterSkillMarkType.isDefaultPhysicalAtkSkillMarkType(_skillInfo.header.skillMarkType) == false )
		{
			if( _skillInfo.header.applyTargetType == Core.SkillApplyTargetType.SingleEnemy )
			{
				BattleEffectUtil.ShowSingleExplosionEffect(_skillInfo, _damageType, _targetPos);
			}
			else if(	_skillInfo.header.applyTargetType == Core.SkillApplyTargetType.AllEnemy ||
					_skillInfo.header.applyTargetType == Core.SkillApplyTargetType.AreaEnemy ||
					_skillInfo.header.applyTargetType == Core.SkillApplyTargetType.RowEnemy ||
					_skillInfo.header.applyTargetType == Core.SkillApplyTargetType.ColEnemy ||
					_skillInfo.header.applyTargetType == Core.SkillApplyTargetType.SplashEnemy )
			{
				BattleEffectUtil.ShowZoneExplosionEffect(_skillInfo, _damageType, _targetPos, _effectDir);
				BattleSoundTable.Instance.PlayExplosionSound(_damageType, _targetPos);
			}
		}
	}
}
