/*
 * Holds per-combatant battle HUD values. CombatantShield keeps five shield values addressed by
 * index 0 to 4. CombatantStat eases a displayed value toward the real one each frame.
 */
using System;
using UnityEngine;

[Serializable]
public class CombatantShield {
	public int Shield1;
	public int Shield2;
	public int Shield3;
	public int Shield4;
	public int Shield5;
	/// <summary>
	/// Indexes outside 0 to 4 read as 0, and Set ignores them.
	/// </summary>
	public int Get(int index) {
		if(index == 0) return Shield1;
		if(index == 1) return Shield2;
		if(index == 2) return Shield3;
		if(index == 3) return Shield4;
		if(index == 4) return Shield5;
		return 0;
	}
	public void Set(int idx, int value) {
		switch(idx) {
		case 0: Shield1 = value; break;
		case 1: Shield2 = value; break;
		case 2: Shield3 = value; break;
		case 3: Shield4 = value; break;
		case 4: Shield5 = value; break;
		}
	}
}

[Serializable]
public class CombatantStat
{
	public float Cur;		// current real value
	public float Max;
	public float Appear;	// Appear current value
	public float Ratio;

	public void Update() {
		var diff = Cur > Appear ? Cur - Appear : Appear - Cur;
		// Moves at twice Max per second, so a full bar takes half a second. For example, Max 100
		// at 0.02 s per frame steps 4, and the clamp below stops it landing past Cur.
		var speed = Time.deltaTime * Max * 2f;
		if(speed > diff) speed = diff;
		if(Cur > Appear) Appear += speed;
		else Appear -= speed;

		if(Appear <= 0) Appear = 0;
		Ratio = Appear / Max;
	}
}
