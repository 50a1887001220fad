/// <summary>
/// UI states: Enabled and Disabled are negative values, and Custom is zero.
/// </summary>
public enum UIStateType
{
    Enabled = -1,
    Disabled = -2,
    Custom = 0,
}
