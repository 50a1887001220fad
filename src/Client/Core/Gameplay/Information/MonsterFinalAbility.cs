using CodeStage.AntiCheat.ObscuredTypes;
using System;

namespace Core
{
    // 버프/디버프 공식에 따라 계산된 최종 효능.
    [Serializable]
    public class MonsterFinalAbility
    {
        public int value;                               // 최종 효능 값

        /// <summary>
        /// A null reference means neither buff nor debuff, and hasBuff and hasDebuff then return
        /// false.
        /// </summary>
        public MutableBuffDebuff mutableBuffDebuff;        // 참조값 nullable

        public MonsterFinalAbility()
        {

        }

        // 버프가 있냐?
        public bool hasBuff()
        {
            if (this.mutableBuffDebuff != null)
            {
                return mutableBuffDebuff.hasBuff();
            }
            return false;
        }

        // 디버프가 있냐?
        public bool hasDebuff()
        {
            if (this.mutableBuffDebuff != null)
            {
                return mutableBuffDebuff.hasDebuff();
            }
            return false;
        }
    }
}
