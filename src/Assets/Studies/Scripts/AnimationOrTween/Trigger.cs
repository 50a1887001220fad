namespace AnimationOrTween
{
/// <summary>
/// How the animation will be triggered.
/// </summary>

public enum Trigger
{
	/// <summary>
	/// OnClick is 0 and therefore the default; values run 0 to 13.
	/// </summary>
	OnClick = 0,
	OnHover = 1,
	OnPress = 2,
	OnHoverTrue = 3,
	OnHoverFalse = 4,
	OnPressTrue = 5,
	OnPressFalse = 6,
	OnActivate = 7,
	OnActivateTrue = 8,
	OnActivateFalse = 9,
	OnDoubleClick = 10,
	OnSelect = 11,
	OnSelectTrue = 12,
	OnSelectFalse = 13,
}
}
