/// <summary>
/// Formation info columns 0 to 4; Max is 5, the count, and None follows at 6.
/// </summary>
public enum FormationInfoType
{	
	Level=0,
	BattlePower=1,
	Tactics=2,
	Hp=3,
	Cost=4,
	Max=5,
	None=6
}
