namespace Core
{
    public class BalanceDailyRoulette : BalanceData
    {
        public DailyRoulette dailyRoulette;
    }
}
