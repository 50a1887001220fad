/// <summary>
/// Parameterless callback type declared for the special store window.
/// </summary>
public delegate void SpecialStoreWindowCallback();
