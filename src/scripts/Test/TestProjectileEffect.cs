/*
 * Moves an object in a straight line from a start point to a target point at a fixed speed, then
 * returns it to BattleResourcePool. Set relies on Awake having cached the transform; it computes
 * the flight time and starts Advance.
 */
using UnityEngine;
using System.Collections;

public class TestProjectileEffect : MonoBehaviour 
{
	public float	duration;
	public float	elapsedTime;

	public Vector3	startPos;
	public Vector3	targetPos;
	public Vector3	moveDir;
	public Vector3	currentPos;

	public Transform	cachedTransform;

	public float	defaultSpeed	= 30f;
	
	private void Awake()
	{
		cachedTransform = transform;
	}
	
	public void Set(Vector3 start, Vector3 target)
	{
		startPos = start;
		targetPos = target;
		
		float speed = defaultSpeed;

		cachedTransform.position = startPos;
		
		moveDir = targetPos - startPos;
		
		// E.g. points 6 apart at the default speed of 30 give 0.2 s; equal points give 0, which
		// skips the flight loop.
		duration = moveDir.magnitude / speed;
		
		cachedTransform.LookAt(cachedTransform.position + moveDir);
		
		StartCoroutine(Advance());
	}

	private IEnumerator Advance()
	{
		elapsedTime = 0f;
		
		while(elapsedTime <= duration && duration > 0)
		{
			elapsedTime += Time.deltaTime;
			
			float ratio = elapsedTime / duration;
			
			// Aims 0.5 above the target point, while the duration was computed from the unraised
			// target.
			Vector3 dir = GetTargetPosition() - startPos;
			
			currentPos.x = startPos.x + (dir.x * ratio);
			currentPos.y = startPos.y + (dir.y * ratio);
			currentPos.z = startPos.z + (dir.z * ratio);
			
			cachedTransform.position = currentPos;
			
			yield return null;
		}
		
		yield return new WaitForSeconds(0.2f);
		
		BattleResourcePool.Instance.poolResource(gameObject);
	}
	
	private Vector3 GetTargetPosition()
	{
		return targetPos + new Vector3(0, 0.5f, 0);
	}
}
