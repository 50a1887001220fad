/*
 * Computes the maximum experience for a level from initialVal and inflection points, each pairing
 * a level with a weight. Both curves walk levels 2 through the target and advance at most one
 * point per level. With a level above 1 and no points, both throw on the first index.
 */
namespace Core
{
    using System.Collections.Generic;
    using UnityEngine;

    public class ExpTableInfo
    {
        // 초기 경험치
        public int initialVal;

        // 몬스터 경험치 변곡점 레벨과 상승률을 담은 리스트
        public List<Tuple2> inflectPts = new List<Tuple2>();

        public ExpTableInfo()
        {
            initialVal = 0;
        }

        public void addInflectPt(int level, int weight)
        {
            inflectPts.Add(new Tuple2() { x = level, y = weight });
        }

        /// <summary>
        /// Each step applies Global.MultRatio with the current weight, and the next weight starts
        /// only at the level after a point's level.
        /// </summary>
        public int MonsterCalcMaxExp(int level)
        {
            int res = initialVal;
            if (level <= 1)
                return res;

            int r = 0;
            int weight = inflectPts[r].y;
            for (int l = 2; l <= level; ++ l) {
                int _x = inflectPts[r].x;

                if (l > _x && r + 1 < inflectPts.Count) {
                    r ++;
                    weight = inflectPts[r].y;
                }
                res = Global.MultRatio(res, weight);
            }

            return res;
        }

        public int TeamCalcMaxExp(int level)
        {
            int res = initialVal;
            if (level <= 1)
                return res;

            int r = 0;
            int weight = inflectPts[r].y;
            for (int l = 2; l <= level; ++ l) {
                int _x = inflectPts[r].x;

                // Switches weights one level earlier than the monster curve. E.g. initialVal 100,
                // points (3,10),(5,20), level 4: 110, then 130, then 150.
                if (l >= _x && r + 1 < inflectPts.Count) {
                    r ++;
                    weight = inflectPts[r].y;
                }
                res += weight;
            }

            return res;
        }
    }
}
