/// <summary>
/// Parameterless callback type declared for the cash store event info window.
/// </summary>
public delegate void CashStoreEventInfoWindowCallback();
