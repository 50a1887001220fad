/*
 * Serializable hit timings per animator: AttackTime and SkillTime are Attack and Skill divided by
 * 30, so 15 gives 0.5.
 */
using UnityEngine;


[System.Serializable]
public class AnimationHitFrame
{
	public string Animator;
	public float Attack;
	public float Skill;

	public float AttackTime {
		get {
			return Attack / 30.0f;
		}
	}
	
	public float SkillTime {
		get {
			return Skill / 30.0f;
		}
	}
}
