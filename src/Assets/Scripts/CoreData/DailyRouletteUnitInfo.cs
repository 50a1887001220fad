namespace Core
{
    // 일일 룰렛의 한 칸. type 은 DailyRouletteItemType, x / y 는 그 타입의 2번, 3번 변수.
    public class DailyRouletteUnitInfo
    {
        public int chance;
        public int type;
        public int x;
        public int y;
    }
}
