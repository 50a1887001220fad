using UnityEngine;

public class WorldMapResource : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		var widget = GetComponent<UIWidget>();
		if (widget != null)
		{
		}
	}
}
