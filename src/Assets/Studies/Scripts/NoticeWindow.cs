/// <summary>
/// Parameterless delegate type named as the notice window's close callback.
/// </summary>
public delegate void NoticeWindowCloseCallback();
