namespace Core
{
    // 출석 보상 내용. 사용하지 않는 항목은 0 (itemType, monsterGrade 는 -1).
    public class DailyRewardPresetInfo
    {
        public int energy;
        public int fastPlay;        // 소탕권
        public int gold;
        public int crystal;
        public int honorPoint;
        public int itemType;
        public int itemNum;
        public int monsterGrade;    // 이 등급의 몬스터 1 마리
    }
}
