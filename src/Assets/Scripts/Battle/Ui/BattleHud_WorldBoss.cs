/*
 * Shows the world boss HUD. Show starts the stopwatch and slides the panel down from y 900 to x 0
 * over half a second. It also starts a loop that sets the score to the boss's lost HP once per
 * second.
 */
using UnityEngine;
using System.Collections;
using Core;

public class BattleHud_WorldBoss : MonoBehaviour
{
	public BattleScoreWidget scoreWidget;
	public BattleTimer timer;

    public void Show()
    {
		timer.StartStopwatch();
		StartCoroutine(UpdateScore());

		var tween = TweenPosition.Begin(gameObject, 0.5f, new Vector3(0, transform.localPosition.y, 0));
		tween.from = new Vector3(transform.localPosition.x, 900, transform.localPosition.z);
		tween.method = UITweener.Method.EaseInOut;
	}
	
	IEnumerator UpdateScore()
	{
		var boss = BattleScene.Instance.world.findWorldBoss();
		while(true)
		{
			// Score is damage dealt so far, e.g. Max 5000 and Cur 3200 give 1800.
			var score = (int)boss.combatantHp.Max - (int)boss.combatantHp.Cur;
			scoreWidget.SetScore(score, false);
			yield return new WaitForSeconds(1f);
		}
	}
}
