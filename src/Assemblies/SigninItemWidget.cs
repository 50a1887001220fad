/*
 * Fills one daily sign-in reward cell from a SignInRewardInfo and plays the claim stamp effect.
 * Set chooses a label text and one icon from iconRewards by reward type, shows the count only for
 * items, and turns on the today or claimed effects; PlayStampAnimation later runs a coroutine that
 * waits for the claim particles to finish before calling back.
 */
using UnityEngine;
using System.Collections;

public class SigninItemWidget : MonoBehaviour
{
	public UILabel labelDay; //第N天
	public UILabel labelName;//描述
	public UILabel labelNum;//数量
	public UISprite needVipSpr;//Vip等级 sprintName:v0~v5
	public UISprite dikuangSpr;// 地筐
	public UISprite gradeIcon;
	public UISprite[] iconRewards;
	public GameObject effectToday;
	public GameObject effectGet;

	public delegate void PlayStampAnimationCallback();

	
	/// <summary>
	/// today and get only switch effects on; nothing here turns a previously shown effect off, so a
	/// reused cell keeps them.
	/// </summary>
	public void Set(SignInRewardInfo info, bool today, bool get)
	{
		if(labelDay != null)
		{
			labelDay.text = info.day.ToString();
		}

		if(needVipSpr != null)
		{
			if(info.vip == 0)
			{
				needVipSpr.gameObject.SetActive(false);
			}
			else
			{
                needVipSpr.gameObject.SetActive(true);
                // For example vip 3 selects sprite "v3"; vip 0 hides the sprite.
                needVipSpr.spriteName = string.Format("v{0}", info.vip);
			}
		}
		if(labelName != null)
		{
			// idx picks the icon slot; energy and any unlisted type use slot 0, and an unlisted
			// type also leaves the description empty.
			int idx=0;
            string desc = string.Empty;
            if (info.rewardType == "energy")
            {
                idx = 0;
                desc = string.Format(Localizer.LT("code.dailyrewarditemwidget.cs.1"), info.rewardNum);
            }
            if (info.rewardType == "gold")
            {
                idx = 2;
                desc = string.Format(Localizer.LT("code.dailyrewarditemwidget.cs.4"), info.rewardNum);
            }
            if (info.rewardType == "crystal")
            {
                idx = 3;
                desc = string.Format(Localizer.LT("code.dailyrewarditemwidget.cs.5"), info.rewardNum);
            }
            if (info.rewardType == "honorPoint")
            {
                idx = 4;
                desc = string.Format(Localizer.LT("code.dailyrewarditemwidget.cs.6"), info.rewardNum);
            }
            if (info.rewardType == "item")
            {
                // Treasures, soul stones and runes use slot 6 and show the frame sprite; other
                // items use slot 5 and hide it. Item rewards get no description text, their count
                // goes on labelNum below.
                if (Core.ItemTypeUtil.isTreasure(info.rewardId) || Core.ItemTypeUtil.isSoulStone(info.rewardId) || Core.ItemTypeUtil.isRune(info.rewardId))
                {
                    idx = 6;
                    dikuangSpr.gameObject.SetActive(true);
                }
                else
                {
                    idx = 5;
                    dikuangSpr.gameObject.SetActive(false);
                }
            }
            if (info.rewardType == "monster")
            {
                // One monster or fewer uses slot 7 and more uses slot 8; the text shows rewardNum
                // + 1, so rewardNum 2 reads as 3.
                if (info.rewardNum <= 1)
                {
                    idx = 7;
                }
                else
                {
                    idx = 8;
                }
				desc = string.Format(Localizer.LT("code.dailyrewarditemwidget.cs.7"), info.rewardNum + 1);
			}
            labelName.text = desc;
            // Only the chosen slot is activated; other slots in iconRewards are left as they were,
            // and an idx beyond the array length throws.
            if (iconRewards[idx] != null)
            {
                if (info.rewardType == "item")
                {
					iconRewards[idx].spriteName = ItemIconWidget.GetItemSpriteName(info.rewardId);

                    int grade = 0;
                    Core.ItemInfo item = Core.BalanceManager.getItemTable().createItemInfo(-1, info.rewardId, 1);
                    if (item != null)
                    {
                        grade = item.grade;
                    }
                    if (gradeIcon != null)
                    {
                        // Grades 0 and 1 share slot 1, grade 3 maps to slot 4 and grade 4 to slot
                        // 3, 5 and above to slot 6; a negative grade leaves the sprite unchanged.
                        if (grade == 0)
                        {
                            gradeIcon.spriteName = "Common_IconSlot_1";
                        }
                        else if (grade == 1)
                        {
                            gradeIcon.spriteName = "Common_IconSlot_1";
                        }
                        else if (grade == 2)
                        {
                            gradeIcon.spriteName = "Common_IconSlot_2";
                        }
                        else if (grade == 3)
                        {
                            gradeIcon.spriteName = "Common_IconSlot_4";
                        }
                        else if (grade == 4)
                        {
                            gradeIcon.spriteName = "Common_IconSlot_3";
                        }
                        else if (grade >= 5)
                        {
                            gradeIcon.spriteName = "Common_IconSlot_6";
                        }
                    }
                }

                iconRewards[idx].gameObject.SetActive(true);
            }
        }
		if(labelNum != null)
		{
			labelNum.gameObject.SetActive(false);
			if(info.rewardType=="item")
			{
            	labelNum.text = info.rewardNum.ToString();
				labelNum.gameObject.SetActive(true);
			}
		}
		
				
		if(effectToday != null && today)
		{
			effectToday.SetActive(true);
		}
		
        if (effectGet != null && get)
        {
            // 打开即领取. 
            effectGet.SetActive(true);
            // 用上原动画的 scale tween 来做动画. 
            TweenScale script = effectGet.GetComponent<TweenScale>();
            if (script != null)
            {
                // A zero-length tween snaps the stamp straight to its end scale, and stopping the
                // particles shows an already-claimed day as a still stamp without the burst.
                TweenScale.Begin(effectGet, 0.0f, script.to);
            }
            ParticleSystem[] particles = effectGet.GetComponentsInChildren<ParticleSystem>(true);
            foreach (ParticleSystem particle in particles)
            {
                particle.Stop();
            }
        }
	}

    public void PlayStampAnimation(PlayStampAnimationCallback callback)
    {
        StartCoroutine(PlayStampAnimationCoroutine(callback));
    }
    
    /// <summary>
    /// Runs on this component, so disabling or destroying its GameObject stops the coroutine and
    /// the callback never fires.
    /// </summary>
    IEnumerator PlayStampAnimationCoroutine(PlayStampAnimationCallback callback)
    {
        if (effectToday != null)
        {
            effectToday.SetActive(false);
        }

        if (effectGet != null)
        {
            UISoundPack.Instance.PlaySound(UISoundType.DailyReward, false, 0, 0.0f);
            effectGet.SetActive(true);
            // should wait some frame for active effect. 
            yield return null;
            // wait until all particle die. 
            ParticleSystem[] particleSystems = effectGet.GetComponentsInChildren<ParticleSystem>(true);
            // Polled once per frame until no particle system under effectGet reports IsAlive.
            while (true)
            {
                bool stillAlive = false;
                foreach (ParticleSystem particleSystem in particleSystems)
                {
                    if (particleSystem.IsAlive())
                    {
                        stillAlive = true;
                        break;
                    }
                }
                if (stillAlive)
                {
                    yield return null;
                    continue;
                }
                else
                {
                    break;
                }
            }
        }

        // Called even when effectGet is null; a null callback throws here.
        callback.Invoke();
    }

}
