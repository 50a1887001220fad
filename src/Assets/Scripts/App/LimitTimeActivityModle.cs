/*
 * Holds one limited-time activity; new instances start at state -3, which ActivityPanel skips when
 * building widgets.
 */
using System.Collections.Generic;

public class LimitTimeActivity
{
    public int activityId;
    public string type;
    public int condition;
    public List<LoginActivityRewardItem> rewardList;
	public int state;
	public bool isReceieve;

	public LimitTimeActivity()
	{
		state = -3;
		rewardList = new List<LoginActivityRewardItem>();
	}
}
