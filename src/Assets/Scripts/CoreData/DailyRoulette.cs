namespace Core
{
    using System.Collections.Generic;

    // 일일 룰렛의 칸 목록과 가격.
    public class DailyRoulette
    {
        public List<DailyRouletteUnitInfo> units = new List<DailyRouletteUnitInfo>();
        public int price;
    }
}
