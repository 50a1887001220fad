/*
 * Builds display text for mail: a title, a sender name and a body, each chosen first by the title
 * string and then by the mail type. BuildTitle and BuildMessage both match special title values,
 * several starting with "$", and otherwise fall back to per-type templates. For gift mail, the
 * first positive reward field in a fixed order decides the text. Item and monster reward names
 * come from BuildItemGiftName and BuildMonsterGiftName. Guild purchase bodies come from
 * BuildGuildPurchaseMessage, which also compares a boost reward with the boost the current
 * session's team already holds.
 */
using System.Collections.Generic;
using System.Text;
using Core;
using System;

    public static class MailDescTool
    {
        // 본문을 보여 주는 메일 종류 (INFO 외에는 이 게임의 MailType 에 없음)
        public enum TYPE
        {
            INFO = MailType.Normal,
            TUTORIAL = 100,
            BLACKLIST = 101,
            WARRESULT = 102,
        }

        static Dictionary<string, int> achievementMailItemNums = null;
        static Dictionary<string, int> achievementMailGold = null;

        /// <summary>
        /// With neither race nor role set, shows only the grade in a short or long template. Grades
        /// are stored zero-based and shown plus one, so grade 2 prints as 3. Otherwise a known race
        /// supplies the role and, when the mail grade is -1, the grade too. Offering-mob races get
        /// fixed text, and all others print the grade and role name.
        /// </summary>
        public static string BuildMonsterGiftName(MailSchema mail, bool shortName=false)
        {
            if (mail.monsterRaceType == -1 && mail.monsterRoleType == -1)
            {
                if (shortName)
                    return string.Format(Localizer.LT("code.maildesctool.cs.1"), mail.monsterGrade + 1);
                else
                    return string.Format(Localizer.LT("code.maildesctool.cs.2"), mail.monsterGrade + 1);
            }

            int grade = mail.monsterGrade;
            int roleType = mail.monsterRoleType;

            if (mail.monsterRaceType != -1)
            {
                // If the race is not found, roleType and grade keep the mail's values. A grade of
                // -1 then displays as 0.
                MonsterRaceInfo raceInfo = BalanceManager.getMonsterParameter().findRaceInfo(mail.monsterRaceType);

                if (raceInfo != null)
                {
                    roleType = raceInfo.roleType;

                    if (grade == -1)
                        grade = raceInfo.grade;
                }
            }

            // 오퍼링몹(진행자 몹)인 경우 추가
            if (mail.monsterRaceType != -1 && MonsterRaceTypeUtil.IsOfferingMob(mail.monsterRaceType))
            {
                return Localizer.LT("code.mgmonsterinfo.cs.1");
            }

            return string.Format(Localizer.LT("code.maildesctool.cs.3"), grade + 1, MonsterDescTool.BuildRoleName(roleType));
        }

        public static string BuildItemGiftName(MailSchema mail)
        {
            // Passes level 0 and hasColor false, so stackable and rune names come back without a
            // color tag. For other items, 0 fills the level slot of the name template.
            return ItemDescTool.BuildName(mail.itemType, 0, false);
        }

        /// <summary>
        /// A non-empty title always wins. Known keys map to localized templates, and any other
        /// title is shown as is. Only an empty title falls through to the type-based text, and a
        /// gift with no positive reward field yields an empty string.
        /// </summary>
        public static string BuildTitle(MailSchema mail)
        {
            if (false == string.IsNullOrEmpty(mail.title))
            {
                // 제목의 '$' 문자로 특정 제목을 구분한다.
                string senderName = mail.sender;
                // The placeholder sender name is swapped for its visible form before it fills the
                // mentor and mentee titles.
                if (FriendSchema.dummyName == senderName)
                    senderName = FriendSchema.dummyVisualName;

                switch (mail.title)
                {
                    case "GiftFromRecommendAchievement": return string.Format(Localizer.LT("code.maildesctool.cs.68"));
                    case "GiftFromDailyRoulette": return string.Format(Localizer.LT("code.maildesctool.cs.71"));
                    case "GiftFromMentor": return string.Format(Localizer.LT("code.maildesctool.cs.4"), senderName);
                    case "GiftFromMentee": return string.Format(Localizer.LT("code.maildesctool.cs.5"), senderName);
                    case "$GuildPurchase": return string.Format(Localizer.LT("code.maildesctool.cs.46"));
                    case "$DroppedOutFromGuild": return string.Format(Localizer.LT("code.maildesctool.cs.61"), mail.guildName);
                    case "$IapRecover": return string.Format(Localizer.LT("code.maildesctool.cs.63"));
                    // The message holds a zero-based count that is shown plus one; for example,
                    // "2" displays as 3. A message that is not a number makes int.Parse throw.
                    case "$MonthCardReward": return string.Format(Localizer.LT("code.maildesctool.cs.65"), (int.Parse(mail.message) + 1).ToString());
                    case "$ColosseumReward":
                        {
                            // The message is expected as "ticks,value". The ticks become a date
                            // whose month and day are shown, and the value is parsed as an int. A
                            // message without a comma throws when msgs[1] is read.
                            string[] msgs = mail.message.Split(',');
                            long ticks = long.Parse(msgs[0]);
                            var dt = TimeUtil.ConvertToDateTime(ticks);
                            int month = dt.Month;
                            int day = dt.Day;

                            int value = int.Parse(msgs[1]);
                            return string.Format(Localizer.LT("code.maildesctool.cs.67"), month, day, value);
                        }
                    default: return mail.title;
                }
            }

            switch ((MailType)mail.mailType)
            {
                case MailType.Normal: return "일반 편지";
                case MailType.Gift:
                    {
                        // Fields are checked in a fixed order and the first positive one wins, so
                        // a gift with both gold and crystal is titled by gold alone. Boost
                        // durations are multiplied by 60*60*1000 before formatting; for example, 2
                        // becomes 7,200,000.
                        if (mail.gold > 0) return string.Format(Localizer.LT("code.maildesctool.cs.6"), mail.gold);
                        if (mail.crystal > 0) return string.Format(Localizer.LT("code.maildesctool.cs.7"), mail.crystal);
                        if (mail.honorPoint > 0) return string.Format(Localizer.LT("code.maildesctool.cs.8"), mail.honorPoint);
                        if (mail.energy > 0) return string.Format(Localizer.LT("code.maildesctool.cs.9"), mail.energy);
                        if (mail.clearCard > 0) return string.Format(Localizer.LT("code.maildesctool.cs.69"), mail.clearCard);
                        if (mail.fastPlay > 0) return string.Format(Localizer.LT("code.maildesctool.cs.11"), mail.fastPlay);
                        if (mail.fastGold > 0) return string.Format(Localizer.LT("code.maildesctool.cs.12"), Util.GetMultiplierString(mail.fastGoldRate), TimeUtil.GetRemainTimeString(mail.fastGold * 60 * 60 * 1000, true));
                        if (mail.fastMExp > 0) return string.Format(Localizer.LT("code.maildesctool.cs.13"), Util.GetMultiplierString(mail.fastMExpRate), TimeUtil.GetRemainTimeString(mail.fastMExp * 60 * 60 * 1000, true));
                        if (mail.fastMDrop > 0) return string.Format(Localizer.LT("code.maildesctool.cs.14"), Util.GetMultiplierString(mail.fastMDropRate), TimeUtil.GetRemainTimeString(mail.fastMDrop * 60 * 60 * 1000, true));
                        if (mail.itemType != -1) return string.Format(Localizer.LT("code.maildesctool.cs.15"), BuildItemGiftName(mail));
                        // -1 marks an unset monster grade or race. Either one being set makes this
                        // a monster gift, which shares the item gift template.
                        if (mail.monsterGrade != -1 || mail.monsterRaceType != -1) return string.Format(Localizer.LT("code.maildesctool.cs.15"), BuildMonsterGiftName(mail));
                        // Gacha grades are zero-based and shown plus one. Both bounds must be
                        // non-negative for this line to apply.
                        if (mail.monsterGotchaGradeMin >= 0 && mail.monsterGotchaGradeMax >= 0) return string.Format(Localizer.LT("code.maildesctool.cs.17"), (mail.monsterGotchaGradeMin + 1), (mail.monsterGotchaGradeMax + 1));
                    }
                    // A gift whose reward matched none of the checks breaks out here and ends with
                    // an empty title.
                    break;
                case MailType.RequestFriend: return string.Format(Localizer.LT("code.maildesctool.cs.18"), mail.sender);
                case MailType.RequestMentor: return string.Format(Localizer.LT("code.maildesctool.cs.20"), mail.sender);
                case MailType.Message: return string.Format(Localizer.LT("code.maildesctool.cs.21"), mail.sender);
                case MailType.MentorSystemEvent: return Localizer.LT("code.maildesctool.cs.22");
                case MailType.InviteToGuild: return string.Format(Localizer.LT("code.maildesctool.cs.23"), mail.guildName);
            }

            return string.Empty;
        }

        /// <summary>
        /// Applies the same placeholder substitution as BuildTitle. Any other sender value is
        /// returned unchanged.
        /// </summary>
        public static string BuildSender(MailSchema mail)
        {
            if (mail.sender == FriendSchema.dummyName)
            {
                return FriendSchema.dummyVisualName;
            }
            else
            {
                return mail.sender;
            }
        }

        /// <summary>
        /// Builds the guild purchase body: a sender line, a header, then one reward line picked by
        /// the first matching field. This order differs from BuildTitle: energy and gacha come
        /// before boosts, and crystal is not listed. A boost reward adds a section with its
        /// comma-separated flags and a red warning block.
        /// </summary>
        private static string BuildGuildPurchaseMessage(MailSchema mail)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat(Localizer.LT("code.maildesctool.cs.47"), mail.sender);
            sb.AppendLine();
            sb.AppendLine();
            sb.AppendFormat(Localizer.LT("code.maildesctool.cs.48"));
            sb.AppendLine();

            bool isFastItem = false;
            int fastItemRate = 0;
            int fastItemType = 0;
            // -999 means no comparison was made, either because the reward is not a boost or
            // because the team's matching boost has expired.
            int fastResult = -999;

            if (mail.gold > 0)
            {
                sb.AppendFormat(Localizer.LT("code.maildesctool.cs.49"), mail.gold);
            }
            else if (mail.energy > 0)
            {
                sb.AppendFormat(Localizer.LT("code.maildesctool.cs.50"), mail.energy);
            }
            else if (mail.monsterGotchaGradeMin >= 0 && mail.monsterGotchaGradeMax >= 0)
            {
                sb.AppendFormat(Localizer.LT("code.maildesctool.cs.51"), (mail.monsterGotchaGradeMin + 1), (mail.monsterGotchaGradeMax + 1));
            }
            else if (mail.fastGold > 0)
            {
                sb.AppendFormat(Localizer.LT("code.maildesctool.cs.52"), Util.GetMultiplierString(mail.fastGoldRate), TimeUtil.GetRemainTimeString(mail.fastGold * 60 * 60 * 1000, true));
                isFastItem = true;
                fastItemRate = mail.fastGoldRate;
                fastItemType = mail.fastGoldType;

                // The team's current boost is compared only while its expiry is still ahead of the
                // server tick. The result, 0, -1 or 1, selects the warning text below.
                if (TimeUtil.GetCurrentServerTick() < Session.Instance.teamInfo.fastGoldExpireTime)
                {
                    fastResult = FastItemTypeFlag.compareFastItem(Session.Instance.teamInfo.fastGoldRate, Session.Instance.teamInfo.fastGoldType, fastItemRate, fastItemType);
                }
            }
            else if (mail.fastMExp > 0)
            {
                sb.AppendFormat(Localizer.LT("code.maildesctool.cs.53"), Util.GetMultiplierString(mail.fastMExpRate), TimeUtil.GetRemainTimeString(mail.fastMExp * 60 * 60 * 1000, true));
                isFastItem = true;
                fastItemRate = mail.fastMExpRate;
                fastItemType = mail.fastMExpType;

                if (TimeUtil.GetCurrentServerTick() < Session.Instance.teamInfo.fastMExpExpireTime)
                {
                    fastResult = FastItemTypeFlag.compareFastItem(Session.Instance.teamInfo.fastMExpRate, Session.Instance.teamInfo.fastMExpType, fastItemRate, fastItemType);
                }
            }
            else if (mail.fastMDrop > 0)
            {
                sb.AppendFormat(Localizer.LT("code.maildesctool.cs.54"), Util.GetMultiplierString(mail.fastMDropRate), TimeUtil.GetRemainTimeString(mail.fastMDrop * 60 * 60 * 1000, true));
                isFastItem = true;
                fastItemRate = mail.fastMDropRate;
                fastItemType = mail.fastMDropType;

                if (TimeUtil.GetCurrentServerTick() < Session.Instance.teamInfo.fastMDropExpireTime)
                {
                    fastResult = FastItemTypeFlag.compareFastItem(Session.Instance.teamInfo.fastMDropRate, Session.Instance.teamInfo.fastMDropType, fastItemRate, fastItemType);
                }
            }

            sb.AppendLine();

            if (isFastItem)
            {
                sb.AppendLine();
                sb.AppendFormat(Localizer.LT("code.maildesctool.cs.55"));
                sb.AppendLine();
                sb.Append(FastItemTypeFlag.CommaSeperatedString(fastItemType, false));
                sb.AppendLine();
                sb.AppendLine();
                sb.Append("[FF0000]");
                // A result of -1 or 1 adds a shared line and then a line specific to that result.
                // 0 adds its own line. -999 adds neither, but the closing line is always written
                // inside the red tag.
                if (fastResult != -999 && fastResult != 0)
                {
                    sb.Append(Localizer.LT("code.maildesctool.cs.56"));
                    sb.AppendLine();

                    if (fastResult == -1)
                    {
                        sb.Append(Localizer.LT("code.maildesctool.cs.57"));
                        sb.AppendLine();
                    }
                    else if (fastResult == 1)
                    {
                        sb.Append(Localizer.LT("code.maildesctool.cs.58"));
                        sb.AppendLine();
                    }
                }
                else if (fastResult == 0)
                {
                    sb.Append(Localizer.LT("code.maildesctool.cs.59"));
                    sb.AppendLine();
                }
                sb.AppendLine(Localizer.LT("code.maildesctool.cs.60"));
                sb.AppendLine();
                sb.Append("[-]");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Special titles return generated text directly, except $ColosseumReward, which clears the
        /// raw message so the type-based text is used. For any other title, a non-empty message is
        /// returned as is. An empty message falls through to the type templates, which check gift
        /// rewards in the same order as BuildTitle.
        /// </summary>
        public static string BuildMessage(MailSchema mail)
        {
            string result = mail.message;

            switch (mail.title)
            {
                case "GiftFromRecommendAchievement":
                    // The message is expected to hold an achievement index id; int.Parse throws if
                    // it is not a number.
                    int achievementIndexId = int.Parse(mail.message);
                    return AchievementDescTool.BuildName(achievementIndexId);
                case "GiftFromMentor": return string.Format(Localizer.LT("code.maildesctool.cs.24"), mail.message);
                case "GiftFromMentee": return string.Format(Localizer.LT("code.maildesctool.cs.25"), mail.message);
                case "$GuildPurchase": return BuildGuildPurchaseMessage(mail);
                case "$DroppedOutFromGuild": return string.Format(Localizer.LT("code.maildesctool.cs.62"), mail.guildName);
                case "$IapRecover": return string.Format(Localizer.LT("code.maildesctool.cs.64"));
                case "$MonthCardReward": return string.Format(Localizer.LT("code.maildesctool.cs.66"));
                case "$ColosseumReward": result = null; break;
            }


            // Reached for unknown titles, empty titles and $ColosseumReward. The stored message
            // wins whenever it is non-empty.
            if (false == string.IsNullOrEmpty(result))
                return result;

            switch ((MailType)mail.mailType)
            {
                case MailType.Normal: return Localizer.LT("code.maildesctool.cs.26");
                case MailType.Gift:
                    {
                        if (mail.gold > 0) return string.Format(Localizer.LT("code.maildesctool.cs.27"), mail.gold);
                        if (mail.crystal > 0) return string.Format(Localizer.LT("code.maildesctool.cs.28"), mail.crystal);
                        if (mail.honorPoint > 0) return string.Format(Localizer.LT("code.maildesctool.cs.29"), mail.honorPoint);
                        if (mail.energy > 0) return string.Format(Localizer.LT("code.maildesctool.cs.30"), mail.energy);
                        if (mail.clearCard > 0) return string.Format(Localizer.LT("code.maildesctool.cs.70"), mail.clearCard);
                        if (mail.fastPlay > 0) return string.Format(Localizer.LT("code.maildesctool.cs.32"), mail.fastPlay);
                        if (mail.fastGold > 0) return string.Format(Localizer.LT("code.maildesctool.cs.33"), Util.GetMultiplierString(mail.fastGoldRate), TimeUtil.GetRemainTimeString(mail.fastGold * 60 * 60 * 1000, true));
                        if (mail.fastMExp > 0) return string.Format(Localizer.LT("code.maildesctool.cs.34"), Util.GetMultiplierString(mail.fastMExpRate), TimeUtil.GetRemainTimeString(mail.fastMExp * 60 * 60 * 1000, true));
                        if (mail.fastMDrop > 0) return string.Format(Localizer.LT("code.maildesctool.cs.35"), Util.GetMultiplierString(mail.fastMDropRate), TimeUtil.GetRemainTimeString(mail.fastMDrop * 60 * 60 * 1000, true));
                        // Unlike the title, the body also passes itemNum as the second format
                        // argument.
                        if (mail.itemType != -1) return string.Format(Localizer.LT("code.maildesctool.cs.36"), BuildItemGiftName(mail), mail.itemNum);
                        if (mail.monsterGrade != -1 || mail.monsterRaceType != -1) return string.Format(Localizer.LT("code.maildesctool.cs.37"), BuildMonsterGiftName(mail));
                        if (mail.monsterGotchaGradeMin >= 0 && mail.monsterGotchaGradeMax >= 0) return string.Format(Localizer.LT("code.maildesctool.cs.38"), (mail.monsterGotchaGradeMin + 1), (mail.monsterGotchaGradeMax + 1));
                    }
                    break;
                case MailType.RequestFriend: return string.Format(Localizer.LT("code.maildesctool.cs.39"), mail.sender);
                case MailType.RequestMentor: return string.Format(Localizer.LT("code.maildesctool.cs.40"), mail.sender);
                // Only the three listed event types produce text. Any other event type breaks out
                // and returns an empty string.
                case MailType.MentorSystemEvent:
                    {
                        if (mail.eventType == (int)MentorSystemEventType.MenteeGraduated)
                        {
                            var stringBuilder = new StringBuilder();
                            stringBuilder.AppendFormat(Localizer.LT("code.maildesctool.cs.42"), mail.sender);
                             
                            return stringBuilder.ToString();
                        }
                        else if (mail.eventType == (int)MentorSystemEventType.MentoringContractCanceled)
                        {
                            var stringBuilder = new StringBuilder();
                            stringBuilder.AppendFormat(Localizer.LT("code.maildesctool.cs.43"), mail.sender);
                             
                            return stringBuilder.ToString();
                        }
                        else if (mail.eventType == (int)MentorSystemEventType.GoodTeacher)
                        {
                            var stringBuilder = new StringBuilder();
                            stringBuilder.AppendFormat(Localizer.LT("code.maildesctool.cs.44"), mail.sender);

                            return stringBuilder.ToString();
                        }
                    }
                    break;
                case MailType.InviteToGuild: return string.Format(Localizer.LT("code.maildesctool.cs.45"), mail.guildName);
            }

            // Also reached by MailType.Message, which has no case here, so that type's body is
            // empty when its stored message is empty.
            return string.Empty;
        }
    }
