using UnityEngine;
using Core;

/// <summary>
/// BagScene에 사용되는 SceneParam 입니다.
/// </summary>
public class BagSceneParam : SceneParam
{
    /// <summary>
    /// Category the bag scene opens with. It defaults to the enum's first value.
    /// </summary>
    public BagScene.Category initialCategory;
}
