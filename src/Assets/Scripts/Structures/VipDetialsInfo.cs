/// <summary>
/// Plain data holders for one VIP level row and its reward parts, which VipDetialsData fills from
/// JSON. Their constructors set every number to 0 and strings to empty. VipRewardInfo also creates
/// its two lists up front, so the parser can append to them, while the nested reward objects in
/// VipDetialsInfo start as null.
/// </summary>
public class VipDetialsInfo
{
    public int id;
    public int vipLevel;
    public int needExp;
    public int storeRefreshTimes;
    public int reviveTimes;
    public int energyBuyTimes;
    public int goldBuyTimes;
    public int useClearCardOnce;
    public int useClearCardTenTimes;
    public int energyAdded;
    public int remodelPoint;
    public int friendMax;
    public int climbingTower;
    /// <summary>
    /// A single VipRewardInfo object, not a list. It stays null until set from the "vipRewardList"
    /// JSON value.
    /// </summary>
    public VipRewardInfo vipRewardList;
    public VipGiftEveryDay vipGiftEveryDay;
    public string desc;
    public VipDetialsInfo()
    {
        id = 0;
        vipLevel = 0;
        needExp = 0;
        storeRefreshTimes = 0;
        reviveTimes = 0;
        energyBuyTimes = 0;
        goldBuyTimes = 0;
        useClearCardOnce = 0;
        useClearCardTenTimes = 0;
        energyAdded = 0;
        remodelPoint = 0;
        friendMax = 0;
        climbingTower = 0;
        vipRewardList = null;
        vipGiftEveryDay = null;
        desc = string.Empty;
    }
}
public class VipRewardInfo
{
    public int gold;
    public int crystal;
    public int clearCard;
    public int energy;
    /// <summary>
    /// Created empty by the constructor, so code that only appends never needs to check for null.
    /// </summary>
    public System.Collections.Generic.List<VipItemReward> itemRewards;
    public System.Collections.Generic.List<VipMonsterReward> monsterRewards;
    public VipRewardInfo()
    {
        gold = 0;
        crystal = 0;
        clearCard = 0;
        energy = 0;
        itemRewards = new System.Collections.Generic.List<VipItemReward>();
        monsterRewards = new System.Collections.Generic.List<VipMonsterReward>();
    }
}
public class VipItemReward
{
    public int itemType;
    public int itemNum;
    public VipItemReward()
    {
        itemType = 0;
        itemNum = 0;
    }
}
public class VipMonsterReward
{
    public int raceType;
    public VipMonsterReward()
    {
        raceType = 0;
    }
}
public class VipGiftEveryDay
{
    public int clearCard;
    public VipGiftEveryDay()
    {
        clearCard = 0;
    }
}
