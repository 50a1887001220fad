/*
 * Loads the scene type set in the inspector when this object is clicked.
 */
using UnityEngine;

public class MoveScene : MonoBehaviour
{
	public SceneType	sceneType	= SceneType.Unknown;

	private void OnClick()
	{
		SceneLoader.Instance.Load( sceneType );
	}
}
