/*
 * Fills one reward cell from a LoginActivityRewardItem. The reward type picks an index into
 * iconRewards and a localized caption with the amount, and that icon is switched on. Item rewards
 * also get their item sprite, a grade frame looked up from the item table, and a visible count
 * label.
 */
using UnityEngine;
using Core;

public class ActivityRewardWidget : MonoBehaviour {
    public UILabel labelName;
	public UISprite dikuangSpr;
    public UILabel labelNum;
	public UISprite gradeIcon;
	public UISprite[] iconRewards;

	public void Set(LoginActivityRewardItem info)
	{
		if (labelName != null)
		{
			// Index map: energy 0, gold 2, crystal 3, honorPoint 4, item 5 or 6, monster 7 or 8,
			// clearCard 10. An unknown type falls back to index 0 with an empty caption, and items
			// get no caption.
			int rewardIndex = 0;
			string rewardNameStr = string.Empty;
			if (info.rewardType == "energy")
			{
				rewardIndex = 0;
				rewardNameStr = string.Format(Localizer.LT("code.dailyrewarditemwidget.cs.1"),info.rewardNum);
			}
			if (info.rewardType == "gold")
			{
				rewardIndex = 2;
				rewardNameStr = string.Format(Localizer.LT("code.dailyrewarditemwidget.cs.4"),info.rewardNum);
			}
			if (info.rewardType == "crystal")
			{
				rewardIndex = 3;
				rewardNameStr = string.Format(Localizer.LT("code.dailyrewarditemwidget.cs.5"),info.rewardNum);
			}
			if (info.rewardType == "honorPoint")
			{
				rewardIndex = 4;
				rewardNameStr = string.Format(Localizer.LT("code.dailyrewarditemwidget.cs.6"),info.rewardNum);
			}
			if (info.rewardType == "item")
			{
				// Treasures, soul stones and runes use slot 6 and show the extra frame; other
				// items use slot 5 and hide it.
				if (ItemTypeUtil.isTreasure(info.rewardId) 
					|| ItemTypeUtil.isSoulStone(info.rewardId) 
					|| ItemTypeUtil.isRune(info.rewardId)
					)
				{
					rewardIndex = 6;
					dikuangSpr.gameObject.SetActive(true);
				}
				else
				{
					rewardIndex = 5;
					dikuangSpr.gameObject.SetActive(false);
				}
			}
			if (info.rewardType == "monster")
			{
				if (info.rewardNum <= 1)
				{
					rewardIndex = 7;
				}
				else
				{
					rewardIndex = 8;
				}
				// The caption shows rewardNum + 1. Example: rewardNum 2 shows 3 with icon 8, and
				// rewardNum 1 or less uses icon 7.
				rewardNameStr = string.Format(Localizer.LT("code.dailyrewarditemwidget.cs.7"),info.rewardNum + 1);
			}
			if (info.rewardType == "clearCard")
			{
				rewardIndex = 10;
				rewardNameStr = string.Format(Localizer.LT("code.dailyrewarditemwidget.cs.8"),info.rewardNum);
			}			
			labelName.text = rewardNameStr;
			// clearCard uses index 10, so the array needs at least 11 entries. A null slot skips
			// the sprite and grade setup entirely.
			if(iconRewards[rewardIndex] != null)
			{				
				if (info.rewardType == "item")
				{
					iconRewards[rewardIndex].spriteName = ItemIconWidget.GetItemSpriteName(info.rewardId);
					int grade = 0;
					// Built only to read its grade; a null result leaves grade at 0.
					ItemInfo item = BalanceManager.getItemTable().createItemInfo(-1, info.rewardId, 1);
					if (item != null)
						grade = item.grade;
					if(gradeIcon != null)
					{
						// Grades 0 and 1 share one frame, grade 3 uses _4 and grade 4 uses _3, and
						// 5 or above uses _6. A negative grade leaves the sprite unchanged.
						if(grade == 0)
						{
							gradeIcon.spriteName = "Common_IconSlot_1";
						}
						else if(grade == 1)
						{
							gradeIcon.spriteName = "Common_IconSlot_1";
						}
						else if(grade == 2)
						{
							gradeIcon.spriteName = "Common_IconSlot_2";
						}
						else if(grade == 3)
						{
							gradeIcon.spriteName = "Common_IconSlot_4";
						}
						else if(grade == 4)
						{
							gradeIcon.spriteName = "Common_IconSlot_3";
						}
						else if(grade >= 5)
						{
							gradeIcon.spriteName = "Common_IconSlot_6";
						}
					}
				}
				iconRewards[rewardIndex].gameObject.SetActive(true);
			}
		}
		if (labelNum != null)
		{
			labelNum.gameObject.SetActive(false);
			if (info.rewardType == "item")
			{
				labelNum.text = info.rewardNum.ToString();
				labelNum.gameObject.SetActive(true);
			}
		}
	}
}
