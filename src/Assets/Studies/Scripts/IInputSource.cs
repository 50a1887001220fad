/// <summary>
/// Required interface for initializing input and reading buttons/axes.
/// </summary>
public interface IInputSource
{
	/// <summary>
	/// Axes and buttons are looked up by name string, not by code.
	/// </summary>
	float GetAxis(string name);
	bool GetButtonUp(string name);
	bool GetButtonDown(string name);
	bool GetButton(string name);
}
