/// <summary>
/// Parameterless callback type declared for the daily reward window.
/// </summary>
public delegate void DailyRewardWindowCallback();
