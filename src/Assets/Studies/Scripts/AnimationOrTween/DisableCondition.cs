namespace AnimationOrTween
{
/// <summary>
/// Animation event notification setup.
/// </summary>

public enum DisableCondition
{
	/// <summary>
	/// Signs mirror Direction: -1 pairs with Reverse, 1 with Forward.
	/// </summary>
	DisableAfterReverse = -1,
	DoNotDisable = 0,
	DisableAfterForward = 1,
}
}
