/*
 * Converts sizes between integer core units and Unity world units at 15 core units per world unit.
 * Core 2D positions map onto the x/z plane with y fixed at 0.
 */
using UnityEngine;
using Core;

public static class Coordinate {
	private const float height = 0f;
	private const float resolution = 15.0f;

	private static bool IsHeightOverZero() {
		return false;
	}

	public static float toClientSize(float val) {
		return val / resolution;
	}

	/// <summary>
	/// The cast truncates toward zero: 1.99 × 15 = 29.85 gives 29.
	/// </summary>
	public static int toCoreSize(float val) {
		return (int)(val * resolution);
	}

	public static Vector3 toClientPos(float x, float y) {
		var pos = new Vector3(toClientSize(x), 0, toClientSize(y));
		if(IsHeightOverZero()) {
			pos.z = pos.z;
		}
		return pos;
	}

	public static Vector3 toClientPos(this Vec2 pos) {
		var cPos = new Vector3(toClientSize(pos.x), 0, toClientSize(pos.y));
		if(IsHeightOverZero()) {
			cPos.z = cPos.z;
		}
		return cPos;
	}
}
