/*
 * Gives damage kinds as int bit flags with the same values as DamageEnumType, builds group masks
 * by OR-ing those flags, and numbers equipment slots 1 to 6 in a nested enum.
 */
using JsonFx.Json;

using UnityEngine;
using System;

namespace Core
{
    public static class DamageType {

        public const int None = 0;

        public const int Bow = 1;
        public const int Gun = 2;
        public const int Hand = 4;
        public const int Blade = 8;
        public const int Blunt = 16;
        public const int Spear = 32;

        public const int Fire = 64;
        public const int Ice = 128;
        public const int Lightning = 256;
        public const int Poison = 512;
        public const int Holy = 1024;
        public const int Dark = 2048;

        /// <summary>
        /// Magic is 64+128+256+512+1024+2048 = 4032 and Physical is 63, so test membership with
        /// (flags &amp; Magic) != 0.
        /// </summary>
        public const int Magic = Ice | Lightning | Fire | Poison | Holy | Dark;
        public const int Physical = Bow | Gun | Hand | Blade | Blunt | Spear;
        public const int PhysicalMelee = Hand | Blade | Blunt | Spear;
        public const int PhysicalRange = Bow | Gun;
        /// <summary>
        /// -1 has every bit set, so ANDing it with any nonzero flag is nonzero.
        /// </summary>
        public const int All = -1;

        public const int Normal = None;     // 특별한 속성 없음
        public const int Phy = Physical;
        /// <summary>
        /// Dot and Pure sit above the twelve damage-kind bits, so they combine with them without
        /// overlap.
        /// </summary>
        public const int Dot = 4096;        // 지속 피해 (중독 등)
        public const int Pure = 8192;       // 방어를 무시하는 피해
    }


    public static class EquipSlotType {
        public enum Enum {
            EquipSlot_Weapon    = 1,
            EquipSlot_Armor     = 2,
            EquipSlot_Acc       = 3,
            EquipSlot_RuneA     = 4,
            EquipSlot_RuneB     = 5,
            EquipSlot_RuneC     = 6,
        }
    }
}
