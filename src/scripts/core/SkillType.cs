namespace Core
{
	// 프레임의 스킬 타입. 스킬이 아닌 프레임은 General(0)이다.
	public enum SkillType
	{
		General	= 0,
	}
}
