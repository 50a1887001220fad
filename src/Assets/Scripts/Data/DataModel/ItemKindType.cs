/*
 * Numbers item kinds 1 to 11 implicitly from None = 0, ending at MaxCount = 12. Consumable and Pet
 * alias 4 and 11, so ToString may return either name.
 */
namespace Core { 
     public enum ItemKindType
     {
         None = 0,
         Weapon, //= 1
         Armor, //= 2,
         Accessory, // = 3,
         Material, // = 4,
         Treasure, //= 5,
         Box, //= 6,
         SoulStone, //= 7,
         RuneA, //= 8,
         RuneB, //= 9,
         RuneC, //= 10,
         ExpPotion, // = 11,
         MaxCount, //= 12,

         Consumable = Material, // 소비 재료
         Pet = ExpPotion, // 경험치를 주는 아이템
         
    }
}
