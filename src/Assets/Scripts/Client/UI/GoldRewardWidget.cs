/*
 * Counts the gold label up from +0 to the reward amount over one second with a repeating coin
 * sound, or shows the amount at once when skipped. Load must set the amount before Advance goes
 * on, and Done is raised 0.3 s after the final value.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class GoldRewardWidget : MonoBehaviour
{
	private const float _duration = 1f;
	public UILabel labelGold;

	private int _gold;
	private bool _loaded;
	
	public bool Done { get; set; }
	public float Duration { get { return _duration * 2f; } }
	
	public void Go(bool skip)
	{
		StartCoroutine(Advance(skip));	
	}
	
	public void Load(int gold)
	{
		_gold = gold;
		_loaded = true;
						
		Done = false;
		
		labelGold.text = "+0";
	}
	
	private IEnumerator Advance(bool skip)
	{
		while(_loaded == false) yield return null;
		
		if(skip == false) {
			// Gold per second: 250 gold gives 250, so after 0.4 s the label reads +100. Zero gold
			// skips the count and the sound.
			var incGold = _gold / _duration;
			
			int curGold = 0;
			float elapsedTime = 0f;
			
			if(incGold > 0f) {
				var soundLength = UISoundPack.Instance.GetLength(UISoundType.ResultGold);
				var soundDelay = soundLength * 0.3f;

				UISoundPack.Instance.PlaySound(UISoundType.ResultGold);

				while(elapsedTime <= _duration) {
					elapsedTime += Time.deltaTime;
					
					var g = (int)(incGold * elapsedTime);
					if(g >= _gold) g = _gold;

					if(g != curGold) {
						curGold = g;
						labelGold.text = string.Format("+{0}", curGold);
					}
					
					soundDelay -= Time.deltaTime;
					
					if(soundDelay <= 0f) {
						// Replays the sound every 30% of its length, so the clips overlap while
						// the count runs.
						soundDelay = soundLength * 0.3f;
						
						UISoundPack.Instance.PlaySound(UISoundType.ResultGold);
					}
					
					yield return null;
				}
			}
			
			labelGold.text = string.Format("+{0}", _gold);
		}
		else {
			labelGold.text = string.Format("+{0}", _gold);
		}
		
		yield return new WaitForSeconds(0.3f);
		Done = true;
	}
}
