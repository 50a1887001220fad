/*
 * Parameter for the training center. It keeps the menu type, a map of selected monsters keyed by
 * selection role, and a result widget. SelectMonster adds or overwrites the entry for a role, and
 * Unselect removes it.
 */
using System;
using Core;
using System.Collections.Generic;
using UnityEngine;

public class TrainingCenterSceneParams : SceneParam
{
	public TrainingCenterMenuType MenuType;
	public Dictionary<SelectTrainingMonsterType, MonsterInfo> SelectedMonster = new Dictionary<SelectTrainingMonsterType, MonsterInfo>();
	public MonsterTrainingResultWidgetBase ResultWidget = null;

	public void SelectMonster(SelectTrainingMonsterType selectType, MonsterInfo info)
	{
		if (SelectedMonster.ContainsKey(selectType))
		{
			SelectedMonster[selectType] = info;
			return;
		}

		SelectedMonster.Add(selectType, info);
	}

	public void UnselectMonster(SelectTrainingMonsterType selectType)
	{
		if (SelectedMonster.ContainsKey(selectType))
		{
			SelectedMonster.Remove(selectType);
		}
	}

	public void UnselectAllMonsters()
	{
		SelectedMonster.Clear();
	}

	/// <summary>
	/// Returns the monster the session team finds for the stored monster's _id, not the stored
	/// object. A missing role or a null entry gives null.
	/// </summary>
	public MonsterInfo GetSelectedMonster(SelectTrainingMonsterType selectType)
	{
		if (SelectedMonster.ContainsKey(selectType) == false)
		{
			return null;
		}

		MonsterInfo selected = SelectedMonster[selectType];

		return (selected != null) ? Session.Instance.teamInfo.findMonster(selected._id) : null;
	}

	/// <summary>
	/// Resets the menu to OldStrengthen and empties the selections. If a result widget is set, the
	/// widget component is destroyed.
	/// </summary>
	public void Clear()
	{
		MenuType = TrainingCenterMenuType.OldStrengthen;
		SelectedMonster.Clear();
		if (ResultWidget != null)
		{
			UnityEngine.Object.Destroy(ResultWidget);
		}
	}
}
