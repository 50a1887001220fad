/*
 * Each time the object is enabled, rewinds and re-enables the UITweeners on it, or on it and all
 * its descendants including inactive ones, activating their objects so they play again; Stop
 * deactivates those same objects instead.
 */
using UnityEngine;

public class TweenReset : MonoBehaviour
{
	public bool resetOnAwake = true;
	public bool includeChildren = true;

	void OnEnable()
	{
		// This runs from OnEnable, so despite the field name it fires on every activation, not
		// only the first.
		if ( this.resetOnAwake ) this.Reset();
	}

	public void Reset()
	{
		if ( this.includeChildren )
		{
			UITweener[] tweens = this.GetComponentsInChildren<UITweener>(true);
			foreach ( UITweener t in tweens )
			{
				t.gameObject.SetActive(true);
				t.Reset();
				t.enabled = true;
			}
		}
		else
		{
			UITweener[] tweens = this.GetComponents<UITweener>();
			foreach ( UITweener t in tweens )
			{
				t.gameObject.SetActive(true);
				t.Reset();
				t.enabled = true;
			}
		}
	}

	public void Stop()
	{
		if ( this.includeChildren )
		{
			UITweener[] tweens = this.GetComponentsInChildren<UITweener>(true);
			foreach ( UITweener t in tweens )
			{
				t.gameObject.SetActive(false);
			}
		}
		else
		{
			UITweener[] tweens = this.GetComponents<UITweener>();
			foreach ( UITweener t in tweens )
			{
				t.gameObject.SetActive(false);
			}
		}
	}
}
