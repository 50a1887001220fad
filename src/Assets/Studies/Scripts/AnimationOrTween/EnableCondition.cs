namespace AnimationOrTween
{
/// <summary>
/// Animation event notification setup.
/// </summary>

public enum EnableCondition
{
	/// <summary>
	/// DoNothing is 0, so an unset field does nothing.
	/// </summary>
	DoNothing = 0,
	EnableThenPlay = 1,
}
}
