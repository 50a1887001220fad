/// <summary>
/// World boss phases are numbered from 1, so a default zero matches none.
/// </summary>
public enum WorldBossState
{
	Waiting = 1,
	Emerging,
	Reward,
}
