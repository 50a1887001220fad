using UnityEngine;

/// <summary>
/// 강화 대상 몬스터 선택에 애용되는 Param 입니다.
/// </summary>
public class SelectTrainingMonsterSceneParam_MonsterList : MonsterListSceneParam
{

}
