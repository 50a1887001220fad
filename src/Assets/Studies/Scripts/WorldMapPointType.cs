/// <summary>
/// World map point kinds; Episode aliases Adventure, and Max is 2.
/// </summary>
public enum WorldMapPointType
{
    Adventure = 0,
    SpecialDungeon,
    Max,

    Episode = Adventure
}
