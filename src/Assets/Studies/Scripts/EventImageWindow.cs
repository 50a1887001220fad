/// <summary>
/// Parameterless callback type declared for the event image window.
/// </summary>
public delegate void EventImageWindowCallback();
