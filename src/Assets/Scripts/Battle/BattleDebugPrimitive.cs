/*
 * Builds short-lived LineRenderer debug shapes (a segment, a 20-segment ground circle, a rotated
 * rectangle), each on a new GameObject. Each shape is tagged with an increasing id from a shared
 * static counter and destroys itself three seconds after its Start.
 */
using UnityEngine;

public class BattleDebugPrimitive : MonoBehaviour {
	public static int idGenerator = 0;
	public int id;
	public float duration;

	/// <summary>
	/// Pre-increment, so the first id handed out is 1.
	/// </summary>
	public static int ProvideID() { ++idGenerator; return idGenerator;}

	void Start() {
		// Set here, so any duration assigned before Start is overwritten.
		duration = 3f;
	}

	void Update() {
		duration -= Time.deltaTime;
		if (duration <= 0) {
			Object.Destroy(gameObject);
		}
	}

	public static BattleDebugPrimitive CreateLine (Vector3 org, Vector3 end) {
		GameObject lineObj = new GameObject("Line");
		BattleDebugPrimitive primitive = lineObj.AddComponent<BattleDebugPrimitive>();
		primitive.id = ProvideID();
		
		LineRenderer line = lineObj.AddComponent<LineRenderer>();
		line.SetVertexCount(2);
		line.useWorldSpace = true;
		line.SetWidth(0.1f, 0.1f);		
		line.SetPosition(0, org);
		line.SetPosition(1, end);
		return primitive;
	}

	public static BattleDebugPrimitive CreateCircle(float x, float z, float range) {
		GameObject lineObj = new GameObject("Circle");
		Vector3 center = new Vector3(x, 0, z);

		BattleDebugPrimitive primitive = lineObj.AddComponent<BattleDebugPrimitive>();
		primitive.id = ProvideID();

		LineRenderer line = lineObj.AddComponent<LineRenderer>();
		// 20 segments of 18 degrees, with 21 vertices so the last one closes the loop.
		int segmentSize = 20;
		int arcAngle = 360/segmentSize;

		line.SetVertexCount(segmentSize + 1);
		line.useWorldSpace = true;
		line.SetWidth(0.1f, 0.1f);

		for (int i = 0; i < (segmentSize + 1); i++) {
			// Angles run 18, 36, … 360; the extra vertex would be 378, so it is reset to 18 to
			// land on the first point.
			int arc = arcAngle * (i + 1);
			if (i == segmentSize)
			{
				arc = arcAngle;
			}

			Vector3 pos;
			pos = new Vector3();
			// Sin on x and Cos on z put angle 0 along +z, and y 0.1 lifts the ring just above the
			// ground.
			pos.x = center.x + Mathf.Sin(Mathf.Deg2Rad * arc) * range;
			pos.y = 0.1f;
			pos.z = center.z + Mathf.Cos(Mathf.Deg2Rad * arc) * range;
			line.SetPosition(i, pos);
		}
		return primitive;
	}

	public static BattleDebugPrimitive CreateBox(float x, float z, float width, float height, float angle, bool moveCenterToLeft, bool alignLongBox) {
		GameObject lineObj = new GameObject("Box");
		BattleDebugPrimitive primitive = lineObj.AddComponent<BattleDebugPrimitive>();
		primitive.id = ProvideID();

		LineRenderer line = lineObj.AddComponent<LineRenderer>();
		float halfWidth = width / 2;
		float halfWidthLeft = width / 2;

		// For boxes longer than wide, shifts the rectangle along its length by half of (width -
		// tileSize). For example, width 10 with tileSize 2 gives 4, so the sides sit at -1 and +9:
		// half a tile behind (x, z) and the rest ahead.
		if (alignLongBox) {
			float alignReflect = 0;
			if (width > height) {
				float tileSize = Coordinate.toClientSize(40f);
				float halfTile = tileSize * 0.5f;

				float diff = width - tileSize;
				float realDiff = diff * halfTile / tileSize;
				if (realDiff > 0) {
					alignReflect = realDiff;
				}
			}
			halfWidth -= alignReflect;
			halfWidthLeft += alignReflect;
		}

		float halfHeight = height / 2;
		Vector3 center = new Vector3(x, 0.1f, z);

		Vector3 p1 = new Vector3(-halfWidth, 0, halfHeight);
		Vector3 p2 = new Vector3(-halfWidth, 0, -halfHeight);
		Vector3 p3 = new Vector3(halfWidthLeft, 0, halfHeight);
		Vector3 p4 = new Vector3(halfWidthLeft, 0, -halfHeight);
		
		// Corners are rotated about the local origin before being moved to the center, so the box
		// turns around (x, z).
		p1 = MathHelper.RotateVector(p1, angle);
		p2 = MathHelper.RotateVector(p2, angle);
		p3 = MathHelper.RotateVector(p3, angle);
		p4 = MathHelper.RotateVector(p4, angle);

		p1 += center;
		p2 += center;
		p3 += center;
		p4 += center;

		line.SetVertexCount(5);
		line.useWorldSpace = true;
		line.SetWidth(0.1f, 0.1f);
		// The five points trace p2, p1, p3, p4 and back to p2 to close the outline.
		line.SetPosition(0, p2);
		line.SetPosition(1, p1);
		line.SetPosition(2, p3);
		line.SetPosition(3, p4);
		line.SetPosition(4, p2);

		return primitive;
	}
}
