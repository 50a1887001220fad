/*
 * Shows or hides this menu together with its close button.
 */
using UnityEngine;

public class CombatSelectMenu : MonoBehaviour 
{
	public GameObject closeButton;

	public void Open()
	{
		closeButton.SetActive(true);
		gameObject.SetActive(true);
	}

	void Close()
	{
		closeButton.SetActive(false);
		gameObject.SetActive(false);
	}
}
