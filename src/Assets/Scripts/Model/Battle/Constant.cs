namespace Core
{
	public static class Constant
	{
		// 레벨에 따른 능력치 성장 방식 (MonsterParameter.calcAbilityGrowingIncVal)
		public enum AbilityGrowingType
		{
			Linear = 0,
		}

		// 버프/디버프 값 타입 (MutableBuffDebuff 의 valType)
		public enum AbilityValType
		{
			Point = 1,		// 상수적으로 증감
			Percent = 2,	// 비율로 증감
		}

		// 버프/디버프 유지 시간 단위 (MutableBuffDebuff 의 keepType)
		public enum BuffDebuffKeepType
		{
			Time = 0,		// 초 단위
		}

		// 스킬 마크 (SkillHeaderInfo.skillMarkType 비트)
		public enum SkillMark
		{
			AutoApply = MonsterSkillMarkType.Passive,	// 사용하지 않아도 적용되는 스킬
			FixedLevel = 1 << 21,						// 몬스터 등급과 상관없이 레벨이 고정된 스킬
		}
	}
}
