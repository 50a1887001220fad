/*
 * Map identifiers: regular maps numbered 0 to 12, special maps from 1000, and None at -9999.
 */
namespace Core
{
    public enum MapType
    {
        JungleForest    = 0,
        DesertIsland    = 1,
        VolcanoIsland   = 2,
        IceIsland       = 3,
        AncientIsland   = 4,
        BlackSmith      = 5,
        Castle          = 6,
        Cave            = 7,
        CliffTemple     = 8,
        Club            = 9,
        Colosseum       = 10,
        Market          = 11,
        Marsh           = 12,

        /// <summary>
        /// Starting at 1000 keeps these apart from the regular range above.
        /// </summary>
        SpecialDungeon      = 1000,
        SpecialDungeon2     = 1001,
        Prison              = 1002,

        None            = -9999,
    }
}
