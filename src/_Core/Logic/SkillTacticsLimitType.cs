namespace Core
{
	// 스킬 헤더의 tacticsLimitType. 이 전술 성향일 때는 그 스킬을 쓰지 않는다. (1 은 제한 없음)
	public class SkillTacticsLimitType
	{
		public enum Enum
		{
			Aggressive	= 2,	// 공격적
			Defensive	= 3,	// 방어적
		}
	}
}
