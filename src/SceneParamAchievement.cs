using UnityEngine;
using Core;

/// <summary>
/// Achievement 화면의 SceneParamter 클래스
/// </summary>
public class AchievementSceneParam:SceneParam
{
    /// <summary>
    /// Starts at Max until a caller sets a category.
    /// </summary>
    public AchievementCategoryType category = AchievementCategoryType.Max;
}
