/*
 * Persistent camp singleton that loads the camp object, spawns a Villager for each team monster at
 * the camp's spawn markers, and answers movement collision checks. Show must run before villagers
 * are placed or CanMove is called, because it loads the camp and fills the marker and collision
 * lists. LoadMyTeam keeps matching villagers between calls, while LoadTeamInfo always rebuilds
 * them; OnDisable tears everything down and clears the singleton.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Core;

public class CampManager : MonoBehaviour 
{
	private static CampManager _instance;
	public static CampManager Instance
	{
		get
		{
			if (_instance != null) return _instance;

			_instance = FindObjectOfType(typeof(CampManager)) as CampManager;
			if (_instance != null) return _instance;

			var g = new GameObject("CampManager");
			_instance = g.AddComponent<CampManager>();
			return _instance;
		}
	}

	public static void Destroy()
	{
		if (!_instance) return;
		
		// Destruction waits one second, and OnDisable then destroys the villagers and the camp and
		// resets the instance.
		GameObject.Destroy(_instance.gameObject, 1.0f);
	}

	GameObject _camp;
	List<Villager> _villagers = new List<Villager>();
	List<CampSpawnMarker> _spawnMakers = new List<CampSpawnMarker>();
	CampCollisionObject[] _collisions;
	string _teamName;

	public void Show()
	{
		foreach (var villager in _villagers)
		{
			villager.gameObject.SetActive(true);
		}

		if (_camp != null)
		{
			_camp.SetActive(true);
			return;
		}
		else
		{
			_camp = ResourceManager.LoadByPath("Camp/Camp_001");
			_camp.transform.parent = transform;
			_collisions = _camp.GetComponentsInChildren<CampCollisionObject>();

			CampSpawnMarker[] markers = _camp.GetComponentsInChildren<CampSpawnMarker>();

			foreach (var m in markers) _spawnMakers.Add(m);
			// Markers are sorted by their name read as an integer, and a name that does not parse
			// counts as 9999, so "2", "10" and a non-numeric name order as 2, 10, then the
			// non-numeric one. Villagers take markers in this order.
			_spawnMakers.Sort((CampSpawnMarker _1, CampSpawnMarker _2) => 
			{
				int num1 = 9999;
				int num2 = 9999;

				try { num1 = Convert.ToInt32(_1.name); } catch {}
				try { num2 = Convert.ToInt32(_2.name); } catch {}

				if (num1 < num2) return -1;
				if (num2 < num1) return 1;
				return 0;
			});
			
			_camp.SetActive(true);
		}
	}

	public void Hide()
	{
		_camp.SetActive(false);

		foreach (var villager in _villagers)
		{
			villager.gameObject.SetActive(false);
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
	
	void OnDisable()
	{
		foreach (var villager in _villagers)
		{
			Destroy(villager.gameObject);
		}

		if (_camp != null)
		{
			Destroy(_camp);
			_camp = null;
		}

		Destroy(gameObject);
		_instance = null;
	}

	/// <summary>
	/// A villager is reused only when its id, level and strengthen level all match, so a changed
	/// monster is respawned. New villagers take markers in order, wrapping around, and villagers
	/// left out of the new team are destroyed.
	/// </summary>
	public void LoadMyTeam(bool reload = false)
    {
		Show();
		
		if (reload)
		{
			foreach (var villager in _villagers)
			{
				Destroy(villager.gameObject);
			}
			_villagers.Clear();
		}

        if (Session.Instance.teamInfo == null)
        {
            return;
        }

		List<Villager> _newVilligers = new List<Villager>();
		MonsterTeamScheme scheme = Session.Instance.teamInfo.makeMainTeam(true);

		int markerIndex = 0;
        foreach (MonsterInfo info in scheme.monsters)
        {
            // Monsters with no tactics entry in the main team get no villager.
            if (scheme.tactics.find(info._id) == null)
            {
                continue;
            }
			bool used = false;
			foreach (var villager in _villagers)
			{
				if (villager.MonsterInfo._id == info._id
				    && villager.MonsterInfo.level == info.level
				    && villager.MonsterInfo.strengthenLevel == info.strengthenLevel)
				{
					villager.gameObject.SetActive(true);
					// The Remove is followed at once by break, so the foreach never advances over
					// the changed list.
					_villagers.Remove(villager);
					_newVilligers.Add(villager);
					used = true;
					break;
				}
			}
			if (used) continue;
			CampSpawnMarker marker = _spawnMakers[markerIndex];
			Villager v = Villager.Create(info, marker.transform.position);
			if (v) 
			{
				_newVilligers.Add(v);
				
				v.CachedTransform.parent = transform;
				if (SceneLoader.Instance.PrevSceneType == SceneType.Tactics)
				{
					// New villagers play the barrel effect only when arriving from the Tactics
					// scene.
					StartCoroutine(v.ChangeToBarrel(false));
				}

				// Here the marker index moves only when a villager was created, whereas
				// LoadTeamInfo advances it for every monster.
				markerIndex++;
				if (markerIndex >= _spawnMakers.Count) 
				{
					markerIndex = 0;
				}
			}
        }

		foreach (var villager in _villagers)
		{
			GameObject.Destroy(villager.gameObject);
		}
		_villagers = _newVilligers;
		_teamName = Session.Instance.teamInfo._id;
    }

	public void LoadTeamInfo(MonsterTeamInfo teamInfo, bool playBarrelEffect = true)
	{
		Show();

		foreach (var villager in _villagers)
		{
			Destroy(villager.gameObject);
		}
		_villagers.Clear();
		
		int markerIndex = 0;

		List<Villager> _newVilligers = new List<Villager>();

        for (int j = 0; j < teamInfo.monsters.Count; j++)
        {
            MonsterInfo info = teamInfo.monsters[j];
			CampSpawnMarker marker = _spawnMakers[markerIndex];

			Villager v = Villager.Create(info, marker.transform.position);
			if (v) 
			{
				_newVilligers.Add(v);
				v.CachedTransform.parent = transform;

				if (playBarrelEffect) v.StartCoroutine(v.ChangeToBarrel(true));
			}
			markerIndex++;
			if (markerIndex >= _spawnMakers.Count) 
			{
				markerIndex = 0;
			}
        }
		_villagers = _newVilligers;
	}

	public void Unload()
	{
		if (_camp != null)
		{
			_camp.SetActive(false);
		}

		foreach (var villager in _villagers) villager.gameObject.SetActive(false);
	}

	public void DestroyAllVillager()
	{
		foreach (var villager in _villagers) Destroy(villager.gameObject);
		_villagers.Clear();
	}

	/// <summary>
	/// Returns false if any camp collision object reports an intersection for the move from pos to
	/// target; _collisions is filled by Show.
	/// </summary>
	public bool CanMove(Vector3 pos, Vector3 target)
	{
		foreach (var collision in _collisions)
		{
			if (collision.IsIntersect(pos, target)) return false;
		}
		return true;
	}
}
