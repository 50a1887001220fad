namespace Core
{
	// 몬스터 전술 공격성 단계 (0 방어적 ~ 4 공격적)
	public class BossAggressionStep
	{
		public enum Enum
		{
			Aggression_Defensive	= 0,
		}
	}
}
