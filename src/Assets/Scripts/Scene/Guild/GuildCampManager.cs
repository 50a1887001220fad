/*
 * Owns the guild camp room and the member avatars in it, reached through a singleton that is found
 * or created on first use. Show loads the room prefab for a camp type and sorts its spawn markers
 * into one master marker and a list of free ones. Load stores the member list, shows the room and
 * respawns the members. CanMove lets wandering members test a path against the room's collision
 * objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class GuildCampManager : MonoBehaviour
{
	private static GuildCampManager _instance;
	private GameObject _camp;
	private int _curCampType = -1;
	private List<GuildCampMember> _members = new List<GuildCampMember>();
	private List<CampSpawnMarker> _spawnMarkers = new List<CampSpawnMarker>();
	private CampSpawnMarker _masterSpawnMarkers;

	private CampCollisionObject[] _collisions;
	
	private List<GuildMemberInfo> _memberInfos;
	
	private bool _show;

	public static GuildCampManager Instance {
		get {
			if( _instance != null ) return _instance;
			
			_instance = FindObjectOfType( typeof(GuildCampManager) ) as GuildCampManager;
			if( _instance != null ) return _instance;
			
			GameObject go = new GameObject( "*** GuildCampManager" );
			
			_instance = go.AddComponent<GuildCampManager>();
			
			return _instance;
		}
	}

	public void Show(int campType = 1) {
		_show = true;
		_members.ForEach( delegate( GuildCampMember val ){
			val.gameObject.SetActive(true);
		});
		
		// A different camp type tears down the old room and its markers; the same type with a room
		// already loaded only reactivates it.
		if( _curCampType != campType ) {
			if( _camp != null ) {
				_collisions = null;
				_spawnMarkers.Clear();
				_camp.SetActive( false );
				Destroy( _camp );
				_camp = null;
			}
		}
		else if( _camp != null ) {		
			_camp.SetActive(true);
			return;		
		}

		_curCampType = campType;
	
		// Camp type 1 gives the path suffix 001.
		_camp = ResourceManager.LoadByPath(string.Format("BackGround/Guild/GuildRoom_{0}", campType.ToString("000") ));
		if( _camp == null ) return;
		_camp.transform.parent = transform;

		_collisions = _camp.GetComponentsInChildren<CampCollisionObject>();
		
		_spawnMarkers.Clear();
		CampSpawnMarker[] spawnMarkers = _camp.GetComponentsInChildren<CampSpawnMarker>();
		
		System.Array.ForEach( spawnMarkers, delegate( CampSpawnMarker val ) {
			if (val.GetMarkerType() == CampSpawnMarker.MarkerType.GuildMaster) {
				_masterSpawnMarkers = val;
				return;
			}
			
			if( val.GetMarkerType() == CampSpawnMarker.MarkerType.Free ) {
				_spawnMarkers.Add( val );
				return;
			}
		});

		_camp.SetActive(true);
	}

	public void Hide() {
		_show = false;
		Unload ();
		if( _camp != null ) {
			Destroy( _camp );
			_camp = null;
		}
	}

	public void Load(List<GuildMemberInfo> memberInfos ) {
		_memberInfos = memberInfos;
		Show();
		// Show has just reactivated any old members; they are destroyed here before the new ones
		// spawn.
		Unload();
		Reposition( memberInfos );
	}

	public void Unload() {
		_members.ForEach( delegate( GuildCampMember val ) {
			Destroy( val.gameObject );
		});
		
		_members.Clear();
	}

	public bool CanMove( Vector3 pos, Vector3 target ) {
		foreach( var collision in _collisions ) {
			// Any single intersecting collision object blocks the move.
			if (collision.IsIntersect(pos, target))
				return false;
		}

		return true;
	}

	private void Reposition(List<GuildMemberInfo> memberInfos) {
		if( memberInfos == null ) return;

		_members.ForEach( delegate( GuildCampMember val ) {
			Destroy( val.gameObject );
		});
		
		_members.Clear();

		if(_spawnMarkers.Count == 0 ) return;
		
		int spawnIdx = 0;
		// Free markers are handed out in turn and reused from the first once all are taken: 3
		// markers and 5 ordinary members use markers 0, 1, 2, 0, 1. The master spawns on its own
		// marker and takes no turn.
		foreach( GuildMemberInfo info in memberInfos ) {
			CampSpawnMarker m = _spawnMarkers[spawnIdx];
			if (info.roleType == 1) {
				GuildCampMember master = GuildCampMember.Create(info, _masterSpawnMarkers.transform.position);
				master.State = GuildCampMember.AIState.Wait;
				_members.Add(master);
				continue;
			}
			
			GuildCampMember member = GuildCampMember.Create( info, m.transform.position );
			_members.Add( member );

			++spawnIdx;
			if( spawnIdx >= _spawnMarkers.Count ) spawnIdx = 0;
		}
	}
}
