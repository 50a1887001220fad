/*
 * Lazily found or created singleton that asks BattleDebugPrimitive to build debug shapes and
 * records each one in a dictionary under its id.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleDebugRenderer : MonoBehaviour {
	static BattleDebugRenderer mInstance;
	public static BattleDebugRenderer instance
	{
		get {
			if (mInstance == null) {
				mInstance = (BattleDebugRenderer)FindObjectOfType(typeof(BattleDebugRenderer));
				if (mInstance == null) {
					GameObject go = new GameObject("BattleDebugRenderer");
					mInstance = go.AddComponent<BattleDebugRenderer>();
				}
			}
			return mInstance;
		}
	}

	Dictionary<int, BattleDebugPrimitive> dictPrimitive = new Dictionary<int, BattleDebugPrimitive>();
	public void DrawCircle(float x, float z, float range) {

		BattleDebugPrimitive primitive = BattleDebugPrimitive.CreateCircle(x, z, range);
		
		// Ids come from the ever-increasing static counter, so Add meets no duplicate key unless
		// that public counter is set back.
		dictPrimitive.Add(primitive.id, primitive);
	}
	public void DrawBox(float x, float z, float width, float height, float angle, bool moveCenterToLeft, bool alignLongBox) {
		BattleDebugPrimitive primitive = BattleDebugPrimitive.CreateBox(x, z, width, height, angle, moveCenterToLeft, alignLongBox);
		dictPrimitive.Add(primitive.id, primitive);
	}

	public void DrawLine(Vector3 org, Vector3 end) {
		BattleDebugPrimitive primitive = BattleDebugPrimitive.CreateLine(org, end);
		dictPrimitive.Add(primitive.id, primitive);
	}

	/// <summary>
	/// Only forgets the entry; the primitive still destroys its own GameObject when its timer runs
	/// out.
	/// </summary>
	public void Remove(int id) {
		dictPrimitive.Remove(id);
	}
}
