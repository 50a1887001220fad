/*
 * Abstract base for filter items, pairing an int callback with an abstract Apply.
 */
using UnityEngine;
public abstract class MonsterCollectionFilterBase : MonoBehaviour {
	public System.Action<int> onSelected;
	public abstract void Apply();
}
