/// <summary>
/// Parameterless callback type declared for the account setup window.
/// </summary>
public delegate void SetupAccountWindowCallback();
