/*
 * Turns achievement table entries into player-facing text. BuildName looks an achievement up by id
 * and formats its title. BuildProgressInfo takes an entry and the player's progress record, then
 * switches on the task type to pick one of the private builders. Each builder reads only the first
 * condition tuple and treats a progress of 1.0 or more as complete. It then writes a description
 * line followed by either a completion label or a current/target count. Text comes from two
 * sources: StringResourceManager keys built from enum names or ids, and Localizer keys.
 */
using Core;
using System;
using System.Text;

public static class AchievementDescTool
{
    /// <summary>
    /// Returns the localized title for the achievement with this id, or an empty string when the
    /// table has no entry for it. Only the first condition tuple feeds the format arguments, so
    /// every entry that reaches a formatting case needs at least one condition.
    /// </summary>
    public static string BuildName(int id)
    {
        // The table lookup runs on every call and is not cached; a null result means the id is
        // unknown.
        AchievementInfo info = BalanceManager.getAchievementTable().find(id);
        if (info == null)
        {
            return string.Empty;
        }
        switch ((AchievementTaskType)info.taskType)
        {
            // Condition x must be a race id that the monster parameters know, because the found
            // race's grade and type are read directly with no fallback.
            case AchievementTaskType.MonsterMaxLevel:
                {
                    MonsterRaceInfo mri = BalanceManager.getMonsterParameter().findRaceInfo(info.condition[0].x);
                    // The level comes from the race's grade, not from the achievement row, so any
                    // two races of the same grade give the same number in the title.
                    int lv = BalanceManager.getMonsterParameter().getMaxMonsterLevel(mri.grade);
                    return string.Format(StringResourceManager.localize("MonsterLevelAchievement"), MonsterDescTool.BuildRaceName(mri.type, false), lv);
                }
            //推薦PT数の累積
            case AchievementTaskType.Recommending:
                // Only y reaches the template here; x of the first condition is not used by this
                // case or the two single-argument cases that follow.
                return string.Format(StringResourceManager.localize("RecommendingAchievementNew"), info.condition[0].y);

            //被推薦PT数の累積
            case AchievementTaskType.BeRecommended:
                return string.Format(StringResourceManager.localize("BeRecommendedAchievement"), info.condition[0].y);

            //推薦された人が○○レベルになる
            case AchievementTaskType.RecommenderGotLevel:
                // Both parts of the condition are formatted, x as placeholder {0} and y as {1}.
                return string.Format(StringResourceManager.localize("RecommenderGotLevelAchievement"), info.condition[0].x, info.condition[0].y);

            //推薦された人が○○に到達する
            case AchievementTaskType.RecommenderGotVip:
                return string.Format(StringResourceManager.localize("RecommenderGotVipAchievement"), info.condition[0].y);

            case AchievementTaskType.Invite:
                return string.Format(StringResourceManager.localize("InviteAchievement"), info.condition[0].y);

            case AchievementTaskType.CompleteDailyQuestAll:
                return string.Format(StringResourceManager.localize("CompleteDailyQuestAllAchievement"), info.condition[0].y);
            // These task types share one pattern: the enum member name plus the suffix Achievement
            // forms the resource key, with y as {0}. For example, BuyEnergy reads the key
            // BuyEnergyAchievement. Renaming any of these enum members changes the key it looks
            // up, and BuildProgressInfo_General builds the same key.
            case AchievementTaskType.StrengthenMonster:
            case AchievementTaskType.EvolutionMonster:
            case AchievementTaskType.RemodelMonster:
            case AchievementTaskType.LearnSkill:
            case AchievementTaskType.LearnLeaderSkill:
            case AchievementTaskType.UpgradeEquipment:
            case AchievementTaskType.UpgradeWeapon:
            case AchievementTaskType.UpgradeArmor:
            case AchievementTaskType.UpgradeAccessory:
            case AchievementTaskType.StrengthenExtMonster:
            case AchievementTaskType.CallFriendHelper:
            case AchievementTaskType.CallAdventurerHelper:
            case AchievementTaskType.FinishColosseum:
            case AchievementTaskType.FinishSurvival:
            case AchievementTaskType.FinishAdventure:
            case AchievementTaskType.FinishDungeon:
            case AchievementTaskType.HireMonsterByHonorPoint:
            case AchievementTaskType.HireMonsterByCrystal:
            case AchievementTaskType.BuyEnergy:
            case AchievementTaskType.BuyMaterial:
            case AchievementTaskType.KillAnyMonster:
            case AchievementTaskType.KillBossMonster:
            case AchievementTaskType.CollectAnyItem:
                string typename = Enum.GetName(typeof(AchievementTaskType), info.taskType);
                return string.Format(StringResourceManager.localize(typename + "Achievement"), info.condition[0].y);
            // Every other type, including ClearStage, ClearLevel and KillMonster, which
            // BuildProgressInfo formats in detail, falls back to a per-id key. For example, id 42
            // reads AchievementName_42.
            default:
                return StringResourceManager.localize(string.Format("AchievementName_{0}", id));
        }
    }

    /// <summary>
    /// Writes the race named by x and the level y, then a done or pending label. Unlike most
    /// builders it never shows a current/target count, and the same is true of ClearLevel and
    /// ClearStage.
    /// </summary>
    static string BuildProgressInfo_MonsterLevel(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        // Completion is judged only by getProgress reaching 1.0; a progress of 0.99 still shows
        // the pending label.
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.1"), MonsterDescTool.BuildRaceName(condition.x), condition.y);
        sb.AppendLine();
        sb.AppendLine(isSatisfied ? Localizer.LT("code.achievementdesctool.cs.2") : Localizer.LT("code.achievementdesctool.cs.3"));
        // The final AppendLine leaves a trailing line break, which TrimEnd strips so callers get
        // no empty last line. Every builder below ends the same way.
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// Names stage x and shows y plus one, so a stored y of 2 is displayed as 3. The status line
    /// uses the same done or pending pair as the monster level text.
    /// </summary>
    static string BuildProgressInfo_ClearLevel(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        // BuildStageName folds elite stage ids onto their base stage name, so an elite stage and
        // its base stage read the same here.
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.4"), AdventureDescTool.BuildStageName(condition.x), condition.y+1);
        sb.AppendLine();
        sb.AppendLine(isSatisfied ? Localizer.LT("code.achievementdesctool.cs.2") : Localizer.LT("code.achievementdesctool.cs.3"));
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// Same shape as ClearLevel, but y is shown unchanged and a different template is used.
    /// </summary>
    static string BuildProgressInfo_ClearStage(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.7"), AdventureDescTool.BuildStageName(condition.x), condition.y);
        sb.AppendLine();
        sb.AppendLine(isSatisfied ? Localizer.LT("code.achievementdesctool.cs.2") : Localizer.LT("code.achievementdesctool.cs.3"));
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// Names the target race from x and the kill target y. While the task is incomplete, the second
    /// line shows the current result over y instead of a label.
    /// </summary>
    static string BuildProgressInfo_KillMonster(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.10"), MonsterDescTool.BuildRaceName(condition.x), condition.y);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            // Pending progress is written as result/target inside the [00ff7e] … [-] tag pair; a
            // result of 3 with y of 10 gives [00ff7e]3/10[-]. The numbers are not compared here,
            // because getProgress alone chooses between this line and the done label.
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }

    /// <summary>
    /// Only the target count y goes into the template; no race is named.
    /// </summary>
    static string BuildProgressInfo_KillAnyMonster(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.18"), condition.y);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// Uses the same template key as KillAnyMonster, so both task types produce identical text for
    /// equal y and result values.
    /// </summary>
    static string BuildProgressInfo_KillBossMonster(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.18"), condition.y);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }

    /// <summary>
    /// Reuses the monster level template but puts a fixed literal in the race-name slot and y in
    /// the level slot. The pending line compares result against that level.
    /// </summary>
    static string BuildProgressInfo_TeamLevelup(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        // The literal is hard-coded rather than localized, so it appears unchanged in every
        // language.
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.1"), "队伍", condition.y);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// The template takes y alone as the total target, and the pending line shows result over that
    /// total.
    /// </summary>
    static string BuildProgressInfo_ChargeTotal(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.32"), condition.y);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// The template takes y alone as the number to collect.
    /// </summary>
    static string BuildProgressInfo_CollectMonster(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.21"), condition.y);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// The template takes y alone as the friend count target.
    /// </summary>
    static string BuildProgressInfo_MakeFriend(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.22"), condition.y);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// Passes y as {0} and x as {1}, the reverse of the tuple order. The grade-style builders that
    /// follow use the same y-then-x order, and their pending count still compares result against y
    /// only.
    /// </summary>
    static string BuildProgressInfo_PromoteMonster(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.23"), condition.y, condition.x);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// Same y-then-x arguments as PromoteMonster, under its own template key.
    /// </summary>
    static string BuildProgressInfo_MixedMonster(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.24"), condition.y, condition.x);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// Same y-then-x arguments, with its own template key; the count shown while pending is result
    /// over y.
    /// </summary>
    static string BuildProgressInfo_UpgradeMonsterGradeAndFullLevel(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.31"), condition.y, condition.x);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// Same y-then-x arguments as the grade builders, under its own template key.
    /// </summary>
    static string BuildProgressInfo_UseSoulStone(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.25"), condition.y, condition.x);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// Same y-then-x pattern; this task type is separate from UpgradeMonsterGradeAndFullLevel and
    /// uses a different key.
    /// </summary>
    static string BuildProgressInfo_UpgradeMonsterGrade(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.26"), condition.y, condition.x);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// Same y-then-x pattern, applied to skill grade.
    /// </summary>
    static string BuildProgressInfo_LearnSkillGrade(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.27"), condition.y, condition.x);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// Same y-then-x pattern for weapons; the armor and accessory builders below differ only in
    /// their template key.
    /// </summary>
    static string BuildProgressInfo_UpgradeWeaponGrade(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.28"), condition.y, condition.x);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    static string BuildProgressInfo_UpgradeArmorGrade(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.29"), condition.y, condition.x);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    static string BuildProgressInfo_UpgradeAccessoryGrade(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.30"), condition.y, condition.x);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// The template takes y alone as the honor point total to reach.
    /// </summary>
    static string BuildProgressInfo_HonorPointTotal(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.33"), condition.y);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// The template takes y alone. BuildName formats this type from a StringResourceManager key, so
    /// the title and the progress text come from different sources.
    /// </summary>
    static string BuildProgressInfo_Recommending(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.20"), condition.y);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    //被推薦PT数の累積
    static string BuildProgressInfo_BeRecommended(AchievementInfo info, AchievementSchema val)
    {
        // Same single-argument shape as Recommending, with its own template.
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.14"), condition.y);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    //推薦された人が○○レベルになる
    static string BuildProgressInfo_RecommenderGotLevel(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        // Here x is {0} and y is {1}, the same order BuildName uses for this type, yet the pending
        // count is still result over y.
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.19"), condition.x, condition.y);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// The template takes y alone as the invite target.
    /// </summary>
    static string BuildProgressInfo_Invite(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        sb.AppendFormat(Localizer.LT("code.achievementdesctool.cs.16"), condition.y);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// Builds its first line from the enum-name key that BuildName's shared case uses, so for those
    /// types the title and the progress description come from the same resource.
    /// </summary>
    static string BuildProgressInfo_General(AchievementInfo info, AchievementSchema val)
    {
        StringBuilder sb = new StringBuilder();
        Tuple2 condition = info.condition[0];
        bool isSatisfied = (val.getProgress() >= 1.0f);
        // taskType is passed as its raw number, and GetName returns the matching member name, for
        // example BuyEnergy, which gives the key BuyEnergyAchievement.
        string typename = Enum.GetName(typeof(AchievementTaskType), info.taskType);
        string descText = string.Format(StringResourceManager.localize(typename + "Achievement"), condition.y);
        sb.AppendFormat(descText);
        sb.AppendLine();
        if (isSatisfied)
        {
            sb.AppendLine(Localizer.LT("code.achievementdesctool.cs.2"));
        }
        else
        {
            sb.AppendFormat("[00ff7e]{0}/{1}[-]", val.result, condition.y);
            sb.AppendLine();
        }
        return sb.ToString().TrimEnd('\n', '\r');
    }
    /// <summary>
    /// Switches on the task type. A type with no case here, such as one that BuildName handles only
    /// through its per-id default, yields an empty string. info and val are read without checks, so
    /// callers must pass both.
    /// </summary>
    public static string BuildProgressInfo(AchievementInfo info, AchievementSchema val)
    {
        switch ((AchievementTaskType)info.taskType)
        {
            // The first four cases name a race or stage, and the first two of them show only a
            // done or pending label rather than a count.
            case AchievementTaskType.MonsterMaxLevel:
                return BuildProgressInfo_MonsterLevel(info, val);
            case AchievementTaskType.ClearLevel:
                return BuildProgressInfo_ClearLevel(info, val);
            case AchievementTaskType.KillMonster:
                return BuildProgressInfo_KillMonster(info, val);
            case AchievementTaskType.ClearStage:
                return BuildProgressInfo_ClearStage(info, val);

            //推薦PT数の累積
            case AchievementTaskType.Recommending:
                return BuildProgressInfo_Recommending(info, val);

            //被推薦PT数の累積
            case AchievementTaskType.BeRecommended:
                return BuildProgressInfo_BeRecommended(info, val);

            //推薦された人が○○レベルになる
            case AchievementTaskType.RecommenderGotLevel:
                return BuildProgressInfo_RecommenderGotLevel(info, val);

            case AchievementTaskType.Invite:
                return BuildProgressInfo_Invite(info, val);


            case AchievementTaskType.KillAnyMonster:
                return BuildProgressInfo_KillAnyMonster(info, val);
            case AchievementTaskType.KillBossMonster:
                return BuildProgressInfo_KillBossMonster(info, val);
            case AchievementTaskType.TeamLevelup:
                return BuildProgressInfo_TeamLevelup(info, val);
            case AchievementTaskType.ChargeTotal:
                return BuildProgressInfo_ChargeTotal(info, val);
            case AchievementTaskType.CollectMonster:
                return BuildProgressInfo_CollectMonster(info, val);
            case AchievementTaskType.MakeFriend:
                return BuildProgressInfo_MakeFriend(info, val);
            case AchievementTaskType.PromoteMonster:
                return BuildProgressInfo_PromoteMonster(info, val);
            case AchievementTaskType.MixedMonster:
                return BuildProgressInfo_MixedMonster(info, val);
            case AchievementTaskType.UpgradeMonsterGradeAndFullLevel:
                return BuildProgressInfo_UpgradeMonsterGradeAndFullLevel(info, val);
            case AchievementTaskType.LearnSkillGrade:
                return BuildProgressInfo_LearnSkillGrade(info, val);
            case AchievementTaskType.UpgradeWeaponGrade:
                return BuildProgressInfo_UpgradeWeaponGrade(info, val);
            case AchievementTaskType.UpgradeArmorGrade:
                return BuildProgressInfo_UpgradeArmorGrade(info, val);
            case AchievementTaskType.UpgradeAccessoryGrade:
                return BuildProgressInfo_UpgradeAccessoryGrade(info, val);
            case AchievementTaskType.UseSoulStone:
                return BuildProgressInfo_UseSoulStone(info, val);
            case AchievementTaskType.UpgradeMonsterGrade:
                return BuildProgressInfo_UpgradeMonsterGrade(info, val);
            case AchievementTaskType.HonorPointTotal:
                return BuildProgressInfo_HonorPointTotal(info, val);

            // RecommenderGotVip and CompleteDailyQuestAll join the generic builder here, even
            // though BuildName gives them their own title keys. Their progress line therefore
            // reads, for example, the RecommenderGotVipAchievement key.
            case AchievementTaskType.StrengthenMonster:
            case AchievementTaskType.EvolutionMonster:
            case AchievementTaskType.RemodelMonster:
            case AchievementTaskType.LearnSkill:
            case AchievementTaskType.LearnLeaderSkill:
            case AchievementTaskType.UpgradeEquipment:
            case AchievementTaskType.UpgradeWeapon:
            case AchievementTaskType.UpgradeArmor:
            case AchievementTaskType.UpgradeAccessory:
            case AchievementTaskType.StrengthenExtMonster:
            case AchievementTaskType.CallFriendHelper:
            case AchievementTaskType.CallAdventurerHelper:
            case AchievementTaskType.FinishColosseum:
            case AchievementTaskType.FinishSurvival:
            case AchievementTaskType.FinishAdventure:
            case AchievementTaskType.FinishDungeon:
            case AchievementTaskType.HireMonsterByHonorPoint:
            case AchievementTaskType.HireMonsterByCrystal:
            case AchievementTaskType.BuyEnergy:
            case AchievementTaskType.BuyMaterial:
            case AchievementTaskType.CollectAnyItem:
            case AchievementTaskType.RecommenderGotVip:
            case AchievementTaskType.CompleteDailyQuestAll:
                return BuildProgressInfo_General(info, val);
        }
        // Reached for any task type not listed above, including values outside the enum.
        return string.Empty;
    }
}
