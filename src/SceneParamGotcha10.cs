/*
 * Parameter with the same fields as GotchaSceneParams, stored separately under its own type.
 */
using UnityEngine;
using Core;

public class Gotcha10SceneParams:SceneParam
{
    public bool inited = false;

    public MonsterRouletteInfo lastRouletteInfo = null;
}
