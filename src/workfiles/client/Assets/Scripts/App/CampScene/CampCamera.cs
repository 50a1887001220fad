/*
 * Camp camera that, on its first enable, glides in from an offset to its starting pose and then,
 * on request, eases toward a villager to frame it. Look coroutines wait for that glide to finish.
 * A shared look counter retires older Look coroutines when a newer one starts, and Update keeps
 * the shadow distance tied to the camera height.
 */
using UnityEngine;
using System.Collections;

public class CampCamera : MonoBehaviour 
{
	public BattleCamera.ShadowDistance shadowDistance;
	public float TrackingSmoothTime = 2.0f;
	public float LookSmoothTime = 1.0f;
	public float LookDistance = 3.0f;
	public Vector3 TrackingStartOffset;
	public Vector3 LookCameraOffset;

	bool _init;
	Vector3 _baseCameraPosition;
	Quaternion _baseCameraRotation;

	Vector3 _trackingVelocity;
	Vector3 _lookVelocity;

	bool _tracking;

	int _lookId;
	Villager _target;

	bool _trackingDone;

	void Init()
	{
		// The base pose is captured only once, so re-enabling after a Look does not turn the moved
		// position into the new base.
		if (_init) return;
		_init = true;

		_baseCameraPosition = transform.position;
		_baseCameraRotation = transform.rotation;
	}

	void OnEnable()
	{
		Init();

		// The glide plays only on the first enable. Later enables just clear the tracking flag,
		// which lets a waiting Look proceed.
		if (!_trackingDone) 
		{
			StartCoroutine(Tracking());
			_trackingDone = true;
		}
		else
		{
			_tracking = false;
		}
	}

	IEnumerator Tracking()
	{
		_tracking = true;

		transform.position = _baseCameraPosition + TrackingStartOffset;

		while (true)
		{
			transform.position = Vector3.SmoothDamp(transform.position, _baseCameraPosition, ref _trackingVelocity, TrackingSmoothTime);
			
			Vector3 diff = transform.position - _baseCameraPosition;
			// The glide ends within one unit of the base position without snapping to it, and Look
			// eases on from there.
			if (diff.magnitude < 1.0f) 
			{
				_tracking = false;
				yield break;
			}

			yield return null;
		}
	}

	void Update()
	{
		shadowDistance.UpdateShadowDistance(transform.position.y);
	}
	
	public void Look(Villager target)
	{
		// The call is ignored only when clearing a target that is already clear; any other call,
		// including one for the same villager, restarts the look.
		if (target == null && _target == null) return;
		_target = target;
		StartCoroutine(Look(++_lookId, _target));
	}

	/// <summary>
	/// The camera aims for a point LookDistance from the villager toward the base position, plus
	/// LookCameraOffset, and a null target eases it back to base. The loop runs until another Look
	/// bumps _lookId, and then the villager goes back to wandering.
	/// </summary>
	IEnumerator Look(int id, Villager target)
	{
		while (_tracking) 
		{
			yield return null;
		}

		if (target != null)
		{
			target.State = Villager.AIState.Wait;
			StartCoroutine( target.Appearance.TransitionToIdle() );
			target.audio.Stop();
			MonsterSoundPack.Instance.PlayVoice(target.Appearance.RaceType, target.audio, 0.0f, false);
		}

		UISoundPack.Instance.PlaySound(UISoundType.ChangeCamera);

		while (_lookId == id)
		{
			if (target != null)
			{
				target.Appearance.CachedTransform.LookAt(new Vector3(_baseCameraPosition.x, 0.0f, _baseCameraPosition.z));

				Vector3 targetPos = target.CachedTransform.position;
				Vector3 dir = _baseCameraPosition - targetPos;

				Vector3 cameraPos = targetPos + dir.normalized * LookDistance;
				cameraPos += LookCameraOffset;

				transform.position = Vector3.SmoothDamp(transform.position, cameraPos, ref _lookVelocity, LookSmoothTime);
			}
			else
			{
				transform.position = Vector3.SmoothDamp(transform.position, _baseCameraPosition, ref _lookVelocity, LookSmoothTime);
			}
			yield return null;
		}

		if (target != null)
		{
			target.State = Villager.AIState.Wander;
		}
	}
}
