/*
 * Keeps reusable battle effect objects grouped by BattleResource.KeyType, with one
 * BattleResourceContainer per key, under this component's transform. reset preallocates a fixed
 * set of keys. getAvailableInstance hands out an instance, grows its container by two on a miss,
 * and starts any PoolingEffect on it. poolResource returns an object to the container named by its
 * BattleResource.Key.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

public class BattleResourcePool : MonoBehaviour
{
	//
	// Singleton
	//
	private static BattleResourcePool _instance = null;
	
	/// <summary>
	/// Resolves the singleton lazily: first the cached reference, then an existing scene object,
	/// and only then a new GameObject with this component added.
	/// </summary>
	public static BattleResourcePool Instance
	{
		get
		{
			if (_instance != null)
				return _instance;
			
			_instance = (BattleResourcePool) FindObjectOfType(typeof(BattleResourcePool));
			if (_instance != null)
				return _instance;

			GameObject obj = new GameObject("BattleResourcePool");
			_instance =  obj.AddComponent<BattleResourcePool>();
			return _instance;
		}
	}
	
	//
	// Fields
	//
	
	private Dictionary<BattleResource.KeyType, BattleResourceContainer> _resources = new Dictionary<BattleResource.KeyType, BattleResourceContainer>();
	
	//
	// Methods
	//

	public void reset ()
	{
		// n (6) is reused as the count for the spawn, hit, team mark and tombstone entries. Keys
		// not listed here get their container on first request.
		int n = 6;
		
		reserve (BattleResource.KeyType.SpawnEffect, n); // 인원수만큼 소환할 것이므로.. 똑같이 처리
		reserve (BattleResource.KeyType.HealEffect, 1);
		reserve (BattleResource.KeyType.CureEffect, 1);

		reserve (BattleResource.KeyType.CategoryHitEffectBegin, n);
		reserve (BattleResource.KeyType.StrongHitEffet, n);
		reserve (BattleResource.KeyType.WeakHitEffect, n);

		reserve (BattleResource.KeyType.CategoryProjectileBegin, 1);
		reserve (BattleResource.KeyType.BulletProjectile, 1);
		
		reserve (BattleResource.KeyType.MagicCircle, 2);
		reserve (BattleResource.KeyType.MagicCircleBurst, 1);
		reserve (BattleResource.KeyType.WildMonsterDieEffect, 1);
		
		reserve (BattleResource.KeyType.RedTeamMark, n);
		reserve (BattleResource.KeyType.BlueTeamMark, n);
		
		reserve (BattleResource.KeyType.RedTeamTombStone, n);
		reserve (BattleResource.KeyType.BlueTeamTombStone, n);
		
		reserve (BattleResource.KeyType.RunDust, 12);
		reserve (BattleResource.KeyType.FallbackSweat, 2);
		
		reserve (BattleResource.KeyType.SelectCircle, 1);
		
		reserve( BattleResource.KeyType.NormalItemBox, 1 );
		reserve( BattleResource.KeyType.RareItemBox, 1 );
		reserve( BattleResource.KeyType.NormalMonsterBarrel, 1 );
		reserve( BattleResource.KeyType.RareMonsterBarrel, 1 );
	}
	
	public void reserve (Core.MonsterTeamInfo teamInfo)
	{
		foreach (Core.MonsterTacticsInfo tacticsInfo in teamInfo.tactics.personal)
		{
			Core.MonsterInfo info = teamInfo.findMonster (tacticsInfo.monsterUid);
			reserve (info);
		}
	}

	private void reserve (Core.MonsterInfo monster)
	{
		foreach (Core.SkillSlotInfo slot in monster.exSkills)
		{
			Core.SkillInfo info = Core.BalanceManager.getSkillTable().getInfo (slot.skillType);
		}
	}

	/// <summary>
	/// Adds size instances to the key's container, with the pool's transform passed as the parent.
	/// The container is created and registered the first time a key is seen, and later calls grow
	/// that same container.
	/// </summary>
	private void reserve (BattleResource.KeyType key, int size)
	{
		string path = BattleResource.Path [(int)key];
		BattleResourceContainer res;
		if (_resources.TryGetValue (key, out res))
		{
			res.Reserve (this.transform, key, size);
		}
		else
		{
			res = new BattleResourceContainer ();
			res.Reserve (this.transform, key, size);
			_resources.Add (key, res);
		}
	}
	
	/// <summary>
	/// On a miss it reserves two more instances and retries once. It can still return null, and the
	/// callers in BattleEffectUtil check for that.
	/// </summary>
	public GameObject getAvailableInstance (BattleResource.KeyType key)
	{
		GameObject instance = GetAvailableInstance_internal (key);
		if (instance != null)
			return instance;
		
		reserve (key, 2);		
		return GetAvailableInstance_internal (key);
	}
	
	public void poolResource (GameObject res)
	{
		BattleResourceContainer list;
		// Routes the object by its BattleResource component's Key. An object whose key has no
		// container is only logged and left as it is.
		if (_resources.TryGetValue (res.GetComponent<BattleResource>().Key, out list))
		{
			list.PoolResource (res);
		}
		else Debug.Log ("PoolResource failed");
	}

	private GameObject GetAvailableInstance_internal (BattleResource.KeyType key)
	{
		BattleResourceContainer list;
		if (_resources.TryGetValue (key, out list) == false)
		{
			return null;
		}
		
		GameObject res = list.GetAvailableInstance ();
		if (res == null)
		{
			return null;
		}
		
		// Every handed-out instance that has a PoolingEffect is started here, so callers only have
		// to position it.
		PoolingEffect poolingEffect = res.GetComponent<PoolingEffect>();
		if (poolingEffect != null)
		{
			poolingEffect.StartEffect ();
		}
		
		return res;
	}
}
