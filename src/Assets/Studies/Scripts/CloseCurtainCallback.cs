/// <summary>
/// Parameterless delegate type used as the close-curtain callback.
/// </summary>
public delegate void CloseCurtainCallback();
