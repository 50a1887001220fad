/// <summary>
/// Survival phases are numbered from 1, so a default zero matches none.
/// </summary>
public enum SurvivalState
{
	Waiting = 1,
	Open,
	Reward,
}
