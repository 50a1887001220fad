/*
 * Data for the login reward schedule: each day number has its reward items (type, id, count) and a
 * received flag.
 */
using System.Collections.Generic;

public class LoginActivityReward
{
	public int   loginDay;
	public List<LoginActivityRewardItem> rewardList;
	public bool isRecieve;

	public LoginActivityReward()
	{
		loginDay = 0;
		rewardList = new List<LoginActivityRewardItem>();
		isRecieve = false;
	}
}


public class LoginActivityRewardItem
{
	public string rewardType;
	public int    rewardId;
	public int    rewardNum;
}
