namespace Core
{
	// 상태이상
	public class AbnormalState
	{
		// 버프/디버프 갱신 계기 (MonsterSkillKeepType)
		public enum Reason
		{
			SkillAttack	= MonsterSkillKeepType.OnAttack,	// 스킬로 공격했을 때
		}
	}
}
