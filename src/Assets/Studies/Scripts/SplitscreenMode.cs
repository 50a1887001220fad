/// <summary>
/// How the screen is divided between splitscreen viewports.
/// </summary>
public enum SplitscreenMode
{
	/// <summary>
	/// AutoDetect is 0; SplitscreenManager swaps it for a forced mode on first layout.
	/// </summary>
	AutoDetect = 0,
	ForceHorizontal = 1,
	ForceVertical = 2
}
