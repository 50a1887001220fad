/*
 * Empty parameter type for the login scene. It carries no data.
 */
using UnityEngine;

public class LoginSceneParams:SceneParam
{
}
