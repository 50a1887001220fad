/*
 * Holds one monster's roster entry in a battle, with original and removed flags and a linear uid
 * lookup.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BattleMemberInfo
{
	public string monsterUid;
	public bool originalMember;
	public bool removedMember;

	public static bool contains(List<BattleMemberInfo> list, string monsterUid)
	{
		foreach(BattleMemberInfo info in list) {
			if (info.monsterUid == monsterUid) {
				return true;
			}
		}
		return false;
	}
}
