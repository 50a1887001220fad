/*
 * Displays a raid boss's state: name, repulse count, HP of the current repulse, up to five shield
 * gauges and the boss model. Set copies the five shield remainders and destruction times from the
 * RaidStateInfo into arrays. OnSelectShield later reads those arrays to open the shield popup with
 * a regeneration countdown, and CloseShieldInfo hides the popup and unchecks every shield.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

public class RaidBossStateWidget : MonoBehaviour {
	public UILabel labelBossName;
	public UILabel labelRepulseCount;
	public UILabel labelHpState;
	public UISlider sliderHpState;
	public RaidShieldWidget[] shieldWidgets;
	public int[] remainedShields;
	public long[] shieldDestroyedTime;
	public RaidShieldInfoWidget shieldInfoWidget;
	public ModelViewer viewer;

	RaidStateInfo _raidStateInfo;

	public RaidStateInfo StateInfo {
		get {
			return _raidStateInfo;
		}
	}

	/// <summary>
	/// When the raid type is not in the stage table, only the stored state changes and the display
	/// keeps its old values.
	/// </summary>
	public void Set(RaidStateInfo raidStateInfo) {
		_raidStateInfo = raidStateInfo;
		RaidInfo raidInfo = BalanceManager.getStageTable().findRaid(raidStateInfo.raidType);
		if (raidInfo == null) {
			return;
		}

		labelBossName.text = RaidDescTool.buildName(raidStateInfo.raidType);

		int repulseCount = RaidDescTool.getRepulseCount(raidStateInfo.raidType, raidStateInfo.totalDamage);
		// Zero repulses shows a fixed text; otherwise the shown number is one more, so 2 repulses
		// display as 3.
		if (repulseCount == 0) {
			labelRepulseCount.text = Localizer.LT("code.raidbossstatewidget.cs.1");
		} else {
			labelRepulseCount.text = string.Format(Localizer.LT("code.raidbossstatewidget.cs.2"), repulseCount + 1);
		}
		
		//체력
		int currentRepulseHp = RaidDescTool.getCurRepulseHp(raidStateInfo.raidType, raidStateInfo.totalDamage);
		labelHpState.text = string.Format("{0}/{1}", currentRepulseHp, raidInfo.bossRepulseDamage);
		// For example, 300 of 1000 gives a slider value of 0.3.
		sliderHpState.sliderValue = (float)currentRepulseHp / (float)raidInfo.bossRepulseDamage;
		
		//방어막
		List<int> remainedShields = new List<int>() {
			raidStateInfo.shield1, raidStateInfo.shield2, raidStateInfo.shield3, raidStateInfo.shield4, raidStateInfo.shield5,
		};
		this.remainedShields = remainedShields.ToArray();

		List<long> shieldDestroyedTime = new List<long>() {
			raidStateInfo.shield1DestroyedTime, raidStateInfo.shield2DestroyedTime, raidStateInfo.shield3DestroyedTime, raidStateInfo.shield4DestroyedTime, raidStateInfo.shield5DestroyedTime,
		};
		this.shieldDestroyedTime = shieldDestroyedTime.ToArray();

		// Each configured shield shows its remaining amount over its HP. Widgets past the
		// configured count, up to index 4, are hidden.
		for(int i = 0; i < raidInfo.shields.Count; i++) {
			MonsterShield shield = raidInfo.shields[i];
			shieldWidgets[i].gameObject.SetActive(true);
			shieldWidgets[i].Set(shield);
			
			float gaugeValue = (float) this.remainedShields[i] / (float) shield.hp;
			
			shieldWidgets[i].SetGauge(gaugeValue);
		}
		
		for(int i = raidInfo.shields.Count; i < 5; i++) {
			shieldWidgets[i].gameObject.SetActive(false);
		}

		// The previous model is cleared before the boss model for this raid is loaded.
		viewer.Cleanup();
		viewer.LoadByRaceType(raidInfo.bossInfo.mobType);
	}

	public void OnHide() {
		viewer.Cleanup();
	}
	
	/// <summary>
	/// Uses the first checked shield. The countdown is regenDelay minus the time since destruction,
	/// floored at 0 and capped by the time left until nextBattleCountResetTime. For example, a
	/// delay of 60000 and 20000 elapsed gives 40000, and a reset 30000 away caps it to 30000. A
	/// shield never destroyed (time 0) shows 0.
	/// </summary>
	void OnSelectShield(){
		int selectedIndex = -1;
		for(int i = 0; i < shieldWidgets.Length; i++) {
			if(shieldWidgets[i].GetComponent<UICheckbox>().isChecked) {
				selectedIndex = i;
				break;
			}
		}
		
		if (selectedIndex != -1) {
			RaidShieldWidget shieldWidget = shieldWidgets[selectedIndex];
			int repulseTimer = 0;
			
			if (this.shieldDestroyedTime[selectedIndex] > 0) {
				repulseTimer = shieldWidget.Info.regenDelay - (int) (TimeUtil.GetCurrentServerTick() - this.shieldDestroyedTime[selectedIndex]);
				if (repulseTimer < 0) {
					repulseTimer = 0;
				}

				long restTimeMillis = StateInfo.nextBattleCountResetTime - TimeUtil.GetCurrentServerTick();
				if (repulseTimer > restTimeMillis) {
					repulseTimer = (int) restTimeMillis;
				}
			}
			
			shieldInfoWidget.Show(shieldWidget, remainedShields[selectedIndex], repulseTimer);
		} else {
			CloseShieldInfo();
		}
	}
	
	void CloseShieldInfo(){
		shieldInfoWidget.gameObject.SetActive(false);
		for(int i = 0; i < shieldWidgets.Length; i++) {
			shieldWidgets[i].GetComponent<UICheckbox>().isChecked = false;
		}
	}
}
