/// <summary>
/// Builds localized team display text: a team name wrapped in one of two localized formats chosen
/// by split, with null or empty names giving an empty string. Team skill names and descriptions are
/// looked up by enum member name.
/// </summary>
public static class TeamDescTool
{
    public static string BuildTeamName(string teamName, bool split = false)
    {
        if(string.IsNullOrEmpty(teamName))
            return string.Empty;

        // This reserved name is itself a localization key, so it is translated rather than
        // wrapped.
        if(teamName == "Predefined_WildMobTeam")
        {
            return StringResourceManager.localize("Predefined_WildMobTeam");
        }

        if(split)
        {
            return string.Format(Localizer.LT("code.teamdesctool.cs.2"), teamName);
        }
        else
        {
            return string.Format(Localizer.LT("code.teamdesctool.cs.1"), teamName);
        }
    }

    public static string BuildSkillName(Core.TeamSkillType skillType)
    {
        return StringResourceManager.localize(string.Format("TeamSkillName_{0}", skillType.ToString()));
    }

    public static string BuildSkillDesc(Core.TeamSkillType skillType, int value1, int value2)
    {
        string source = StringResourceManager.localize(string.Format("TeamSkillDesc_{0}", skillType.ToString()));
        // Both values get N0 group separators and green colour tags, so 12000 becomes 12,000 under
        // a culture that uses commas.
        string result = string.Format(source, "[00ff8a]" + value1.ToString("N0") + "[-]", "[00ff8a]" + value2.ToString("N0") + "[-]");
        return result;
    }
}
