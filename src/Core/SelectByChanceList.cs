/*
 * Picks an index from a list of weights with probability proportional to each weight. It scales
 * the weights into cumulative ranges out of MaxChance and keeps the raw random draw in
 * lastRandomValue.
 */
namespace Core
{
    using System.Collections.Generic;
    using UnityEngine;

    public static class SelectByChanceList
    {
        public const int MaxChance = 10000;

        public static float lastRandomValue = 0;

        public static int select(this List<int> chanceList, MersenneTwister random)
        {
            int sumChance = 0;
            chanceList.ForEach((chance) => { sumChance += chance; });
            if (sumChance == 0)
                return -1;

            // 구간 테이블을 생성
            const int maxRange = MaxChance;
            List<Tuple2> minMaxChanceTables = new List<Tuple2>();

            Tuple2 minMax = new Tuple2(0, 0);
            // Truncation can shrink a range: [1,1,1] gives [0,3333), [3333,6666) and [6666,9999).
            // A weight under sum/10000 gets an empty range and is never chosen.
            for (int i = 0; i < chanceList.Count; i++)
            {
                Tuple2 curTable = new Tuple2();
                curTable.x = minMax.y;
                if (chanceList[i] == 0)
                    curTable.y = curTable.x;
                else
                    curTable.y = curTable.x + chanceList[i] * maxRange / sumChance;

                minMaxChanceTables.Add(curTable);
                minMax = curTable;
            }
            int actualMaxRange = minMaxChanceTables[chanceList.Count - 1].y;

            // 구간 중 하나를 선택하여 해당 범위를 돌려줌
            lastRandomValue = random.NextFloat(true);
            // Scales against the actual last bound rather than MaxChance, since truncation can
            // leave it short; a val outside every range returns -1.
            int val = (int)(lastRandomValue * actualMaxRange);

            for (int i = 0; i < minMaxChanceTables.Count; i++)
            {
                int low = minMaxChanceTables[i].x;
                int high = minMaxChanceTables[i].y;
                if (low == high)
                    continue;
                if (val >= low && val < high)
                    return i;
            }

            return -1;
        }
    }
}
