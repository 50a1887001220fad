/*
 * Shows the close button while this window is active and the mode-select button while it is not,
 * switching them from OnEnable and OnDisable.
 */
using UnityEngine;

public class BattleModeSelectWindow : MonoBehaviour 
{
	public GameObject buttonSelectBattleMode;
	public GameObject buttonClose;

	void OnEnable()
	{
		buttonSelectBattleMode.SetActive(false);
		buttonClose.SetActive(true);
	}

	void OnDisable()
	{
		buttonSelectBattleMode.SetActive(true);
		buttonClose.SetActive(false);
	}

	public void Close()
	{
		gameObject.SetActive(false);
		buttonClose.SetActive(false);
	}
}
