/*
 * Hides every HUD, then enables only the one whose array index equals the numeric value of the
 * current battle type; for example, Hud[2] shows when the type casts to 2.
 */
using UnityEngine;

public class BattleHudRoot : MonoBehaviour
{
	public GameObject[] Hud;

	void OnEnable()
	{
		if (BattleScene.Instance == null)
			return;
		if (BattleScene.Instance.param == null)
			return;

		var battleType = BattleScene.Instance.param.battleType;

		for (int i = 0; i < Hud.Length; ++i)
		{
			if (Hud[i] == null)
				continue;

			Hud[i].SetActive(false);
		}

		for (int i = 0; i < Hud.Length; ++i)
		{
			if (Hud[i] == null)
				continue;

			if (battleType == (Core.BattleType)i)
			{
				Hud[i].SetActive(true);
				break;
			}
		}
	}

}
