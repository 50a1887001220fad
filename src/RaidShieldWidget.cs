/*
 * Gauge for one shield. Set stores the shield data. SetGauge clamps the rate to 0..1, so 1.3
 * becomes 1 and -0.2 becomes 0, and it shows the broken marker only when the clamped rate is 0.
 */
using UnityEngine;
using Core;

public class RaidShieldWidget : MonoBehaviour
{
	public UILabel labelName;
	public UISlider shieldGauge;
	public GameObject broken;
	//-------------------------------
	private MonsterShield _info;
	//-------------------------------
	public MonsterShield Info
	{
		get { return _info; }
	}
	//-------------------------------
	public void Set(MonsterShield info)
	{
		_info = info;
	}
	//-------------------------------
	public void SetGauge(float rate)
	{
		rate = Mathf.Clamp01(rate);
		shieldGauge.sliderValue = rate;
		if (broken != null)
		{
			broken.SetActive(rate <= 0);
		}
	}
}
