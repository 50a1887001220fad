/*
 * Scene parameter for the colosseum scene; it adds no fields to SceneParam.
 */
using UnityEngine;

public class ColosseumSceneParam : SceneParam {

}
