/*
 * Scene-placed singleton that creates one TargetingLine per attacker-target pair, picking its look
 * from the inspector-set config array. Clear destroys every line it created.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleInfoRenderer : MonoBehaviour
{
	[Serializable]
	public class TargetingLineConfig
	{
		public Material material;
		public float width = 1f;
		public float height = 4f;
		public float uvSpeed = 1f;
		public int lineType = 0;
	}

	private static BattleInfoRenderer _instance;
	public static BattleInfoRenderer Instance
	{
		get
		{
			// Only searches the scene and never creates one, so Instance is null when none exists.
			if (_instance == null)
			{
				_instance = (BattleInfoRenderer)FindObjectOfType(typeof(BattleInfoRenderer));
			}
			return _instance;
		}
	}

	public TargetingLineConfig[] targetingLineConfig;

	public static string MakeKey(Combatant attacker, Combatant target)
	{
		// Ordered as attacker then target, so A→B and B→A are different keys; CreateTargetingLine
		// builds the same format.
		var key = string.Format("{0}-{1}", attacker.GetInstanceID(), target.GetInstanceID());
		return key;
	}

	Dictionary<string, TargetingLine> targetingLines = new Dictionary<string, TargetingLine>(); 
	public void CreateTargetingLine(Combatant attacker, Combatant target, int index, float delay = 0)
	{
		// Free camera mode does not show targeting lines
		if (BattleCamera.Instance.Mode == BattleCamera.CameraModeType.Free)
			return;

		// should not get duplicated key
		var key = string.Format("{0}-{1}", attacker.GetInstanceID(), target.GetInstanceID());
		// A second request for the same pair is ignored, even with another index or delay.
		if (targetingLines.ContainsKey(key)) return;
		
		// Indexes outside the array fall back to the first config, so at least one entry must be
		// set.
		TargetingLineConfig config = targetingLineConfig[0];
		if (index >= 0 && index < targetingLineConfig.Length)
		{
			config = targetingLineConfig[index];
		}

		var ret = TargetingLine.Create(attacker, target, config.material, config.uvSpeed, config.width, config.height, config.lineType, delay);
		targetingLines.Add(key, ret);
	}

	public void Clear()
	{
		foreach (var line in targetingLines.Values)
		{
			// Hidden first so it vanishes this frame, since Destroy takes effect later.
			line.gameObject.SetActive(false);
			Destroy(line.gameObject);
		}
		targetingLines.Clear();
	}
}
