/// <summary>
/// Parameterless callback type declared for the limited store window.
/// </summary>
public delegate void LimitedStoreWindowCallback();
