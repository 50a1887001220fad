using UnityEngine;
using Core;

/// <summary>
/// Monster List에서 쓰는 Parameter 입니다.
/// </summary>
public class MonsterListSceneParam : SceneParam
{
    public string sortedProperty;
    public int sortedOrder;

    /// <summary>
    /// Null until a monster is chosen. SelectTrainingMonsterSceneParam_MonsterList derives from
    /// this type.
    /// </summary>
    public MonsterInfo selectedMonster = null;
}
