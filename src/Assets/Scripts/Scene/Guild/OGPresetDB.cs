using System.Collections.Generic;
using UnityEngine;
using LitJson;

// 유닛 프리셋 목록 (Resources/Text/OGPresetDB: {"Units":[{"UnitId":..,"RaceType":..}]}).
public class OGPresetDB
{
	private static OGPresetDB _instance = null;
	private Dictionary<int, OGUnitPreset> _unitPresets = new Dictionary<int, OGUnitPreset>();

	public static OGPresetDB Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new OGPresetDB();
				_instance.Load();
			}
			return _instance;
		}
	}

	void Load()
	{
		TextAsset file = (TextAsset)Resources.Load("Text/OGPresetDB", typeof(TextAsset));
		JsonData units = JsonMapper.ToObject(file.text)["Units"];
		for (int i = 0; i < units.Count; ++i)
		{
			OGUnitPreset preset = new OGUnitPreset()
			{
				UnitId = (int)units[i]["UnitId"],
				RaceType = (int)units[i]["RaceType"],
			};
			_unitPresets[preset.UnitId] = preset;
		}
	}

	public OGUnitPreset FindOGUnitPresetByUnitId(int unitId)
	{
		OGUnitPreset preset;
		_unitPresets.TryGetValue(unitId, out preset);
		return preset;
	}
}
