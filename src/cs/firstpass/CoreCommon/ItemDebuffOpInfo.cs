using System;

namespace Core
{
// 아이템 능력치 디버프 옵션
public class ItemDebuffOpInfo : ICloneable
{
    public int				abilityType;
    public int				amountType;
    public int				amountBase;
    public int				amountVar;			// 무작위로 더해지는 최대값
    public int				incAmountPerDegree;	// incTerm 레벨마다 늘어나는 값
    public int				incTerm;
    public int				startDegree;		// 늘어나기 시작하는 레벨

    public object Clone ()
    {
        return MemberwiseClone();
    }

    // 아이템 레벨(degree)에서의 값
    public int getAmount (int degree, MersenneTwister rand)
    {
        return calcAmount(amountBase, amountVar, incAmountPerDegree, incTerm, startDegree, degree, rand);
    }

    internal static int calcAmount (int amountBase, int amountVar, int incAmountPerDegree, int incTerm, int startDegree, int degree, MersenneTwister rand)
    {
        int amount = amountBase;
        if (incTerm > 0 && degree >= startDegree) {
            amount += (degree - startDegree) / incTerm * incAmountPerDegree;
        }
        // 무작위 옵션(룬)만 난수가 있다.
        if (amountVar > 0 && rand != null) {
            amount += rand.Next(amountVar + 1);
        }
        return amount;
    }
}
}
