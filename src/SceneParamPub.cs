using UnityEngine;
using Core;

/// <summary>
/// 주점 화면의 SceneParamter 클래스
/// </summary>
public class PubSceneParams:SceneParam
{
    public PubMenuType menuType;

    public string sortedProperty;
    public int sortedOrder;
    /// <summary>
    /// The same sort and selection fields as MonsterListSceneParam, plus the menu type.
    /// </summary>
    public MonsterInfo selectedMonster = null;
}
