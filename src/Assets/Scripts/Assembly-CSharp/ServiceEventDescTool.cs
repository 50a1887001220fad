/*
 * Formats service-event stage bonuses as localized text. BonusValueToString turns a rate stored in
 * hundredths into a short multiplier. BuildStageBonusText joins the bonuses that are set, and the
 * board variant puts that list after a stage or area name.
 */
using Core;


public class ServiceEventDescTool
{
    public ServiceEventDescTool()
    {
    }

    /// <summary>
    /// Values are in hundredths. Below 100, the result is a fraction from integer division, so 50
    /// gives "1/2" and 30 gives "1/3". From 100 up, whole values show alone (200 gives "2"), and
    /// other values keep one truncated decimal (150 gives "1.5", 125 gives "1.2").
    /// </summary>
    public static string BonusValueToString(int bonusValue)
    {
        if (bonusValue < 100)
        {
            return string.Format("1/{0}", 100 / bonusValue);
        }
        else
        {
            int upper = bonusValue / 100;
            int lower = bonusValue % 100;
            if (lower == 0)
            {
                return string.Format("{0}", upper);
            }
            else
            {
                return string.Format("{0}.{1}", upper, lower / 10);
            }
        }
    }

    /// <summary>
    /// Only bonuses above zero are added, and the separator goes in only after some text already
    /// exists, so there is no leading separator. If every bonus is zero or below, the result is
    /// empty.
    /// </summary>
    public static string BuildStageBonusText(ServiceEventScheduleSchema eventInfo, string sep = ", ")
    {
        string desc = string.Empty;

        if (eventInfo.data.stageBonusGold > 0)
        {
            desc += string.Format(Localizer.LT("code.serviceeventdesctool.cs.1"), BonusValueToString(eventInfo.data.stageBonusGold));
        }

        if (eventInfo.data.stageBonusTeamExp > 0)
        {
            if (string.IsNullOrEmpty(desc) == false)
            {
                desc += sep;
            }
            desc += string.Format(Localizer.LT("code.serviceeventdesctool.cs.2"), BonusValueToString(eventInfo.data.stageBonusTeamExp));
        }

        if (eventInfo.data.stageBonusMonsterExp > 0)
        {
            if (string.IsNullOrEmpty(desc) == false)
            {
                desc += sep;
            }
            desc += string.Format(Localizer.LT("code.serviceeventdesctool.cs.3"), BonusValueToString(eventInfo.data.stageBonusMonsterExp));
        }

        if (eventInfo.data.stageBonusItemDrop > 0)
        {
            if (string.IsNullOrEmpty(desc) == false)
            {
                desc += sep;
            }
            desc += string.Format(Localizer.LT("code.serviceeventdesctool.cs.4"), BonusValueToString(eventInfo.data.stageBonusItemDrop));
        }

        if (eventInfo.data.stageBonusMonsterDrop > 0)
        {
            if (string.IsNullOrEmpty(desc) == false)
            {
                desc += sep;
            }
            desc += string.Format(Localizer.LT("code.serviceeventdesctool.cs.5"), BonusValueToString(eventInfo.data.stageBonusMonsterDrop));
        }

        return desc;
    }

    public static string BuildStageBonusTextForBoard(ServiceEventScheduleSchema eventInfo, int stageId)
    {
		// An id that encodes an area is named by its area; any other id is named as a single
		// stage. Both use the same format text.
		if (!StageID.IsForAreaID(stageId))
        {
            string stageName = AdventureDescTool.BuildStageName(stageId);
            string desc = BuildStageBonusText(eventInfo, ", ");
            return string.Format(Localizer.LT("code.serviceeventdesctool.cs.6"), stageName, desc);
        }
        else
        {
            string areaName = AdventureDescTool.BuildAreaName(StageID.ToAreaID(stageId));
            string desc = BuildStageBonusText(eventInfo,", ");
            return string.Format(Localizer.LT("code.serviceeventdesctool.cs.6"), areaName, desc);
        }

    }
}
