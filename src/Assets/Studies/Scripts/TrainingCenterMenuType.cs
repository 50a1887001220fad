/// <summary>
/// Training center menu tabs; Max is 12, the tab count, with None after it.
/// </summary>
public enum TrainingCenterMenuType
{
    OldStrengthen = 0,
    Strengthen,
    Remodel,
    Evolution,
    Promotion,
    Reshape,
    Transcend,
    Reborn,
    Mix,
    BlackSmith,
	SkillLearn,
    RuneSystem,
	Max,
	None,
}
