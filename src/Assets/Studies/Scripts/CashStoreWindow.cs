/// <summary>
/// Parameterless callback type declared for the cash store window.
/// </summary>
public delegate void CashStoreWindowCallback();
