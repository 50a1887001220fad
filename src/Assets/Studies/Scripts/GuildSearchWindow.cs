/// <summary>
/// Callback type for the guild search window, receiving the guild name string.
/// </summary>
public delegate void GuildSearchWindowCallback(string guildName);
