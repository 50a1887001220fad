/// <summary>
/// Battle stage kinds numbered from zero in declaration order; inserting one renumbers every later
/// stage.
/// </summary>
public enum BattleStageType
{
    Desert = 0,
    Forest,
    Volcano,
    IceLand,
    Ancient,
    Club,
    SpecialDungeon,
    SpecialDungeon2,
    Prison,
    Colosseum,
    Survival,
    WorldBoss,
    Cave,
    BlackSmith,
    Castle,
    CliffTemple,
    Market,
    Marsh
}
