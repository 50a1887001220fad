/*
 * Picks monster units from a roulette so that units of grade 3 and up come at spaced intervals.
 * RandomSelectorPool caches a RandomSelector for each chanceBonus and roulette info that
 * MonsterRouletteInfo.IsEqual matches, so the spacing state carries across lookups. Each select
 * call counts a distance down. Once it goes negative the call draws from the high-grade chances,
 * and otherwise it draws from the low-grade ones.
 */
namespace Core
{
    using UnityEngine;
    using System.Collections.Generic;

    public static class RandomSelectorPool
    {
        private static List<RandomSelector> selectorList = new List<RandomSelector>();
        public static RandomSelector getSelector(MonsterRouletteInfo rouletteInfo, int chanceBonus)
        {
            // Sorts the caller's units in place by ascending chance before matching against cached
            // selectors.
            rouletteInfo.units.Sort((a, b) => { return a.chance < b.chance ? -1 : 1; });
            foreach (RandomSelector selector in selectorList)
            {
                if (selector.chanceBonus != chanceBonus)
                    continue;
                if (!MonsterRouletteInfo.IsEqual(selector.rouletteInfo, rouletteInfo))
                    continue;

                return selector;
            }

            RandomSelector newSelector = new RandomSelector(rouletteInfo, chanceBonus);
            selectorList.Add(newSelector);

            return newSelector;
        }
    }

    public class RandomSelector
    {
        public int chanceBonus { get; private set; }
        public MonsterRouletteInfo rouletteInfo { get; private set; }

        /// <summary>
        /// Parallel to sortUnits: each index holds the unit's chance in one list and 0 in the
        /// other, so a picked index maps straight back to a unit.
        /// </summary>
        private List<int> chanceListHigh = new List<int>();
        private List<int> chanceListLow = new List<int>();

        public RandomSelector(MonsterRouletteInfo info, int bonus)
        {
            rouletteInfo = info;
            rouletteInfo.units.Sort((a, b) => { return a.chance < b.chance ? -1 : 1; });
            chanceBonus = bonus;

            buildChanceList();

            // Starting at the mean puts the first high pick after about that many calls. E.g. with
            // a mean of 5.5 the value drops to 0.5 after five calls, then to -0.5 on the sixth.
            remainDist = meanDistanceBetweenHighGrades;
        }

        private List<MonsterUnitInfo> sortUnits;
        private void buildChanceList()
        {
            sortUnits = rouletteInfo.units;
            sortUnits.Sort((a, b) => { return a.chance < b.chance ? -1 : 1; });

            // totalChance를 오버하는 경우 확률값을 계산하지 않게 처리
            int totalChance = 0;
            sortUnits.ForEach((unit) => { totalChance += unit.chance; });

            int sum = 0;
            foreach (MonsterUnitInfo info in sortUnits)
            {
                int chance = info.chance;

                // raceType이 -1이면서 grade가 -1인 경우는 Empty Unit을 의미하므로 건드리지 않음.
                if (info.raceType != -1 || info.grade != -1)
                {
                    // 레어 던전에서 ChanceBonus가 적용 되는 경우
                    if (chanceBonus > 100)
                    {
                        chance = chance * chanceBonus / 100;
                    }
                }

                // Keeps the bonus only while the running sum stays within the unbonused total.
                // E.g. chances 10 and 90 with bonus 200: the first becomes 20 (sum 20), but the
                // second would be 180 and pass 100, so it stays 90 (sum 110).
                if (sum + chance > totalChance)
                {
                    chance = info.chance;
                }
                sum += chance;

                int grade = info.grade;
                if (grade >= 3)
                {
                    chanceListHigh.Add(chance);
                    chanceListLow.Add(0);
                }
                else
                {
                    chanceListHigh.Add(0);
                    chanceListLow.Add(chance);
                }
            }

            float highSum = 0;
            chanceListHigh.ForEach((c) => { highSum += c; });
            // Float division: if no unit is high grade, highSum is 0 and the mean becomes
            // infinity, or NaN when sum is 0 too, so remainDist never drops below 0.
            meanDistanceBetweenHighGrades = sum / highSum;
        }

        private float meanDistanceBetweenHighGrades;
        private float remainDist;
        const float distSD = 1;

        public MonsterUnitInfo select(MersenneTwister random, NormalDistRandom distRandom)
        {
            int result = 0;

            // Counts units, not high-grade units, since both lists hold one entry per unit; with
            // at most one unit, result stays 0.
            if (chanceListHigh.Count > 1)
            {
                remainDist -= 1;
                if (remainDist < 0)
                {
                    result = SelectByChanceList.select(chanceListHigh, random);
                    remainDist += distRandom.Next(meanDistanceBetweenHighGrades, distSD);
                }
                else
                {
                    result = SelectByChanceList.select(chanceListLow, random);
                }
            }

            return sortUnits[result];
        }
    }
}
