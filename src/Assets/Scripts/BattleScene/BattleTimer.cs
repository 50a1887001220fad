/*
 * Timer label that shows battle time in whole seconds. It either counts up from BattleScene's
 * accumulated tick or counts down from a given time. Starting either mode first stops the running
 * coroutine, and both modes refresh at most once per second.
 */
using UnityEngine;
using System.Collections;

using Core;

public class BattleTimer : MonoBehaviour
{
	private static BattleTimer _instance;

	public static BattleTimer Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType(typeof (BattleTimer)) as BattleTimer;
			return _instance;
		}
	}

	public UILabel labelTimer;

	public void StartStopwatch()
	{
		StopAllCoroutines();
		// The object is activated first because a coroutine cannot be started on an inactive
		// object.
		gameObject.SetActive(true);
		StartCoroutine(StopWatch_Internal());
	}

	public void StartCountdown(int remainTime)
	{
		StopAllCoroutines();
		gameObject.SetActive(true);
		StartCoroutine(Countdown_Internal(remainTime));
	}

	private IEnumerator StopWatch_Internal()
	{
		labelTimer.gameObject.SetActive(true);

		labelTimer.text = "0";

		int lastTick = 0;

		while (true)
		{
			if (lastTick != BattleScene.Instance.accumTick)
			{
				int time = Global.tickToTime(BattleScene.Instance.accumTick) / 1000;
				labelTimer.text = time.ToString();

				lastTick = BattleScene.Instance.accumTick;
			}

			yield return new WaitForSeconds(1f);
		}
	}

	private IEnumerator Countdown_Internal(int remainTime)
	{
		int remainTick = Global.timeToTick(remainTime);

		labelTimer.gameObject.SetActive(true);

		// remainTime is divided by 1000 for display, so 60000 shows "60". Integer division
		// truncates, so 59999 shows "59".
		labelTimer.text = (remainTime / 1000).ToString();

		int lastRemainTick = remainTick;

		while (true)
		{
			int curRemainTick = remainTick - BattleScene.Instance.accumTick;

			if (lastRemainTick != curRemainTick)
			{
				labelTimer.text = (Global.tickToTime(curRemainTick) / 1000).ToString();

				lastRemainTick = curRemainTick;
			}

			yield return new WaitForSeconds(1f);
		}
	}
}
