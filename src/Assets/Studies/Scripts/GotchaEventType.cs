/*
 * Gotcha event kinds are numbered from 1, so a default zero matches none.
 */
using UnityEngine;

public enum GotchaEventType
{
	NormalMonsterGotcha = 1,
	SpecialMonsterGotcha = 2
}
