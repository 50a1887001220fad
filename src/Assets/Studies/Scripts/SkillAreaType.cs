/// <summary>
/// Skill area shapes; None is zero and the shapes are numbered 1 to 3.
/// </summary>
public enum SkillAreaType
{
	None = 0,
	BoxLong_S = 1,
	BoxWide_S = 2,
	Circle_S = 3,
}
