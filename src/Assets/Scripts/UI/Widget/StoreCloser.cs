using UnityEngine;

/// <summary>
/// Hides the open store windows when the attached collider gets pressed.
/// Usually used for popup windows -- to close when something outside them is pressed.
/// </summary>

public class StoreCloser : MonoBehaviour
{
	void OnPress ()
	{
		// Each store window is hidden only if it is currently active.
		if( CashStoreWindow.ActiveWindow != null ) CashStoreWindow.Hide();
		if( SpecialStoreWindow.ActiveWindow != null ) SpecialStoreWindow.Hide();
	}
}
