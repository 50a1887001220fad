/*
 * Describes one crafting step: its team-skill, item and gold cost, the item type and level it
 * produces, and an optional premium cost. It also builds a cached ItemInfo for the result from the
 * registered item table. BuyItemInfo holds the gold and crystal price of one item type and level.
 */
using System.Collections.Generic;

namespace Core
{
public class CraftInfo
{
    // 강화 필요량.
    public Tuple2			reqTeamSkill;
    public List <Tuple2>	costItems;
    public int				costGold;
    
    // 결과.
    public int			resultItemType;
    public int			resultItemLevel;	// 결과 아이템의 레벨(강화되어 있을수도 있음).
    public bool			isLastLevel;		// 강화의 마지막 단계인지 유무.
    private ItemInfo	_resultItemInfo;
    
    public bool			isAuto;
    public List <CraftInfo>	sequence = new List <CraftInfo>();
    public CraftInfo		salvageInfo;
    
    // 프리미엄 제작.
    public int				premiumCostGold;
    public int				premiumCostCrystal;
    public List <Tuple2>	premiumCostItems = new List <Tuple2>();
    public bool				premiumCanBuyAllItem;

    public CraftInfo ()
    {
        costItems = new List <Tuple2>();
        
        costGold = 0;
        
        resultItemType = -1;
        resultItemLevel = 1;
        isLastLevel = false;
    }
    
    /// <summary>
    /// Builds the result once with seed -1 and caches it. It needs BalanceManager to have an item
    /// table registered, and a null result is not cached, so the next call tries again.
    /// </summary>
    public ItemInfo getResultItemInfo ()
    {
        if (_resultItemInfo == null) {
            _resultItemInfo = BalanceManager.getItemTable().createItemInfo(-1, resultItemType, resultItemLevel);
        }
        return _resultItemInfo;
    }
}

public class BuyItemInfo
{
    public int itemType;
    public int itemLevel;
    
    public int costGold;
    public int costCrystal;
    
    public BuyItemInfo ()
    {
        itemType = 0;
        itemLevel = 1;
        costGold = 0;
        costCrystal = 0;
    }
}

}
