/*
 * Opens the option window through OptionWindow.Show when invoked.
 */
using UnityEngine;

public class OptionButton : MonoBehaviour {
	void ShowOptionWindow()
	{
		OptionWindow.Show();
	}
}
