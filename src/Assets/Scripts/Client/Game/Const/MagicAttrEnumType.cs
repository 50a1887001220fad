/*
 * Bit flags for weak, strong and immune per element, combinable with bitwise OR.
 */
namespace Core
{
    public enum MagicAttrEnumType
    {
        None                = 0,
        /// <summary>
        /// -1 sets every bit, so it includes each flag.
        /// </summary>
        AllAttr             = -1,
        Fire_Weak           = 1,
        Fire_Strong         = 1 << 1,
        Fire_Immune         = 1 << 2,
        /// <summary>
        /// Each element holds three adjacent bits; Ice uses 8, 16 and 32.
        /// </summary>
        Ice_Weak            = 1 << 3,
        Ice_Strong          = 1 << 4,
        Ice_Immune          = 1 << 5,
        Lightning_Weak      = 1 << 6,
        Lightning_Strong    = 1 << 7,
        Lightning_Immune    = 1 << 8,
        Poison_Weak         = 1 << 9,
        Poison_Strong       = 1 << 10,
        Poison_Immune       = 1 << 11,
        Holy_Weak           = 1 << 12,
        Holy_Strong         = 1 << 13,
        Holy_Immune         = 1 << 14,
        Dark_Weak           = 1 << 15,
        Dark_Strong         = 1 << 16,
        Dark_Immune         = 1 << 17,
    }
}
