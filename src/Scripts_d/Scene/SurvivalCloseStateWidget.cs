/*
 * Counts down to the next survival match while the mode is closed, then refreshes the scene. The
 * remaining time is the stage table's waiting time plus 60 seconds, minus the server ticks elapsed
 * since the last state update.
 */
using UnityEngine;
using Core;

public class SurvivalCloseStateWidget : MonoBehaviour {

	public UILabel LabelRemainTime;
	
	public void Show() {
		gameObject.SetActive(true);
		// Stopping first keeps repeated Show calls from running several countdowns on one label.
		StopAllCoroutines();
		StartCoroutine(UpdateRemainTime());
	}
	
	public void Hide() {
		gameObject.SetActive(false);
	}
	
	private long CalcRemainTime() {
		long diff = TimeUtil.GetCurrentServerTick() - SurvivalScene.Instance.Info.lastStateUpdateTime;
		int keepTime = BalanceManager.getStageTable().survivalInfo.waitingKeepTime;
		keepTime += 60000;	//60초 기다림.
		
		// For example, waitingKeepTime 120000 with 150000 elapsed gives 180000 - 150000 = 30000
		// remaining.
		long remain = keepTime - diff;
		return remain;
	}
	
	private System.Collections.IEnumerator UpdateRemainTime() {
		
		// If time is already up when the coroutine starts, the label shows the preparing text and
		// the scene refreshes once after 30 seconds.
		if (CalcRemainTime() <= 0) {
			LabelRemainTime.text = Localizer.LT("code.survivalclosestatewidget.cs.1");	//다음 전투를 준비중입니다.
			yield return new WaitForSeconds(30);	//30초 기다린 후 정보 갱신.
			SurvivalScene.Instance.Refresh();
			yield break;
		}

		while (true) {
			
			long remain = CalcRemainTime();
			if (remain <= 0) {
				SurvivalScene.Instance.Refresh();	
				yield break;
			}
			
			LabelRemainTime.text = TimeUtil.GetRemainTimeString(remain, false) + Localizer.LT("code.survivalclosestatewidget.cs.2");	//후~ 다음 경기가 시작될 예정입니다.
			
			yield return new WaitForSeconds(1);
		}
	}
}
