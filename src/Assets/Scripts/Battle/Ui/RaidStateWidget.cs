/*
 * Shows the raid repulse gauge and the boss shield gauges. The first Show builds the shield
 * widgets and sets the repulse gauge without smoothing. Later calls to SetRepulseState and
 * UpdateShields ease the gauges with SmoothDamp, keeping a velocity per gauge, so they are meant
 * to be called repeatedly. Shield clicks reach ToggleShieldInfo through UIButtonMessage, which
 * opens or closes the shared info widget.
 */
using UnityEngine;
using System;

public class RaidStateWidget : MonoBehaviour {
	public UISlider repulseGauge;
	public UILabel labelRepulseInfo;
	public UILabel labelRepulse;
	public RaidShieldInfoWidget shieldInfoWidget;
	public RaidShieldWidget[] shields;

	RaidShieldWidget _selectedShield;
	float _repulseGaugeVel = 0f;
	float[] _shieldGaugeVel;
	bool _init = false;

	public void Show()
	{
		gameObject.SetActive(true);
		// Shield setup and the unsmoothed first gauge value happen only once, however often Show
		// is called.
		if (!_init)
		{
			_init = true;
			InitShield();
			var curRepulse = BattleScene.Instance.world.proxy.getRaidPoint();
			var curDamage = BattleScene.Instance.world.proxy.getRaidDamage();
			var curRemainTick = BattleScene.Instance.world.proxy.getRaidRemainTick();

			SetRepulseState(curDamage, true);
		}
	}
	void InitShield()
	{
		var param = SceneParam.Instance<RaidBattleSceneParam>();
		var raidInfo = Core.BalanceManager.getStageTable().findRaid(param.StartInfo.raidType);
		var boss = BattleScene.Instance.world.findRaidBoss();

		// All widgets are hidden first, then one is enabled per shield in table order, using the
		// idx captured by the lambda.
		Array.ForEach(shields, (shield) => { shield.gameObject.SetActive(false); });
		var idx = 0;
		raidInfo.shields.ForEach((shieldInfo) =>
		{
			var shieldRemain = param.StartInfo.GetShield(idx);
			shields[idx].gameObject.SetActive(true);
			// Gauge is remaining over max, e.g. 300 of 1200 gives 0.25.
			shields[idx].SetGauge((float)shieldRemain / shieldInfo.hp);
			shields[idx].GetComponent<RaidShieldWidget>().Set(shieldInfo);
			shields[idx].GetComponent<UIButtonMessage>().functionName = "ToggleShieldInfo";
			shields[idx].GetComponent<UIButtonMessage>().target = gameObject;
			idx++;
		});
		// Per-shield SmoothDamp velocities; UpdateShields indexes this array, so InitShield must
		// run first.
		_shieldGaugeVel = new float[raidInfo.shields.Count];
	}
	public void SetRepulseState(int curDamage, bool force=false)
	{
		var param = SceneParam.Instance<RaidBattleSceneParam>();
		var raidInfo = Core.BalanceManager.getStageTable().findRaid(param.StartInfo.raidType);

		var totalDamage = param.StartInfo.totalDamage + curDamage;
		// The modulo gives damage within the current repulse cycle, e.g. 2350 against 1000 gives
		// 350 and a gauge of 0.65.
		var repulseDamage = totalDamage % raidInfo.bossRepulseDamage;
		labelRepulse.text = string.Format("{0}/{1}",RaidDescTool.getCurRepulseHp(param.StartInfo.raidType, totalDamage), raidInfo.bossRepulseDamage);
		var repulseCount = RaidDescTool.getRepulseCount(param.StartInfo.raidType, totalDamage);
		if (repulseCount == 0)
		{
			labelRepulseInfo.text = Localizer.LT("code.battlehud_raid.cs.1");
		}
		else
		{
			labelRepulseInfo.text = string.Format(Localizer.LT("code.battlehud_raid.cs.2"), repulseCount+1);
		}

		var value = 1.0f - (float)repulseDamage / (float)raidInfo.bossRepulseDamage;
		if (!force)
		{
			// Eases from the slider's current value over about 0.5 seconds; force skips this and
			// jumps straight to the target.
			value = Mathf.SmoothDamp(repulseGauge.sliderValue, value, ref _repulseGaugeVel, 0.5f);
		}
		repulseGauge.sliderValue = value;
	}

	public void UpdateShields()
	{
		var param = SceneParam.Instance<RaidBattleSceneParam>();
		var raidInfo = Core.BalanceManager.getStageTable().findRaid(param.StartInfo.raidType);
		var boss = BattleScene.Instance.world.findRaidBoss();

		var idx = 0;
		raidInfo.shields.ForEach((shield) =>
		{
			var maxShield = shield.hp;
			// Fraction of the live shield HP read from the boss, eased over about one second.
			var value = (float)boss.proxy.getShieldHp(idx) / maxShield;
			value = Mathf.SmoothDamp(shields[idx].shieldGauge.sliderValue, value, ref _shieldGaugeVel[idx], 1.0f);
			shields[idx].SetGauge(value);
			idx++;
		});
	}

	void ToggleShieldInfo(GameObject obj)
	{
		// Clicking the already selected shield closes the panel; clicking another one switches the
		// selection.
		if (_selectedShield != null && _selectedShield.gameObject == obj)
		{
			CloseShieldInfo();
		}
		else
		{
			_selectedShield = obj.GetComponent<RaidShieldWidget>();
			shieldInfoWidget.Show(_selectedShield, -1, 0L);
			var boss = BattleScene.Instance.world.findRaidBoss();
			shieldInfoWidget.StopCoroutine("UpdateShield");
			shieldInfoWidget.StartCoroutine(shieldInfoWidget.updateShield(boss));
		}
	}

	void CloseShieldInfo()
	{
		if (_selectedShield != null)
		{
			// Unchecks the shield's checkbox so its toggle state matches the closed panel.
			_selectedShield.GetComponent<UICheckbox>().Set(false, true);
			_selectedShield = null;
		}
		shieldInfoWidget.gameObject.SetActive(false);
	}
}
