/*
 * Menu panel base: Show and Hide toggle the GameObject only when its state changes, and subclasses
 * supply Invalidate.
 */
using UnityEngine;

public abstract class TrainingCenterMenuContextBase : MonoBehaviour
{
	public void Show()
	{
		if (gameObject.activeSelf)
		{
			return;
		}
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		if (!gameObject.activeSelf)
		{
			return;
		}
		gameObject.SetActive(false);
	}

	public abstract void Invalidate();
}
