/*
 * Marks a spot in the camp and, for wild-mob markers, places a scaled dummy monster appearance
 * there on the first enable. The editor shows each marker as a sphere coloured by its type.
 */
using System;
using UnityEngine;

public class CampSpawnMarker : MonoBehaviour 
{
	[Serializable]
	public class WildMobConfig
	{
		public Core.MonsterRaceType RaceType;
		public Core.MonsterRoleType RoleType;
		public int Grade;
		public float Scale = 1.0f;
	}

	public enum MarkerType
	{
		None,
		GuildMaster,
		SpawnWildMob,
		/// <summary>
		/// Free is an alias of None, so the two compare equal and both fall to the green default in
		/// OnDrawGizmos.
		/// </summary>
		Free = None,	// 아무나 설 수 있는 자리
	}

	public MarkerType Type;
	public WildMobConfig WildMob;
	Appearance _dummyMonster;

	public MarkerType GetMarkerType()
	{
		// A GameObject named GuildMaster counts as a guild master whatever Type says, although
		// OnEnable reads Type directly.
		if (gameObject.name == "GuildMaster") return MarkerType.GuildMaster;
		return Type;
	}

	void OnEnable()
	{
		if (Type == MarkerType.SpawnWildMob && _dummyMonster == null)
		{
			_dummyMonster = Appearance.Create((int)WildMob.RaceType, (int)WildMob.RoleType, WildMob.Grade);
			_dummyMonster.transform.parent = transform;
			_dummyMonster.transform.localPosition = Vector3.zero;
			_dummyMonster.transform.localScale = new Vector3(WildMob.Scale, WildMob.Scale, WildMob.Scale);
		}
	}

	void OnDrawGizmos()
	{
		Color oldColor = Gizmos.color;

		switch (GetMarkerType())
		{
		case MarkerType.GuildMaster:
			Gizmos.color = Color.blue;
			break;
		case MarkerType.SpawnWildMob:
			Gizmos.color = Color.yellow;
			break;
		default:
			Gizmos.color = Color.green;
			break;
		}

		Gizmos.DrawWireSphere(transform.position, 0.5f);
		
		Gizmos.color = oldColor;
	}
}
