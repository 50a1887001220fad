/*
 * Keeps the item, crafting and shop tables and builds concrete item instances from them.
 * createItemInfo copies an item's constant fields; for runes it also picks a seeded random subset
 * of buff options. It then turns each option into a fixed amount for the item level. Craft and buy
 * entries are keyed by packing item type and level into one int. The crafting checks and the
 * salvage walk use those keys to move along upgrade chains: level by level within one item, then
 * to the last level of a lower-grade item of the same kind.
 */
using System.Collections.Generic;

namespace Core
{
public class ItemTable : BalanceData
{
    public Dictionary <int, ItemInfo>	itemMap;
    /// <summary>
    /// The key is resultItemType &lt;&lt; 8 | resultItemLevel, so levels must stay within 0–255 or
    /// they overlap the type bits; for example, type 5 at level 3 gives 1283.
    /// </summary>
    public Dictionary <int, CraftInfo>	craftInfoMap;
    public Dictionary <int, BuyItemInfo>	buyItemInfoMap;
    
    /// <summary>
    /// Indexed by item grade, each entry gives the total number of options a rune of that grade
    /// gets, counting its always-present first option.
    /// </summary>
    public List <int>			runeOptionNumTable;
    
    /// <summary>
    /// This is the percentage of the summed crafting gold that salvage returns.
    /// </summary>
    public int					salvageCostReturnRate;
    
    public ItemGotcha.RouletteInfo	blueprintWeaponRouletteInfo;
    public ItemGotcha.RouletteInfo	blueprintArmorRouletteInfo;
    public ItemGotcha.RouletteInfo	blueprintAccRouletteInfo;
    
    public ItemTable ()
    {
		itemMap = new Dictionary <int, ItemInfo>();
        craftInfoMap = new Dictionary <int, CraftInfo>();
        buyItemInfoMap = new Dictionary <int, BuyItemInfo>();
        runeOptionNumTable = new List <int>();

        blueprintAccRouletteInfo = new ItemGotcha.RouletteInfo();
        blueprintArmorRouletteInfo = new ItemGotcha.RouletteInfo();
        blueprintWeaponRouletteInfo = new ItemGotcha.RouletteInfo();
    }
    
    /// <summary>
    /// Writes the key into info.itemType so the stored entry knows its own type; because it uses
    /// Add, a duplicate type throws.
    /// </summary>
    public void addItem (ItemType headType, ItemInfo info)
    {
        info.itemType = (int)headType;
		itemMap.Add ((int)headType, info);
    }
    
    // ################################################################
    // ITEM.
    // ################################################################
    
    private ItemInfo createSoulStoneItemInfo (int randSeed, int itemType, int itemLevel)
    {
        ItemInfo info = new ItemInfo() {
            kindType = 7,
            iconType = 200,
            
            grade = 1,
            reqLevel = 1,
            reqRaceType = -1,
            reqRoleType = 9999,
        };
        return info;
    }
    
	/// <summary>
	/// Returns a new ItemInfo on each call, never the table entry itself. Soul stones get a fixed
	/// template with no table lookup, unknown types give null, and stackable items return after the
	/// constant fields with empty option lists. Other items have each option's amount computed for
	/// itemLevel, and options whose amount comes out zero or negative are left out.
	/// </summary>
	public ItemInfo createItemInfo (int randSeed, int itemType, int itemLevel) 
	{
        // SoulStone.
        if (ItemTypeUtil.isSoulStone(itemType)) {
            return createSoulStoneItemInfo(randSeed, itemType, itemLevel);
        }
        // Normal.
        if (!itemMap.ContainsKey(itemType)) {
            return null;
        }
        
        var item = itemMap[itemType];
        var info = new ItemInfo
        {
            // Const.
            kindType = item.kindType,
            iconType = item.iconType,
            
            grade = item.grade,
            sellPrice = item.getSellPrice(),
            expAmount = item.getExpAmount(),
            reqLevel = item.getReqLevel(),
            reqRaceType = item.reqRaceType,
            reqRoleType = item.reqRoleType,
            shuffleBuffOpOrder = item.shuffleBuffOpOrder,
            numSelBuffOps = item.numSelBuffOps
        };

        if (ItemTypeUtil.isStackable(itemType)) {
            return info;
        }
        
        List <ItemBuffOpInfo> buffOp = null;
        List <ItemDebuffOpInfo> debuffOp = null;
        
        // This is only created for runes; for other items getAmount receives null.
        MersenneTwister rand = null;
        
        // Rune.
        if (ItemTypeUtil.isRune(itemType)) {
            // 옵션 개수를 구한다.
            int numOp = 0;
            // A grade beyond the end of the table leaves the count at 0. One is subtracted because
            // the first option is always added: with runeOptionNumTable[2] = 3, a grade-2 rune
            // takes option 0 plus two random ones, and a count of 0 clamps to zero random picks.
            if (runeOptionNumTable.Count > item.grade) {
                numOp = runeOptionNumTable[(int)item.grade];
            }
            numOp--;
            if (numOp < 0) {
                numOp = 0;
            }
            
            // Works on a copy so that removing picked options leaves the table's list intact; the
            // removal also keeps any option from being picked twice.
            var src = new List <ItemBuffOpInfo>( item.buffOp );
            
            buffOp = new List <ItemBuffOpInfo>();

            // 항상 첫번째 항은 넣는다.
            buffOp.Add( src[0] );
            src.RemoveAt(0);

            // 난수생성기 생성.
            rand = new MersenneTwister(randSeed);

            // 그 외는 무작위로 넣는다.
            for (int i = 0; i < numOp; i++) {
                // Stops early when the pool is empty, so a rune never gets more options than its
                // table entry holds.
                if (src.Count == 0) {
                    break;
                }
                var selIndex = rand.Next(src.Count);
                buffOp.Add( src[selIndex] );
                src.RemoveAt(selIndex);
            }
        }
        // 일반 아이템.
        else {
            // Normal items read the table's own lists directly; they are only read here, and the
            // loops below create new option objects.
            buffOp = item.buffOp;
            debuffOp = item.debuffOp;
        }
        
        // 옵션 범위에서 값을 구한다.
        if (buffOp != null) {
            for (int j = 0; j < buffOp.Count; j++) {
                var amount = buffOp[j].getAmount(itemLevel, rand);
                if (amount <= 0) {
                    continue;
                }
                var buff = new ItemBuffOpInfo {
                    abilityType = buffOp[j].abilityType,
                    amountType = buffOp[j].amountType,
                    amountBase = amount
                };
                info.buffOp.Add( buff );
            }
        }
        if (debuffOp != null) {
            for (int j = 0; j < debuffOp.Count; j++) {
                var amount = debuffOp[j].getAmount(itemLevel, rand);
                if (amount <= 0) {
                    continue;
                }
                var debuff = new ItemDebuffOpInfo {
                    abilityType = debuffOp[j].abilityType,
                    amountType = debuffOp[j].amountType,
                    amountBase = amount
                };
                info.debuffOp.Add( debuff );
            }
        }
        
		return info;		
	}

    /// <summary>
    /// Returns -1 for an unknown item, a level below reqLevel, a race mismatch when a race is
    /// required, or an incompatible role; otherwise it returns the slot code from getEquipType.
    /// </summary>
    public int canEquipItem (int itemType, int level, int raceType, int roleType)
    {
        ItemInfo info = findItem(itemType);
        if (info == null) {
            return -1;
        }
        if (level < info.getReqLevel()) {
            return -1;
        }
        if (info.reqRaceType != -1) {
            if (raceType != info.reqRaceType) {
                return -1;
            }
        }
        if (info.reqRoleType != -1) {
            if (!MonsterRoleTypeUtil.isCompatible((MonsterRoleType)roleType, (MonsterRoleType)info.reqRoleType)) {
                return -1;
            }
        }
        
        return getEquipType(info, itemType);
    }
    
    public int getEquipType(int itemType)
    {
        ItemInfo info = findItem(itemType);
        if (info == null) {
            return -1;
        }

        return getEquipType(info, itemType);
    }
    
    /// <summary>
    /// kindType 1, 2 and 3 map to themselves, and 8, 9 and 10 map to 4, 5 and 6; any other kind
    /// gives -1.
    /// </summary>
    private int getEquipType(ItemInfo info, int itemType)
    {
        if (info.kindType == 1)
        {
            return 1;
        }
        else if (info.kindType == 2)
        {
            return 2;
        }
        else if (info.kindType == 3)
        {
            return 3;
        }
        else if (info.kindType == 8)
        {
            return 4;
        }
        else if (info.kindType == 9)
        {
            return 5;
        }
        else if (info.kindType == 10)
        {
            return 6;
        }
        return -1;
    }
    
    /// <summary>
    /// An unknown item type yields 1, not 0.
    /// </summary>
    public int getItemSellPrice (int itemType)
    {
        ItemInfo info = findItem(itemType);
        if (info == null) {
            return 1;
        }

        int sellPrice = info.getSellPrice();
        return sellPrice;
    }

    public ItemInfo findItem(int itemHeadType)
    {
        if (itemMap.ContainsKey(itemHeadType)) {
            return itemMap[itemHeadType];
        }
        return null;
    }
    
    /// <summary>
    /// The first entry for a key is kept, and later ones with the same type and level are dropped.
    /// </summary>
    public void addCraft (int resultItemType, int resultItemLevel, CraftInfo info)
    {
        int index = resultItemType;
        index <<= 8;
        index |= resultItemLevel;
        if (!craftInfoMap.ContainsKey(index)) {
            craftInfoMap.Add(index, info);
        }
    }
    
    // 제작 정보.
    public CraftInfo findCraft (int resultItemType, int resultItemLevel)
    {
        int index = resultItemType;
        index <<= 8;
        index |= resultItemLevel;
        
        if (craftInfoMap.ContainsKey(index)) {
            return craftInfoMap[index];
        }
        
        return null;
    }
    
    /// <summary>
    /// Returns the first craft entry, in dictionary order, whose result has the wanted kind, can be
    /// equipped by the given race and role, and can be crafted without a material item.
    /// canCraftFromEquipment allows crafting without a material only for a grade-1 result at level
    /// 1.
    /// </summary>
    public CraftInfo findFirstCraft (int raceType, int roleType, int itemKindType)
    {
        var enumCraftInfo = craftInfoMap.Values.GetEnumerator();
        while (enumCraftInfo.MoveNext()) {
            if (enumCraftInfo.Current.getResultItemInfo().kindType != itemKindType) {
                continue;
            }
            if (!enumCraftInfo.Current.getResultItemInfo().canEquip(raceType, roleType)) {
                continue;
            }
            var resultItemType = enumCraftInfo.Current.resultItemType;
            var resultItemLevel = enumCraftInfo.Current.resultItemLevel;
            
            var equipItemType = -1;
            var equipItemLevel = -1;
            
            if (!canCraftFromEquipment(-1, resultItemType, resultItemLevel, equipItemType, equipItemLevel)) {
                continue;
            }
            return enumCraftInfo.Current;
        }
        return null;
    }
    
    /// <summary>
    /// A monsterGrade of -1 skips the grade check; otherwise the monster grade must be at least the
    /// result grade minus one. With equipItemType -1, only a grade-1, level-1 result is craftable.
    /// With a material, both items need craft entries and the same kind. Then either the same type
    /// goes up exactly one level from a non-final level, or the result is exactly one grade higher,
    /// at level 1, from a material at its final level.
    /// </summary>
    public bool canCraftFromEquipment (int monsterGrade, int resultItemType, int resultItemLevel, int equipItemType, int equipItemLevel)
    {
        var resultCraftInfo = findCraft( resultItemType, resultItemLevel );
        if (resultCraftInfo == null) {
            return false;
        }
        
        var resultInfo = findItem( resultItemType );
        if (resultInfo == null) {
            return false;
        }
        
        if (monsterGrade != -1) {
            if (monsterGrade < resultInfo.grade-1) {
                return false;
            }
        }
        
        if (equipItemType == -1) {
            if (resultInfo.grade != 1) {
                return false;
            }
            if (resultItemLevel > 1) {
                return false;
            }
            return true;
        }

        var equipCraftInfo = findCraft( equipItemType, equipItemLevel );
        if (equipCraftInfo == null) {
            return false;
        }

        var equipInfo = findItem( equipItemType );
        if (equipInfo == null) {
            return false;
        }
        
        // 종류가 다르면 불가능.
        if (resultInfo.kindType != equipInfo.kindType) {
            return false;
        }
        
        // 같은 무기를 강화하는 경우.
        if (resultItemType == equipItemType) {
            // 재료가 최종 레벨이면 불가능.
            if (equipCraftInfo.isLastLevel) {
                return false;
            }
            // 강화할 레벨이 더 높아야 가능.
            if (resultItemLevel <= equipItemLevel) {
                return false;
            }
            // 2이상 레벨업은 불가능.
            if ((resultItemLevel - equipItemLevel) > 1) {
                return false;
            }
            
            return true;
        }

        // 재료보다 한 단계 높아야 가능.
        if (resultInfo.grade - equipInfo.grade == 1) {
            // 재료가 최종 레벨이 아니면 불가능.
            if (!equipCraftInfo.isLastLevel) {
                return false;
            }
            // 결과는 항상 레벨 1.
            if (resultItemLevel > 1) {
                return false;
            }
            
            return true;
        }
        
        return false;
    }
    
    // 분해.
    public CraftInfo salvageCraftedItem (int itemType, int itemLevel)
    {
        // Adds up every crafting cost that led to this item. For example, type A at grade 2, level
        // 3 collects A's crafts at levels 3, 2 and 1. It then jumps to a last-level craft of a
        // grade-1 item of the same kind, say B at level 5, collects B's levels 5 down to 1, and
        // stops at grade 1. A missing craft or item anywhere returns null.
        var itemInfo = findItem(itemType);
        if (itemInfo == null) {
            return null;
        }
        var itemKindType = itemInfo.kindType;
        
        var lastItemType = itemType;
        var lastItemLevel = itemLevel;
        
        var costGold = 0;
        var costItems = new List <Tuple2>();
        
        while (true) {
            var craftInfo = findCraft(lastItemType, lastItemLevel);
            if (craftInfo == null) {
                return null;
            }
            
            costGold += craftInfo.costGold;
            // Merges item costs by item id (x) and sums their counts (y); the tuple is cloned
            // before adding so the Tuple2 shared with the craft table is never changed.
            for (var i = 0; i < craftInfo.costItems.Count; i++) {
                var isFind = false;
                for (var j = 0; j < costItems.Count; j++) {
                    if (costItems[j].x == craftInfo.costItems[i].x) {
                        var tuple = costItems[j].Clone() as Tuple2;
                        tuple.y += craftInfo.costItems[i].y;
                        costItems[j] = tuple;
                        isFind = true;
                        break;
                    }
                }
                if (!isFind) {
                    costItems.Add(craftInfo.costItems[i]);
                }                
            }
            
            if (lastItemLevel > 1) {
                lastItemLevel--;
                continue;
            }
            
            var lastItemInfo = findItem(lastItemType);
            if (lastItemInfo == null) {
                return null;
            }
            var grade = lastItemInfo.grade;
            if (grade == 1) {
                break;
            }

            // Grades above 3 drop straight to 3 and lower grades drop by one, so 5 becomes 3, 3
            // becomes 2, and 2 becomes 1.
            if (grade > 3) {
                grade = 3;
            }
            else {
                grade--;
            }
                        
            var isFound = false;
            // The first last-level entry of the same kind and target grade, in dictionary
            // enumeration order, becomes the next link in the chain.
            var enumCraftInfo = craftInfoMap.Values.GetEnumerator();
            while (enumCraftInfo.MoveNext()) {
                if (!enumCraftInfo.Current.isLastLevel) {
                    continue;
                }
                var findItemInfo = findItem(enumCraftInfo.Current.resultItemType);
                if (findItemInfo == null) {
                    return null;
                }
                if (findItemInfo.kindType != itemKindType) {
                    continue;
                }
                if (findItemInfo.grade != grade) {
                    continue;
                }
                
                lastItemType = enumCraftInfo.Current.resultItemType;
                lastItemLevel = enumCraftInfo.Current.resultItemLevel;
                isFound = true;
                break;
            }
            
            if (!isFound) {
                return null;
            }
        }
        
        // Only gold is scaled, and integer division rounds down: 1000 gold at a rate of 30 returns
        // 1000 * 30 / 100 = 300, while item counts are returned in full.
        var salvageInfo = new CraftInfo {
            resultItemType = itemType,
            resultItemLevel = itemLevel,
            costGold = costGold * salvageCostReturnRate / 100,
            costItems = costItems
        };
        return salvageInfo;
    }
        
    // 아이템 구입.
    public void addBuyItemInfo (int itemType, int itemLevel, int costGold, int costCrystal)
    {
        // Uses the same type << 8 | level key as the craft map, but a duplicate here throws from
        // Add.
        int index = itemType;
        index <<= 8;
        index |= itemLevel;
        var info = new BuyItemInfo
        {
            itemType = itemType,
            itemLevel = itemLevel,
            costGold = costGold,
            costCrystal = costCrystal
        };
        buyItemInfoMap.Add(index, info);
    }
    
    public BuyItemInfo findBuyItemInfo (int itemType, int itemLevel)
    {
        int index = itemType;
        index <<= 8;
        index |= itemLevel;
        
        if (buyItemInfoMap.ContainsKey(index)) {
            return buyItemInfoMap[index];
        }
        
        return null;
    }
}

}
