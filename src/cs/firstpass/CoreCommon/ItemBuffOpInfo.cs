using System;

namespace Core
{
// 아이템 능력치 버프 옵션
public class ItemBuffOpInfo : ICloneable
{
    public int				abilityType;
    public int				amountType;
    public int				amountBase;
    public int				amountVar;			// 무작위로 더해지는 최대값
    public int				incAmountPerDegree;	// incTerm 레벨마다 늘어나는 값
    public int				incTerm;
    public int				startDegree;		// 늘어나기 시작하는 레벨
    public int				limitRoleType;
    public int				limitRaceType;

    public ItemBuffOpInfo ()
    {
        limitRoleType = (int)MonsterRoleType.All;
        limitRaceType = (int)MonsterRaceType.AllRace;
    }

    public object Clone ()
    {
        return MemberwiseClone();
    }

    // 아이템 레벨(degree)에서의 값
    public int getAmount (int degree, MersenneTwister rand)
    {
        return ItemDebuffOpInfo.calcAmount(amountBase, amountVar, incAmountPerDegree, incTerm, startDegree, degree, rand);
    }
}
}
