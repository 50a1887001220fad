/*
 * Renders one limited-time activity row and routes its buttons back to ActivityPanel.Instance. Set
 * picks a title by activity type, then chooses buttons from the state value. At -1 the row shows
 * the collected mark and at -2 the claim button. Any other value is progress against condition,
 * with a link for continueLogin or a recharge button otherwise. It then rebuilds the reward cells
 * at 0.8 scale.
 */
using UnityEngine;
using Core;
using System.Collections.Generic;

public class LimitTimeActivityWidget : MonoBehaviour {
	public UILabel  itemTitle1;
	public UILabel  itemNum;
	public UIGrid   rewardGrid;
	public GameObject rewardItemPrefab;
	public GameObject chargeBtn; 
	public GameObject getBtn; 
	public GameObject getBtnLink;
	public UISprite getSpr;
	/// <summary>
	/// Kept from Set so the claim click can send it.
	/// </summary>
	private int activityId;

	public void Set(LimitTimeActivity activity)
	{
		activityId = activity.activityId;
		if(activity.type == "cumulativeRecharge")
		{
			itemTitle1.text = string.Format (Localizer.LT ("code.limittimeactivitywidget.cs1"), activity.condition);
			itemNum.text = string.Format("{0}/{1}",activity.state,activity.condition);
		}
		else if(activity.type == "continueLogin")
		{
			itemTitle1.text = string.Format(Localizer.LT("code.limittimeactivitywidget.cs2"),activity.condition);
			itemNum.text = string.Format("{0}/{1}",activity.state,activity.condition);
		}
		else if(activity.type == "continueRechargeDays")
		{
			itemTitle1.text = string.Format(Localizer.LT("code.limittimeactivitywidget.cs3"),activity.condition);
			itemNum.text = string.Format("{0}/{1}",activity.state,activity.condition);
		}
		
		// Example with condition 5: state 3 shows "3/5" and a progress button, state -2 shows
		// "5/5" with the claim button, and -1 shows "5/5" as collected.
		if(activity.state == -1)
		{
			getSpr.gameObject.SetActive(true);
			getBtn.SetActive(false);
			chargeBtn.SetActive(false);
			itemNum.text = string.Format("{0}/{1}",activity.condition,activity.condition);
		}
		else if(activity.state == -2)
		{
			getSpr.gameObject.SetActive(false);
			getBtn.SetActive(true);
			chargeBtn.SetActive(false);
			getBtnLink.SetActive(false);
			itemNum.text = string.Format("{0}/{1}",activity.condition,activity.condition);
		}
		else
		{
			getSpr.gameObject.SetActive(false);
			if(activity.type == "continueLogin")
			{
				getBtn.SetActive(false);
				chargeBtn.SetActive(false);
				getBtnLink.SetActive(true);
			}
			else
			{
				getBtn.SetActive(false);
				getBtnLink.SetActive(false);
				chargeBtn.SetActive(true);
			}
			itemNum.text = string.Format("{0}/{1}",activity.state,activity.condition);
		}
		
		UnityHelper.DestroyAllChilds(rewardGrid.gameObject);
		List<LoginActivityRewardItem> loginActReward = activity.rewardList;
        if (loginActReward != null)
		{			
			for (int i=0;i<loginActReward.Count;++i)
			{
                GameObject item = GameObject.Instantiate(rewardItemPrefab) as GameObject;
                item.transform.parent = rewardGrid.transform;
                item.transform.localPosition = Vector3.zero;
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = 0.8f * Vector3.one;
				ActivityRewardWidget rewardWidget = item.GetComponent<ActivityRewardWidget>();
				rewardWidget.Set (loginActReward[i]);
			}
		}
        rewardGrid.repositionNow = true;
	}
	
	void OnClickGetRewardBtn()
	{
		// The panel calls ChangeGetState on this widget after a successful claim.
		ActivityPanel.Instance.RequestReceiveLimitTimeActivity(this,activityId);
	}
	
	void OnClickChargeBtn()
	{
        // Closes the panel before opening the crystal store, as ActivityPanel.OnClickRechargeBtn
        // does.
        ActivityPanel.Instance.Close();
        CashStoreWindow.Show(null, CashStoreWindow.ViewType.Crystal);
	}
	
	/// <summary>
	/// Leaves getBtnLink unchanged.
	/// </summary>
	public void ChangeGetState()
	{
		getSpr.gameObject.SetActive(true);
		getBtn.SetActive(false);
		chargeBtn.SetActive(false);
	}
	
}
