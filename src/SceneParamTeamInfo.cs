using Core;
using UnityEngine;

/// <summary>
/// TeamInfoScene에 사용되는 SceneParam 입니다.
/// </summary>
public class TeamInfoSceneParam : SceneParam
{
    // 다른 씬으로부터 TeamInfoScene으로 넘어올 떄 지정한 MenuType으로 열어주시기 위한 필드입니다.
    public TeamInfoScene.MenuType DefaultMenuType;
    /// <summary>
    /// Both fields default to their enum's first value when left unset.
    /// </summary>
    public TeamSkillType InitialTeamSkillSelection;
}
