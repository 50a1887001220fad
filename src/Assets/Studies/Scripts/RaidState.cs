/// <summary>
/// Raid phases are numbered from 1, so a default zero matches none.
/// </summary>
public enum RaidState
{
	Waiting = 1,
	Open,
	Reward,
}
