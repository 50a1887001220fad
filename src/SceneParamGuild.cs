/*
 * Parameter for guild screens. It records which screen to enter and which guild to enter with,
 * along with the last entry point, the last guild and the list position. The page starts at 1 and
 * the index starts at -1.
 */
using UnityEngine;

public class GuildSceneParam:SceneParam
{
    public enum EntryPoint
    {
        None,
        GuildMain,
        GuildMemberList,
        GuildMemberRequesterList,
        GuildList,
    }

    public EntryPoint lastEntryPoint = EntryPoint.None;
    public string entryGuildName = string.Empty;
	public EntryPoint entryPoint = EntryPoint.GuildMain;
	public string lastEntryGuildName = string.Empty;
	public int lastSelectedGuildListPage = 1;
	public int lastSelectedGuildListIdx = -1;
}
