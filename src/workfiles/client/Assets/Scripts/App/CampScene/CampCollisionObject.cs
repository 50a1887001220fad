/*
 * Circular camp obstacle: IsIntersect passes this object's position and radius, with pos and
 * target, to MathHelper.IsIntersectingCircle, and the editor draws the circle in red.
 */
using UnityEngine;

public class CampCollisionObject : MonoBehaviour 
{
	public float radius = 0.0f;

	Transform mCachedTransform;
	
	void Start () 
	{
		mCachedTransform = transform;
	}

	public bool IsIntersect(Vector3 pos, Vector3 target)
	{
		return MathHelper.IsIntersectingCircle(mCachedTransform.position, radius, pos, target);
	}

	void OnDrawGizmos()
	{ 
		Color oldColor = Gizmos.color;
		Gizmos.color = Color.red;

		Gizmos.DrawWireSphere(transform.position, radius);

		Gizmos.color = oldColor;
	}
}
