/*
 * Holds one item's static attributes, equip requirements and its buff and debuff option lists, and
 * checks whether a monster of a given race and role may equip it. Clone copies the fields one by
 * one and clones every option into fresh lists, so the copy's options can change without touching
 * the source.
 */
using System.Collections.Generic;
using System;

namespace Core
{
public class ItemInfo : ICloneable
{
    public int				itemType;
    public int				kindType;
    public int				iconType;
    
    public int				grade;
    public int				sellPrice;
    public int				expAmount;
    public int				reqLevel;
    public int				reqRaceType;
    public int				reqRoleType;
    public bool				shuffleBuffOpOrder;
    public int				numSelBuffOps;
    
    public List <ItemBuffOpInfo>	buffOp;
    public List <ItemDebuffOpInfo>	debuffOp;

    public ItemInfo ()
	{
        kindType = 0;
        iconType = 0;
		
        grade = 1;
        sellPrice = 0;
        expAmount = 0;
        reqLevel = -1;
        // A value of -1 in reqRaceType or reqRoleType means no restriction, and canEquip skips
        // that check.
        reqRaceType = -1;
        reqRoleType = -1;
		
        shuffleBuffOpOrder = false;
        numSelBuffOps = 0;
        
        buffOp = new List <ItemBuffOpInfo>();
        debuffOp = new List <ItemDebuffOpInfo>();
    }
    
    public int getReqLevel ()
    {
        return reqLevel;
    }
    
    public int getSellPrice ()
    {
        return sellPrice;
    }
    
    public int getExpAmount ()
    {
        return expAmount;
    }
    
    /// <summary>
    /// The race must match exactly when one is required, while the role only has to pass
    /// MonsterRoleTypeUtil.isCompatible; reqLevel is not checked here.
    /// </summary>
    public bool canEquip (int raceType, int roleType)
    {
        if (reqRaceType != -1) {
            if (reqRaceType != raceType) {
                return false;
            }
        }
        if (reqRoleType != -1) {
            if (!MonsterRoleTypeUtil.isCompatible((MonsterRoleType)roleType, (MonsterRoleType)reqRoleType)) {
                return false;
            }
        }
        return true;
    }
    
    public bool canUse ()
    {
        return false;
    }

    public object Clone()
    {
        var clone = new ItemInfo
        {
            itemType = itemType,
            kindType = kindType,
            iconType = iconType,
            
            grade = grade,
            sellPrice = sellPrice,
            expAmount = expAmount,
            reqLevel = reqLevel,
            reqRaceType = reqRaceType,
            reqRoleType = reqRoleType,
            shuffleBuffOpOrder = shuffleBuffOpOrder,
            numSelBuffOps = numSelBuffOps
        };        
		
        buffOp.ForEach(buff=> clone.buffOp.Add((ItemBuffOpInfo)buff.Clone()));
        debuffOp.ForEach(debuff => clone.debuffOp.Add((ItemDebuffOpInfo)debuff.Clone()));

        return clone;
    }
}

}
