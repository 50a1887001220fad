/// <summary>
/// Defines Vertical/Horizontal sync direction for Split Screen.
/// </summary>
using UnityEngine;
public enum SyncDirection
{
	/// <summary>
	/// Vertical is 0 and the default.
	/// </summary>
	Vertical=0,
	Horizontal=1
}
