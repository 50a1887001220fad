namespace AnimationOrTween
{
/// <summary>
/// Direction the animation should play in.
/// </summary>

public enum Direction
{
	/// <summary>
	/// The sign gives the play direction; Toggle is 0 and so the default.
	/// </summary>
	Reverse = -1,
	Toggle = 0,
	Forward = 1,
}
}
