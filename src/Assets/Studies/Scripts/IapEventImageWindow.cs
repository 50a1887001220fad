/// <summary>
/// Parameterless callback type declared for the IAP event image window.
/// </summary>
public delegate void IapEventImageWindowCallback();
