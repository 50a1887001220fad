using System.Collections.Generic;

namespace Core
{
    /// <summary>
    /// 길드 마크
    /// </summary>
    public class GuildMarkInfo
    {
        public GuildMarkInfo()
        {
        }

        /// <summary>
        /// 또 하나의 선택권. 구매시 가격 정보
        /// </summary>
        public int priceCrystal;
    }


		/// <summary>
		/// Guild-wide limits. The constructor zeroes every number, so each limit reads as 0 until
		/// table data is written in.
		/// </summary>
		public class GuildInfo
		{
			public GuildInfo()
			{
            // Starts empty rather than null, so lookups can run before any mark is loaded.
            markInfos = new Dictionary<int, GuildMarkInfo> ();
				createReqTeamLevel = 0;
				createReqGold = 0;
            maxNumMembers = 0;
            maxNumMemberRequesters = 0;
            maxNoticeLength = 0;
            maxNumGoldBoxRecords = 0;
            minDespositGoldPerOnce = 0;
            maxDespositGoldPerOnce = 0;
            minGuildNameLength = 0;
            maxGuildNameLength = 0;
            maxNumSubMaster = 0;
            maxNumCaptain = 0;
            rejoinDelay = 0;
			}
				


			/// <summary>/// 길드 생성에 필요한 레벨/// </summary>
			public int	createReqTeamLevel;
			/// <summary>/// 길드 생성 필요 비용/// </summary>
			public int createReqGold;
			/// <summary>/// 최대 길드 멤버 수/// </summary>
			public int maxNumMembers;
			/// <summary>/// 최대 가입 대기자 수/// </summary>
			public int maxNumMemberRequesters;
			/// <summary>/// 길드 공지/// </summary>
			public int maxNoticeLength;
			/// <summary>/// 길드 골드박스 보관함의 최대 길이/// </summary>
			public int maxNumGoldBoxRecords;
			/// <summary>/// 길드 골드박스의 최소 시도/// </summary>
			public int minDespositGoldPerOnce;
			/// <summary>/// 길드 골드박스의 최대 시도/// </summary>
			public int maxDespositGoldPerOnce;

			/// <summary>
			/// Name length bounds, both 0 until the table is loaded.
			/// </summary>
			public int	minGuildNameLength;
			public int	maxGuildNameLength;

			public int	maxNumSubMaster;
			public int	maxNumCaptain;

			public int	rejoinDelay;
			public Dictionary<int, GuildMarkInfo>	markInfos;
		}
}
