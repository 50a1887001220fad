/*
 * Holds the UnitInfo of one monster list entry and passes its race to the MonsterInfoWidget on the
 * same object.
 */
using Core;
using UnityEngine;

public class LimitedStoreMercInfoWindowItem : MonoBehaviour
{
	private UnitInfo _unitInfo;
	public UnitInfo UnitInfo
	{
		get{ return _unitInfo; }
	}

	public void Set(UnitInfo unitInfo)
	{
		_unitInfo = unitInfo;
		
		MonsterInfoWidget parent = gameObject.GetComponent<MonsterInfoWidget>();
		parent.Set(unitInfo.raceType, 1, -1);
	}
}
