/*
 * Loads a battle background prefab by stage type and level, places it by world grid size, and sets
 * its ambient light along with a ground plane that receives shadows. Instance finds the active
 * stage in the scene. InvalidateRendererConfig reapplies the lighting colors after Start has built
 * the plane.
 */
using UnityEngine;
using System.Text;

using Core;
using static Core.Sandbox;

public class BattleStage : MonoBehaviour {
	private const string RootPath = "BackGround/BattleStage/";

	/// <summary>
	/// Holds every value of BattleStageType; Next's upper bound is exclusive, so GetRandomType
	/// picks any of them with equal chance.
	/// </summary>
	private static readonly BattleStageType[] Stages = (BattleStageType[])System.Enum.GetValues(typeof(BattleStageType));
	public static BattleStageType GetRandomType() {
		var type = Stages[new System.Random().Next(0, Stages.Length)];
		return type;
	}

	public static BattleStage Load(BattleStageType type, int level, int width, int height) {
		var sb = new StringBuilder();
		sb.Append(RootPath);
		// Path example: a type A at level 2 gives BackGround/BattleStage/A/BattleStage_A_2_Prefab.
		sb.AppendFormat("{0}/BattleStage_{1}_{2}_Prefab", type.ToString(), type.ToString(), level);

		var stageObj = Resources.Load(sb.ToString());
		if (stageObj == null) {
			Logger.Log("Stage Load failed. path:" + sb.ToString());
			return null;
		}

		var battleStage = Instantiate(stageObj) as GameObject;
		if (battleStage == null) {
			return null;
		}

		battleStage.transform.rotation = Quaternion.Euler (0f, 180f, 0f);
		// Grids wider than 16 or taller than 7 place the stage further along z, at 11 instead of
		// 5.
		if (width > 16 || height > 7) {
			battleStage.transform.position = new Vector3 (7f, 0f, 11f);
		} else {
			battleStage.transform.position = new Vector3 (7f, 0f, 5f);
		}
		BattleStage stage = battleStage.GetComponent<BattleStage> ();
		return stage;
	}	

		
	private static BattleStage _instance;
	public static BattleStage Instance {
		get {
			if (_instance != null) {
				// A cached stage whose GameObject is inactive is dropped, and the scene is
				// searched again.
				if (_instance.gameObject.activeSelf) {
					return _instance;
				} else {
					_instance = null;
				}
			}
	    	
			_instance = (BattleStage)FindObjectOfType (typeof(BattleStage));
			return _instance;
		}
	}

	public RendererConfig rendererConfig;
	
	public void Start () {
		RenderSettings.ambientLight = rendererConfig.ambient;

		// shadow low 사양인 경우는 생략
		if (LocalSaveData.LowQualityShadow == false)
		{
			CreateShadowPlane (30.0f);
		}
	}

	private Material shadowPlaneMaterial;
	/// <summary>
	/// Builds a flat square of side 2*size, slightly above y=0, from two triangles, and keeps its
	/// material for later color updates.
	/// </summary>
	private void CreateShadowPlane(float size) {
		var mesh = new Mesh ();
		mesh.name = "ShadowPlane";
		mesh.vertices = new Vector3[] {
			new Vector3 (-size, 0.01f, -size),
			new Vector3 (size, 0.01f, -size),
			new Vector3 (size, 0.01f, size),
			new Vector3 (-size, 0.01f, size)
		};

		mesh.uv = new Vector2[] {
			new Vector2 (0, 0),
			new Vector2 (0, 1),
			new Vector2 (1, 1),
			new Vector2 (1, 0)
		};
		
		mesh.triangles = new int[] {0, 2, 1, 0, 3, 2};
		mesh.RecalculateNormals ();
		
		var go = new GameObject ("ShadowPlane", typeof(MeshRenderer), typeof(MeshFilter));
		go.GetComponent<MeshFilter> ().mesh = mesh;
		go.renderer.receiveShadows = true;
		go.renderer.castShadows = false;
		go.renderer.material = new Material (Shader.Find ("Welvezo/TransparentShadowSupport"));
		go.renderer.material.SetColor ("_ShadowColor", rendererConfig.groundShadowColor);
		go.transform.parent = transform;
		go.transform.localScale = Vector3.one;

		shadowPlaneMaterial = go.renderer.material;
	}

	/// <summary>
	/// shadowPlaneMaterial is set only when Start built the plane, which is skipped for low-quality
	/// shadows.
	/// </summary>
	public void InvalidateRendererConfig(RendererConfig rendererConfig) {
		RenderSettings.ambientLight = rendererConfig.ambient;
		shadowPlaneMaterial.SetColor ("_ShadowColor", rendererConfig.groundShadowColor);
	}
}
