/*
 * Holds a GameObject reference assigned through SetPrefab or the inspector.
 */
using UnityEngine;
public class PrefabUIEnv : MonoBehaviour
{
	public GameObject prefabInstance;
	
	public void SetPrefab(GameObject obj){
		prefabInstance = obj;
	}
}
