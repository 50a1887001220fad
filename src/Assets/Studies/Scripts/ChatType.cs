/// <summary>
/// Chat message kinds; None is -1, and the rest count up from EnterUser at zero.
/// </summary>
public enum ChatType
{
    None = -1,
    EnterUser = 0,
    LeaveUser,
    System,
    ChatToPublic,
    ChatToGuild,
    Brag,
    Error,
    Notice,
    Whisper,
    GetUserCount,
    EnterGuildChannel,
    LeaveGuildChannel,
    Ban,
    Unban,    
}
