/// <summary>
/// Parameterless callback type declared for the account creation limit notice window.
/// </summary>
public delegate void CreateAccountLimitNoticeWindowCallback();
