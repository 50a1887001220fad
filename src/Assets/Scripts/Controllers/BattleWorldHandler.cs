/*
 * Holds a helper monster's data, current tactics and backed-up earlier tactics.
 */
using Core;
using System;
using UnityEngine;

[System.Serializable]
public class MonsterHelperInfo
{
	public Core.MonsterInfo MonsterInfo;
	public Core.MonsterTacticsInfo Tactics;
	public Core.MonsterTacticsInfo PrevTactics;
}
