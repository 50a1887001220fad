/*
 * Six kinds numbered 0 to 5; Unknown is -1, Max is 6.
 */
namespace Core
{
    public enum MonsterInfoApplyAndCalcType
    {
        Unknown = -1,
        All = 0,
        Pure = 1,
        Naked = 2,
        RaceNaked = 3,
        RaceEquip = 4,
        RaceSkill = 5,
        Max = 6
    }
}
