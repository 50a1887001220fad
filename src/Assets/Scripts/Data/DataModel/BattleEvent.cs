/*
 * Numbers battle event kinds from Unknown = 0 to Disappear = 16; every value is explicit, so
 * reordering members never changes a code.
 */
using UnityEngine;


namespace Core {
    public enum BattleEventType
    {
        Unknown = 0,

        Move = 1,

        AddBattleFrame = 2,

        LaunchSkill = 3,

		ExecuteSkill = 4,
		
		CancelSkill = 5,

        GameOver = 6,
		
		Die = 7,
		
		StateAdd = 8,
		
		StateRemove = 9,
		
		Spawn = 10,
		
		Despawn = 11,
		
		WarpTeleport = 12,
		
		WarpPush = 13,
		
		WarpPull = 14,
		
		Appear = 15,
		
		Disappear = 16
    }

}//namespace Core
