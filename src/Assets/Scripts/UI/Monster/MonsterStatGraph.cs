/*
 * Draws a six-axis stat chart for a monster into a render texture shown by an NGUI texture. Load
 * prepares shared objects on first use, fills the value labels, rebuilds the background rings and
 * spokes, and starts Advance. Advance first grows the basic-stat hexagon out of the center, then
 * grows the full-stat hexagon out of the basic one, and adds dots at its corners when finished.
 * All Vectrosity lines hang under one root object on this object's layer and are drawn by a camera
 * culled to that layer. Cleanup or CleanupAll tears these down.
 */
using System.Collections;
using System.Collections.Generic;
using Vectrosity;
using UnityEngine;
using Core;

public class MonsterStatGraph : MonoBehaviour
{
	public GameObject textureHolder;

	public Color bgColor = new Color(0f, 0f, 0f, 0f);
	public Color bgLineColor = Color.white;
	public float bgLineWidth = 2f;

	public Color statLineColor = new Color(0.5019608f, 0.25490198f, 0.8509804f);
	public float statLineWidth = 5f;

	public Color initialStatLineColor = new Color(0f, 0.25490198f, 0.8509804f);
	public float initialStatLineWidth = 2f;

	public Color dotColor = Color.red;
	public float dotSize = 2f;

	/// <summary>
	/// Label loop and vertex slot both come from these; each entry's Index must be a distinct value
	/// from 0 to 5, or some corners of the drawn hexagons stay at the origin.
	/// </summary>
	public MonsterStatGraphValue[] GraphValues = new MonsterStatGraphValue[6];
	public bool drawBasicStat = true;

	private MonsterHexagonAbilities _fullAbilities;
	private MonsterHexagonAbilities _basicAbilities;
	private MonsterInfo _monsterInfo;
	/// <summary>
	/// 0 animates the basic hexagon, 1 animates the full hexagon; Advance and OnEnable resume from
	/// this field and _elapsedTime.
	/// </summary>
	private int _phase;
	private readonly List<VectorLine> _lines = new List<VectorLine>();
	private readonly List<VectorLine> _dots = new List<VectorLine>();
	private VectorLine _fullStatLine;
	private VectorLine _basicStatLine;
	private Vector2 _centerPosition;
	private float _elapsedTime;
	private bool _done;
	private const int VertexCount = 6;
	/// <summary>
	/// Stat value that reaches the outer ring; larger values are clamped to it.
	/// </summary>
	private const float MaxValue = 400f;
	private const float AnimDuration = 0.25f;
	private float _textureSize;
	/// <summary>
	/// Shared by every instance and created at the size of the first one that runs Init.
	/// </summary>
	private static RenderTexture _rt;
	private GameObject _vectorLineRoot;
	private Camera _vectorCam;
	private bool _init;

	/// <summary>
	/// Filled by Init, so CleanupAll reaches every chart that has drawn at least once.
	/// </summary>
	public static List<MonsterStatGraph> _instances = new List<MonsterStatGraph>();
	public static void CleanupAll()
	{
		for (int i = 0; i < _instances.Count; ++i)
			_instances[i].Cleanup();
	}
	
	// Use this for initialization
	void Start()
	{
	}

	void OnDestroy()
	{
		_instances.Remove(this);
	}
    
	private void Init()
	{
		if (_init)
			return;
		
		_instances.Add(this);

		_init = true;
		// The holder's x scale gives the texture size in pixels, and the chart's center is at half
		// of it on both axes.
		_textureSize = textureHolder.transform.localScale.x;
		_centerPosition = new Vector2(_textureSize / 2.0f, _textureSize / 2.0f);

		if (_rt == null)
			_rt = new RenderTexture((int)_textureSize, (int)_textureSize, 24, RenderTextureFormat.ARGB32);
		
		_vectorCam = VectorLine.SetCameraRenderTexture(_rt, bgColor, true);
		// Only objects on this chart's layer reach the render texture.
		_vectorCam.cullingMask = 1 << (gameObject.layer);

		UITexture uitex = textureHolder.GetComponent<UITexture>();
		uitex.mainTexture = _rt;

		_vectorLineRoot = new GameObject("VectorLineRoot");
		_vectorLineRoot.transform.position = new Vector3(300.0f, 300.0f, 300.0f);
		_vectorLineRoot.transform.localScale = Vector3.one;
		_vectorLineRoot.layer = gameObject.layer;
	}
    
	/// <summary>
	/// Resets the animation state before anything is drawn, so a reload always restarts from the
	/// basic phase.
	/// </summary>
	public void Load(MonsterInfo info)
	{
		Init();
		_elapsedTime = 0.0f;
		_phase = 0;
		_done = false;
		_monsterInfo = info;
		_fullAbilities = _monsterInfo.getHexagonAbilities(MonsterInfoApplyAndCalcType.All);
		_basicAbilities = _monsterInfo.getHexagonAbilities(MonsterInfoApplyAndCalcType.Pure);

		for (int i = 0; i < VertexCount; ++i)
		{
			UILabel label = GraphValues[i].Label;
			string propName = GraphValues[i].PropertyName;
			object propValue = MonsterDescTool.GetProperty(_monsterInfo, propName);
			if(propValue==null) continue;
			
			// Goes through the string form, so any property type whose text is an integer is
			// accepted.
			int value = System.Convert.ToInt32(propValue.ToString());

			label.text = value.ToString();
			switch (propName)
			{
			case "curhp":
			case "maxhp":
				// HP labels are colored from the maximum HP, not from the shown value; other stats
				// are graded against their own maximum.
				label.color = ColorPack.Instance.GetHpColor(_monsterInfo.getMaxHp());
				break;
			default:
				label.color = UIUtil.GetGradeColor(value,MonsterDescTool.getMaxAbility(_monsterInfo,propName),label.color);
				break;
			}
		}
		
		VectorLine.Destroy(ref _fullStatLine);
		VectorLine.Destroy(ref _basicStatLine);
		VectorLine.Destroy(_dots);
		VectorLine.Destroy(_lines);
		
		_lines.Clear();
		_dots.Clear();

		// Rings are spaced one eighth of the texture apart; with a 200 size that gives radii 0,
		// 25, 50, 75 and 100, the last touching the texture edge.
		var distLv = _textureSize / 2.0f / 4.0f;
		
		for (int i = 0; i < 5; ++i)
			DrawBackground(distLv * i);

		for (int i = 0; i < VertexCount; ++i)
			DrawLineToCorner(i);

		// Both stat lines start as a single point at the center; Draw calls later resize them to
		// seven points.
		var startPoints = new[] { _centerPosition, _centerPosition };
		
		_fullStatLine = new VectorLine("full", startPoints, statLineColor, null, statLineWidth, LineType.Continuous, Joins.Fill);
		_fullStatLine.vectorObject.transform.parent = _vectorLineRoot.transform;
		_fullStatLine.layer = _vectorLineRoot.layer;
		_fullStatLine.depth = 1;
		
		_basicStatLine = new VectorLine("basic", startPoints, initialStatLineColor, null, initialStatLineWidth, LineType.Continuous, Joins.Fill);
		_basicStatLine.vectorObject.transform.parent = _vectorLineRoot.transform;
		_basicStatLine.layer = _vectorLineRoot.layer;
		_basicStatLine.depth = 1;
		
		// An inactive object cannot run coroutines; OnEnable starts the animation instead once it
		// is shown.
		if (gameObject.activeInHierarchy)
		{
			StopAllCoroutines();
			StartCoroutine(Advance(_monsterInfo));
		}
	}
    
	void OnEnable()
	{
		// A finished chart is left as is; an unfinished one continues from its saved phase and
		// time.
		if (_done)
			return;

		if (_monsterInfo != null)
		{
			StopAllCoroutines();
			StartCoroutine(Advance(_monsterInfo));
		}
	}

	public void Cleanup()
	{
		_init = false;
			
		// destroy vector lines
		VectorLine.Destroy(ref _fullStatLine);
		VectorLine.Destroy(ref _basicStatLine);
		VectorLine.Destroy(_dots);
		VectorLine.Destroy(_lines);
		_lines.Clear();
		_dots.Clear();

		// destroy VectorLineRoot
		if (_vectorLineRoot != null)
		{
			// destroy RenderTexture
			if (_rt != null)
			{
				// The render texture is static, so the instance whose root exists frees it for all
				// instances.
				VectorLine.SetCameraRenderTexture(null);
				Object.Destroy(_rt);
				_rt = null;
			}

			Object.Destroy(_vectorLineRoot);
			_vectorLineRoot = null;
		}
	}
    
	/// <summary>
	/// Stops as soon as Load switches to another monster, since the loop compares against the
	/// current info.
	/// </summary>
	private IEnumerator Advance(MonsterInfo monsterInfo)
	{
		if (!drawBasicStat)
			_phase = 1;
		
		while (monsterInfo == _monsterInfo)
		{
			_elapsedTime += Time.deltaTime;
            
			float t = _elapsedTime / AnimDuration;

			// In phase 1 the last frame still draws with t above 1; Lerp clamps it, so the full
			// hexagon lands exactly on its values.
			if (t > 1.0f)
			{
				switch (_phase)
				{
				case 0:
					_phase = 1;
					t = 0.0f;
					_elapsedTime = 0.0f;
					break;
				case 1:
					// Setting this before DrawFullStat makes that final call add the corner dots
					// once.
					_done = true;
					break;
				}
			}

			switch (_phase)
			{
			case 0:
				DrawBasicStat(t);
				break;
			case 1:
				DrawFullStat(t);
				break;
			default:
				break;
			}

			if (_done)
				yield break;

			yield return null;
		}
	}

	private void DrawBasicStat(float ratio)
	{
		if (!drawBasicStat)
			return;

		Vector2[] myLines = new Vector2[7];

		for (int i = 0; i < VertexCount; ++i)
		{
			int idx = GraphValues[i].Index;

			float basicDist = GetBasicInfoRate(idx) * _textureSize / 2.0f;
            
			var basicPos = GetVertex(idx, basicDist);
            
			// Maps through Index, so slot order follows the vertex angles, not the order of
			// GraphValues.
			myLines[idx] = Vector3.Lerp(_centerPosition, basicPos, ratio);
		}
		
		// Copies the first corner into the seventh slot to close the hexagon.
		myLines[6] = Vector3.Lerp(myLines[5], myLines[0], 1);

		_basicStatLine.Resize(myLines);
		_basicStatLine.Draw();
	}

	private void DrawFullStat(float ratio)
	{
		Vector2[] myLines = new Vector2[7];

		for (int i = 0; i < VertexCount; ++i)
		{
			int idx = GraphValues[i].Index;

			// The full hexagon animates outward from the basic one, so its start matches where the
			// basic hexagon ended.
			float basicDist = GetBasicInfoRate(idx) * _textureSize / 2.0f;
			float dist = GetFullInfoRate(idx) * _textureSize / 2.0f;
            
			var basicPos = GetVertex(idx, basicDist);
			var pos = GetVertex(idx, dist);

			myLines[idx] = Vector3.Lerp(basicPos, pos, ratio);

			if (_done)
			{
				var dot = new VectorLine("dot", new Vector2[10], dotColor, null, dotSize, LineType.Continuous);
				dot.vectorObject.transform.parent = _vectorLineRoot.transform;
				dot.layer = _vectorLineRoot.layer;
				dot.MakeCircle(myLines[idx], dotSize);
				dot.depth = 1;
				dot.Draw();

				_dots.Add(dot);
			}
		}
		
		myLines[6] = Vector3.Lerp(myLines[5], myLines[0], 1);

		_fullStatLine.Resize(myLines);
		_fullStatLine.Draw();
	}

	private void DrawBackground(float dist)
	{
		Vector2[] temp = new Vector2[7];

		// Index 6 wraps to vertex 0, which closes each ring.
		for (int i = 0; i <= 6; ++i)
			temp[i] = GetVertex(i, dist);

		var line = new VectorLine("background", temp, bgLineColor, null, bgLineWidth, LineType.Continuous);
		line.vectorObject.transform.parent = _vectorLineRoot.transform;
		line.layer = _vectorLineRoot.layer;
		line.Draw();

		_lines.Add(line);
	}

	private void DrawLineToCorner(int idx)
	{
		Vector2[] temp = new Vector2[2];

		temp[0] = _centerPosition;
		temp[1] = GetVertex(idx, _textureSize / 2.0f);

		var line = new VectorLine("corner", temp, bgLineColor, null, bgLineWidth, LineType.Continuous);
		line.vectorObject.transform.parent = _vectorLineRoot.transform;
		line.layer = _vectorLineRoot.layer;
		line.Draw();

		_lines.Add(line);
	}

	private Vector2 GetVertex(int idx, float dist)
	{
		// Vertex 0 points straight up and each next vertex is 60 degrees clockwise. With size 200
		// and dist 100, index 1 gives angle 30 and the point (186.6, 150).
		float angle = 90f - 60 * (idx % VertexCount);
 
		Vector2 dir = new Vector2(1, 0);
		dir = Rotate(dir, angle);
 
		Vector2 result = new Vector2()
		{
			x = _centerPosition.x + dir.x * dist,
			y = _centerPosition.y + dir.y * dist
		};
 
		return result;
	}

	private float GetBasicInfoRate(int idx)
	{
		// For example, a value of 200 gives 0.5, which places the corner halfway to the outer
		// ring.
		float rate = _basicAbilities.getValue(idx) / MaxValue;
		if (rate > 1) rate = 1;

		return rate;
	}
    
	private float GetFullInfoRate(int idx)
	{
		float rate = _fullAbilities.getValue(idx) / MaxValue;
		if (rate > 1) rate = 1;

		return rate;
	}

	/// <summary>
	/// Standard counterclockwise 2D rotation by the given degrees.
	/// </summary>
	static private Vector2 Rotate(Vector2 v, float deg)
	{
		var angle = deg * Mathf.Deg2Rad;
        
		var cosTheta = Mathf.Cos(angle);
		var sinTheta = Mathf.Sin(angle);
 
		var x = v.x * cosTheta - v.y * sinTheta;
		var y = v.x * sinTheta + v.y * cosTheta;
 
		Vector2 result = new Vector2()
		{
			x = x,
			y = y
		};
 
		return result;
	}
}
