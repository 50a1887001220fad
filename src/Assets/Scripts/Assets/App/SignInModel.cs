using Core;

/// <summary>
/// One entry of a month's sign-in list. RefreshSignInGrid uses list position, not day, to decide
/// rewarded and today.
/// </summary>
public class SignInRewardInfo
{
    public int          day;        //签到天数
    public string       rewardType; //奖励类型
    public int          rewardId;   //奖励Id
    public int          rewardNum;  //奖励数量
    public int          vip;        //vip
    public int          vipTimes;   //vip奖励倍数
}
