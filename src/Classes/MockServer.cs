/*
 * Keeps one MockServer component available: Instance returns the cached object, otherwise one
 * found in the scene, otherwise a new GameObject carrying it.
 */
using LitJson;
using Core;
using UnityEngine;

public class MockServer : MonoBehaviour
{
	private static MockServer _mInstance;
	public static MockServer Instance
	{
		get
		{
			if (_mInstance != null)
				return _mInstance;

			_mInstance = FindObjectOfType(typeof (MockServer)) as MockServer;
			if (_mInstance != null)
				return _mInstance;

			GameObject go = new GameObject("MockServer");
			_mInstance = go.AddComponent<MockServer>();
			return _mInstance;
		}
	}

	private MockServer()
	{
	}
}
