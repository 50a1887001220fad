/*
 * Shows a score that counts up or down to each new value over Duration, shaking while it counts if
 * UseShake is set. Forced sets jump straight to the value with no animation. Unforced sets with an
 * unchanged score do nothing.
 */
using UnityEngine;


public class BattleScoreWidget : MonoBehaviour
{
	public CountingWidget countingWidget;

	private Shake _shake;
	public bool UseShake = true;
	public float ShakeIntensity = 10f;
	public float ShakeDecay = 0.02f;

	public float Duration = 0.5f;

	private int _score = -1;

	void Start()
	{
		countingWidget.Set(0);
	}
		
	public void SetScore(int score, bool force = false)
	{
		if (force)
		{
			// 처음 한번은 반드시 강제로 셋팅해야 합니다.
			countingWidget.Set(score);
			_score = score;
		}
		else
		{
			// Shake를 한번만 만들도록 하기 위함
			if (UseShake && _shake == null)
			{
				_shake = countingWidget.gameObject.AddComponent<Shake>();
			}

			// For example, going from 100 to 250 counts over Duration seconds and then records
			// 250.
			if (_score != score)
			{
				if (UseShake)
				{
					_shake.Begin(ShakeIntensity, ShakeDecay, Duration);
				}
				countingWidget.BeginCounting(_score, score, Duration);
				_score = score;
			}
		}
	}
}
