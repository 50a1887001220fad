namespace Core
{

// ItemType 의 번호 구간으로 아이템 종류를 판별한다.
public static class ItemTypeUtil
{
    static bool inRange (int itemType, ItemType begin, ItemType end)
    {
        return (int)begin <= itemType && itemType <= (int)end;
    }
    
    public static bool isEquipment (int itemType)
    {
        return 0 < itemType && itemType < (int)ItemType.Material_Start;
    }
    
    public static bool isBlueprint (int itemType)
    {
        return inRange(itemType, ItemType.Blueprint_Start, ItemType.Blueprint_End);
    }
    
    public static bool isSkillStone (int itemType)
    {
        return inRange(itemType, ItemType.Material_SkillStone_1, ItemType.Material_SkillStone_3);
    }
    
    public static bool isTreasure (int itemType)
    {
        return inRange(itemType, ItemType.Treasure_Start, ItemType.Treasure_End);
    }
    
    public static bool isRune (int itemType)
    {
        return inRange(itemType, ItemType.Rune_Start, ItemType.Rune_End);
    }
    
    public static bool isExpPotion (int itemType)
    {
        return inRange(itemType, ItemType.ExpPotion_Start, ItemType.ExpPotion_End);
    }
    
    public static bool isGroup (int itemType)
    {
        return inRange(itemType, ItemType.Group_Start, ItemType.Group_End);
    }
    
    public static bool isGroup (ItemType itemType)
    {
        return isGroup((int)itemType);
    }
    
    public static bool isBlueprintGroup (int itemType)
    {
        return inRange(itemType, ItemType.Group_Blueprint_Start, ItemType.Group_Blueprint_End);
    }
    
    public static bool isMonsterItem (int itemType)
    {
        return inRange(itemType, ItemType.Monster_Start, ItemType.Monster_End);
    }
    
    public static bool isSoulStone (int itemType)
    {
        return inRange(itemType, ItemType.SoulStone_Start, ItemType.SoulStone_End);
    }
    
    // 특정 몬스터의 소울스톤 (속성 소울스톤이 아닌 것).
    public static bool isSpecifiedSoulStone (int itemType)
    {
        return inRange(itemType, ItemType.SoulStone_Start, ItemType.SoulStone_Specified_End);
    }
    
    // 장비와 룬은 옵션(randSeed)을 가지므로 겹쳐지지 않는다.
    public static bool isStackable (int itemType)
    {
        return !isEquipment(itemType) && !isRune(itemType);
    }
    
    // Group_Blueprint_G4 / G5 / G6 (+ _Weapon, _Armor, _Acc).
    public static ItemGradeType getBlueprintGroupGrade (int itemType)
    {
        int gradeStep = (itemType - (int)ItemType.Group_Blueprint_Start) / 100;
        return ItemGradeType.G4 + gradeStep;
    }
    
    // 설계도가 속한 그룹(등급)과 부위 그룹(무기, 방어구, 장신구). 설계도가 아니면 -1.
    public static void GetBlueprintGroupOfBlueprint (int itemType, out int group, out int part)
    {
        group = -1;
        part = -1;
        if (!isBlueprint(itemType)) {
            return;
        }
        
        // 설계도는 장비 종류마다 50 단위: +0 G4, +1~+2 G5, +6~+8 G6.
        int offset = (itemType - (int)ItemType.Blueprint_Start) % 50;
        int kindType = itemType - offset;
        int gradeStep = offset < 1 ? 0 : (offset < 6 ? 1 : 2);
        group = (int)ItemType.Group_Blueprint_G4 + gradeStep * 100;
        
        ItemType partType = ItemType.Group_Blueprint_G4_Weapon;
        if (kindType == (int)ItemType.Blueprint_Ring_G4_A) {
            partType = ItemType.Group_Blueprint_G4_Acc;
        } else if ((int)ItemType.Blueprint_HeavyArmor_G4_A <= kindType && kindType <= (int)ItemType.Blueprint_Robe_G4_A) {
            partType = ItemType.Group_Blueprint_G4_Armor;
        }
        part = group + ((int)partType - (int)ItemType.Group_Blueprint_G4);
    }
}
}
