namespace Core
{
    public class DailyRewardInfo
    {
        public int day;
        public DailyRewardPresetInfo reward;
    }
}
