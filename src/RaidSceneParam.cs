/*
 * Empty parameter type for the raid scene. It carries no data.
 */
using UnityEngine;
using Core;

public class RaidSceneParam:SceneParam
{
}
