// 스킬 아이콘 배경 (SkillHeaderInfo.skillIconBGType)
public enum SkillIconBGType
{
	Common,
	Fire,
	Ice,
	Lightning,
	Poison,
	Holy,
	Dark,
}
