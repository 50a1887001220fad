/*
 * Turns item type numbers and item info records into localized display names and multi-line
 * descriptions, wrapping text in bracketed color tags that close with [-]. BuildName and the
 * int-based BuildDesc each ask the balance item table to create an ItemInfo and then branch on
 * type predicates. The ItemInfo-based BuildDesc does most of the text assembly. Blueprint
 * descriptions recurse: each craftable result gets its name from BuildName and its description
 * from BuildDesc again. A caller-supplied DescParam carries two options: whether to skip the
 * blueprint intro line, and which ability types to color differently.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Core;

public static class ItemDescTool
{
    /// <summary>
    /// Options for one BuildDesc call. When the param is null, BuildDesc replaces it with a default
    /// instance, so by default nothing is omitted and no ability is highlighted.
    /// </summary>
    public class DescParam
    {
        public bool omitAdditionalDesc = false;

        /// <summary>
        /// Stays null until the first addHighlight call, and ShouldHighlight treats null as empty.
        /// Adding the same type twice is harmless because the lookup only uses Contains.
        /// </summary>
        public List<int> highlightTypes = null;

        public void addHighlight(int abilityType)
        {
            if (this.highlightTypes == null)
                this.highlightTypes = new List<int>();

            this.highlightTypes.Add(abilityType);
        }

        public bool ShouldHighlight(int abilityType)
        {
            if (null == highlightTypes) return false;

            return highlightTypes.Contains(abilityType);
        }
    }

    /// <summary>
    /// Group types resolve their name from the ItemGroupName_ key, and only blueprint groups get a
    /// grade color. Every other type builds an ItemInfo at the given level and returns an empty
    /// string if the table yields null. Specific soul stones, stackables or runes, and all
    /// remaining items each use a different format.
    /// </summary>
    public static string BuildName(int itemType, int itemLevel = 1, bool hasColor = true)
    {
        if (ItemTypeUtil.isGroup(itemType))
        {
            string strItemGroupName = StringResourceManager.localize("ItemGroupName_" + itemType);

            if (hasColor && ItemTypeUtil.isBlueprintGroup(itemType))
            {
                ItemGradeType groupGrade = ItemTypeUtil.getBlueprintGroupGrade(itemType);
                // The end branches use ordered comparisons, so any grade at or above G5 gets the
                // legend color and any grade at or below G1 gets the normal color.
                if (groupGrade >= ItemGradeType.G5)
                {
                    string hexString = UIUtil.ColorToHex(ColorPack.Instance.legendItem);
                    return string.Format("[{0}]{1}[-]", hexString, strItemGroupName);
                }
                else if (groupGrade == ItemGradeType.G4)
                {
                    string hexString = UIUtil.ColorToHex(ColorPack.Instance.rareItem);
                    return string.Format("[{0}]{1}[-]", hexString, strItemGroupName);
                }
                else if (groupGrade == ItemGradeType.G3)
                {
                    string hexString = UIUtil.ColorToHex(ColorPack.Instance.purpleItem);
                    return string.Format("[{0}]{1}[-]", hexString, strItemGroupName);
                }
                else if (groupGrade == ItemGradeType.G2)
                {
                    string hexString = UIUtil.ColorToHex(ColorPack.Instance.magicItem);
                    return string.Format("[{0}]{1}[-]", hexString, strItemGroupName);
                }
                else if (groupGrade <= ItemGradeType.G1)
                {
                    string hexString = UIUtil.ColorToHex(ColorPack.Instance.normalItem);
                    return string.Format("[{0}]{1}[-]", hexString, strItemGroupName);
                }
            }

            // Reached for non-blueprint groups, for blueprint groups when hasColor is false, or
            // when no grade branch matched.
            return strItemGroupName;
        }

        // 아이템 이름은 ItemInfo를 바탕으로 출력한다.
        ItemInfo item = BalanceManager.getItemTable().createItemInfo(-1, itemType, itemLevel);
        // If the table returns no ItemInfo, callers get an empty name instead of a null-reference
        // failure on item.grade.
        if (item == null)
        {
            return string.Empty;
        }

        int grade = item.grade;

        // 혼식
        if (ItemTypeUtil.isSpecifiedSoulStone(itemType))
        {
            // Specific soul stone types carry a race type offset by 1000000. For example, item
            // type 1000012 gives race type 12, whose race name fills the localized template.
            int raceType = itemType - 1000000;

            //그 @몬스터@의 혼식
            string name = string.Format(Localizer.LT("code.itemdesctool.cs.11"),
                            MonsterDescTool.BuildRaceName(raceType, false)
                            );
            return name;
        }
        // 개수가 있는 아이템이면\n       예) [0xFFFFFF]풀 30개[-]
        else if (ItemTypeUtil.isStackable(itemType) ||
            ItemTypeUtil.isRune(itemType)) 
        {
            string itemName = StringResourceManager.localize("ItemHeadName_" + itemType);

            // The tag color comes from the ItemInfo grade, which is why the ItemInfo is built even
            // though the name text is keyed only by item type.
            string hexString = UIUtil.ColorToHex(ColorPack.Instance.GetItemColor(grade));

            if (hasColor)
                return string.Format("[{0}]{1}[-]", hexString, itemName);
            else
                return string.Format("{0}", itemName);
        }
        // 아니면 전체 이름을 보여주어야 함\n              예) [0xFFFFFF]10레벨 체력물약[-]
        else
        {
            string itemName = StringResourceManager.localize("ItemHeadName_" + itemType);
            string hexString = UIUtil.ColorToHex(ColorPack.Instance.GetItemColor(grade));
            
            // For other items, itemLevel is the first format argument. When the caller passes no
            // level, the default of 1 is used.
            string name = string.Format(Localizer.LT("code.itemdesctool.cs.10"),
                            itemLevel,
                            itemName);

            return name;
        }
    }

    /// <summary>
    /// Describes a recipe by describing its result item at the result level, with seed -1. The
    /// StringBuilder only copies that one string.
    /// </summary>
    public static string BuildDesc(CraftInfo craftInfo)
    {
        string s1 = BuildDesc(-1, craftInfo.resultItemType, craftInfo.resultItemLevel);
        StringBuilder sb = new StringBuilder();
        sb.Append(s1);
        return sb.ToString();
    }

    /// <summary>
    /// Running totals for one ability key. Both ends receive the same amountBase increments.
    /// </summary>
    private class MinMaxValue
    {
        public int Min;
        public int Max;
    }

    /// <summary>
    /// Groups ops by ability type plus role and race limit. Because it is a struct, equality
    /// compares all three fields, so the same ability with different limits becomes separate lines.
    /// 9999 and -1 are the "no limit" values that BuildBuffLimitDesc tests against.
    /// </summary>
    private struct AbilityKey
    {
        public int Type;
        public int LimitRoleType;
        public int LimitRaceType;

        public AbilityKey(int type, int limitRoleType=9999, int limitRaceType=-1) {
            this.Type = type;
            this.LimitRoleType = limitRoleType;
            this.LimitRaceType = limitRaceType;
        }
    }

    /// <summary>
    /// Returns a localized limit suffix. When both limits are set it uses a two-argument template
    /// with race then role. When only one is set it uses a single-argument template. When both
    /// still hold the defaults it returns empty.
    /// </summary>
    private static string BuildBuffLimitDesc(AbilityKey key)
    {
        int limitRoleType = key.LimitRoleType;
        int limitRaceType = key.LimitRaceType;

        // 직업, 종족제한이 둘다 있으면
        if (limitRoleType != 9999 && limitRaceType != -1)
        {
            return string.Format(Localizer.LT("code.itemdesctool.cs.1"),
                                    MonsterDescTool.BuildRaceName(limitRaceType, true),
                                    MonsterDescTool.BuildRoleName(limitRoleType)
                                );
        }
        // 직업 제한이 있으면
        else if (limitRoleType != 9999)
        {
            return string.Format(Localizer.LT("code.itemdesctool.cs.2"),
                                    MonsterDescTool.BuildRoleName(limitRoleType)
                                );
        }
        // 종족 제한이 있으면
        else if(limitRaceType != -1)
        {
            return string.Format(Localizer.LT("code.itemdesctool.cs.2"),
                                    MonsterDescTool.BuildRaceName(limitRaceType, true)
                                );
        }

        return string.Empty;
    }

    // randSeed로 아이템을 생성하고 있다.
    public static string BuildDesc(int randSeed, int itemType, int itemLevel, DescParam param=null)
    {
        // 청사진 그룹 아이템
        if (ItemTypeUtil.isBlueprintGroup(itemType))
        {
            // Blueprint groups and soul stones return fixed localized text before any ItemInfo is
            // built. Monster items return an empty string.
            return Localizer.LT("code.itemdesctool.cs.8");
        }

        if (ItemTypeUtil.isSoulStone(itemType))
        {
            return Localizer.LT("code.itemdesctool.cs.12");
        }

        // 몬스터 아이템은 처리하지 않음
        if (ItemTypeUtil.isMonsterItem(itemType))
        {
            return string.Empty;
        }

        // randSeed is passed straight into item creation, while the name and recipe paths pass -1.
        // A null result gives an empty description.
        ItemInfo item = BalanceManager.getItemTable().createItemInfo(randSeed, itemType, itemLevel);

        if (item == null)
        {
            return string.Empty;
        }

        return BuildDesc(item, param);
    }

    /// <summary>
    /// Branches on itemInfo.kindType. Armor and pets get single localized lines, consumables branch
    /// on blueprint and skill-stone types, and every other kind lists summed buff and debuff
    /// amounts. itemInfo must be non-null because its fields are read immediately.
    /// </summary>
    public static string BuildDesc(ItemInfo itemInfo, DescParam param=null)
    {
        int itemType = itemInfo.itemType;

        // Replacing null here lets the later reads of omitAdditionalDesc and ShouldHighlight skip
        // null checks.
        if (param == null)
            param = new DescParam();

        StringBuilder sb = new StringBuilder();

        switch (itemInfo.kindType)
        {
            // 무기/갑옷
            // 방어구
            case (int)ItemKindType.Armor:
                {
                    sb.Append(Localizer.LT("code.itemdesctool.cs.4"));
                }
                break;

            // 음식
            // 소비 재료
            // 포션아이템
            // 스킬재료
            // 제조 재료
            // 로열 기부재료
            case (int)ItemKindType.Consumable:
                {
                    if (ItemTypeUtil.isBlueprint(itemType))
                    {
                        if(!param.omitAdditionalDesc)
                        {
                            sb.Append(Localizer.LT("code.itemdesctool.cs.5"));
                            sb.AppendLine();
                        }

                        // Each recipe this blueprint unlocks adds a block: a line-break separator,
                        // the result name in a white tag wrapped in literal square brackets, and
                        // the result's own description.
                        List<CraftInfo> craftInfos = CraftItemUtil.GetCraftableInfosWithItemType(itemType);
                        if (craftInfos.Count > 0)
                        {
                            int i = 0;
                            foreach(var craftInfo in craftInfos)
                            {
                                // The separator is skipped only before the first recipe when the
                                // intro was omitted, so the text does not begin with an empty
                                // line. With the intro present, its own AppendLine plus this one
                                // leave a blank line before the first block.
                                if (i >= 1 || !param.omitAdditionalDesc) {
                                    sb.AppendLine();
                                }

                                // The outer brackets in "[[FFFFFF]" and "[-]]" are literal text
                                // around the white-tagged name. BuildName is called with hasColor
                                // false so no second color tag is nested inside.
                                sb.Append("[[FFFFFF]");
                                sb.Append(BuildName(craftInfo.resultItemType, craftInfo.resultItemLevel, false));
                                sb.Append("[-]]");

                                sb.AppendLine();

                                // Recursion through the int overload builds a fresh ItemInfo with
                                // seed -1. A description from the ItemInfo overload arrives with
                                // trailing line breaks trimmed, so the next AppendLine adds
                                // exactly one break.
                                sb.Append(BuildDesc(-1, craftInfo.resultItemType, craftInfo.resultItemLevel));

                                sb.AppendLine();

                                i += 1;
                            }
                        }
                    }
                    else if (ItemTypeUtil.isSkillStone(itemType))
                    {
                        sb.Append(Localizer.LT("code.itemdesctool.cs.9"));
                    }
                    else
                    {
                        sb.Append(Localizer.LT("code.itemdesctool.cs.6"));
                    }
                }
                break;

            // 펫
            case (int)ItemKindType.Pet:
                {
                    // N0 formats expAmount with group separators and no decimals under the current
                    // culture. For example, 12345 becomes 12,345 where the comma is the group
                    // separator.
                    sb.AppendFormat(Localizer.LT("code.itemdesctool.cs.13"), itemInfo.expAmount.ToString("N0"));
                }
                break;

            // 그외 모든 타입 처리
            default:
                {
                    // Splits the ops by display style. Relative amounts on non-percent abilities
                    // print as plain numbers; everything else prints with a percent sign.
                    Dictionary<AbilityKey, MinMaxValue> RelativeValues = new Dictionary<AbilityKey, MinMaxValue>();
                    Dictionary<AbilityKey, MinMaxValue> PercValues = new Dictionary<AbilityKey, MinMaxValue>();
                    
                    for (int i = 0; i < itemInfo.buffOp.Count; ++i)
                    {
                        var buffop = itemInfo.buffOp[i];
                        AbilityKey key = new AbilityKey(buffop.abilityType, buffop.limitRoleType, buffop.limitRaceType);

                        // A relative op on a percent ability, or any op that is not relative, goes
                        // into PercValues.
                        if (buffop.amountType == (int)AbilityOpType.Relative &&
                            MonsterAbilityTypeUtil.isNonPercentAbility(buffop.abilityType))
                        {
                            if (RelativeValues.ContainsKey(key))
                            {
                                // Ops with an equal key are summed. For example, two ops of 5 on
                                // the same ability and limits produce one line reading "+10".
                                RelativeValues[key].Min += buffop.amountBase;
                                RelativeValues[key].Max += buffop.amountBase;
                            }
                            else
                            {
                                MinMaxValue val = new MinMaxValue();
                                val.Min += buffop.amountBase;
                                val.Max += buffop.amountBase;
                                RelativeValues.Add(key, val);
                            }
                        }
                        else
                        {
                            if (PercValues.ContainsKey(key))
                            {
                                PercValues[key].Min += buffop.amountBase;
                                PercValues[key].Max += buffop.amountBase;
                            }
                            else
                            {
                                MinMaxValue val = new MinMaxValue();
                                val.Min += buffop.amountBase;
                                val.Max += buffop.amountBase;
                                PercValues.Add(key, val);
                            }
                        }
                    }

                    // Buff lines use the first hex value normally and the second for ability types
                    // the caller asked to highlight.
                    string OridinaryColor = "00ff8a";
                    string RichColor = "ff0000";

                    foreach (var pair in RelativeValues)
                    {
                        // Highlighting checks only the ability type, so it applies whatever role
                        // or race limit the key carries.
                        string color = param.ShouldHighlight(pair.Key.Type) ? RichColor : OridinaryColor;

                        if (pair.Value.Min != pair.Value.Max)
                        {
                            // Format arguments are {0} the localized ability name, {1} and {2} the
                            // amounts, {3} the limit suffix, and {4} the color. The range form is
                            // chosen when Min and Max differ.
                            sb.AppendFormat("[{4}]{0} +{1}-{2}{3}[-]", StringResourceManager.localize("Ability_" + pair.Key.Type)
                                , pair.Value.Min
                                , pair.Value.Max
                                , BuildBuffLimitDesc(pair.Key)
                                , color
                                );
                        }
                        else
                        {
                            sb.AppendFormat("[{3}]{0} +{1}{2}[-]", StringResourceManager.localize("Ability_" + pair.Key.Type)
                                , pair.Value.Min
                                , BuildBuffLimitDesc(pair.Key)
                                , color
                                );
                        }
                        sb.AppendLine();
                    }

                    // Percent lines follow the relative lines, so all plain-number buffs come
                    // first regardless of the order of itemInfo.buffOp.
                    foreach (var pair in PercValues)
                    {
                        string color = param.ShouldHighlight(pair.Key.Type) ? RichColor : OridinaryColor;

                        if (pair.Value.Min != pair.Value.Max)
                        {
                            sb.AppendFormat("[{4}]{0} +{1}-{2}%{3}[-]", StringResourceManager.localize("Ability_" + pair.Key.Type)
                                , pair.Value.Min
                                , pair.Value.Max
                                , BuildBuffLimitDesc(pair.Key)
                                , color
                                );
                        }
                        else
                        {
                            sb.AppendFormat("[{3}]{0} +{1}%{2}[-]", StringResourceManager.localize("Ability_" + pair.Key.Type)
                                , pair.Value.Min
                                , BuildBuffLimitDesc(pair.Key)
                                , color
                                );
                        }
                        sb.AppendLine();
                    }

                    // Clearing lets both maps be reused for debuffs without buff totals leaking
                    // into the debuff sums.
                    RelativeValues.Clear();
                    PercValues.Clear();

                    for (int i = 0; i < itemInfo.debuffOp.Count; ++i)
                    {
                        var debuffop = itemInfo.debuffOp[i];
                        // Debuff keys take only the ability type and the default limits. Debuffs
                        // that differ only in limits therefore merge into one line, and no limit
                        // suffix is printed.
                        AbilityKey key = new AbilityKey(debuffop.abilityType);

                        if (debuffop.amountType == (int)AbilityOpType.Relative &&
                            MonsterAbilityTypeUtil.isNonPercentAbility(debuffop.abilityType))
                        {
                            if (RelativeValues.ContainsKey(key))
                            {
                                RelativeValues[key].Min += debuffop.amountBase;
                                RelativeValues[key].Max += debuffop.amountBase;
                            }
                            else
                            {
                                MinMaxValue val = new MinMaxValue();
                                val.Min += debuffop.amountBase;
                                val.Max += debuffop.amountBase;
                                RelativeValues.Add(key, val);
                            }
                        }
                        else
                        {
                            if (PercValues.ContainsKey(key))
                            {
                                PercValues[key].Min += debuffop.amountBase;
                                PercValues[key].Max += debuffop.amountBase;
                            }
                            else
                            {
                                MinMaxValue val = new MinMaxValue();
                                val.Min += debuffop.amountBase;
                                val.Max += debuffop.amountBase;
                                PercValues.Add(key, val);
                            }
                        }
                    }

                    // Debuff lines use a fixed color, no "+" prefix and no highlighting, so the
                    // sign shown is whatever the summed amount carries; for example, -3 prints as
                    // "-3".
                    foreach (var pair in RelativeValues)
                    {
                        if (pair.Value.Min != pair.Value.Max)
                        {
                            sb.AppendFormat("[ff008a]{0} {1}-{2}[-]"
                                            , StringResourceManager.localize("Ability_" + pair.Key.Type)
                                            , pair.Value.Min
                                            , pair.Value.Max
                                            );
                        }
                        else
                        {
                            sb.AppendFormat("[ff008a]{0} {1}[-]"
                                            , StringResourceManager.localize("Ability_" + pair.Key.Type)
                                            , pair.Value.Min
                                            );
                        }
                        sb.AppendLine();
                    }

                    foreach (var pair in PercValues)
                    {
                        if (pair.Value.Min != pair.Value.Max)
                        {
                            sb.AppendFormat("[ff008a]{0} {1}-{2}%[-]"
                                            , StringResourceManager.localize("Ability_" + pair.Key.Type)
                                            , pair.Value.Min
                                            , pair.Value.Max
                                            );
                        }
                        else
                        {
                            sb.AppendFormat("[ff008a]{0} {1}%[-]"
                                            , StringResourceManager.localize("Ability_" + pair.Key.Type)
                                            , pair.Value.Min
                                            );
                        }
                        sb.AppendLine();
                    }
                }
                // After the switch, trailing CR and LF characters are trimmed, so the final
                // AppendLine leaves no empty last line. An item with no buff or debuff ops yields
                // an empty string.
                break;
        }

        // 개행 문자 제거
        return sb.ToString().TrimEnd('\n', '\r');
    }
}
