using System.Collections.Generic;


namespace Core
{
    // 나를 공격한 적별 누적 딜. 죽을 때 킬러 외의 공격자에게 어시스트를 준다.
    public class AttackerRecord
    {
        private readonly Dictionary<Monster, int> _damages = new Dictionary<Monster, int>();

        public AttackerRecord()
        {
        }

        public void onDamaged(Monster attacker, int damage)
        {
            int accum;
            _damages.TryGetValue(attacker, out accum);
            _damages[attacker] = accum + damage;
        }

        public void onDead(Monster killer)
        {
            foreach (var attacker in _damages.Keys)
            {
                if (attacker != killer)
                {
                    attacker.getRecord().assist++;
                }
            }
            _damages.Clear();
        }
    }
}
