/*
 * NPC portrait kinds; CaptainRoan aliases Roan, and both are zero.
 */
using UnityEngine;

public enum NpcPortraitType
{
	Roan = 0,
	Etc,

	CaptainRoan = Roan
}
