/// <summary>
/// True when the session team's info reports the given unlock type as not unlocked.
/// </summary>
public static class UnlockHelper
{
	public static bool IsLocked(Core.UnlockType type)
	{
		return !Session.Instance.teamInfo.isUnlocked(type);
	}	
}
