/*
 * Builds a monster's Appearance for a test scene, attaches this component, places it at the given
 * position and caches its transform and Appearance; Create returns null when no Appearance is
 * built.
 */
using UnityEngine;
using Core;

public class TestMobUnit : MonoBehaviour 
{
	public Transform	cachedTransform;
	public Appearance	appearance;
	
	public static TestMobUnit Create(MonsterInfo info, Vector3 pos)
	{
		Appearance appr = Appearance.Create(info);
		if (!appr) 
			return null;
		
		TestMobUnit obj = appr.gameObject.AddComponent<TestMobUnit>();
		
		obj.Init(pos);
		
		return obj;
	}
	
	private void Init(Vector3 pos)
	{
		cachedTransform = base.transform;
		
		cachedTransform.position = pos;
		
		appearance = GetComponent<Appearance>();
	}
}
