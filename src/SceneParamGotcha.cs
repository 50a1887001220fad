/*
 * Parameter that keeps an inited flag and the last MonsterRouletteInfo.
 */
using UnityEngine;
using Core;

public class GotchaSceneParams:SceneParam
{
    public bool inited = false;

    public MonsterRouletteInfo lastRouletteInfo = null;
}
