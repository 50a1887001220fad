/// <summary>
/// Colosseum phases are numbered from 1, so a default zero matches none.
/// </summary>
public enum ColosseumState
{
    Waiting = 1,
    Open,
    Reward,
}
