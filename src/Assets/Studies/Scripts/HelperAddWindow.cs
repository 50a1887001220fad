/// <summary>
/// Parameterless callback type declared for the helper add window.
/// </summary>
public delegate void HelperAddWindowCallback();
