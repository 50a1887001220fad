/*
 * A popup listing mentee and mentor rewards for each level from the balance table. Show loads the
 * prefab and attaches it to the camera. OnEnable builds one row per level, then repositions the
 * grid and registers the static instance. Close clears that instance and destroys the window.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;


public class MenteeLevelUpRewardInfoWindow : MonoBehaviour
{
	private static MenteeLevelUpRewardInfoWindow _instance;

	public GameObject ItemPrefab;
	public UIGrid RewardList;

	public static MenteeLevelUpRewardInfoWindow Instance
	{
		get { return _instance; }
	}

	public static void Show()
	{
		GameObject resource = ResourceManager.LoadByPath("Ui/_Prefab/Friend/MenteeLevelUpRewardInfoWindow_Prefab");
		UIUtil.AttachToCamera(resource);
	}

	private void OnEnable()
	{
		// Rows are added in the dictionary's enumeration order, and the grid is repositioned once
		// after all rows exist.
		foreach (KeyValuePair<int, MenteeLevelUpRewardInfo> kv in BalanceManager.getTeamParameter().mentorSystemInfo.menteeLevelUpRewards)
		{
			int level = kv.Key;
			MenteeLevelUpRewardInfo rewardInfo = kv.Value;

			GameObject itemObj = Instantiate(ItemPrefab) as GameObject;
			itemObj.name = level.ToString();
			itemObj.transform.Find("Label_Level").GetComponent<UILabel>().text = level.ToString();
			itemObj.transform.Find("Label_Mentee").GetComponent<UILabel>().text = MakeRewardDesc(rewardInfo.menteeReward);
			itemObj.transform.Find("Label_Mentor").GetComponent<UILabel>().text = MakeRewardDesc(rewardInfo.mentorReward);

			NGUITools.AddChildInstance(RewardList.gameObject, itemObj);
		}

		RewardList.repositionNow = true;

		// The instance is published only after the rows are built.
		_instance = this;
	}

	public void Close()
	{
		_instance = null;
		Destroy(gameObject);
	}

	/// <summary>
	/// Describes a reward by the first field that is set, checked in a fixed order: gold, crystal,
	/// energy, honor points, item, race, grade, grade range. A preset with both gold and an item
	/// therefore shows only the gold. If no field is set, it returns an empty string.
	/// </summary>
	private string MakeRewardDesc(MenteeLevelUpRewardPresetInfo preset)
	{
		if (preset.gold > 0)
			return string.Format(Localizer.LT("code.menteeleveluprewardinfowindow.cs.1"), preset.gold);
		if (preset.crystal > 0)
			return string.Format(Localizer.LT("code.menteeleveluprewardinfowindow.cs.2"), preset.crystal);
		if (preset.energy > 0)
			return string.Format(Localizer.LT("code.menteeleveluprewardinfowindow.cs.3"), preset.energy);
		if (preset.honorPoint > 0)
			return string.Format(Localizer.LT("code.menteeleveluprewardinfowindow.cs.5"), preset.honorPoint);
		if (preset.itemType != Core.GameDefine.INVALID_VALUE)
		{
			ItemInfo info = BalanceManager.getItemTable().createItemInfo(Core.GameDefine.INVALID_VALUE, preset.itemType, 1);
			// The item name is built for one unit, while the count shown is preset.itemNum.
			return string.Format(Localizer.LT("code.menteeleveluprewardinfowindow.cs.6"), ItemDescTool.BuildName(preset.itemType, 1), preset.itemNum);
		}
		if (preset.monsterRaceType != Core.GameDefine.INVALID_VALUE)
			return string.Format("{0}", MonsterDescTool.BuildRaceName(preset.monsterRaceType, false));
		if (preset.monsterGrade != Core.GameDefine.INVALID_VALUE)
			return string.Format(Localizer.LT("code.menteeleveluprewardinfowindow.cs.7"), preset.monsterGrade + 1);
		// A range needs both ends set and is shown one-based: min 0 and max 2 read as 1 to 3.
		if (preset.monsterGotchaMaxGrade != Core.GameDefine.INVALID_VALUE && preset.monsterGotchaMinGrade != Core.GameDefine.INVALID_VALUE)
			return string.Format(Localizer.LT("code.menteeleveluprewardinfowindow.cs.8"), preset.monsterGotchaMinGrade + 1, preset.monsterGotchaMaxGrade + 1);

		return string.Empty;
	}
}
