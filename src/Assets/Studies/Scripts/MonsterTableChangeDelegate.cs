/// <summary>
/// Parameterless delegate type for monster table change notifications.
/// </summary>
public delegate void MonsterTableChangeDelegate();
