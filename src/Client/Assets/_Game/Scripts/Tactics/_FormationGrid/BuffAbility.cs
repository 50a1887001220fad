namespace Core
{
	// 버프 대상 능력치 (abilityType)
	public static class BuffAbility
	{
		public const int HpMax = (int)MonsterAbilityType.MaxHpRate;
	}
}
