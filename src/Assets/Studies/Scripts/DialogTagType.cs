/// <summary>
/// Dialog script tag kinds numbered from zero; Max is 20, the count of tags before it.
/// </summary>
public enum DialogTagType
{
	End = 0,
	EndYesNo,
	EndUpgrade,
	EndUpgradeForBattle,
	Talker,
	TeamName,
	Scale,
	Shake,
	Costume,
	Sfx,
	ShowCamp,
	ShowImage,
	HideImage,
	Normal,
	Smile,
	Angry,
	Awkward,
	Cry,
	Serious,
	Surprise,
	Max
}
