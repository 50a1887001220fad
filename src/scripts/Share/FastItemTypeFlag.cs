/*
 * Bit flags for three kinds of fast items, with helpers built on them. One helper builds a
 * localized, comma-separated label. Another checks whether a flag set covers a stage id's range. A
 * third compares two rate/type pairs.
 */
using System.Collections.Generic;

public static class FastItemTypeFlag
{
    public static int Normal = (1      );
    public static int Dungeon = (1 <<  1);
    public static int Special = (1 <<  2);

    public static int All = Normal | Dungeon | Special;

    public static string CommaSeperatedString(int flag, bool paren = true)
    {
        string result = string.Empty;

        // Exactly All gets the single all-types label instead of three listed names.
        if (flag == All)
        {
            if (paren)
                result += "(";
            result += Localizer.LT("code.protocol.cs.6");

            if (paren)
                result += ")";

            return result;
        }

        List<string> strings = new List<string>();

        // A flag of 3 (Normal and Dungeon) yields two labels joined by ", ". A flag of 0 yields
        // "()" with paren, or an empty string without it.
        if ((flag & Normal) != 0) 
            strings.Add(Localizer.LT("code.protocol.cs.7"));

        if ((flag & Dungeon) != 0) 
            strings.Add(Localizer.LT("code.protocol.cs.8"));

        if ((flag & Special) != 0) 
            strings.Add(Localizer.LT("code.protocol.cs.9"));

        if (paren)
            result += "(";
        for (int i = 0; i < strings.Count; ++i)
        {
            result += strings[i];
            if (i < strings.Count - 1)
                result += ", ";
        }
        if (paren)
            result += ")";

        return result;
    }

    public static bool canApplyFastItemOnStageId(int fastItemType, int stageId)
    {        
        // Stage ranges are Normal 10 to 49999, Dungeon 50000 to 99999, and Special 100000 and up.
        // Stage ids below 10 never match.
        if ((fastItemType & Normal) != 0    && stageId >= 10 && stageId < 50000) 
            return true;
        if ((fastItemType & Dungeon) != 0   && stageId >= 50000 && stageId < 100000)
            return true;
        if ((fastItemType & Special) != 0   && stageId >= 100000)
            return true;

        return false;
    }
    public static int compareFastItem(int oldRate, int oldType, int newRate, int newType)
    {
        if (newRate == oldRate && newType == oldType)
            return 0;

        // Returns 1 if the new rate is higher, the new type has bits the old lacks, or the new
        // type is numerically larger; otherwise it returns -1. For example, old (10, 1) against
        // new (10, 3) gives 1, while old (20, 3) against new (10, 1) gives -1.
        if (newRate > oldRate ||
            (oldType & newType) != newType ||
            newType > oldType)
        {
            return 1;
        }

        return -1;
    }
}
