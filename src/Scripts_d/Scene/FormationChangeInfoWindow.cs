/*
 * Lets the player choose which value the formation grid shows. On enable it ticks the checkbox
 * matching the grid's current info type, and each ChangeInfo_ method passes one FormationInfoType
 * to the grid.
 */
using UnityEngine;

using Core;

public class FormationChangeInfoWindow : MonoBehaviour {

	public UICheckbox[] checkbox;

	void OnEnable()
	{
		// The checkbox array order must match the FormationInfoType values, because the enum value
		// is used as the index.
		checkbox[(int)TacticsScene.Instance.formationGrid.InfoType].isChecked = true;
	}
	
	void ChangeInfo_BattlePower()
	{
		TacticsScene.Instance.formationGrid.ChangeInfoType(FormationInfoType.BattlePower);
	}
	
	void ChangeInfo_Tactics()
	{
		TacticsScene.Instance.formationGrid.ChangeInfoType(FormationInfoType.Tactics);
	}
	
	void ChangeInfo_Hp()
	{
		TacticsScene.Instance.formationGrid.ChangeInfoType(FormationInfoType.Hp);
	}
	
	void ChangeInfo_Level()
	{
		TacticsScene.Instance.formationGrid.ChangeInfoType(FormationInfoType.Level);
	}

	void ChangeInfo_Cost()
	{
		TacticsScene.Instance.formationGrid.ChangeInfoType(FormationInfoType.Cost);
	}

}
