/// <summary>
/// Parameterless delegate type used as the open-curtain callback.
/// </summary>
public delegate void OpenCurtainCallback();
