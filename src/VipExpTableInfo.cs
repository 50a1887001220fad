/*
 * Holds cumulative VIP exp thresholds, one per level step, and converts an accumulated total into
 * a level and into progress within that level.
 */
using System.Collections.Generic;

namespace Core
{
    public class VipExpTableInfo
    {
        public List<int> exps = new List<int>();
        public void addValue(int accumExp)
        {
            exps.Add(accumExp);
        }

        /// <summary>
        /// Returns the index of the first threshold above accumExp. With ascending thresholds 100,
        /// 300 and 600, a total of 250 gives level 1, and 600 or more gives 3, the max level.
        /// </summary>
        public int getLevel(int accumExp)
        {
            for (int i = 0; i < exps.Count; ++i)
            {
                int exp = exps[i];
                if (accumExp < exp)
                {
                    return i;
                }
            }

            return exps.Count;
        }

        public int getMaxLevel()
        {
            return exps.Count;
        }

        /// <summary>
        /// Gives the fraction of the current band covered: 250 against 100, 300 and 600 gives (250
        /// - 100) / (300 - 100) = 0.75. At or past the last threshold it returns 0.
        /// </summary>
        public float getExpRate(int accumExp)
        {
            int expMin = 0;
            for (int i = 0; i < exps.Count; ++i)
            {
                int exp = exps[i];
                if (accumExp < exp)
                {
                    return (float)(accumExp - expMin) / (float)(exp - expMin);
                }

                expMin = exp;
            }

            return 0.0f;
        }
    }
}
