/*
 * Pre-battle menu that picks the start button, helper widgets and info labels from the shared
 * BattleSceneParam. Init uses isStarted to choose between the energy-cost and no-cost start
 * buttons. Before the battle starts, it also shows either the helper widget or the raid helper
 * list, according to the coop mode. The current warning type is stored so callers can read which
 * warning is showing.
 */
using System;
using UnityEngine;

using Core;

public class BattlePrepareMenuWidget : MonoBehaviour
{
	public UILabel LabelDecEnergy;
	public UILabel LabelWave;

	public BattleHelperWidget helperWidget;

	public GameObject btnBattleStartEnergy; //Energy 차감시
	public GameObject btnBattleStartNoCost; //Energy가 차감되지 않을경우

	public UILabel LabelWarning;

	public void Init()
	{
		var param = SceneParam.Find<BattleSceneParam>();

		// Before the first start the button with the energy cost shows; once the battle has
		// started, the no-cost button replaces it.
		if (param.isStarted == false)
		{
			btnBattleStartEnergy.SetActive(true);
			btnBattleStartNoCost.SetActive(false);
		}
		else
		{
			btnBattleStartEnergy.SetActive(false);
			btnBattleStartNoCost.SetActive(true);
		}

		if (param.isStarted == false)
		{
			switch (param.coopMode)
			{
			case CoopModeType.Single:
				helperWidget.gameObject.SetActive(false);
				BattlePlayer.Instance.RaidHelperList.gameObject.SetActive(false);
				break;
			case CoopModeType.WithMonsterHelper:
			case CoopModeType.WithTeamHelper:
				helperWidget.gameObject.SetActive(true);
				BattlePlayer.Instance.RaidHelperList.gameObject.SetActive(false);
				break;
			case CoopModeType.WithRaidHelper:
				helperWidget.gameObject.SetActive(false);
				BattlePlayer.Instance.RaidHelperList.gameObject.SetActive(true);
				break;
			}
		}
		else
		{
			// After the start both helper choices are hidden, whatever the coop mode.
			BattlePlayer.Instance.RaidHelperList.gameObject.SetActive(false);
			helperWidget.gameObject.SetActive(false);
		}
	}

	public void SetHelperInfo(HelperInfo helperInfo, MonsterInfo monsterInfo)
	{
		if (helperInfo != null)
		{

		var param = SceneParam.Find<BattleSceneParam>();
			// Team helpers use the team layout, and every other coop mode with a helper uses the
			// monster layout. A null helper clears the widget.
			if (param.coopMode == CoopModeType.WithTeamHelper)
                helperWidget.Set(helperInfo, BattleHelperType.Team);
            else
                helperWidget.Set(helperInfo, BattleHelperType.Monster);
		}
		else
		{
			helperWidget.Reset();
		}
	}

	public enum WarningType
	{
		None,
		AddMoreMonsterOnTactics,
		ChangeTactics
	}

	public WarningType CurWarningType
	{
		get { return _curWarningType; }
	}

	private WarningType _curWarningType = WarningType.None;

	public void ShowWarning(WarningType type)
	{
		// Each warning kind can be suppressed by its skip flag. A suppressed call leaves the
		// current type and label untouched.
		switch (type)
		{
		case WarningType.AddMoreMonsterOnTactics:
			{
				if (BattleScene.Instance.param.skipAddMoreMonsterOnTacticsWarning == true)
				{
					return;
				}
			}
			break;
		case WarningType.ChangeTactics:
			{
				if (BattleScene.Instance.param.skipChangeTacticsWarning == true)
				{
					return;
				}
			}
			break;
		}

		_curWarningType = type;
		LabelWarning.transform.parent.gameObject.SetActive(true);
		// The text key is built from the enum name, for example "BattleNotice_ChangeTactics".
		string msg = StringResourceManager.localize("BattleNotice_" + type.ToString(), false);
		LabelWarning.text = msg;
	}

	public void HideWarning()
	{
		_curWarningType = WarningType.None;
		LabelWarning.transform.parent.gameObject.SetActive(false);
	}

	public void InvalidateEnergyInfo()
	{
		var param = SceneParam.Find<BattleSceneParam>();
		// For example, a decEnergyAmount of 5 shows "-5".
		LabelDecEnergy.text = string.Format("-{0}", param.decEnergyAmount);
	}

	public void InvalidateWaveInfo()
	{
		var param = SceneParam.Find<BattleSceneParam>();
		int curWave = param.curWave;
		int maxWave = param.maxWave;
		LabelWave.text = string.Format("{0}/{1}", curWave, maxWave);;
	}

	public void OnHidden()
	{
		helperWidget.monsterInfoWidget.Set(null);
	}
}
