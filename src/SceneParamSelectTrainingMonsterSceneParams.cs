using UnityEngine;
using Core;

/// <summary>
/// 강화 재료/대상 몬스터 선택의 SceneParamter 클래스
/// </summary>
public class SelectTrainingMonsterSceneParams : SceneParam
{
	private SelectTrainingMonsterType _selectType;
    /// <summary>
    /// Filter is null by default. SelectType only wraps its field.
    /// </summary>
    public MonsterTableFilter Filter = null;

	public SelectTrainingMonsterType SelectType
	{
		get { return _selectType; }
		set { _selectType = value; }
	}
}
