/*
 * Tags a pooled instance with the name of its source prefab, which the pool reads to send the
 * object back to the right item.
 */
using UnityEngine;

public class GlobalPrefab : ReusableResource
{
	public string PrefabName
	{
		get; set;
	}
}
