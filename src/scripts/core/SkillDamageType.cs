namespace Core
{
	// 프레임 데미지 속성 (DamageType 비트)
	public enum SkillDamageType
	{
		Phy	= DamageType.Physical,	// 물리
	}
}
