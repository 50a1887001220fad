namespace Core
{
	// 발동 스킬 표시(연출, 사운드)에 쓰는 값
	public class ActiveSkillMarkTableInfo
	{
		// 데미지 속성 (프레임 damageType 비트)
		public static class Element
		{
			public const int Fire		= Core.DamageType.Fire;
			public const int Ice		= Core.DamageType.Ice;
			public const int Lightning	= Core.DamageType.Lightning;
			public const int Poison		= Core.DamageType.Poison;
			public const int Holy		= Core.DamageType.Holy;
			public const int Dark		= Core.DamageType.Dark;
		}

		public static class DamageType
		{
			public const int Physical	= Core.DamageType.Physical;
		}

		// 이펙트 마크 (스킬 마크 비트)
		public static class SkillMarkType
		{
			public const int EffectMark_DamageLine	= MonsterSkillMarkType.Damage;
			public const int EffectMark_HealingLine	= MonsterSkillMarkType.Heal;
		}
	}
}
