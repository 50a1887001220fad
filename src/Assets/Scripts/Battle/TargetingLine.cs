/*
 * Draws a line from an attacker to a target on its own GameObject. Create attaches a LineRenderer
 * for lineType 0, or a MeshRenderer and MeshFilter for type 1, plus AnimatedUVs when uvSpeed is
 * positive; Start then runs the matching coroutine. Type 0 grows an arc over half a second and
 * keeps it following both combatants until either dies. Type 1 waits for the delay, then stretches
 * a flat strip over one second.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TargetingLine : MonoBehaviour
{
	private class Vertex
	{
		public Vector3 Pos;
		public float T;
	}
	/// <summary>
	/// Fraction of the way from attacker to target where the arc's raised control point sits.
	/// </summary>
	private const float MidRatio = 0.3f;
	private const float Speed = 0.5f;

	private Combatant _attacker;
	private Combatant _target;
	private LineRenderer _line;
	private MeshRenderer _mesh;
	private MeshFilter _meshFilter;
	private float _elapsed = 0;
	private bool _done = false;
	private int _lineType = 0;
	private float _delay = 0f;
	private float _width = 1f;
	private float _height = 5f;
	private List<Vertex> _vertexList = new List<Vertex>();

	public static TargetingLine Create(Combatant attacker, Combatant target, Material material, float uvSpeed, float width, float height, int lineType=0, float delay = 0)
	{
		var go = new GameObject("TargetingLine");
		if (uvSpeed > 0)
		{
			var aniUvs = go.AddComponent<AnimatedUVs>();
			aniUvs.speed = uvSpeed;
		}
		var ret = go.AddComponent<TargetingLine>();
		ret._lineType = lineType;
		ret._attacker = attacker;
		ret._target = target;
		ret._width = width;
		ret._height = height;
		if(lineType == 0)
		{
			ret._line = go.AddComponent<LineRenderer>();
			ret._line.material = material;
		}
		else if(lineType == 1)
		{
			ret._mesh = go.AddComponent<MeshRenderer>();
			ret._mesh.material = material;
			ret._meshFilter = go.AddComponent<MeshFilter>();
		}
		ret._delay = delay;

		return ret;
	}

	void	Start()
	{
		// Other lineType values get no renderer and start no coroutine.
		if(_lineType == 0)
		{
			_line.SetWidth(0.1f, 0.1f);
			StartCoroutine(Draw_Dynamic());
		}
		else if(_lineType == 1)
		{
			StartCoroutine(Draw_StaticDecal());
		}
	}

	IEnumerator	Draw_Dynamic()
	{
		while (true)
		{
			if (_attacker.proxy.isDead() || _target.proxy.isDead())
			{
				gameObject.SetActive(false);
				break;
			}

			var dt = Time.deltaTime;
			// Clamping the step spreads growth over at least 17 frames, so a frame hitch cannot
			// skip most of the vertices.
			if (dt > 0.03f) dt = 0.03f;
			_elapsed += dt;
			var t = _elapsed / Speed;
			if (t > 1.0f)
			{
				_done = true;
				t = 1.0f;
			}
			// Ease-in: elapsed 0.25 gives t 0.5, which becomes 1 - sin(π/4) ≈ 0.29, so vertices
			// bunch near the attacker.
			t = 1f - Mathf.Sin(Mathf.PI/2*(1f - t));
			// Adds one vertex per frame while growing; the frame that passes Speed sets _done and
			// adds none.
			if (!_done)
			{
				var v = new Vertex();
				v.T = t;
				_vertexList.Add(v);
				_line.SetVertexCount(_vertexList.Count);
			}

			// Each vertex keeps only its T, and positions are recomputed every frame so the arc
			// tracks moving combatants. The ends sit at height 1 and the control point 30% along
			// at _height.
			var start = _attacker.centerPos;
			var end = _target.centerPos;
			start.y = 1f;
			end.y = 1f;
			Vector3 mid = start + (end - start) * MidRatio;
			mid.y = _height;
			for (var i = 0; i < _vertexList.Count; ++i)
			{
				var p = MathHelper.Spline(start, end, mid, _vertexList[i].T);
				_vertexList[i].Pos = p;
				_line.SetPosition(i, p);
			}

			yield return null;
		}
	}

	IEnumerator	Draw_Static()
	{
		while(true)
		{
			if (_attacker.proxy.isDead() || _target.proxy.isDead())
			{
				gameObject.SetActive(false);
				break;
			}
			_elapsed += Time.deltaTime;
			var t = _elapsed / Speed;
			if (t > 1.0f)
			{
				_done = true;
				t = 1.0f;
			}
			t = 1f - Mathf.Sin(Mathf.PI / 2 * (1f - t));
			if (!_done)
			{
				// Each point is fixed when added, so this arc does not follow later movement.
				var start = _attacker.centerPos;
				var end = _target.centerPos;
				start.y = 1f;
				end.y = 1f;
				Vector3 mid = start + (end - start) * MidRatio;
				mid.y = _height;
				var p = MathHelper.Spline(start, end, mid, t);
				var v = new Vertex();
				v.Pos = p;
				v.T = t;
				_vertexList.Add(v);
				_line.SetVertexCount(_vertexList.Count);
				_line.SetPosition(_vertexList.Count - 1, p);
			}

			yield return null;
		}
	}

	IEnumerator Draw_StaticDecal()
	{
		if(_delay > 0) yield return new WaitForSeconds(_delay);

		float duration = 1f;
		float elapsed = 0f;
		while(elapsed < duration)
		{
			elapsed += Time.deltaTime;
			if(elapsed > duration) elapsed = duration;
			float t = elapsed / duration;
			t = MathHelper.BounceLogic(t);

			Vector3 offset = Vector3.up * _height;
			// Here _height raises the whole strip rather than arching it.
			Vector3 start = _attacker.cachedTransform.position + offset;
			Vector3 end = _target.cachedTransform.position + offset;
			Vector3 delta = end - start;
			// end shrinks toward start by t, but the mid fractions use the full distance, so each
			// end section is _width * t long while the strip grows.
			end = start + delta * t;
			Vector3 startMid = Vector3.Lerp(start, end, _width / delta.magnitude);
			Vector3 endMid = Vector3.Lerp(start, end, 1 - _width / delta.magnitude);
			// Horizontal perpendicular; offsetting both sides by _width makes the strip 2 * _width
			// wide.
			Vector3 left = new Vector3(-delta.z, 0, delta.x).normalized;

			Mesh m = new Mesh();
			m.name = "ScriptedMesh";
			m.vertices = new Vector3[]{start - left * _width, start + left * _width,
									   startMid - left * _width, startMid + left * _width,
									   endMid - left * _width, endMid + left * _width,
									   end - left * _width, end + left * _width};
			m.uv = new Vector2[]{new Vector2 (0, 0), new Vector2 (0, 1),
								 new Vector2 (0.48f, 0), new Vector2 (0.48f, 1), // 0.48 and 0.49 force wrapping at the mid point to avoid linear interpolation mixing the two halves
								 new Vector2 (0.49f, 0), new Vector2 (0.49f, 1),
								 new Vector2 (1, 0), new Vector2 (1, 1)};
			// Three quads of two triangles each, spanning the vertex pairs at start, startMid,
			// endMid and end.
			m.triangles = new int[]{0, 1, 2, 1, 3, 2,
									2, 3, 4, 3, 5, 4,
									4, 5, 6, 5, 7, 6};
			
			m.RecalculateNormals ();
			_meshFilter.mesh = m;
			yield return null;
		}

		yield return null;
	}
}
