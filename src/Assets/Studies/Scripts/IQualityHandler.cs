/// <summary>
/// Reads and sets the rendering quality level.
/// </summary>
public interface IQualityHandler
{
	/// <summary>
	/// SplitscreenManager reads this once, then sets levels below it as players are added.
	/// </summary>
	void SetQualityLevel(int level);
	int GetQualityLevel();
}
