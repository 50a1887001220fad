/*
 * Drives the UITweener components on a group of target objects together, playing them forward or
 * in reverse, stopping them, or switching the targets on and off. Start uses this object as the
 * only target when none are assigned, and the three public flags let the Inspector trigger an
 * action. Forward and Reverse can run a callback through a coroutine once the longest tween has
 * had time to finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TweenController : MonoBehaviour
{
	public delegate void Callback();

	/// <summary>
	/// One-shot triggers: Update runs the matching action and clears the flag in the same frame, so
	/// ticking a box in the Inspector fires it once.
	/// </summary>
	public bool forwardNow = false;
	public bool reverseNow = false;
	public bool stopNow = false;

	public GameObject[] targets;

	void Start()
	{
		if ( targets == null || targets.Length == 0)
		{
			targets = new GameObject[1];
			targets[0] = this.gameObject;
		}
	}

	void Update()
	{
		if ( forwardNow )
		{
			Forward();
			forwardNow = false;
		}
		if ( reverseNow )
		{
			Reverse();
			reverseNow = false;
		}
		if ( stopNow )
		{
			Stop();
			stopNow = false;
		}
	}

	public void SetActiveTargets(bool active)
	{
		foreach ( GameObject target in targets )
		{
			target.SetActive(active);
		}
	}

	public void Forward(bool reset = true, Callback callback = null)
	{
		if ( targets == null ) return;

		float delay = 0.0f;
		foreach ( GameObject target in targets )
		{
			UITweener[] tweens = target.GetComponents<UITweener>();
			foreach ( UITweener t in tweens )
			{
				t.Play(true);
				// Playing, then resetting and playing again, restarts each tween from its start
				// instead of continuing from where it is.
				if ( reset )
				{
					t.Reset();
					t.Play(true);
				}
				// The callback wait is the longest duration among all tweens, e.g. durations 0.3
				// and 0.5 give a 0.5 s wait.
				if ( t.duration > delay )
				{
					delay = t.duration;
				}
			}
		}
		if ( callback !=  null )
		{
			StartCoroutine(this.WaitAndCallback(delay, callback));
		}
	}

	public void Reverse(bool reset = true, Callback callback = null)
	{
		if ( targets == null ) return;

		float delay = 0.0f;
		foreach ( GameObject target in targets )
		{
			UITweener[] tweens = target.GetComponents<UITweener>();
			foreach ( UITweener t in tweens )
			{
				t.Play(false);
				if ( reset )
				{
					t.Reset();
					t.Play(false);
				}
				if ( t.duration > delay )
				{
					delay = t.duration;
				}
			}
		}
		if ( callback !=  null )
		{
			StartCoroutine(this.WaitAndCallback(delay, callback));
		}
	}

	public void Stop(bool reset = true)
	{
		if ( targets == null ) return;

		foreach ( GameObject target in targets )
		{
			UITweener[] tweens = target.GetComponents<UITweener>();
			foreach ( UITweener t in tweens )
			{
				if ( reset ) t.Reset();
				t.enabled = false;
			}
		}
	}

	IEnumerator WaitAndCallback(float delay, Callback callback)
	{
		yield return new WaitForSeconds(delay);
		callback();
	}

}
