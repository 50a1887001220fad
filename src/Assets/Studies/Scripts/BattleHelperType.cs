/// <summary>
/// Battle helper sources; Stage is an alias of Monster, and both are zero.
/// </summary>
public enum BattleHelperType
{
    Monster = 0,
    Team,
    Raid,
    Stage = Monster,
}
