/*
 * Looks up guild skill names and descriptions by keys built from the enum member name, so renaming
 * a member changes its key.
 */
using Core;

public static class GuildDescTool
{
    public static string buildSkillName(GuildSkillType skillType)
    {
        return StringResourceManager.localize(string.Format("GuildSkillName_{0}", skillType.ToString()));
    }

    public static string buildSkillDesc(GuildSkillType skillType)
    {
        return StringResourceManager.localize(string.Format("GuildSkillDesc_{0}", skillType.ToString()));
    }
}
