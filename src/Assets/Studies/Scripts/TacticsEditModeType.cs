/// <summary>
/// Tactics edit modes numbered from zero, ending with Readonly at 7.
/// </summary>
public enum TacticsEditModeType
{
    Main = 0,
    ColosseumAtk,
    ColosseumDef,
    ShiftMember,
    Survival,
	Raid,
	Explorer,
	Readonly,
}
