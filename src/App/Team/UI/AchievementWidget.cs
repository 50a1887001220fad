/*
 * Fills one achievement or daily-quest row. A caller picks one of three state setters. Each setter
 * stores the schema, renames the GameObject, and sets the name label and progress bar. The
 * in-progress and waiting states then call ShowReward, which looks the achievement up in the
 * balance table and reveals at most one reward object. The isDailyQuest property chooses which of
 * the two header icons is shown.
 */
using UnityEngine;
using System;
using System.Text;

using Core;

public class AchievementWidget : MonoBehaviour
{
	public GameObject		achievementIcon;
	public GameObject       dailyQuestIcon;

	public GameObject		energyReward;
	public GameObject		monsterReward;
	public GameObject		goldReward;
	public GameObject		honorPointReward;
	public GameObject		crystalReward;
	public GameObject		expReward;
	public GameObject		itemReward;
	
	public UILabel				labelName;
	public UILabel				labelProgress;
	public UISlider				sliderProgress;

	/// <summary>
	/// These are state overlays. The setters only ever switch them on, so their state in the prefab
	/// decides what stays hidden.
	/// </summary>
	public GameObject		isCompleted;
	public GameObject		inProgress;
	public GameObject		noProgress;
	public GameObject		waitForCompleteAni;

	/// <summary>
	/// Each state setter sets this and ShowReward reads it, so one of the setters must run before
	/// ShowReward.
	/// </summary>
	private AchievementSchema	_achievment;
    private bool                _isDailyQuest;

    //
    // Accessor
    //
    public AchievementSchema	Achievement			{ get { return _achievment; } }
    /// <summary>
    /// Setting this shows exactly one of the two header icons. Either icon may be left unassigned,
    /// and then only the other one is toggled.
    /// </summary>
    public bool isDailyQuest
    {
        get { return _isDailyQuest; }
        set {
            _isDailyQuest = value;
            if (dailyQuestIcon != null)
            {
                dailyQuestIcon.SetActive(_isDailyQuest);
            }
            if (achievementIcon != null)
            {
                achievementIcon.SetActive(!_isDailyQuest);
            }
        }
    }
    
    //
    // Implementation
    //
    public void SetInProgress(AchievementSchema val)
    {
		_achievment = val;
		// Renames the GameObject from the achievement id, e.g. id 12 gives "Achievement_12".
		name = string.Format("Achievement_{0}", _achievment.achievementId);
		labelName.text = AchievementDescTool.BuildName(_achievment.achievementId);
        
		float progress = _achievment.getProgress();
		
		sliderProgress.sliderValue = (float)progress;
		// The 0.001 offset stops float error from truncating the percentage one step low. For
		// example, 0.29f is stored just under 0.29, so 0.29f*100 casts to 28, while
		// (0.29f+0.001f)*100 is about 29.1 and casts to 29.
		labelProgress.text = string.Format("{0}%", (int)((progress + 0.001f) * 100));
		
		// Only an exact zero shows the no-progress overlay. Nothing in this class switches it off
		// again for nonzero progress.
		if (progress == 0)
		{
			noProgress.SetActive (true);
		}
		
		waitForCompleteAni.SetActive (false);

        ShowReward();
    }

	public void SetWaitForComplete(AchievementSchema val)
    {
		_achievment = val;
		name = string.Format("Achievement_{0}", _achievment.achievementId);
		labelName.text = AchievementDescTool.BuildName(_achievment.achievementId);
        
		// In this state the bar and label are pinned to full, whatever progress the schema
		// reports.
		float progress = 1.0f;
		
		sliderProgress.sliderValue = (float)progress;
		labelProgress.text = "100%";
		
		waitForCompleteAni.SetActive (true);
        
        ShowReward();
    }
    
	public void SetCompleted(AchievementSchema val)
    {
		_achievment = val;
		name = string.Format("Achievement_{0}", _achievment.achievementId);
		labelName.text = AchievementDescTool.BuildName(_achievment.achievementId);
        
		float progress = 1.0f;
		
		sliderProgress.sliderValue = (float)progress;
		labelProgress.text = "100%";
		
		// Completed rows set the overlays but never call ShowReward, unlike the other two states,
		// so no reward object is revealed.
		isCompleted.SetActive (true);
		noProgress.SetActive (true);
		
		waitForCompleteAni.SetActive (false);
	}

	void ShowReward()
	{
		// If the table has no entry, every reward object is left as it was.
		AchievementInfo	info = BalanceManager.getAchievementTable().find(_achievment.achievementId);
		if (info == null)
		{
			return;
		}
			
		
		// The branches form a priority chain, so only the first positive reward is shown. A reward
		// with gold 100 and teamExp 50 displays only "+100" on goldReward.
		if (info.reward.energy > 0)
		{
			energyReward.SetActive (true);
			energyReward.GetComponentInChildren<UILabel> ().text = "+" + info.reward.energy.ToString ();
		}
		
		else if (info.reward.crystal > 0)
		{
			crystalReward.SetActive (true);
			crystalReward.GetComponentInChildren<UILabel> ().text = "+" + info.reward.crystal.ToString ();
		}
		
		else if (info.reward.gold > 0)
		{
			goldReward.SetActive (true);
			goldReward.GetComponentInChildren<UILabel> ().text = "+" + info.reward.gold.ToString ();
		}
		
		else if (info.reward.honorpoint > 0)
		{
			honorPointReward.SetActive (true);
			honorPointReward.GetComponentInChildren<UILabel> ().text = "+" + info.reward.honorpoint.ToString ();
		}
		
		else if (info.reward.monster.units.Count > 0)
		{
			// Joins each unit's grade plus one with commas, e.g. grades 0, 2, 4 give "1,3,5".
			StringBuilder builder = new StringBuilder ();
			
			int i = 0;
			
			foreach (MonsterUnitInfo unit in info.reward.monster.units)
			{
				if (i > 0)
				{
					builder.Append (",");
				}
				
				builder.Append ( (unit.grade + 1).ToString ());
				++i;
			}
			
			monsterReward.SetActive (true);
			
			// More than two units use the joined grade list. Otherwise only the first unit decides
			// the text.
			if (info.reward.monster.units.Count > 2)
			{
				monsterReward.GetComponentInChildren<UILabel> ().text = String.Format ( 
					Localizer.LT("code.achievementwidget.cs.1"), 
					builder.ToString ());
			}
			
			else if (info.reward.monster.units[0].grade == -1)
			{
				// When the first unit's grade is -1, the grade and role come from the race info
				// found by its raceType.
				MonsterRaceInfo	raceInfo = BalanceManager.getMonsterParameter ().findRaceInfo (info.reward.monster.units[0].raceType);
				monsterReward.GetComponentInChildren<UILabel> ().text = String.Format ( 
					Localizer.LT("code.achievementwidget.cs.2"), 
					raceInfo.grade + 1, 
					MonsterDescTool.BuildRoleName (raceInfo.roleType));
			}
			
			else if (info.reward.monster.units[0].roleType == -1)
			{
				// A roleType of -1 formats the first unit's grade alone.
				monsterReward.GetComponentInChildren<UILabel> ().text = String.Format ( 
					Localizer.LT("code.achievementwidget.cs.1"), 
					info.reward.monster.units[0].grade + 1);
			}
			
			else
			{
				monsterReward.GetComponentInChildren<UILabel> ().text = String.Format ( 
					Localizer.LT("code.achievementwidget.cs.2"), 
					info.reward.monster.units[0].grade + 1, 
					MonsterDescTool.BuildRoleName(info.reward.monster.units[0].roleType));
			}
		}
		
		else if (info.reward.teamExp > 0)
		{	
			expReward.SetActive (true);
			expReward.GetComponentInChildren<UILabel> ().text = "+" + info.reward.teamExp.ToString ();
		}
			
		else if (info.reward.items.Count > 0)
		{
			itemReward.SetActive (true);
			
			ItemRewardInfo	item = info.reward.items[0];
			// A temporary item info is built from the first reward item's type, only to read its
			// icon type. Only the first item is displayed.
			ItemInfo		itemInfo = BalanceManager.getItemTable().createItemInfo(-1, item.itemType, 1);
			
			string	iconName = ItemIconWidget.GetIconSpriteName((ItemIconType)itemInfo.iconType);
			
			itemReward.GetComponentInChildren<UISprite>().spriteName = iconName;
			// The count shown is the x component of numItems.
			itemReward.GetComponentInChildren<UILabel> ().text = "+" + item.numItems.x.ToString ();
		}
	}
}
