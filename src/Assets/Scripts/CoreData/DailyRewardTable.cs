namespace Core
{
    using System.Collections.Generic;

    // 출석(일일) 보상 테이블. 키는 출석 일차 (1 부터).
    public class DailyRewardTable : BalanceData
    {
        public Dictionary<int, DailyRewardInfo> infoMap = new Dictionary<int, DailyRewardInfo>();

        public DailyRewardInfo find(int day)
        {
            if (infoMap.ContainsKey(day) == false)
                return null;

            return infoMap[day];
        }

        public int getMaxDailyReward()
        {
            int maxDay = 0;
            foreach (int day in infoMap.Keys)
            {
                if (day > maxDay)
                    maxDay = day;
            }
            return maxDay;
        }
    }
}
