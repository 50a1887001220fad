using System.Collections.Generic;


namespace Core
{
    // 몬스터가 적에게 쌓은 어그로 수치 목록
    public class MonsterAggroList
    {
        private readonly Dictionary<Monster, int> _aggroPts = new Dictionary<Monster, int>();

        public MonsterAggroList()
        {
        }

        public void removeAll()
        {
            _aggroPts.Clear();
        }

        public void removeAggroMob(Monster mob)
        {
            _aggroPts.Remove(mob);
        }

        // minAggroPt 보다 어그로가 높은 놈 중 가장 높은 놈. 없으면 null.
        public Monster getHighestAggroMob(int minAggroPt = 0)
        {
            Monster highest = null;
            int highestPt = minAggroPt;
            foreach (var pair in _aggroPts)
            {
                if (pair.Value > highestPt)
                {
                    highest = pair.Key;
                    highestPt = pair.Value;
                }
            }
            return highest;
        }
    }
}
