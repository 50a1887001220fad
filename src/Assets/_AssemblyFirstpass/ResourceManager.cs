/*
 * Provides a lazily created singleton that survives scene loads, and a static helper that
 * instantiates a resource by its path.
 */
using UnityEngine;

public class ResourceManager : MonoBehaviour
{
	private static ResourceManager _instance = null;

	public static ResourceManager Instance
	{
		get
		{
			if (_instance != null)
				return _instance;

			_instance = FindObjectOfType(typeof(ResourceManager)) as ResourceManager;
			if (_instance != null)
				return _instance;

			GameObject obj = new GameObject("ResourceManager");
			_instance = obj.AddComponent<ResourceManager>();

			return _instance;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	public static GameObject LoadByPath(string path)
	{
		Object obj = Resources.Load(path);
		if (obj == null) {
			Logger.Log("LoadByPath failed: " + path);
			return null;
		}

		// A resource that is not a GameObject makes the cast give null, so this path also returns
		// null after logging.
		GameObject prefab = Instantiate(obj) as GameObject;
		if (prefab != null) {
			return prefab;
		}

		Logger.Log(path);
		return null;
	}
}

public class ResourcePath
{
	public static string DebugTile = "BackGround/Debug/DebugTile_Prefab";
	public static string UIBlocker = "Ui/System/UIBlocker";
}
