/*
 * Shows one login-reward day. A received day shows the stamp. Otherwise the claim button appears
 * once ActivityPanel.Instance.loginDay reaches this day, and a link button appears before that.
 * Set needs the panel instance to exist. A click sends this day to the panel, which calls
 * UpdateState after a successful claim.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoginActivityRewardWidget : MonoBehaviour {
	public UIGrid     rewardGrid;
	public UISprite   receievedSpr;
	public GameObject getBtn;
	public GameObject getLinkBtn;
	public GameObject rewardItemPrefab;
	public UISprite   theDaySpr;
	
	private int loginDays;
	public void Set(LoginActivityReward rewardInfo)
	{
		loginDays = rewardInfo.loginDay;
		if(rewardInfo.isRecieve)
		{
			receievedSpr.gameObject.SetActive(true);
			getBtn.SetActive(false);
			getLinkBtn.SetActive(false);
		}
		else
		{
			receievedSpr.gameObject.SetActive(false);
			// Example: with loginDay 3, days 1-3 are claimable and day 4 shows the link.
			if(ActivityPanel.Instance.loginDay >= loginDays)
			{
				getBtn.SetActive(true);
				getLinkBtn.SetActive(false);
			}
			else
			{
				getBtn.SetActive(false);
				getLinkBtn.SetActive(true);
			}
		}
		
		if(theDaySpr != null)
		{
			// The day sprite is "d" plus the day number, e.g. "d4".
			theDaySpr.spriteName = string.Format("d{0}",loginDays);
		}
		

		UnityHelper.DestroyAllChilds(rewardGrid.gameObject);
		List<LoginActivityRewardItem> loginActReward = rewardInfo.rewardList;
        if (loginActReward != null)
		{			
			for (int i=0;i<loginActReward.Count;++i)
			{
                GameObject item = GameObject.Instantiate(rewardItemPrefab) as GameObject;
                item.transform.parent = rewardGrid.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = 0.68f * Vector3.one;
				ActivityRewardWidget rewardWidget = item.GetComponent<ActivityRewardWidget>();
				rewardWidget.Set (loginActReward[i]);
			}
		}
        rewardGrid.repositionNow = true;
	}
	
	void OnClickRewardBtn()
	{
		ActivityPanel.Instance.RequestReceiveLoginReward(this,loginDays);
	}
	
	/// <summary>
	/// Toggles only the stamp and claim button; getLinkBtn is left as it was.
	/// </summary>
	public void UpdateState(bool isReceieved)
	{
		if(isReceieved)
		{
			receievedSpr.gameObject.SetActive(true);
			getBtn.SetActive(false);
		}
		else
		{
			receievedSpr.gameObject.SetActive(false);
			getBtn.SetActive(true);
		}
	}
}
