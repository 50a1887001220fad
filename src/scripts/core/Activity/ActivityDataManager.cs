/*
 * Holds the activity tables parsed from the Activity_Zenvalor data: sign-in rewards keyed by
 * month, consecutive-login rewards and time-limited activities. The instance from GetInstance
 * parses everything once in its constructor through API.Instance.loadServerActivityInfo, so the
 * extracted data must be in place before first access. After that the collections stay in memory,
 * and only their received and state flags change, through the Update and Reset methods.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Core;
using LitJson;

public class ActivityDataManager {

    private static ActivityDataManager _instance;

    public Dictionary<int, List<SignInRewardInfo>> signInRewards = new Dictionary<int, List<SignInRewardInfo>>();
    public List<LoginActivityReward> loginRewards = new List<LoginActivityReward>();
    public List<LimitTimeActivity> limitTimeActivityList = new List<LimitTimeActivity>();

    public ActivityDataManager()
    {
        LoadActivityData();
    }

    /// <summary>
    /// If the constructor throws, _instance stays null and the next call tries the whole load
    /// again.
    /// </summary>
    public static ActivityDataManager GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ActivityDataManager();
        }
        return _instance;
    }

    private void LoadActivityData()
    {
        string activityData = API.Instance.loadServerActivityInfo();
        JsonData data = JsonMapper.ToObject(activityData);
        // Each section is read with OptArray and null-checked, so a missing section leaves its
        // collection empty.
        InitSigninData(data.OptArray("signInReward"));
        InitLoginRewardData(data.OptArray("loginReward"));
        InitLimittimeRewardData(data.OptArray("limitTimeActivity"));
    }

    // 初始化签到
    private void InitSigninData(JsonData datalist)
    {
        if (datalist != null)
        {
            for (int i = 0, totalCount = datalist.Count; i < totalCount; ++i)
            {
                int month = datalist[i].OptInt("month");
                List<SignInRewardInfo> rewardList = CreateSignInRewardList(datalist[i].OptArray("reward"));
                // Dictionary.Add throws on a repeated month, which aborts the whole load. A month
                // maps to null if its entry has no reward array.
                signInRewards.Add(month, rewardList);
            }
        }
    }

    /// <summary>
    /// Returns null both for a month that was never loaded and for a month whose reward array was
    /// absent, so callers must check for null.
    /// </summary>
    public List<SignInRewardInfo> FindSignInRewardList(int month)
    {
        if (signInRewards.ContainsKey(month))
        {
            return signInRewards[month];
        }
        return null;
    }

    private List<SignInRewardInfo> CreateSignInRewardList(JsonData datalist)
    {
        if (datalist == null)
        {
            return null;
        }
        // One SignInRewardInfo per array element, kept in array order.
        List<SignInRewardInfo> rewardList = new List<SignInRewardInfo>();
        for (int i = 0, totalCount = datalist.Count; i < totalCount; ++i)
        {
            SignInRewardInfo info = new SignInRewardInfo();
            info.day = datalist[i].OptInt("day");
            info.rewardType = datalist[i].OptString("rewardType");
            info.rewardId = datalist[i].OptInt("rewardId");
            info.rewardNum = datalist[i].OptInt("rewardNum");
            info.vip = datalist[i].OptInt("vip");
            info.vipTimes = datalist[i].OptInt("vipTimes");

            rewardList.Add(info);
        }
        return rewardList;
    }

    // 初始化连续登陆奖励
    private void InitLoginRewardData(JsonData datalist)
    {
        if (datalist != null)
        {
            for (int i = 0, totalCount = datalist.Count; i < totalCount; ++i)
            {
                // Entries are kept in array order, which is the index UpdateLoginRewardState uses.
                // An entry without a reward array is still added, with nothing put in its
                // rewardList.
                LoginActivityReward reward = new LoginActivityReward();
                reward.loginDay = datalist[i].OptInt("loginDay");
                JsonData rewardlist = datalist[i].OptArray("reward");
                if (rewardlist != null)
                {
                    for (int j = 0, rewardcount = rewardlist.Count; j < rewardcount; ++j)
                    {
                        LoginActivityRewardItem item = new LoginActivityRewardItem();
                        item.rewardType = rewardlist[j].OptString("rewardType");
                        item.rewardId = rewardlist[j].OptInt("rewardId");
                        item.rewardNum = rewardlist[j].OptInt("rewardNum");

                        reward.rewardList.Add(item);
                    }
                }
                loginRewards.Add(reward);
            }
        }
    }

    // 初始化限时活动
    private void InitLimittimeRewardData(JsonData datalist)
    {
        if (datalist != null)
        {
            for (int i = 0, totalCount = datalist.Count; i < totalCount; ++i)
            {
                // Limit-time rewards reuse LoginActivityRewardItem and read the same three fields
                // per reward.
                LimitTimeActivity limitTime = new LimitTimeActivity();
                limitTime.activityId = datalist[i].OptInt("activityId");
                limitTime.type = datalist[i].OptString("type");
                limitTime.condition = datalist[i].OptInt("condition");
                JsonData reward = datalist[i].OptArray("reward");
                if (reward != null)
                {
                    for (int j = 0, rewardcount = reward.Count; j < rewardcount; ++j)
                    {
                        LoginActivityRewardItem item = new LoginActivityRewardItem();
                        item.rewardType = reward[j].OptString("rewardType");
                        item.rewardId = reward[j].OptInt("rewardId");
                        item.rewardNum = reward[j].OptInt("rewardNum");
                        limitTime.rewardList.Add(item);
                    }
                }
                limitTimeActivityList.Add(limitTime);
            }
        }
    }

    public void UpdateLoginRewardState(int index, bool isRecieve)
    {
        // Out-of-range indices are ignored: with 7 login rewards, index 7 or -1 changes nothing.
        if (index < 0 || index >= loginRewards.Count)
        {
            return;
        }
        loginRewards[index].isRecieve = isRecieve;
    }

    public void ResetAllLoginRewardState()
    {
        if (loginRewards != null)
        {
            for (int i = 0, totalCount = loginRewards.Count; i < totalCount; ++i)
            {
                loginRewards[i].isRecieve = false;
            }
        }
    }

    public void UpdateLimitTimeActivityState(int id, int state)
    {
        // Linear search by activityId. Only the first match is updated, and an unknown id changes
        // nothing.
        for (int i = 0; i < limitTimeActivityList.Count; i++)
        {
            LimitTimeActivity limitTimeActivity = limitTimeActivityList[i];
            if (limitTimeActivity.activityId == id)
            {
                limitTimeActivity.state = state;
                break;
            }
        }
    }

    public void ResetAllLimitTimeActivityState()
    {
        if (limitTimeActivityList != null)
        {
            for (int i = 0; i < limitTimeActivityList.Count; i++)
            {
                LimitTimeActivity limitTimeActivity = limitTimeActivityList[i];
                // Every activity gets the same value, -3, whatever its previous state.
                limitTimeActivity.state = -3;
            }
        }
    }

}
