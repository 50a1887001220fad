/*
 * Turns a numeric monster race type into a live model. Race entries from a JSON text resource map
 * to prefab paths, and role entries map to animator controller paths. Load(int, int) instantiates
 * the matching prefab, or one of two dummy prefabs when the race is unlisted. It then attaches a
 * controller chosen by the given role for ordinary monsters, or by the entry's own Animation for
 * wild ones. Instance loads the data only when it creates the object itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using LitJson;
using Core;

[Serializable]
public class ModelInfo
{
	public enum MaterialType
	{
		Flesh,
		HeavyFlesh,
		Bone,
		Metal,
		Wood,
		Cloth,
		Stone,
	};

	public ModelInfo()
	{
		Animation = MonsterRoleType.None;
		Offset = Vector3.zero;
	}

	public string Type { get; private set; }
	public string Path { get; set; }
	public MaterialType Material { get; private set; }
	public Vector3 ShadowScale { get; private set; }
	public Vector3 Offset { get; private set; }

	public MonsterRoleType Animation { get; private set; }

	/// <summary>
	/// Race, Path and Material are required, and Material must match an enum name exactly; a
	/// missing field or a bad name throws to LoadModels, which catches it.
	/// </summary>
	public static ModelInfo Create(JsonData json)
	{
		string race = (string)json["Race"];
		string path = (string)json["Path"];
		string materialCode = (string)json["Material"];
		ModelInfo modelInfo = new ModelInfo()
		{
			Type = race,
			Path = path,
			Material = (ModelInfo.MaterialType)Enum.Parse(typeof(ModelInfo.MaterialType), materialCode.ToString()),
		};

		if (json.Contains("ShadowScale"))
		{
			string code = (string)json["ShadowScale"];
			// Expects three comma-separated numbers read with the invariant culture, so
			// "1.5,1,1.5" gives (1.5, 1, 1.5) on any device locale; fewer than three values
			// throws. When the field is absent, ShadowScale stays the zero vector.
			string[] values = code.Split(',');
			modelInfo.ShadowScale = new Vector3()
			{
				x = Convert.ToSingle(values[0], CultureInfo.InvariantCulture),
				y = Convert.ToSingle(values[1], CultureInfo.InvariantCulture),
				z = Convert.ToSingle(values[2], CultureInfo.InvariantCulture),
			};
		}

		if (json.Contains("Offset")) {
			string code = (string)json["Offset"];
			string[] values = code.Split(',');
			modelInfo.Offset = new Vector3()
			{
				x = Convert.ToSingle(values[0], CultureInfo.InvariantCulture),
				y = Convert.ToSingle(values[1], CultureInfo.InvariantCulture),
				z = Convert.ToSingle(values[2], CultureInfo.InvariantCulture),
			};
		}

		// Animation stays None unless it is given; for wild mobs, None means the prefab keeps its
		// own controller.
		if (json.Contains("Animation")) {
			modelInfo.Animation = (MonsterRoleType)Enum.Parse(typeof(MonsterRoleType), (string)json["Animation"]);
		}

		return modelInfo;
	}
}

[Serializable]
public class ModelInfoDB : MonoBehaviour
{
	private static ModelInfoDB _instance = null;
	public ModelInfo DummyModelMonster;
	public ModelInfo DummyModelWildMonster;
	/// <summary>
	/// These defaults remain whenever Load fails before it reads the multipliers from JSON.
	/// </summary>
	public float GlobalScaleMultiplier = 1.0f;
	public float BossScaleMultiplier = 2.0f;
	public Dictionary<string, ModelInfo> Models = new Dictionary<string, ModelInfo>();
	public Dictionary<MonsterRoleType, string> Animators = new Dictionary<MonsterRoleType, string>();

	ModelInfoDB()
	{
		DummyModelMonster = new ModelInfo()
		{ 
			Path = "Character/WildMonster/BasicMonster/Dummy/Mon_Dummy_01_Prefab",
		};

		DummyModelWildMonster = new ModelInfo()
		{ 
			Path = "Character/WildMonster/BasicMonster/Dummy/Mon_Dummy_02_Prefab",
		};
	}

	public static ModelInfoDB Instance
	{
		get
		{
			if (_instance != null)
				return _instance;
			_instance = FindObjectOfType(typeof(ModelInfoDB)) as ModelInfoDB;
			if (_instance != null)
				return _instance;

			GameObject obj = new GameObject("ModelInfoDB");
			_instance = obj.AddComponent<ModelInfoDB>();
			_instance.Load();

			return _instance;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Load()
	{
		Models.Clear();
		Animators.Clear();

		TextAsset file = (TextAsset)Resources.Load("Text/ModelInfoDB", typeof(TextAsset));
		try
		{
			JsonData root = LitJson.JsonMapper.ToObject(file.text);
			// Models and animators are read before the multipliers, so an exception in either
			// leaves both multipliers at their defaults.
			LoadModels(root["Models"]);
			LoadAnimators(root["Animators"]);
			GlobalScaleMultiplier = (float)root["GlobalScaleMultiplier"];
			BossScaleMultiplier = (float)root["BossScaleMultiplier"];
		}
		catch (Exception e)
		{
			Debug.Log(e.Message);
		}
	}

	public GameObject Load(int type, int role)
	{
		try
		{
			// Models are keyed by the decimal text of the race type, so 1203 becomes "1203".
			string raceType = type.ToString();
			ModelInfo info = Find(raceType);
			if (info != null)
				return LoadModel(info, type, (MonsterRoleType)role);
	
			if (Core.MonsterRaceTypeUtil.IsWildMob(type))
				return LoadModel(DummyModelWildMonster, type, (MonsterRoleType)role);

			return LoadModel(DummyModelMonster, type, (MonsterRoleType)role);		
		}
		catch (System.Exception e)
		{
			// Any exception while loading or attaching is logged, and the caller gets null.
			Debug.Log(e.ToString());
			return null;
		}
	}

	GameObject LoadModel(ModelInfo model, int type, MonsterRoleType role)
	{
		UnityEngine.Object prefab = Resources.Load(model.Path);
		if (prefab == null) {
			Debug.Log("리소스를 찾을 수 없습니다. " + model.Path);
			return null;
		}

		GameObject obj = Instantiate(prefab) as GameObject;
		if (obj != null)
		{
			if (!Core.MonsterRaceTypeUtil.IsWildMob(type))
			{
				AttachAnimator(obj, role);
			}
			else
			{
				if (model.Animation != MonsterRoleType.None)
					AttachAnimator(obj, model.Animation);
			}
		}

		return obj;
	}

	void AttachAnimator(GameObject obj, MonsterRoleType role)
	{
		string animatorPath;
		// An unlisted role or a missing controller is logged, and the model keeps whatever
		// controller its prefab had.
		if (!Animators.TryGetValue(role, out animatorPath)) {
			Debug.Log("리소스를 찾을 수 없습니다. " + role.ToString());
			return;
		}

		UnityEngine.Object prefab = Resources.Load(animatorPath);
		if (prefab == null) {
			Debug.Log("리소스를 찾을 수 없습니다. " + animatorPath);
			return;
		}

		Animator animator = obj.GetComponent<Animator>();
		animator.runtimeAnimatorController = (RuntimeAnimatorController)prefab;
	}

	ModelInfo Find(string type)
	{
		ModelInfo info;
		if (Models.TryGetValue(type, out info))
			return info;

		return null;
	}

	public ModelInfo Find(int type)
	{
		string raceType = type.ToString();
		return Find(raceType);
	}

	void LoadModels(JsonData root)
	{
		for (int i = 0; i < root.Count; ++i)
		{
			JsonData code = root[i];
			try {
				ModelInfo modelInfo = ModelInfo.Create(code);
				// On a repeated Race the first entry is kept; a malformed entry is logged with its
				// JSON and skipped without stopping the loop.
				if (Models.ContainsKey(modelInfo.Type)) {
					Debug.Log("LoadModels failed: " + modelInfo.Type + " is already added.");
					continue;
				}

				Models.Add(modelInfo.Type, modelInfo);
			}
			catch (Exception e) {
				Debug.Log(e.Message + "\nLoadModels failed: " + code.ToJson(false, true));
			}
		}
	}

	void LoadAnimators(JsonData root)
	{
		for (int i = 0; i < root.Count; ++i)
		{
			JsonData json = root[i];
			JsonData roleType = json["Role"];
			JsonData path = json["Path"];

			// Roles match ignoring case. Unlike LoadModels there is no per-entry catch, so a bad
			// or repeated role ends the whole load.
			MonsterRoleType role = (MonsterRoleType)Enum.Parse(typeof(MonsterRoleType), roleType.ToString(), true);
			Animators.Add(role, path.ToString());
		}
	}
}
