/*
 * Runs a tabbed activity window. Show loads the panel, registers it as the static instance and
 * asks the server which activity types are active. That list decides which tab buttons appear and
 * which type opens first. Each type's details come back through one shared callback, which stores
 * that type's fields and rebuilds its grid from ActivityDataManager. Login and limited-time
 * widgets call back through Instance to claim rewards, and the replies update session values, mail
 * and the widget. Close clears the instance and destroys the panel, so widgets must not use
 * Instance after that.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;
using Core;

public class ActivityPanel : MonoBehaviour {
    /// <summary>
    /// Set only in ShowWindow and cleared in Close, so it is null before Show and after Close.
    /// </summary>
    private static ActivityPanel instance;
    public static ActivityPanel Instance
    {
        get { return instance; }
    }

    public GameObject signinContainer;
    public GameObject chargeContainer;
    public GameObject loginContainer;
    public GameObject limittimeContainer;
    public GameObject specialContainer;

    public GameObject signInBtn;
    public GameObject signInBtnLink;
    /// <summary>
    /// Indexed by the integer value of ActivityType in RefreshActivityTabs, so button order must
    /// match the enum: 0 sign-in, 1 charge, 2 login, 3 limited-time.
    /// </summary>
    public GameObject[] activityBtns;
    public UIGrid activityTabsGrid;
    public UIGrid signInRewardGrid;
    public UIGrid loginRewardGrid;
    public UIGrid limitTimeGrid;
	public GameObject signinItemPrefab;
	public GameObject loginActivityPrefab;
    public GameObject limitTimeActivityPrefab;
	public UILabel  signInDaysText;
	
	private List<string> activityList;
	
	/// <summary>
	/// Member names are sent to the server as strings by GetCurrentTypeDetail and parsed back from
	/// the server list by GetAllActivityEntry. Renaming a member changes what is sent and parsed,
	/// and the numeric values double as activityBtns indexes.
	/// </summary>
	public enum ActivityType
	{
		signInReward = 0,	//签到
		chargeReward,		//充值
		loginReward,		//登陆豪礼
		limitTimeActivity,	//限时活动
		specialActivity,	//特别活动
		NONE
	}
	
	private ActivityType curType = ActivityType.signInReward;	
	/// <summary>
	/// Public because LoginActivityRewardWidget.Set reads it through Instance to decide whether a
	/// day is claimable. The login callback stores it before RefreshLoginGrid builds those widgets.
	/// </summary>
	public int  loginDay;
	private List<int> receivedRewardDays;
	
	
	/// <summary>
	/// Days signed in this month as the server reports them; RefreshSignInGrid derives rewarded
	/// slots and today's slot from it.
	/// </summary>
	private int loginTimes;
	private int curMonth;
    private bool isReceivedSingInReward;
	private bool isVipReceivedSignInReward;
	/// <summary>
	/// Found by RefreshSignInGrid; RequestSignInReward plays its stamp animation, so a sign-in
	/// refresh must have set it first. ShowWindow resets it to null.
	/// </summary>
	private SigninItemWidget todayWidget;
	private bool firstCharge;
	
	/// <summary>
	/// Per-activity id and state from the server; ChangeLimitTimeActivityState edits entries in
	/// place after a claim.
	/// </summary>
	private List<LimitTimeActivityElemSchema> limitTimeServerDatas;	
	
	/// <summary>
	/// Loads the prefab by path, parents it to the UI camera, resets local position and scale, then
	/// starts the server requests through ShowWindow.
	/// </summary>
	public static void Show()
	{
		GameObject prefab = ResourceManager.LoadByPath("Ui/_Prefab/Activity/ActivityPanel");	
		ActivityPanel acPanel = prefab.GetComponent<ActivityPanel>();
		UIUtil.AttachToCamera(prefab);
		prefab.transform.localPosition = Vector3.zero;
		prefab.transform.localScale = Vector3.one;
		acPanel.ShowWindow();
	}

	private void ShowWindow ()
	{
		// Assigned before any request, so callbacks and the child widgets built later can reach
		// this panel.
		instance = this;
		todayWidget = null;		
		GetAllActivityEntry();		
	}
	
	void Awake()
	{		
		// Tabs stay hidden until RefreshActivityTabs receives a server list.
		activityTabsGrid.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Each tab switch sets curType, shows only its own container and hides the other four.
	/// </summary>
	void ChangeToDailyReward()
	{
		curType = ActivityPanel.ActivityType.signInReward;
		signinContainer.SetActive(true);
		chargeContainer.SetActive(false);
		loginContainer.SetActive(false);
		limittimeContainer.SetActive(false);
		specialContainer.SetActive(false);
		GetCurrentTypeDetail();
	}
	
	/// <summary>
	/// Unlike the other tab switches, this one sends no detail request, so firstCharge is not
	/// refreshed here.
	/// </summary>
	void ChangeToRecharge()
	{
		curType = ActivityPanel.ActivityType.chargeReward;
		signinContainer.SetActive(false);
		chargeContainer.SetActive(true);
		loginContainer.SetActive(false);
		limittimeContainer.SetActive(false);
		specialContainer.SetActive(false);
	}
	
	void ChangeToLoginReward()
	{
		curType = ActivityPanel.ActivityType.loginReward;
		signinContainer.SetActive(false);
		chargeContainer.SetActive(false);
		loginContainer.SetActive(true);
		limittimeContainer.SetActive(false);
		specialContainer.SetActive(false);
		GetCurrentTypeDetail();
	}
	
	/// <summary>
	/// Selects limitTimeActivity as the current type.
	/// </summary>
	void ChangeToAciheveMent()
	{
		curType = ActivityPanel.ActivityType.limitTimeActivity;
		signinContainer.SetActive(false);
		chargeContainer.SetActive(false);
		loginContainer.SetActive(false);
		limittimeContainer.SetActive(true);
		specialContainer.SetActive(false);
		GetCurrentTypeDetail();
	}

    void OnClickRechargeBtn()
    {
        this.Close();
        CashStoreWindow.Show(null, CashStoreWindow.ViewType.Crystal);
    }
    void OnClickBuyBtn()
    {
        this.Close();
        CashStoreWindow.Show(null, CashStoreWindow.ViewType.Crystal);
    }
    
    public void Close()
    {
        instance = null;
        UnityEngine.Object.DestroyObject(this.gameObject);
    }

	/// <summary>
	/// Sends the enum name of curType as the request key. The callback reads curType when the reply
	/// arrives, so the fields it parses follow whichever type is current at that moment. A non-OK
	/// reply returns false and changes no state.
	/// </summary>
	void GetCurrentTypeDetail()
	{
		string curTypeStr = Enum.GetName(typeof(ActivityPanel.ActivityType),curType);
		GameRequestCallback gcb = new GameRequestCallback((ResponseType repsonseType, JsonData data) => {
			if (repsonseType == ResponseType.OK) {	
				switch (curType) {
					case ActivityPanel.ActivityType.signInReward:
						loginTimes = data.OptInt("loginTimes", 0);
						curMonth = data.OptInt("month", 0);
						isReceivedSingInReward = data.OptBool("isReceivedSignInReward", false);
						isVipReceivedSignInReward = data.OptBool("isVipReceivedSignInReward", false);
						RefreshSignInGrid();
					break;
					
					case ActivityPanel.ActivityType.chargeReward:
						firstCharge = data.OptBool("firstCharge",false);
					break;
				
					case ActivityPanel.ActivityType.loginReward:
						loginDay = data.OptInt("loginDay",0);
						// Days are sorted ascending; RefreshLoginGrid treats each as 1-based and
						// subtracts one for the index.
						receivedRewardDays = Serialize.deserializeListFromJson<int>(data["receivedRewardDay"]);
						receivedRewardDays.Sort();
						RefreshLoginGrid();
					break;
					
					case ActivityPanel.ActivityType.limitTimeActivity:
						limitTimeServerDatas = Serialize.deserializeListFromJson<LimitTimeActivityElemSchema>(data["datas"]);
						RefreshLimitTimeActivityGrid();
					break;
					
					case ActivityPanel.ActivityType.specialActivity:
					break;
				}
				return true;
			} else{
				return false;
			}
		});
		GameClient.Instance.GetActivityDetailInfo(curTypeStr,gcb);
	}
	
	void GetAllActivityEntry()
	{
		GameRequestCallback gcb = new GameRequestCallback((ResponseType repsonseType, JsonData data) => {
			if (repsonseType == ResponseType.OK) {
				// Example: a list of ["loginReward", "signInReward"] shows both tabs and opens
				// loginReward, because the first entry wins. Enum.Parse throws on a name outside
				// ActivityType. A null or empty list keeps curType at signInReward and sends no
				// detail request.
				activityList = Serialize.deserializeListFromJson<string>(data["activityList"]);
				RefreshActivityTabs();
				if(activityList!=null && activityList.Count>0)
				{
					curType = (ActivityType)Enum.Parse(typeof(ActivityPanel.ActivityType), activityList[0]);
					GetCurrentTypeDetail();
				}
				return true;
			} else {
				return false;
			}
		});
		GameClient.Instance.GetAllActivityEntry(gcb);
	}
	
	void RefreshActivityTabs()
	{
		// Every button is hidden first and then re-enabled per entry. Unknown names are ignored,
		// and specialActivity never gets a button.
		for (int i=0;i<activityBtns.Length;i++)
		{
			activityBtns[i].SetActive(false);
		}
		if(activityList != null)
		{
			for (int i=0;i<activityList.Count;i++)
			{
				
				if(activityList[i] == "signInReward")
				{
					activityBtns[(int)ActivityType.signInReward].SetActive(true);	
				}
				else if(activityList[i] == "chargeReward")
				{
					activityBtns[(int)ActivityType.chargeReward].SetActive(true);
				}
				else if(activityList[i] == "loginReward")
				{
					activityBtns[(int)ActivityType.loginReward].SetActive(true);
				}
				else if(activityList[i] == "limitTimeActivity")
				{
					activityBtns[(int)ActivityType.limitTimeActivity].SetActive(true);
				}
				else if(activityList[i] == "specialActivity")
				{
				}
			}
			// The grid is shown only when a list arrived, but reposition is requested either way.
			activityTabsGrid.gameObject.SetActive(true);
		}
		activityTabsGrid.repositionNow = true;
	}
	
	/// <summary>
	/// Rebuilds one widget per reward of curMonth. A slot is rewarded when its index is below
	/// loginTimes. Today's slot is the last rewarded one if today's reward is already taken,
	/// otherwise the next one. Example: with loginTimes 3 and the reward taken, slots 0-2 are
	/// rewarded and today is 2. If it is not taken, today is 3 and unrewarded.
	/// </summary>
	void RefreshSignInGrid()
	{
		UnityHelper.DestroyAllChilds(signInRewardGrid.gameObject);
        List<SignInRewardInfo> rewardInfoList = ActivityDataManager.GetInstance().FindSignInRewardList(curMonth);
        if (rewardInfoList != null)
		{
            for (int i = 0; i < rewardInfoList.Count; ++i)
			{
                GameObject itemObj = GameObject.Instantiate(signinItemPrefab) as GameObject;
                itemObj.transform.parent = signInRewardGrid.transform;
                itemObj.transform.localPosition = Vector3.zero;
                itemObj.transform.localRotation = Quaternion.identity;
                itemObj.transform.localScale = 0.88f * Vector3.one;
                SigninItemWidget widget = itemObj.GetComponent<SigninItemWidget>();
                bool rewarded = loginTimes > i;
				bool today  = false;
				if(isReceivedSingInReward)
				{
					if(loginTimes - 1 == i)
						today = true;
				}
				else {
					if(loginTimes == i)
						today = true;
				}
                widget.Set(rewardInfoList[i], today, rewarded);
				if(today)
					todayWidget = widget;
			}
		}
        signInRewardGrid.repositionNow = true;
		signInDaysText.text = string.Format("已签到[FFFF00]{0}天[-]", loginTimes);
		// The sign-in button is swapped for the link only when both the normal and the VIP reward
		// for today are taken.
		if(isVipReceivedSignInReward && isReceivedSingInReward)
		{
			signInBtn.SetActive(false);
			signInBtnLink.SetActive(true);
		}
		else
		{
			signInBtn.SetActive(true);
			signInBtnLink.SetActive(false);
		}
    }
	
	void RefreshLoginGrid()
	{
		// State is reset first and then marked from the server days, so a day missing from the
		// reply ends up unreceived. Server day 1 maps to index 0.
		ActivityDataManager.GetInstance().ResetAllLoginRewardState();
		if(receivedRewardDays != null)
		{
			for (int i=0;i<receivedRewardDays.Count;i++)
			{
				ActivityDataManager.GetInstance().UpdateLoginRewardState(receivedRewardDays[i]-1, true);
			}
		}
		
		UnityHelper.DestroyAllChilds(loginRewardGrid.gameObject);
        List<LoginActivityReward> rewardList = ActivityDataManager.GetInstance().loginRewards;
        if (rewardList != null)
		{
            for (int i = 0; i < rewardList.Count; ++i)
			{
                GameObject itemObj = GameObject.Instantiate(loginActivityPrefab) as GameObject;
                itemObj.transform.parent = loginRewardGrid.transform;
                itemObj.transform.localPosition = Vector3.zero;
                itemObj.transform.localRotation = Quaternion.identity;
                itemObj.transform.localScale = Vector3.one;
                LoginActivityRewardWidget widget = itemObj.GetComponent<LoginActivityRewardWidget>();
				widget.Set(rewardList[i]);
			}
		}
        loginRewardGrid.repositionNow = true;
	}

	void RefreshLimitTimeActivityGrid()
	{
		// Server states are applied to the shared list by id before widgets are built.
		ActivityDataManager.GetInstance().ResetAllLimitTimeActivityState();
		if(limitTimeServerDatas != null)
		{
			for (int i=0;i<limitTimeServerDatas.Count;i++)
			{
				LimitTimeActivityElemSchema activityElem = limitTimeServerDatas[i];
				ActivityDataManager.GetInstance().UpdateLimitTimeActivityState(activityElem.id, activityElem.state);
			}
		}
		
		UnityHelper.DestroyAllChilds(limitTimeGrid.gameObject);
		List<LimitTimeActivity> limitTimeList = ActivityDataManager.GetInstance().limitTimeActivityList;
        if (limitTimeList != null)
		{
            for (int i = 0; i < limitTimeList.Count; ++i)
			{
				// Entries still at state -3, the LimitTimeActivity default, get no widget.
				if(limitTimeList[i].state == -3) continue;
                GameObject itemObj = GameObject.Instantiate(limitTimeActivityPrefab) as GameObject;
                itemObj.transform.parent = limitTimeGrid.transform;
                itemObj.transform.localPosition = Vector3.zero;
                itemObj.transform.localRotation = Quaternion.identity;
                itemObj.transform.localScale = Vector3.one;
                LimitTimeActivityWidget widget = itemObj.GetComponent<LimitTimeActivityWidget>();
				widget.Set(limitTimeList[i]);
			}
		}
        limitTimeGrid.repositionNow = true;		
    }
	
	/// <summary>
	/// On OK, stores the new sign-in counters, then waits for the stamp animation on today's
	/// widget. The server sends absolute totals. Each gain is the total minus the session value,
	/// and only positive gains are written back and shown. Example: session gold 500 and reply gold
	/// 800 shows 300 and sets gold to 800. A missing field reads as 0, gives a negative gain and is
	/// skipped.
	/// </summary>
	void RequestSignInReward()
	{
		GameRequestCallback gcb = new GameRequestCallback((ResponseType repsonseType, JsonData data) => {
			if (repsonseType == ResponseType.OK) {
				loginTimes = data.OptInt("loginTimes",0);
				curMonth = data.OptInt("month", 0);
				isReceivedSingInReward = data.OptBool("isReceivedSignInReward",false);
				isVipReceivedSignInReward = data.OptBool("isVipReceivedSignInReward",false);
				int newGold = data.OptInt("gold",0);
				int newCrystal = data.OptInt("crystal",0);
				int newHonorPoint = data.OptInt("honorPoint",0);
				int newEnergy = data.OptInt("energy",0);
				int itemType = data.OptInt("itemType",0);
				// The gains are computed when the animation finishes, against session values at
				// that time.
				todayWidget.PlayStampAnimation(delegate () {
					
					int newGold1 = newGold - Session.Instance.teamInfo.gold ;
					if(newGold1 > 0)
					{
						Session.Instance.teamInfo.gold = newGold;
						RewardWindow.Show_Gold(newGold1);
					}
					
					int newCrystal1 = newCrystal - Session.Instance.teamInfo.crystal ;
					if(newCrystal1 > 0)
					{
						Session.Instance.teamInfo.crystal = newCrystal;
						RewardWindow.Show_Crystal(newCrystal1);
					}
					
					int newHonorPoint1 = newHonorPoint - Session.Instance.teamInfo.honorPoint ;
                    if (newHonorPoint1 > 0)
					{
						Session.Instance.teamInfo.honorPoint = newHonorPoint;
						RewardWindow.Show_HonorPointToMail();
					}
					
					int newEnergy1 = newEnergy - Session.Instance.teamInfo.curEnergy ;
					if(newEnergy1 > 0)
					{
						Session.Instance.teamInfo.curEnergy = newEnergy;
						RewardWindow.Show_EnergyToMail();
					}
					
					if(itemType > 0)
					{
						RewardWindow.Show_ItemToMail(itemType);
					}
					
					if(data.Contains("monsterGrade"))
					{
						RewardWindow.Show_MonsterToMail(data.OptInt("monsterGrade",0));
					}
				});
							
				// Only the day count label is updated here; the sign-in grid is not rebuilt.
				signInDaysText.text = string.Format("已签到[FFFF00]{0}天[-]", loginTimes);
				MainScene.Instance.CheckMailNow();
				InfoBar.Refresh();
				return true;
			} else {
				return false;
			}	
		});
		GameClient.Instance.ReceiveSignInReward(gcb);
	}
	
	private LoginActivityRewardWidget curSelectLoginItem;
	/// <summary>
	/// The widget is kept in a shared field, so a second request before the first reply changes
	/// which widget the reply updates.
	/// </summary>
	public void RequestReceiveLoginReward(LoginActivityRewardWidget item, int loginDay)
	{
		curSelectLoginItem = item;
		GameRequestCallback gcb = new GameRequestCallback((ResponseType repsonseType, JsonData data) => {
			if (repsonseType == ResponseType.OK) {
				int receivedDay = data.OptInt("receiveDay",0);
				// Gold and crystal are written only when present, and as plain totals with no gain
				// shown, unlike the sign-in flow.
				if (data.Contains("gold"))
				{
					int newGold = data.OptInt("gold",0);
					Session.Instance.teamInfo.gold = newGold;
				}
				if (data.Contains("crystal"))
				{
					int newCrystal = data.OptInt("crystal",0);
					Session.Instance.teamInfo.crystal = newCrystal;
				}
				RewardWindow.Show_ItemToMail();
				curSelectLoginItem.UpdateState(true);
				MainScene.Instance.CheckMailNow();
				InfoBar.Refresh();
				return true;
			} else {
				return false;
			}	
		});
		GameClient.Instance.ReceiveLoginReward(loginDay,gcb);
	}
	
	private LimitTimeActivityWidget curSelectLimitItem;
	/// <summary>
	/// On OK, copies the server's new state into the cached list for the returned id, marks the
	/// stored widget as collected, and refreshes mail and the info bar.
	/// </summary>
	public void RequestReceiveLimitTimeActivity(LimitTimeActivityWidget item, int activityId)
	{
		curSelectLimitItem = item;
		GameRequestCallback gcb = new GameRequestCallback((ResponseType repsonseType, JsonData data) => {
			if (repsonseType == ResponseType.OK) {
				int receivedActivityId = data.OptInt("activityId",0);
				int state = data.OptInt("state",0);
				ChangeLimitTimeActivityState(receivedActivityId, state);
				curSelectLimitItem.ChangeGetState();
				RewardWindow.Show_ItemToMail();
				MainScene.Instance.CheckMailNow();
				InfoBar.Refresh();
				return true;
			} else {
				return false;
			}	
		});
		GameClient.Instance.ReceiveLimitTimeActivity(activityId,gcb);
	}
	
	/// <summary>
	/// Linear search by id over the cached list. Only the first match is updated, and an unknown id
	/// leaves the list unchanged.
	/// </summary>
	void ChangeLimitTimeActivityState(int activityId, int state)
	{
		if(limitTimeServerDatas != null && limitTimeServerDatas.Count>0)
		{
			for (int i = limitTimeServerDatas.Count,len=0;len<i;len++)
			{
				if(limitTimeServerDatas[len].id == activityId)
				{
					limitTimeServerDatas[len].state = state;
					break;
				}	
			}
		}
	}
}
