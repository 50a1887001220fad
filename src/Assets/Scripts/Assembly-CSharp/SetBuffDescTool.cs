/*
 * Builds a set buff's localized name and a coloured multi-line description of its ability effects.
 * BuildDesc groups the buff operations by ability type and limits, adds up their base amounts, and
 * prints flat bonuses first, then percentage bonuses.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Core;

public static class SetBuffDescTool
{
    /// <summary>
    /// Used as a dictionary key. Struct equality compares all three fields, so operations count as
    /// the same entry only when ability type, role limit and race limit all match.
    /// </summary>
    private struct AbilityKey
    {
        public int Type;
        public int LimitRoleType;
        public int LimitRaceType;

        /// <summary>
        /// Unless given, the role limit defaults to 9999 and the race limit to -1.
        /// </summary>
        public AbilityKey(int type, int limitRoleType = 9999, int limitRaceType = -1)
        {
            this.Type = type;
            this.LimitRoleType = limitRoleType;
            this.LimitRaceType = limitRaceType;
        }
    }

    /// <summary>
    /// A reference type, so an entry fetched from a dictionary can be changed in place without
    /// being stored again.
    /// </summary>
    private class MinMaxValue
    {
        public int Min;
        public int Max;
    }

    /// <summary>
    /// When the localization key is missing, the raw key "setbuff_&lt;id&gt;" is returned so the
    /// gap shows on screen.
    /// </summary>
    public static string BuildName(MonsterSetBuffInfo info)
    {
        string key = "setbuff_" + info.id;
        if (StringResourceManager.Instance.HasKey(key) == false)
        {
            return key;
        }

        return StringResourceManager.localize(key);
    }

    public static string BuildDesc(MonsterSetBuffInfo info, bool omitAdditionalDesc = false)
    {
        StringBuilder sb = new StringBuilder();
        Dictionary<AbilityKey, MinMaxValue> dic = new Dictionary<AbilityKey, MinMaxValue>();
        Dictionary<AbilityKey, MinMaxValue> perDic = new Dictionary<AbilityKey, MinMaxValue>();
        foreach (MonsterSetBuffOp buffOp in info.buffOp)
        {
            AbilityKey key = new AbilityKey(buffOp.abilityType, buffOp.limitRoleType, buffOp.limitRaceType);

            // Only amount type 1 on an ability that isn't a percentage goes to the flat group;
            // everything else is printed with a percent sign.
            if (buffOp.amountType == 1 && MonsterAbilityTypeUtil.isNonPercentAbility(buffOp.abilityType))
            {
                if (dic.ContainsKey(key))
                {
                    // Amounts for the same key add up. For example, two Defense operations of 5
                    // and 10 with the same limits make a single "15" line.
                    MinMaxValue value = dic[key];
                    value.Min += buffOp.amountBase;
                    value.Max += buffOp.amountBase;
                }
                else
                {
                    MinMaxValue newValue = new MinMaxValue();
                    newValue.Min += buffOp.amountBase;
                    newValue.Max += buffOp.amountBase;
                    dic.Add(key, newValue);
                }
            }
            else
            {
                if (perDic.ContainsKey(key))
                {
                    MinMaxValue value = perDic[key];
                    value.Min += buffOp.amountBase;
                    value.Max += buffOp.amountBase;
                }
                else
                {
                    MinMaxValue newValue = new MinMaxValue();
                    newValue.Min += buffOp.amountBase;
                    newValue.Max += buffOp.amountBase;
                    perDic.Add(key, newValue);
                }
            }
        }
        // Limits are part of the key but aren't printed, so one ability with different limits
        // gives separate lines under the same label.
        foreach (var pair in dic)
        {
            if (pair.Value.Min != pair.Value.Max)
            {
                sb.AppendFormat("[ff008a]{0} {1}-{2}[-]", StringResourceManager.localize("Ability_" + pair.Key.Type), pair.Value.Min, pair.Value.Max);
            }
            else
            {
                sb.AppendFormat("[ff008a]{0} {1}[-]", StringResourceManager.localize("Ability_" + pair.Key.Type), pair.Value.Min);
            }

            sb.AppendLine();
        }

        foreach (var pair in perDic)
        {
            if (pair.Value.Min != pair.Value.Max)
            {
                sb.AppendFormat("[ff008a]{0} {1}-{2}%[-]", StringResourceManager.localize("Ability_" + pair.Key.Type), pair.Value.Min, pair.Value.Max);
            }
            else
            {
                sb.AppendFormat("[ff008a]{0} {1}%[-]", StringResourceManager.localize("Ability_" + pair.Key.Type), pair.Value.Min);
            }

            sb.AppendLine();
        }

        // Removes the line ending added after the last entry; a buff with no operations gives an
        // empty string.
        return sb.ToString().TrimEnd('\n', '\r');
    }
}
