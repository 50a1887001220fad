/*
 * Shows the countdown while the raid is in its waiting state, and asks RaidScene to refresh when
 * the countdown runs out. The countdown is measured from the lastStateUpdateTime of RaidScene's
 * current Info, so a Refresh that moves the state on updates the start point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Core;

public class RaidWaitingStateWidget : MonoBehaviour
{
	public UILabel labelRemainTime;
	//-------------------------------
	public void Show()
	{
		gameObject.SetActive(true);

		// Stopping first keeps repeated Show calls from running two countdowns at once.
		StopAllCoroutines();
		StartCoroutine(UpdateRemainTime());
	}
	//-------------------------------
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	//-------------------------------
	private long CalcRemainTime()
	{
		// remain = waitingKeepTime + 60000 - elapsed. For example, a keep time of 300000 with
		// 100000 elapsed leaves 260000.
		long elapsedTime = TimeUtil.GetCurrentServerTick() - RaidScene.Instance.Info.lastStateUpdateTime;

		int waitingKeepTime = BalanceManager.getStageTable().raidCommonInfo.waitingKeepTime;
		waitingKeepTime = waitingKeepTime + 60000;

		long remainTime = waitingKeepTime - elapsedTime;

		return remainTime;
	}
	//-------------------------------
	private IEnumerator UpdateRemainTime()
	{
		// If the time has already run out when Show is called, a fixed message appears and a
		// single refresh comes after 30 seconds. Otherwise the label updates every second, and the
		// refresh fires as soon as the remaining time reaches 0.
		if (CalcRemainTime() <= 0)
		{
			labelRemainTime.text = Localizer.LT("code.raidwaitingstatewidget.cs.1");
			yield return new WaitForSeconds(30);
			RaidScene.Instance.Refresh();
			yield break;
		}

		while (true)
		{
			long remain = CalcRemainTime();
			if (remain <= 0)
			{
				RaidScene.Instance.Refresh();
				yield break;
			}

			labelRemainTime.text = string.Format(Localizer.LT("code.raidwaitingstatewidget.cs.2"), TimeUtil.GetRemainTimeString(remain));
			yield return new WaitForSeconds(1);
		}
	}
	//-------------------------------
}
