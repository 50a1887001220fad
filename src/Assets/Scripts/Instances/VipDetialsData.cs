/// <summary>
/// User Vip数据(协议)
/// </summary>
public class VipDetialsData
{
    /// <summary>
    /// The constructor fetches and parses the VIP table straight away, so the first read of
    /// Instance is when the data gets loaded.
    /// </summary>
    public VipDetialsData()
    {
        InitVipDetialsData();
    }
    #region 单例
    /// <summary>
    /// Set once by the Instance getter. Nothing in this class resets it, so VipInfoList is filled
    /// once and then kept.
    /// </summary>
    static VipDetialsData _instance;

    public static VipDetialsData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new VipDetialsData();
            }
            return _instance;
        }
    }
    #endregion

    #region VipInfoList
    /// <summary>
    /// Filled only by InitVipDetialsData, in the order of the JSON array. The getter hands out this
    /// same list, so callers see, and can change, the shared table.
    /// </summary>
    System.Collections.Generic.List<VipDetialsInfo> _vipInfoList = new System.Collections.Generic.List<VipDetialsInfo>();
    public System.Collections.Generic.List<VipDetialsInfo> VipInfoList
    {
        get{ return _vipInfoList;}
    }
    #endregion

    /// <summary>
    /// Returns the first entry whose vipLevel equals level, searching in order. If two rows share a
    /// level, the first one wins. If no row matches, the result is null, so callers must check for
    /// it.
    /// </summary>
    public VipDetialsInfo FindVipDetialsInfo(int level)
    {
        for (int i = 0; i < VipInfoList.Count; i++)
        {
            if (level == VipInfoList[i].vipLevel)
            {
                return VipInfoList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Same lookup as FindVipDetialsInfo, but the level comes from the current team in Session.
    /// Returns null if the team's level has no row.
    /// </summary>
    public VipDetialsInfo FindCurVipDetialsInfo()
    {
        int level = Session.Instance.teamInfo.vipLevel;
        for (int i = 0; i < VipInfoList.Count; i++)
        {
            if (level == VipInfoList[i].vipLevel)
            {
                return VipInfoList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// 初始化VipDetialsData数据
    /// </summary>
    void InitVipDetialsData()
    {
        // The server text is parsed as a JSON object that should hold a "vipInfo" array. When
        // OptArray yields null, the list stays empty and every lookup returns null.
        string text = API.Instance.loadServerVipDetialsInfo();
        LitJson.JsonData root = LitJson.JsonMapper.ToObject(text);
        LitJson.JsonData vipInfo = root.OptArray("vipInfo", null);
        if (vipInfo != null)
        {
            for (int i = 0, count = vipInfo.Count; i < count; i++)
            {
                VipDetialsInfo vipDetialsInfo = CreateVipDetialsInfo(vipInfo[i]);
                VipInfoList.Add(vipDetialsInfo);
            }
        }
    }

    /// <summary>
    /// 创建VipDetialsInfo数据结构
    /// </summary>
    /// <returns>VipDetialsInfo.</returns>
    /// <param name="jsondata">Jsondata.</param>
    VipDetialsInfo CreateVipDetialsInfo(LitJson.JsonData jsondata)
    {
        // A null element yields null rather than an empty row.
        if (jsondata == null)
        {
            return null;
        }
        VipDetialsInfo result = new VipDetialsInfo();
        // Each missing numeric field falls back to 0 through the default passed to OptInt.
        result.id = jsondata.OptInt("id", 0);
        result.vipLevel = jsondata.OptInt("vipLevel", 0);
        result.needExp = jsondata.OptInt("needExp", 0);
        result.storeRefreshTimes = jsondata.OptInt("storeRefreshTimes", 0);
        result.reviveTimes = jsondata.OptInt("reviveTimes", 0);
        result.energyBuyTimes = jsondata.OptInt("energyBuyTimes", 0);
        result.goldBuyTimes = jsondata.OptInt("goldBuyTimes", 0);
        result.useClearCardOnce = jsondata.OptInt("useClearCardOnce", 0);
        result.useClearCardTenTimes = jsondata.OptInt("useClearCardTenTimes", 0);
        result.energyAdded = jsondata.OptInt("energyAdded", 0);
        result.remodelPoint = jsondata.OptInt("remodelPoint", 0);
        result.friendMax = jsondata.OptInt("friendMax", 0);
        result.climbingTower = jsondata.OptInt("climbingTower", 0);
        // These two use the indexer with no default, unlike the Opt calls. A null value makes the
        // nested builder return null, so vipRewardList and vipGiftEveryDay may be null.
        result.vipRewardList = CreateVipReward(jsondata["vipRewardList"]);
        result.vipGiftEveryDay = CreateVipGiftEveryDay(jsondata["vipGiftEveryDay"]);
        result.desc = jsondata.OptString("desc", string.Empty);
        // Turns the two-character sequence backslash-n in the stored text into a real newline. For
        // example, "Line1\nLine2" written with a literal backslash shows as two lines.
        result.desc = result.desc.Replace("\\n", "\n");
        return result;
    }

    /// <summary>
    /// 创建VipReward数据结构
    /// </summary>
    /// <returns>VipRewardInfo.</returns>
    /// <param name="jsondata">Jsondata.</param>
    VipRewardInfo CreateVipReward(LitJson.JsonData jsondata)
    {
        if (jsondata == null)
        {
            return null;
        }
        // The VipRewardInfo constructor already creates empty itemRewards and monsterRewards
        // lists, so the two helpers below append into them instead of replacing them.
        VipRewardInfo result = new VipRewardInfo();
        result.gold = jsondata.OptInt("gold", 0);
        result.crystal = jsondata.OptInt("crystal", 0);
        result.clearCard = jsondata.OptInt("clearCard", 0);
        result.energy = jsondata.OptInt("energy", 0);

        // Both lists are read from arrays ("itemReward", "monsterReward") on the same reward
        // object as gold and crystal.
        CreateItemRewardList(result.itemRewards, jsondata);
        CreateMonsterRewardList(result.monsterRewards, jsondata);

        return result;
    }

    /// <summary>
    /// Appends one VipItemReward per array element, reading only itemType and itemNum (0 when
    /// missing). If the array is absent, the list is left empty.
    /// </summary>
    void CreateItemRewardList(System.Collections.Generic.List<VipItemReward> list, LitJson.JsonData jsondata)
    {
        if (jsondata == null)
        {
            return; 
        }
        LitJson.JsonData itemList = jsondata.OptArray("itemReward", null);
        if (itemList != null)
        {
            for (int i = 0, count = itemList.Count; i < count; i++)
            {
                VipItemReward vipItemReward = new VipItemReward();
                vipItemReward.itemType = itemList[i].OptInt("itemType", 0);
                vipItemReward.itemNum = itemList[i].OptInt("itemNum", 0);
                list.Add(vipItemReward);
            } 
        }
    }

    /// <summary>
    /// Appends one VipMonsterReward per element of "monsterReward", reading only raceType. If the
    /// array is absent, the list is left empty.
    /// </summary>
    void CreateMonsterRewardList(System.Collections.Generic.List<VipMonsterReward> list, LitJson.JsonData jsondata)
    {
        if (jsondata == null)
        {
            return;
        }
        LitJson.JsonData monsterList = jsondata.OptArray("monsterReward", null);
        if (monsterList != null)
        {
            for (int i = 0, count = monsterList.Count; i < count; i++)
            {
                VipMonsterReward vipMonsterReward = new VipMonsterReward();
                vipMonsterReward.raceType = monsterList[i].OptInt("raceType", 0);
                list.Add(vipMonsterReward);
            }
        }
    }

    /// <summary>
    /// 创建VipGiftEveryDay数据结构
    /// </summary>
    /// <returns>VipGiftEveryDay.</returns>
    /// <param name="jsondata">Jsondata.</param>
    VipGiftEveryDay CreateVipGiftEveryDay(LitJson.JsonData jsondata)
    {
        // Reads only clearCard. A null value gives null, not a gift with zero cards.
        if (jsondata == null)
        {
            return null;
        }
        VipGiftEveryDay result = new VipGiftEveryDay();
        result.clearCard = jsondata.OptInt("clearCard", 0);
        return result;
    }
}
