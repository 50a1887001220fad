/*
 * Parameter for the monster info screen. It holds either a MonsterInfo or a monster uid. Setting
 * one clears the other: the MonsterInfo setter sets the uid to an empty string, and the uid setter
 * sets the info to null.
 */
using UnityEngine;
using Core;

/// <summary>
/// 몬스터 정보 화면의 SceneParamter 클래스
/// </summary>
public class MonsterInfoSceneParams:SceneParam
{
	private string _monsterUid;
	private Core.MonsterInfo _monsterInfo = null;

	public Core.MonsterInfo MonsterInfo
	{
		get { return _monsterInfo; }
		set
		{
			_monsterInfo = value;
			_monsterUid = string.Empty;
		}
	}

	public string MonsterUid
	{
		get { return _monsterUid; }
		set
		{
			_monsterUid = value;
			_monsterInfo = null;
		}
	}
}
