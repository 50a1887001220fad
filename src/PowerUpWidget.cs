/*
 * Shows a gain between two values for a short time. Before records the old value and hides the
 * widget. The After coroutine shows the positive difference for showTime seconds and then hides
 * the widget.
 */
using UnityEngine;
using System.Collections;

public class PowerUpWidget : MonoBehaviour {

	public UILabel labelValue;
	public string valueFormat;

	private int _beforeVal;
	private int _afterVal;

	public float showTime = 1.0f;
	
	public void Before(int before)
	{
		_beforeVal = before;
		gameObject.SetActive(false);
	}

	public IEnumerator After(int after)
	{
		_afterVal = after;
		
		int delta = _afterVal - _beforeVal;
		// For example, before 10 and after 15 shows 5; no change or a loss hides the widget at
		// once.
		if (delta > 0) {
			if (string.IsNullOrEmpty(valueFormat)) {
				labelValue.text = delta.ToString();
			} else {
				labelValue.text = string.Format(valueFormat, delta);
			}
			gameObject.SetActive(true);
			labelValue.gameObject.SetActive(true);
			yield return new WaitForSeconds(showTime);
		}
		gameObject.SetActive(false);
	}
}
