/*
 * Fills one list row with a team's name, level, battle power, avatar, guild role, last play time,
 * experience and graduate count. Recommendations and guild members are first copied into a
 * FriendSchema and then rendered through the same Set path. Every UI element is optional and is
 * updated only if it is assigned. Once a friend is set, a coroutine started on enable switches the
 * name label every three seconds between the team name and the matching Facebook nickname.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * @brief 친구 아이템 위젯
 */
    public class FriendItemWidget : MonoBehaviour
    {
        #region interfaces

        public UILabel labelTeamName;
        public UILabel labelLevel;
        public UILabel labelBattlePower;
        public UILabel labelLastPlayDate;
        public UILabel labelTotalGraduates;
        public MonsterPortraitWidget monsterPortraitWidget;
        public GameObject guildMemberRole;

        public UILabel labelExp;
        public UISlider expGauge;

        #endregion

        #region members

        private FriendSchema _friendInfo;
        private GuildMemberInfo _guildMemberInfo;

        #endregion

        #region properties

        public FriendSchema FriendInfo
        {
            get { return _friendInfo; }
        }

        public GuildMemberInfo GuildMemberInfo
        {
            get { return _guildMemberInfo; }
        }

        public string TeamName
        {
            get
            {
                // A row with no friend data reports an empty team name instead of throwing.
                if (FriendInfo != null)
                {
                    return FriendInfo.name;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        #endregion

		public void Set(RecommenderSchema recommender) {
            var teamInfo = new FriendSchema();
            teamInfo.name = recommender.name;
            teamInfo.level = recommender.level;
            teamInfo.teamBattlePower = recommender.teamBattlePower;
            teamInfo.avatar = recommender.avatar;
            teamInfo.lastPlayDate = recommender.lastPlayDate;

            this.Set(teamInfo);
        }

        /// <summary>
        /// The guild record is kept so it can be read through GuildMemberInfo, while its display
        /// fields are copied into a FriendSchema.
        /// </summary>
        public void Set(GuildMemberInfo guildMemebrInfo)
        {
            _guildMemberInfo = guildMemebrInfo;

            var teamInfo = new FriendSchema();
            teamInfo.name = guildMemebrInfo.teamName;
            teamInfo.level = guildMemebrInfo.level;
            teamInfo.teamBattlePower = guildMemebrInfo.teamBattlePower;
            teamInfo.avatar = guildMemebrInfo.avatar;
            teamInfo.lastPlayDate = guildMemebrInfo.lastPlayDate;
            teamInfo.guildMemberRole = guildMemebrInfo.roleType;

            this.Set(teamInfo);
        }

        public void Set(object friend) {
            var friendSchema = friend as FriendSchema;
            // Any argument that is not a FriendSchema, including null, clears the stored friend
            // and leaves the labels as they were.
            if (friendSchema != null)
            {
                _friendInfo = friendSchema;
            }
            else
            {
                _friendInfo = null;
                return;
            }

			if (labelTeamName != null)
			{
                labelTeamName.text = FriendInfo.visualName;
			}
			
			if (labelLevel != null)
			{
				// A level of -1 is shown as "?". A battle power of -1 gets a localized placeholder
				// instead of a number.
				labelLevel.text = FriendInfo.level == -1 ? "?" : FriendInfo.level.ToString();
			}
			
			if (labelBattlePower != null)
			{
				labelBattlePower.text = FriendInfo.teamBattlePower == -1 ? Localizer.LT("code.frienditemwidget.cs.1") : string.Format(Localizer.LT("code.frienditemwidget.cs.2"), FriendInfo.teamBattlePower.ToString());
			}

            if (monsterPortraitWidget != null && friendSchema.avatar != null)
            {
                monsterPortraitWidget.Set(friendSchema.avatar.raceType, friendSchema.avatar.roleType);
            }

            if (guildMemberRole != null)
            {
                // Only the child object whose name matches the role enum's name is switched on.
                // For example, a child named after the role stays visible and its siblings are
                // hidden.
                string guildMemberRoleName = friendSchema.guildMemberRole.ToString();
                for(int i=0; i<guildMemberRole.transform.childCount; ++i)
                {
                    Transform child = guildMemberRole.transform.GetChild(i);
                    child.gameObject.SetActive(child.name == guildMemberRoleName);
                }
            }
			
			if (labelLastPlayDate != null)
			{
                // A last play date of 0 gets a localized text. Any other value is turned into the
                // time elapsed since then, measured against the current server tick.
                if (FriendInfo.lastPlayDate == 0)
                {
                    labelLastPlayDate.text = Localizer.LT("code.frienditemwidget.cs.3");
                }
                else
                {
                    long time = TimeUtil.GetCurrentServerTick() - FriendInfo.lastPlayDate;
                    labelLastPlayDate.text = TimeUtil.GetRemainTimeString(time, true) + Localizer.LT("code.frienditemwidget.cs.4");
                }
			}

			int exp = FriendInfo.exp;
			int maxExp = Core.BalanceManager.getTeamParameter().calcMaxExp(FriendInfo.level);
			// At the maximum level the text reads "MAX" and the gauge is full. Otherwise the gauge
			// is exp divided by maxExp; for example, 30/120 gives 0.25.
			bool isMaxLevel = Core.BalanceManager.getTeamParameter().maxLevel == FriendInfo.level;
            if (labelExp != null)
            {
                if (isMaxLevel)
                    labelExp.text = "MAX";
                else
			        labelExp.text = string.Format("{0}/{1}", exp, maxExp);
            }

            if (expGauge != null)
            {
                if (isMaxLevel)
                    expGauge.sliderValue = 1;
                else
			        expGauge.sliderValue = (float)exp / (float)maxExp;
            }

			if (labelTotalGraduates != null)
			{
                // Dummy teams show a localized text instead of a graduate count.
                if (FriendInfo.isDummy)
                {
                    labelTotalGraduates.text = Localizer.LT("code.frienditemwidget.cs.5");
                }
                else
                {
                    labelTotalGraduates.text = string.Format(Localizer.LT("code.frienditemwidget.cs.6"), FriendInfo.totalGraduates);
                }
			}
        }

        private void OnEnable()
        {
            // Unity stops a behaviour's coroutines when it is disabled, so each enable starts a
            // fresh cycle that begins with the team name.
            StartCoroutine(RunNameCycle());
        }

        /// <summary>
        /// Returns the nickname of the first Facebook friend whose team names include this row's
        /// team. It returns an empty string when not logged in or when there is no match.
        /// </summary>
        private string FindFacebookNickname()
        {
            if (SocialManager.Default.IsLoggedIn == false)
            {
                return string.Empty;
            }

            foreach (SocialUser friend in SocialManager.Default.Friends)
            {
                foreach (string teamName in friend.TeamNames)
                {
                    if (teamName == FriendInfo.name)
                    {
                        return friend.Nickname;
                    }
                }
            }

            return string.Empty;
        }

        private IEnumerator RunNameCycle()
        {
            bool showFacebookName = false;

            while (true)
            {
                // Until Set stores a friend, the coroutine waits one frame at a time without
                // changing the label.
                if (FriendInfo == null)
                {
                    yield return null;
                    continue;
                }

                if (showFacebookName == false)
                {
                    labelTeamName.text = FriendInfo.visualName;
                }
                else
                {
                    string nickname = FindFacebookNickname();
                    // If no nickname is found, the label keeps the team name for this turn. The
                    // name is wrapped in NGUI color markup so it stands out.
                    if (string.IsNullOrEmpty(nickname) == false)
                    {
                        labelTeamName.text = "[006BFF]" + nickname + "[-]";
                    }
                }

                showFacebookName = !showFacebookName;
                yield return new WaitForSeconds(3.0f);
            }
        }
    }
