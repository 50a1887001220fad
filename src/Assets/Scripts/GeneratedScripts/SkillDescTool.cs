/*
 * Turns a skill's balance-table result into coloured, localized description text for one monster.
 * Each public build method looks the skill up, either at an explicit level or at the monster's
 * slot level. It then passes one StringBuilder through the private helpers in a fixed order:
 * requirements, targets, trigger and timing, then effect lines. Targets and effects are repeated
 * for the first sub-header when one exists. Colour runs open with a [rrggbb] tag and close with
 * [-], and the target text's run is left for the caller to close. Trailing line breaks are trimmed
 * before the text is returned, while BuildSuccessChanceMsg and buildAddAttStrings give a coloured
 * chance line and a list of buff lines.
 */
using System;
using System.Collections.Generic;
using System.Text;

public static class SkillDescTool
{
    /// <summary>
    /// Reads the localized text under "SkillName_" plus the type number, so type 12 reads the key
    /// SkillName_12.
    /// </summary>
    public static string buildName(int type)
    {
        string skillName = StringResourceManager.localize("SkillName_" + type.ToString());

        return skillName;
    }

    /// <summary>
    /// True only when every bit of compare is also set in mark: mark 6 with compare 2 is true, but
    /// with compare 3 it is false. A compare of 0 is true for any mark, and ~0 is true only when
    /// mark is -1.
    /// </summary>
    private static bool checkTypeAsAnd(int mark, int compare)
    {
        return (mark & compare) == compare;
    }

    /// <summary>
    /// Appends one requirement sentence, or nothing when no shown requirement applies. The
    /// localization key grows as "MonsterReq" plus Grade, Race and Role in that fixed order, and
    /// the names fill the placeholders in the same order. Showing grade and role therefore gives
    /// the key MonsterReqGradeRole, with the grade name as {0} and the role name as {1}. When
    /// addLine is set, two line breaks follow the sentence.
    /// </summary>
    private static StringBuilder string_Condition(
        StringBuilder builder,
        bool showReqGrade, bool showReqRace, bool showReqRole,
        int reqGrade, int reqRaceType, int reqRoleType,
        int grade, int raceType, int roleType,
        bool addLine = true
    )
    {
        string text = "MonsterReq";
        List<string> list = new List<string>();
        // A reqGrade below 1 means no grade requirement.
        if (showReqGrade && reqGrade >= 1)
        {
            list.Add(MonsterDescTool.BuildGradeName(reqGrade));
            text += "Grade";
        }
        // -1 marks no race requirement.
        if (showReqRace && reqRaceType != -1)
        {
            list.Add(MonsterDescTool.BuildRaceName(reqRaceType, false));
            text += "Race";
        }
        // Both 9999 and -1 mark no role requirement.
        if (showReqRole && reqRoleType != 9999 && reqRoleType != -1)
        {
            list.Add(MonsterDescTool.BuildRoleName(reqRoleType));
            text += "Role";
        }
        if (list.Count > 0)
        {
            // The colour is judged on race, role and grade together, whichever of them are listed.
            // The text is tinted [b5ac8c] when all three checks pass and red otherwise, so grade 3
            // against reqGrade 4 turns it red.
            bool flag = Core.MonsterRaceTypeUtil.isCompatible(raceType, reqRaceType) && MonsterRoleTypeUtil.isCompatible((Core.MonsterRoleType)roleType, (Core.MonsterRoleType)reqRoleType) && grade >= reqGrade;
            builder.Append(flag ? "[b5ac8c]" : "[ff0000]");
            // The list holds one to three names here, one per shown requirement, so each count has
            // its own format call with that many arguments.
            switch (list.Count)
            {
                case 1:
                    builder.Append(string.Format(StringResourceManager.localize(text), list[0]));
                    break;
                case 2:
                    builder.Append(string.Format(StringResourceManager.localize(text), list[0], list[1]));
                    break;
                case 3:
                    builder.Append(string.Format(StringResourceManager.localize(text), list[0], list[1], list[2]));
                    break;
            }
            builder.Append("[-]");
            if (addLine)
            {
                builder.AppendLine();
                builder.AppendLine();
            }
        }
        return builder;
    }

    /// <summary>
    /// Appends the targeting line: an optional target-type phrase, then one phrase per limiting
    /// magic-attribute bit, then race and role limits in parentheses. The [b5ac8c] colour opened
    /// here is not closed in this method, so the text that follows keeps it until a caller appends
    /// [-]. omitTargetType drops only the target-type phrase.
    /// </summary>
    private static StringBuilder string_ApplyTarget(
        StringBuilder builder,
        int applyTargetType,
        int applyLimitMagicAttrType,
        int applyLimitRoleType,
        int applyLimitRaceType,
        bool applyToFriend,
        int maxNumTargets,
        bool omitTargetType = false,
        bool addLine = true)
    {
        builder.Append("[b5ac8c]");
        if (!omitTargetType)
        {
            // The side word fills placeholder {0} of most target-type texts: text 1 by default,
            // text 2 when applyToFriend is set.
            string enemyOrParty = Localizer.LT("code.skilldesctool.cs.1");
            if (applyToFriend)
                enemyOrParty = Localizer.LT("code.skilldesctool.cs.2");
            // Target types 2 and 3 share one text, and 4 and 5 share another; type 6 takes no side
            // word. Any unlisted type falls to the default, which names the target count only when
            // maxNumTargets is positive. For example, type 1 with maxNumTargets 3 formats text 8
            // with the side word and 3, while maxNumTargets 0 uses text 9.
            switch (applyTargetType)
            {
                case 6:
                    builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.3"));
                    break;
                case 8:
                    builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.4"), enemyOrParty);
                    break;
                case 0:
                    builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.5"), enemyOrParty);
                    break;
                case 2:
                case 3:
                    {
                        builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.6"), enemyOrParty);
                        break;
                    }
                case 4:
                case 5:
                    builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.7"), enemyOrParty);
                    break;
                default:
                    if (maxNumTargets > 0)
                        builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.8"), enemyOrParty, maxNumTargets);
                    else
                        builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.9"), enemyOrParty);
                    break;
            }
        }
        // -1 means no magic-attribute limit. Otherwise each of the six bits is tested on its own
        // in this order, so a value with bits 2 and 16 appends two phrases, bit 2's first.
        if (applyLimitMagicAttrType != -1)
        {
            if (checkTypeAsAnd(applyLimitMagicAttrType, 128))
                builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.10"));
            if (checkTypeAsAnd(applyLimitMagicAttrType, 2))
                builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.11"));
            if (checkTypeAsAnd(applyLimitMagicAttrType, 1024))
                builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.12"));
            if (checkTypeAsAnd(applyLimitMagicAttrType, 16))
                builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.13"));
            if (checkTypeAsAnd(applyLimitMagicAttrType, 8192))
                builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.14"));
            if (checkTypeAsAnd(applyLimitMagicAttrType, 65536))
                builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.15"));
        }
        // A race limit of -1 and a role limit of 9999 each mean no limit; otherwise the localized
        // group name is appended in parentheses.
        if (applyLimitRaceType != -1)
            builder.AppendFormat("({0})", StringResourceManager.localize("RaceGroup_" + applyLimitRaceType));
        if (applyLimitRoleType != 9999)
            builder.AppendFormat("({0})", StringResourceManager.localize("RoleGroup_" + applyLimitRoleType));
        if (addLine)
            builder.AppendLine();
        return builder;
    }

    /// <summary>
    /// Appends the trigger and timing text. When bit 1 of skillMarkType is set, no trigger text is
    /// written, but the closing line break is still added when addLine is set; trigger types not
    /// listed below also write nothing.
    /// </summary>
    private static StringBuilder string_Launch(
        StringBuilder builder,
        int skillMarkType,
        int triggerType,
        int triggerSubInfo,
        int preActionDelay,
        int postMovePenaltyTime,
        int maxUseCount,
        int useChance,
        bool addLine = true)
    {
        if (!checkTypeAsAnd(skillMarkType, 1))
        {
            switch (triggerType)
            {
                case 0:
                    // The total is in milliseconds, split into whole seconds and a remainder. 1000
                    // + 50 gives 1 and 50, and the 50 is padded with a leading zero to 050; 1500 +
                    // 50 gives 1 and 550.
                    int totalTime = preActionDelay + postMovePenaltyTime;
                    int tt_sec = totalTime / 1000;
                    int tt_msec = totalTime - (tt_sec * 1000);
                    string tt_msecStr = tt_msec.ToString();
                    if (tt_msec < 100)
                        tt_msecStr = string.Format("0{0}", tt_msec);
                    // A positive use limit adds a chance-and-count line before the timing line,
                    // followed by its own break when addLine is set.
                    if (maxUseCount > 0)
                    {
                        builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.16"), useChance, maxUseCount);
                        if (addLine)
                            builder.AppendLine();
                    }
                    builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.17"), tt_sec, tt_msecStr);
                    break;
                case 20:
                    builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.18"), useChance);
                    break;
                case 22:
                    builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.19"), useChance);
                    break;
                case 21:
                    // The first matching mask wins, and wider masks come before the single bits
                    // they contain, so a value is described by the first group it fully covers. ~0
                    // matches only -1, and 63 matches any value with all six low bits. 12 (8 plus
                    // 4) fails 63, 60, 3 and 4032 and lands on mask 8. A value of 0 matches
                    // nothing and writes no text.
                    if (checkTypeAsAnd(triggerSubInfo, ~0))
                        builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.20"), useChance, maxUseCount);
                    else if (checkTypeAsAnd(triggerSubInfo, 63))
                        builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.21"), useChance, maxUseCount);
                    else if (checkTypeAsAnd(triggerSubInfo, 60))
                        builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.22"), useChance, maxUseCount);
                    else if (checkTypeAsAnd(triggerSubInfo, 3))
                        builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.23"), useChance, maxUseCount);
                    else if (checkTypeAsAnd(triggerSubInfo, 4032))
                        builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.24"), useChance, maxUseCount);
                    else if (checkTypeAsAnd(triggerSubInfo, 8))
                        builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.25"), useChance, maxUseCount);
                    else if (checkTypeAsAnd(triggerSubInfo, 16))
                        builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.26"), useChance, maxUseCount);
                    else if (checkTypeAsAnd(triggerSubInfo, 4))
                        builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.27"), useChance, maxUseCount);
                    else if (checkTypeAsAnd(triggerSubInfo, 32))
                        builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.28"), useChance, maxUseCount);
                    else if (checkTypeAsAnd(triggerSubInfo, 1))
                        builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.29"), useChance, maxUseCount);
                    else if (checkTypeAsAnd(triggerSubInfo, 2))
                        builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.30"), useChance, maxUseCount);
                    break;
                // For types 1 and 2 the sub-info value is the first placeholder and the chance the
                // second, whereas the other trigger types pass the chance first.
                case 2:
                    builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.31"), triggerSubInfo, useChance);
                    break;
                case 1:
                    builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.32"), triggerSubInfo, useChance);
                    break;
                case 3:
                    builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.66"), useChance, maxUseCount);
                    break;
            }
        }
        // Added even when nothing was written above, so a skill without launch text still leaves
        // an empty line.
        if (addLine)
            builder.AppendLine();
        return builder;
    }

    /// <summary>
    /// Appends effect lines grouped in a fixed order: warp, self damage, damage, heal, bless, buff,
    /// debuff, curse; each group is skipped when its list is null or empty. info supplies the
    /// monster's magic attribute for damage labels and its stamina for HP conversion, and skillInfo
    /// supplies the mark bits for curse names. With includeKeepTime, the buff, debuff and curse
    /// groups can end with a duration line taken from their first entry.
    /// </summary>
    private static StringBuilder string_SkillOps(
        Core.MonsterInfo info, bool includeKeepTime,
        StringBuilder builder,
        Core.SkillResult skillInfo,
        List<Core.SkillSelfDamageOpResult> selfDamageOp,
        List<Core.SkillDamageOpResult> damageOp,
        List<Core.SkillBlessOpResult> blessOp,
        List<Core.SkillHealOpResult> healOp,
        List<Core.SkillBuffOpResult> buffOp,
        List<Core.SkillDebuffOpResult> debuffOp,
        List<Core.SkillCurseOpResult> curseOp,
        List<Core.SkillWarpOpResult> warpOp,
        bool addLine = true)
    {
        if (warpOp != null && warpOp.Count > 0)
        {
            foreach (var op in warpOp)
            {
                // Only warp type 0 has text; other warp types still add an empty line when addLine
                // is set.
                if (op.warpType == 0)
                {
                    builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.33"));
                }
                if (addLine)
                    builder.AppendLine();
            }
        }

        if (selfDamageOp != null && selfDamageOp.Count > 0)
        {
            foreach (var op in selfDamageOp)
            {
                // A damage value of zero or less uses a text without the amount.
                if (op.damage > 0)
                    builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.34"), op.damage);
                else
                    builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.35"));

                if (addLine)
                    builder.AppendLine();
            }
        }
        if (damageOp != null && damageOp.Count > 0)
        {
            foreach (var op in damageOp)
            {
                // The low six bits come from the damage type. One of bits 6 to 11 is added from
                // the monster's magic attribute, using the first attribute bit found in the order
                // 2, 16, 128, 1024, 8192, 65536.
                int damageMark = op.damageType;
                if (checkTypeAsAnd(info.getMagicAttrType(), 2))
                    damageMark |= 1 << 6;
                else if (checkTypeAsAnd(info.getMagicAttrType(), 16))
                    damageMark |= 1 << 7;
                else if (checkTypeAsAnd(info.getMagicAttrType(), 128))
                    damageMark |= 1 << 8;
                else if (checkTypeAsAnd(info.getMagicAttrType(), 1024))
                    damageMark |= 1 << 9;
                else if (checkTypeAsAnd(info.getMagicAttrType(), 8192))
                    damageMark |= 1 << 10;
                else if (checkTypeAsAnd(info.getMagicAttrType(), 65536))
                    damageMark |= 1 << 11;

                string nameColor = string.Empty;
                // Any low-six-bit damage type picks text 64; only when none is set does an
                // attribute bit (63 << 6, which is 4032) pick text 65. For example, damageType 0
                // on a monster with attribute bit 16 gives damageMark 128: 128 & 63 is 0 and 128 &
                // 4032 is not, so text 65 is used. With neither, the label is empty and only the
                // amount shows.
                if ((damageMark & (63)) != 0)
                    nameColor = Localizer.LT("code.skilldesctool.cs.64");
                else if ((damageMark & (63 << 6)) != 0)
                    nameColor = Localizer.LT("code.skilldesctool.cs.65");

                builder.AppendFormat("[00ff8a]{0} {1}[-]", nameColor, op.damage);
                if (addLine)
                    builder.AppendLine();
            }
        }
        if (healOp != null && healOp.Count > 0)
        {
            foreach (var op in healOp)
            {
                string restoreName = Localizer.LT("code.skilldesctool.cs.49");
                // amountType 2 shows the amount as a percentage; any other type shows it flat.
                if (op.amountType == 2)
                    builder.AppendFormat("[00ff8a]{0} +{1}%[-]", restoreName, op.amount);
                else
                    builder.AppendFormat("[00ff8a]{0} +{1}[-]", restoreName, op.amount);


                if (addLine)
                    builder.AppendLine();
            }
        }
        if (blessOp != null && blessOp.Count > 0)
        {
            // Bless effects are grouped by success chance, so each distinct chance gives one line
            // listing its states comma-separated. States A and B at 50 and C at 30 give a 50 line
            // with "A, B" and a 30 line with "C".
            Dictionary<int, List<Core.SkillBlessOpResult>> chanceDict
                = new Dictionary<int, List<Core.SkillBlessOpResult>>();
            foreach (var op in blessOp)
            {
                if (!chanceDict.ContainsKey(op.successChance))
                    chanceDict.Add(op.successChance, new List<Core.SkillBlessOpResult>());
                chanceDict[op.successChance].Add(op);
            }
            // Chance Message
            foreach (var kvp in chanceDict)
            {
                int chance = kvp.Key;
                List<Core.SkillBlessOpResult> ops = kvp.Value;
                StringBuilder subBuilder = new StringBuilder();
                foreach (var op in ops)
                {
                    string stateName = MonsterDescTool.BuildMonsterStateName(op.abnormalStateType);
                    if (subBuilder.Length > 0)
                        subBuilder.Append(", ");
                    subBuilder.Append(stateName);
                }
                builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.50"), chance, subBuilder.ToString());
                if (addLine)
                    builder.AppendLine();
            }
            chanceDict.Clear();
        }
        if (buffOp != null && buffOp.Count > 0)
        {
            foreach (var op in buffOp)
            {
                string abilityName = StringResourceManager.localize("Ability_" + op.abilityType);
                // A flat "+n" is shown only when amountType is 1 and the ability is a non-percent
                // one; every other combination shows "+n%".
                if (op.amountType == 1 && Core.MonsterAbilityTypeUtil.isNonPercentAbility(op.abilityType))
                {
                    if (op.abilityType == 0)
                    {
                        // For ability 0 the bonus is stamina, shown as the HP it adds: HP for
                        // current stamina plus the bonus, minus HP for current stamina. Both
                        // values come from calcHpForStamina on stamina computed with the RaceEquip
                        // type. If these gave 1000 and 1100, the line reads +100.
                        Core.MonsterHexagonAbilities hex = info.calcHexagonAbilities(Core.MonsterInfoApplyAndCalcType.RaceEquip);
                        int origHP = Core.BalanceManager.getBattleParameter().calcHpForStamina(hex.stamina);
                        int newHP = Core.BalanceManager.getBattleParameter().calcHpForStamina(hex.stamina + op.amount);
                        builder.AppendFormat("[00ff8a]{0} +{1}[-]", StringResourceManager.localize("Label_HP"), (newHP - origHP));
                    }
                    else
                        builder.AppendFormat("[00ff8a]{0} +{1}[-]", abilityName, op.amount);
                }
                else
                    builder.AppendFormat("[00ff8a]{0} +{1}%[-]", abilityName, op.amount);

                if (addLine)
                    builder.AppendLine();
            }
            if (includeKeepTime)
            {
                // The buff duration line is written only when there are no debuffs, since the
                // debuff group writes its own. Only the first buff's keep type and time are shown.
                if (debuffOp == null || debuffOp.Count <= 0)
                {
                    builder.Append("[b5ac8c]");
                    switch (buffOp[0].keepType)
                    {
                        // keepTime -1 uses text 51 for every keep type. Type 0 holds milliseconds
                        // shown as seconds, so 2500 becomes 2.5; types 2 and 1 show the count as
                        // stored. Any other keep type leaves just an empty colour run.
                        case 0: //msec check
                            if (buffOp[0].keepTime == -1)
                                builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.51"));
                            else
                                builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.52"), buffOp[0].keepTime / 1000.0f);
                            break;
                        case 2: //turn check
                            if (buffOp[0].keepTime == -1)
                                builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.51"));
                            else
                                builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.54"), buffOp[0].keepTime);
                            break;
                        case 1: //hit check
                            if (buffOp[0].keepTime == -1)
                                builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.51"));
                            else
                                builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.56"), buffOp[0].keepTime);
                            break;
                    }
                    builder.Append("[-]");
                    if (addLine)
                        builder.AppendLine();
                }
            }
        }
        if (debuffOp != null && debuffOp.Count > 0)
        {
            foreach (var op in debuffOp)
            {
                string abilityName = StringResourceManager.localize("Ability_" + op.abilityType);
                // Same value rules as the buff lines, but no plus sign is added before the amount.
                if (op.amountType == 1 && Core.MonsterAbilityTypeUtil.isNonPercentAbility(op.abilityType))
                {
                    if (op.abilityType == 0)
                    {
                        Core.MonsterHexagonAbilities hex = info.calcHexagonAbilities(Core.MonsterInfoApplyAndCalcType.RaceEquip);
                        int origHP = Core.BalanceManager.getBattleParameter().calcHpForStamina(hex.stamina);
                        int newHP = Core.BalanceManager.getBattleParameter().calcHpForStamina(hex.stamina + op.amount);
                        builder.AppendFormat("[00ff8a]{0} {1}[-]", StringResourceManager.localize("Label_HP"), (newHP - origHP));
                    }
                    else
                        builder.AppendFormat("[00ff8a]{0} {1}[-]", abilityName, op.amount);
                }
                else
                    builder.AppendFormat("[00ff8a]{0} {1}%[-]", abilityName, op.amount);

                if (addLine)
                    builder.AppendLine();
            }
            if (includeKeepTime)
            {
                // Unlike the buff duration, the debuff duration is always written when
                // includeKeepTime is set, from the first debuff's keep type and time.
                builder.Append("[b5ac8c]");
                switch (debuffOp[0].keepType)
                {
                    case 0: //msec check
                        if (debuffOp[0].keepTime == -1)
                            builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.51"));
                        else
                            builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.52"), debuffOp[0].keepTime / 1000.0f);
                        break;
                    case 2: //turn check
                        if (debuffOp[0].keepTime == -1)
                            builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.51"));
                        else
                            builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.54"), debuffOp[0].keepTime);
                        break;
                    case 1: //hit check
                        if (debuffOp[0].keepTime == -1)
                            builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.51"));
                        else
                            builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.56"), debuffOp[0].keepTime);
                        break;
                }
                builder.Append("[-]");
                if (addLine)
                    builder.AppendLine();
            }
        }
        if (curseOp != null && curseOp.Count > 0)
        {
            foreach (var op in curseOp)
            {
                string stateName = StringResourceManager.localize("MonsterState_" + op.abnormalStateType);
                // State 256 has two alternate names, chosen by skillMarkType bit 10 first and then
                // bit 11; with neither bit, the MonsterState_256 text stays.
                if (op.abnormalStateType == 256)
                {
                    if (checkTypeAsAnd(skillInfo.header.skillMarkType, 1 << 10))
                        stateName = StringResourceManager.localize("MonsterState_256_A");
                    else if (checkTypeAsAnd(skillInfo.header.skillMarkType, 1 << 11))
                        stateName = StringResourceManager.localize("MonsterState_256_B");
                }
                builder.AppendFormat("[00ff8a]{0}[-]", stateName);
                if (addLine)
                    builder.AppendLine();
            }
            if (includeKeepTime)
            {
                builder.Append("[b5ac8c]");
                // One line covers the whole curse group, using the first curse's success chance
                // and its keep time divided by 1000.
                builder.AppendFormat(Localizer.LT("code.skilldesctool.cs.63"), curseOp[0].successChance, curseOp[0].keepTime / 1000.0f);
                builder.Append("[-]");
                if (addLine)
                    builder.AppendLine();
            }
        }
        return builder;
    }


    /// <summary>
    /// Builds requirement, target and trigger text without effects, showing only the grade
    /// requirement. An unknown skill yields an empty string.
    /// </summary>
    public static string buildStaticStats(int type, Core.MonsterInfo monsterInfo, int level = -1)
    {
        var monsterSkillSlotInfo =
            monsterInfo.getSkill(type);
        // A level of -1 takes the level of the monster's own slot for this skill, or 1 when the
        // monster lacks it; any other value goes to the table as given.
        var skillInfo = level == -1
            ? Core.BalanceManager.getSkillTable().getResult(type, monsterSkillSlotInfo != null ? monsterSkillSlotInfo.level : 1, monsterInfo)
            : Core.BalanceManager.getSkillTable().getResult(type, level, monsterInfo);
        if (skillInfo == null)
            return string.Empty;

        StringBuilder builder = new StringBuilder();
        builder = string_Condition(builder, true, false, false,
            skillInfo.header.reqGrade, skillInfo.header.reqRaceType, skillInfo.header.reqRoleType,
            monsterInfo.grade, monsterInfo.raceType, monsterInfo.roleType, true);
        builder = string_ApplyTarget(builder,
            skillInfo.header.applyTargetType, skillInfo.header.applyLimitMagicAttrType, skillInfo.header.applyLimitRoleType, skillInfo.header.applyLimitRaceType, skillInfo.header.applyToFriend, skillInfo.header.maxNumTargets, false, true);
        builder = string_Launch(builder,
            skillInfo.header.skillMarkType, skillInfo.header.triggerType, skillInfo.header.triggerSubInfo, skillInfo.header.preActionDelay, skillInfo.header.postMovePenaltyTime, skillInfo.header.maxUseCount, skillInfo.header.useChance, true);

        // Only trailing \n and \r are removed; breaks inside the text stay.
        return builder.ToString().TrimEnd(new char[] { '\n', '\r' });
    }

    /// <summary>
    /// Builds effect text only, with durations when includeKeepTime is set. When a sub-header
    /// exists, a line break and [-] separate the main effects from the first sub-header's targets
    /// and effects; later sub-headers are not read.
    /// </summary>
    public static string buildDyanmicStats(int type, Core.MonsterInfo monsterInfo, int level = -1, bool includeKeepTime = true)
    {
        var monsterSkillSlotInfo =
            monsterInfo.getSkill(type);
        var skillInfo = level == -1
           ? Core.BalanceManager.getSkillTable().getResult(type, monsterSkillSlotInfo != null ? monsterSkillSlotInfo.level : 1, monsterInfo)
           : Core.BalanceManager.getSkillTable().getResult(type, level, monsterInfo);
        if (skillInfo == null)
            return string.Empty;

        StringBuilder builder = new StringBuilder();
        builder = string_SkillOps(monsterInfo, includeKeepTime, builder, skillInfo, skillInfo.selfDamageOp, skillInfo.damageOp, skillInfo.blessOp, skillInfo.healOp, skillInfo.buffOp, skillInfo.debuffOp, skillInfo.curseOp, skillInfo.warpOp);

        if (skillInfo.subHeader.Count > 0)
        {
            builder.AppendLine();
            builder.Append("[-]");

            builder = string_ApplyTarget(builder,
                skillInfo.subHeader[0].applyTargetType, skillInfo.subHeader[0].applyLimitMagicAttrType, skillInfo.subHeader[0].applyLimitRoleType, skillInfo.subHeader[0].applyLimitRaceType, skillInfo.subHeader[0].applyToFriend, skillInfo.subHeader[0].maxNumTargets, false, true);

            builder = string_SkillOps(monsterInfo, includeKeepTime, builder, skillInfo, skillInfo.subSelfDamageOp, skillInfo.subDamageOp, skillInfo.subBlessOp, skillInfo.subHealOp, skillInfo.subBuffOp, skillInfo.subDebuffOp, skillInfo.subCurseOp, skillInfo.subWarpOp);
        }

        return builder.ToString().TrimEnd(new char[] { '\n', '\r' });
    }




    /// <summary>
    /// Builds the full description: targets and trigger, then effects with durations, then the
    /// first sub-header's targets and effects. All requirement flags are false, so string_Condition
    /// appends nothing here.
    /// </summary>
    public static string buildStats(int type, Core.MonsterInfo monsterInfo, int level = -1)
    {
        var monsterSkillSlotInfo =
            monsterInfo.getSkill(type);
        var skillInfo = level == -1
            ? Core.BalanceManager.getSkillTable().getResult(type, monsterSkillSlotInfo != null ? monsterSkillSlotInfo.level : 1, monsterInfo)
            : Core.BalanceManager.getSkillTable().getResult(type, level, monsterInfo);
        if (skillInfo == null)
            return string.Empty;

        StringBuilder builder = new StringBuilder();
        builder = string_Condition(builder, false, false, false,
            skillInfo.header.reqGrade, skillInfo.header.reqRaceType, skillInfo.header.reqRoleType,
            monsterInfo.grade, monsterInfo.raceType, monsterInfo.roleType, true);
        builder = string_ApplyTarget(builder,
            skillInfo.header.applyTargetType, skillInfo.header.applyLimitMagicAttrType, skillInfo.header.applyLimitRoleType, skillInfo.header.applyLimitRaceType, skillInfo.header.applyToFriend, skillInfo.header.maxNumTargets, false, true);
        builder = string_Launch(builder,
            skillInfo.header.skillMarkType, skillInfo.header.triggerType, skillInfo.header.triggerSubInfo, skillInfo.header.preActionDelay, skillInfo.header.postMovePenaltyTime, skillInfo.header.maxUseCount, skillInfo.header.useChance, true);
        // The [-] closes the [b5ac8c] run opened by string_ApplyTarget, which the trigger text
        // also used.
        builder.AppendLine();
        builder.Append("[-]");
        builder = string_SkillOps(monsterInfo, true, builder, skillInfo, skillInfo.selfDamageOp, skillInfo.damageOp, skillInfo.blessOp, skillInfo.healOp, skillInfo.buffOp, skillInfo.debuffOp, skillInfo.curseOp, skillInfo.warpOp);

        if (skillInfo.subHeader.Count > 0)
        {
            builder.AppendLine();
            builder.Append("[-]");

            builder = string_ApplyTarget(builder,
                skillInfo.subHeader[0].applyTargetType, skillInfo.subHeader[0].applyLimitMagicAttrType, skillInfo.subHeader[0].applyLimitRoleType, skillInfo.subHeader[0].applyLimitRaceType,
                skillInfo.subHeader[0].applyToFriend, skillInfo.subHeader[0].maxNumTargets, false, true);

            builder = string_SkillOps(monsterInfo, true, builder, skillInfo, skillInfo.subSelfDamageOp, skillInfo.subDamageOp, skillInfo.subBlessOp, skillInfo.subHealOp, skillInfo.subBuffOp, skillInfo.subDebuffOp, skillInfo.subCurseOp, skillInfo.subWarpOp);
        }
        return builder.ToString().TrimEnd(new char[] { '\n', '\r' });
    }

    /// <summary>
    /// Builds compact text: the target-type phrase is dropped, no durations are written, and the
    /// target text gets no line break. The main effects still end each line with a break, while the
    /// sub-header's effects are joined without breaks and no break comes before the sub-header
    /// part.
    /// </summary>
    public static string buildShortStats(int type, Core.MonsterInfo monsterInfo, int level = -1)
    {
        var monsterSkillSlotInfo =
            monsterInfo.getSkill(type);
        var skillInfo = level == -1
            ? Core.BalanceManager.getSkillTable().getResult(type, monsterSkillSlotInfo != null ? monsterSkillSlotInfo.level : 1, monsterInfo)
            : Core.BalanceManager.getSkillTable().getResult(type, level, monsterInfo);
        if (skillInfo == null)
            return string.Empty;

        StringBuilder builder = new StringBuilder();
        builder = string_ApplyTarget(builder,
            skillInfo.header.applyTargetType, skillInfo.header.applyLimitMagicAttrType, skillInfo.header.applyLimitRoleType, skillInfo.header.applyLimitRaceType, skillInfo.header.applyToFriend, skillInfo.header.maxNumTargets, true, false);
        builder = string_SkillOps(monsterInfo, false, builder, skillInfo, skillInfo.selfDamageOp, skillInfo.damageOp, skillInfo.blessOp, skillInfo.healOp, skillInfo.buffOp, skillInfo.debuffOp, skillInfo.curseOp, skillInfo.warpOp);

        if (skillInfo.subHeader.Count > 0)
        {
            // Closes the main target colour run before the sub-header's target text opens another.
            builder.Append("[-]");

            builder = string_ApplyTarget(builder,
                skillInfo.subHeader[0].applyTargetType, skillInfo.subHeader[0].applyLimitMagicAttrType, skillInfo.subHeader[0].applyLimitRoleType, skillInfo.subHeader[0].applyLimitRaceType, skillInfo.subHeader[0].applyToFriend, skillInfo.subHeader[0].maxNumTargets, true, false);

            builder = string_SkillOps(monsterInfo, false, builder, skillInfo, skillInfo.subSelfDamageOp, skillInfo.subDamageOp, skillInfo.subBlessOp, skillInfo.subHealOp, skillInfo.subBuffOp, skillInfo.subDebuffOp, skillInfo.subCurseOp, skillInfo.subWarpOp, false);
        }
        return builder.ToString().TrimEnd(new char[] { '\n', '\r' });
    }


    /// <summary>
    /// chance is in tenths. From 10 up, the last digit is dropped, so 755 shows as 75; below 10 it
    /// shows 0 and the digit, so 7 shows as 0.7.
    /// </summary>
    public static string BuildSuccessChanceMsg(int chance)
    {
        string learnCond = StringResourceManager.localize("SkillLearnSuccessChance");
        string chanceStr = string.Empty;
        if ((chance / 10) > 0)
        {
            chanceStr = string.Format("{0}", chance / 10);
        }
        else
        {
            chanceStr = string.Format("0.{0}", chance % 10);
        }
        string msg = string.Format(learnCond, chanceStr);

        int colorCode = -1;
        // Bands by chance: 900 and up use colour 4, 700 colour 3, 500 colour 2, 300 colour 1, and
        // lower values colour 0, so 755 gets colour 3.
        if (chance >= 900)
        {
            colorCode = 4;
        }
        else if (chance >= 700)
        {
            colorCode = 3;
        }
        else if (chance >= 500)
        {
            colorCode = 2;
        }
        else if (chance >= 300)
        {
            colorCode = 1;
        }
        else
        {
            colorCode = 0;
        }

        // Opens a colour tag from the ColorPack entry without a closing [-].
        return string.Format("[{0}]{1}",ColorPack.ColorToHex(ColorPack.Instance.GetColorByIndex(colorCode)),msg);
    }

    /// <summary>
    /// Returns one formatted line per buff of the skill, in list order, with the same value rules
    /// as the buff lines of the full description but no durations. Level -1 follows the same
    /// slot-level rule as the other build methods. Returns null when the skill lookup fails.
    /// </summary>
    public static List<string> buildAddAttStrings(Core.MonsterInfo info, int skilltype, int level)
    {
        var monsterSkillSlotInfo =
            info.getSkill(skilltype);
        var skillInfo = level == -1
            ? Core.BalanceManager.getSkillTable().getResult(skilltype, monsterSkillSlotInfo != null ? monsterSkillSlotInfo.level : 1, info)
            : Core.BalanceManager.getSkillTable().getResult(skilltype, level, info);
        if (skillInfo == null)
            return null;   
        return string_AddAtt(info, skillInfo , skillInfo.buffOp);   
    }

    /// <summary>
    /// Null or empty buff lists give null rather than an empty list, so callers of
    /// buildAddAttStrings get null for a skill without buffs.
    /// </summary>
    private static List<string> string_AddAtt(
       Core.MonsterInfo info, Core.SkillResult skillInfo, List<Core.SkillBuffOpResult> buffOp)
    {
        List<string> all = new List<string>();
        if (buffOp != null && buffOp.Count > 0)
        {
            var count = buffOp.Count;
            for (int i = 0; i < count; i++)
            {
                string result;
                var op = buffOp[i];
                string abilityName = StringResourceManager.localize("Ability_" + op.abilityType);
                if (op.amountType == 1 && Core.MonsterAbilityTypeUtil.isNonPercentAbility(op.abilityType))
                {
                    if (op.abilityType == 0)
                    {
                        Core.MonsterHexagonAbilities hex = info.calcHexagonAbilities(Core.MonsterInfoApplyAndCalcType.RaceEquip);
                        int origHP = Core.BalanceManager.getBattleParameter().calcHpForStamina(hex.stamina);
                        int newHP = Core.BalanceManager.getBattleParameter().calcHpForStamina(hex.stamina + op.amount);
                        result = string.Format("[00ff8a]{0} +{1}[-]", StringResourceManager.localize("Label_HP"), (newHP - origHP));
                    }
                    else
                        result = string.Format("[00ff8a]{0} +{1}[-]", abilityName, op.amount);
                }
                else
                    result = string.Format("[00ff8a]{0} +{1}%[-]",abilityName, op.amount);

              
                all.Add(result); 
            }
            return all;
        }
        return null;

    }

}
