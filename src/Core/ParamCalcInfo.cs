/*
 * Holds a formula choice (calcType), up to three ability references where -1 means unused, and
 * three parameters, and evaluates them into an integer. calcResult reads the referenced abilities
 * from a MonsterInfo, while calcResultWithAbilities takes the values directly. Both average the
 * entries that are not -1, apply the formula for calcType and divide by 1000. Any calcType other
 * than 0 or 1 yields 0. Two static helpers convert values through Global ratio functions.
 */
namespace Core
{
    using UnityEngine;

    public class ParamCalcInfo : System.ICloneable
    {
        // 계산 공식 번호. -1 값은 미사용. 0 <= calcType <= 원하는 개수만큼 계산 공식을 추가함 가능
        public int calcType;

        // 계산에 필요한 몬스터 능력치.
        public int refAbility1;
        public int refAbility2;
        public int refAbility3;

        // 계산에 사용되는 값으로서, 경우에 따라 참조할 수도 있으나, 반드시 계산 공식에 따른 값이 아닐 수 있다.
        // 향후 필요에 따라 계산 공식에 의한 값으로 바꿔야 한다.
        public int param1;
        public int param2;
        public int param3;

        public ParamCalcInfo()
        {
        }

        /// <summary>
        /// All fields are ints, so the copy shares nothing with the source.
        /// </summary>
        public object Clone()
        {
            ParamCalcInfo newClone = new ParamCalcInfo();
            newClone.calcType = calcType;
            newClone.refAbility1 = refAbility1;
            newClone.refAbility2 = refAbility2;
            newClone.refAbility3 = refAbility3;
            newClone.param1 = param1;
            newClone.param2 = param2;
            newClone.param3 = param3;

            return newClone;
        }

        /// <summary>
        /// The defaults of -1 mark the second and third references unused, so they are skipped when
        /// averaging.
        /// </summary>
        public void setRefAbilities(int a1, int a2 = -1, int a3 = -1)
        {
            refAbility1 = a1;
            refAbility2 = a2;
            refAbility3 = a3;
        }

        /// <summary>
        /// The defaults of 0 leave param2 at zero, which formula 1 divides by, so that formula
        /// needs a nonzero param2.
        /// </summary>
        public void setParams(int param1, int param2 = 0, int param3 = 0)
        {
            this.param1 = param1;
            this.param2 = param2;
            this.param3 = param3;
        }

        /// <summary>
        /// 현재값에 대한 배수 값 역산 1(사용중단됨.)에 대한 계산대응
        /// </summary>
        public static int calcGradualValue(int curVal, int maxVal, int baseRatio)
        {
            // Integer math: maxVal 200 and baseRatio 50 give 200*100/50 - 200 = 200, so subVal is
            // curVal + 200. A baseRatio of 0 throws DivideByZeroException.
            int upVal = maxVal * 100 / baseRatio - maxVal;
            int subVal = curVal + upVal;
            int result = Global.CalcRatio(curVal, subVal);

            return result;
        }

        /// <summary>
        /// 현재값 * (maxVal/curVal) 하여 총 배율로 곱하는 방식의 증가량 값 계산식에 대한 계산대응
        /// </summary>
        public static int calcLinearValue(int curVal, int maxVal, int baseVal)
        {
            int baseRatio = Global.CalcRatio(curVal, maxVal);
            // A ratio of zero or less returns 0 without scaling baseVal.
            if (baseRatio > 0) {
                int result = Global.MultRatio(baseVal, baseRatio);
                return result;
            }
            return 0;
        }

        /// <summary>
        /// 몬스터 능력치로 사용자 정의 방식에 따라 계산된 값을 리턴한다.
        /// </summary>
        public int calcResult(MonsterInfo monsterInfo)
        {
            // Copied into an array so both formulas can loop over the three references and skip -1
            // entries.
            int[] refAbilityList = new int[3];
            refAbilityList[0] = refAbility1;
            refAbilityList[1] = refAbility2;
            refAbilityList[2] = refAbility3;

            switch (calcType)
            {
                case 0:	// 트레저 참조능력치(공격,방어,체력 AVG) * 조정 비율
                    {
                        int totalRefAbilityVal = 0;
                        int refAbilityCnt = 0;
                        for (int i = 0; i < 3; i++)
                        {
                            if (refAbilityList[i] == -1)
                                continue;
                            totalRefAbilityVal += monsterInfo.getAbility((MonsterAbilityType)refAbilityList[i]);
                            refAbilityCnt++;
                        }
                        // Integer average of only the used references; with none used, the total
                        // stays 0 and so does the result.
                        if (refAbilityCnt > 0)
                            totalRefAbilityVal = totalRefAbilityVal / refAbilityCnt;

                        // E.g. attack 100, defense 200 and the third unused: the average is 150,
                        // and param1 1200 gives 180000 / 1000 = 180.
                        int result = totalRefAbilityVal * param1;
                        return result / 1000;
                    }
                case 1:	// 몬스터별 능력치 참조
                    {
                        int totalRefAbilityVal = 0;
                        int refAbilityCnt = 0;
                        for (int i = 0; i < 3; i++)
                        {
                            if (refAbilityList[i] == -1)
                                continue;
                            totalRefAbilityVal += monsterInfo.getAbility((MonsterAbilityType)refAbilityList[i]);
                            refAbilityCnt++;
                        }
                        if (refAbilityCnt > 0)
                            totalRefAbilityVal = totalRefAbilityVal / refAbilityCnt;

                        // avg / param2 is integer division done before multiplying by param3. E.g.
                        // average 150, param1 1000, param2 50, param3 10: 150/50 = 3, times 10 is
                        // 30, and 150 * 1030 / 1000 = 154.
                        int result = totalRefAbilityVal * (param1 + totalRefAbilityVal / param2 * param3);
                        return result / 1000;
                    }
            }

            return 0;
        }

        public int calcResultWithAbilities(int v1, int v2 = -1, int v3 = -1)
        {
            // Same formulas as calcResult on supplied values; a real value of -1 is treated as an
            // unused slot and left out of the average.
            int[] refAbilityList = new int[] { v1, v2, v3 };

            switch (calcType)
            {
                case 0:	// 트레저 참조능력치(공격,방어,체력 AVG) * 조정 비율
                    {
                        int totalRefAbilityVal = 0;
                        int refAbilityCnt = 0;
                        for (int i = 0; i < 3; i++)
                        {
                            if (refAbilityList[i] == -1)
                                continue;
                            totalRefAbilityVal += refAbilityList[i];
                            refAbilityCnt++;
                        }
                        if (refAbilityCnt > 0)
                            totalRefAbilityVal = totalRefAbilityVal / refAbilityCnt;

                        int result = totalRefAbilityVal * param1;
                        return result / 1000;
                    }
                case 1:	// 몬스터별 능력치 참조
                    {
                        int totalRefAbilityVal = 0;
                        int refAbilityCnt = 0;
                        for (int i = 0; i < 3; i++)
                        {
                            if (refAbilityList[i] == -1)
                                continue;
                            totalRefAbilityVal += refAbilityList[i];
                            refAbilityCnt++;
                        }
                        if (refAbilityCnt > 0)
                            totalRefAbilityVal = totalRefAbilityVal / refAbilityCnt;

                        int result = totalRefAbilityVal * (param1 + totalRefAbilityVal / param2 * param3);
                        return result / 1000;
                    }
            }

            return 0;
        }
    }
}
