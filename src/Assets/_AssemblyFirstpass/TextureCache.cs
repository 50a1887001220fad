using UnityEngine;

#if UNITY_ANDROID

public class TextureCache : MonoBehaviour 
{	
	public Texture2D[] textures;
	static TextureCache instance = null;
	
	void Awake()
	{
		if (instance != null)
		{
			Destroy(instance.gameObject);
		}
		
		DontDestroyOnLoad(gameObject);
		instance = this;
	}
}

#endif
