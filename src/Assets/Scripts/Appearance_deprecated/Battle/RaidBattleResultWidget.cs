/*
 * Shows the result of a raid battle from BattleReportSceneParams. Show looks up the raid in the
 * stage table and fills the boss portrait and name, the repulse gauge, per-shield rates and the
 * added damage. It also fills the member and guild rank, points, percentile and delta, each with
 * an up, down or same icon, and then starts Advance. Advance reveals the boss, added-point and
 * rank sections in turn with swish sounds and timed waits. It then plays a success or fail sound
 * based on the rank deltas and tells BattleReportScene the widget is done.
 */
using UnityEngine;
using System.Collections;
using Core;

public class RaidBattleResultWidget : MonoBehaviour
{
	public MonsterPortraitWidget BossPortrait;
	public UILabel LabelBossName;

	public UILabel LabelRepulseHp;
	public UISlider RepulseGauge;

	public UILabel LabelAddDamage;

	public ShieldStateWidget[] ShieldStates;

	public CountingWidget AddPointWidget;

	// for Member
	public UILabel LabelMemberRank;
	public UILabel LabelMemberRankDelta;
	public UILabel LabelMemberRankPercentile;
	public UILabel LabelMemberPoint;
	public RankIcon IconMember;

    // for Guild rank
    public UILabel LabelGuildRank;
    public UILabel LabelGuildRankDelta;
    public UILabel LabelGuildRankPercentile;
    public UILabel LabelGuildPoint;
    public RankIcon IconGuild;

    public GameObject BossRoot;
	public GameObject AddPointRoot;
	public GameObject RankRoot;

	[System.Serializable]
	public class ShieldStateWidget
	{
		public GameObject Root;
		public UILabel LabelRate;
		public RaidShieldWidget ShieldWidget;

		/// <summary>
		/// Example: cur 37 of max 120 prints 37*100/120 = 30 through integer division, while the
		/// gauge receives 37/120, about 0.308, as a float; max must be nonzero.
		/// </summary>
		public void Show(int cur, int max)
		{
			Root.SetActive(true);
			LabelRate.text = string.Format(Localizer.LT("code.raidbattleresultwidget.cs.1"), cur * 100 / max);
			ShieldWidget.SetGauge((float)cur / max);
		}

		public void Hide()
		{
			Root.SetActive(false);
		}
	}

	[System.Serializable]
	public class RankIcon
	{
		public GameObject Up;
		public GameObject Down;
		public GameObject Same;
	}

	public void Show()
	{
		BattleReportSceneParams param = SceneParam.Find<BattleReportSceneParams>();
		// Without the scene params or a matching raid, the widget stays hidden and unchanged and
		// Advance never starts.
		if (!param) return;

		RaidInfo raidInfo = BalanceManager.getStageTable().findRaid(param.raidReport.raidType);
		if (raidInfo == null)
			return;

		gameObject.SetActive(true);

		BossPortrait.Set(raidInfo.bossInfo.mobType);

		LabelRepulseHp.text = string.Format("{0}/{1}", RaidDescTool.getCurRepulseHp(param.raidReport.raidType, param.raidReport.totalDamage), raidInfo.bossRepulseDamage);
		// Damage wraps once per repulse cycle, so the gauge shows what remains of the current
		// cycle: a total of 2500 against 1000 per repulse leaves cur 500 and a gauge value of 1 -
		// 0.5 = 0.5.
		int cur = param.raidReport.totalDamage % raidInfo.bossRepulseDamage;		
		float value = 1.0f - (float)cur / raidInfo.bossRepulseDamage;
		RepulseGauge.sliderValue = value;

		LabelBossName.text =
			MonsterDescTool.BuildRaceName(raidInfo.bossInfo.mobType, false);

		// Slots beyond the raid's shield count are hidden; shields beyond the number of slots are
		// not shown at all.
		for (int i = 0; i < ShieldStates.Length; ++i)
		{
			if (i >= raidInfo.shields.Count)
			{
				ShieldStates[i].Hide();
				continue;
			}

			ShieldStates[i].Show(param.raidReport.GetShield(i), raidInfo.shields[i].hp);
		}

		LabelAddDamage.text = string.Format(Localizer.LT("code.raidbattleresultwidget.cs.2"), param.raidReport.resultInfo.addDamage);
		// Member and guild rows share the same three format keys for rank, points and percentile,
		// differing only in the values passed.
		LabelMemberRank.text = string.Format(Localizer.LT("code.raidbattleresultwidget.cs.3"), param.raidReport.memberRank.ToString());
		LabelMemberPoint.text = string.Format(Localizer.LT("code.raidbattleresultwidget.cs.4"), param.raidReport.memberPoint.ToString());
		LabelMemberRankPercentile.text = string.Format(Localizer.LT("code.raidbattleresultwidget.cs.5"), param.rankPercentile);

		LabelGuildRank.text = string.Format(Localizer.LT("code.raidbattleresultwidget.cs.3"), param.raidReport.guildRank.ToString());
		LabelGuildPoint.text = string.Format(Localizer.LT("code.raidbattleresultwidget.cs.4"), param.raidReport.guildTotalPoint.ToString());
		LabelGuildRankPercentile.text = string.Format(Localizer.LT("code.raidbattleresultwidget.cs.5"), param.guildRankPercentile);

		// A positive delta shows the up icon in the good-result color, a negative one the down
		// icon in the bad-result color, and zero the same icon in white with its own format that
		// takes no delta.
		if (param.rankDelta > 0)
		{
			IconMember.Up.SetActive(true);
			IconMember.Down.SetActive(false);
			IconMember.Same.SetActive(false);
			LabelMemberRankDelta.text = string.Format(Localizer.LT("code.battlereportscorewidget.cs.4"), ColorPack.GoodResultColorHex, param.rankDelta);
		}
		else if (param.rankDelta < 0)
		{
			IconMember.Up.SetActive(false);
			IconMember.Down.SetActive(true);
			IconMember.Same.SetActive(false);
			LabelMemberRankDelta.text = string.Format(Localizer.LT("code.battlereportscorewidget.cs.5"), ColorPack.BadResultColorHex, param.rankDelta);
		}
		else
		{
			IconMember.Up.SetActive(false);
			IconMember.Down.SetActive(false);
			IconMember.Same.SetActive(true);
			LabelMemberRankDelta.text = string.Format(Localizer.LT("code.battlereportscorewidget.cs.6"), ColorPack.ColorToHex(Color.white));
		}

        // The guild delta follows the same three-way rule as the member delta, independently of
        // it.
        if (param.guildRankDelta > 0)
        {
            IconGuild.Up.SetActive(true);
            IconGuild.Down.SetActive(false);
            IconGuild.Same.SetActive(false);
            LabelGuildRankDelta.text = string.Format(Localizer.LT("code.battlereportscorewidget.cs.4"), ColorPack.GoodResultColorHex, param.guildRankDelta);
        }
        else if (param.guildRankDelta < 0)
        {
            IconGuild.Up.SetActive(false);
            IconGuild.Down.SetActive(true);
            IconGuild.Same.SetActive(false);
            LabelGuildRankDelta.text = string.Format(Localizer.LT("code.battlereportscorewidget.cs.5"), ColorPack.BadResultColorHex, param.guildRankDelta);
        }
        else
        {
            IconGuild.Up.SetActive(false);
            IconGuild.Down.SetActive(false);
            IconGuild.Same.SetActive(true);
            LabelGuildRankDelta.text = string.Format(Localizer.LT("code.battlereportscorewidget.cs.6"), ColorPack.ColorToHex(Color.white));
        }

        StartCoroutine(Advance());
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	IEnumerator Advance()
	{
		BattleReportSceneParams param = SceneParam.Find<BattleReportSceneParams>();
		if (!param) yield break;

		UISoundPack.Instance.PlaySound(UISoundType.ResultMenuSwish);
		BossRoot.SetActive(true);

		// The waits add up to 4 seconds: 1 after the boss, 2 while added points count up from 0
		// over 2 seconds, and 1 after the rank section.
		yield return new WaitForSeconds(1.0f);

		UISoundPack.Instance.PlaySound(UISoundType.ResultMenuSwish);
		AddPointRoot.SetActive(true);
		AddPointWidget.BeginCounting(0, param.raidReport.resultInfo.addPoint, 2.0f);

		yield return new WaitForSeconds(2.0f);

		UISoundPack.Instance.PlaySound(UISoundType.ResultMenuSwish);
		RankRoot.SetActive(true);

		// An improvement in either rank wins: member up with guild down still plays the success
		// sound, and no sound plays when both deltas are zero.
		if (param.rankDelta > 0 || param.guildRankDelta > 0)
		{
			UISoundPack.Instance.PlaySound(UISoundType.TrainingSuccess);
		}
		else if (param.rankDelta < 0 || param.guildRankDelta < 0)
		{
			UISoundPack.Instance.PlaySound(UISoundType.TrainingFail);
		}

		yield return new WaitForSeconds(1.0f);

		// Completion is reported only after the whole sequence; the TweenReset components under
		// the widget are then disabled as the final step.
		BattleReportScene.Instance.OnBattleScoreWidgetDone();

		var resets = GetComponentsInChildren<TweenReset>();
		for (int i = 0; i < resets.Length; ++i)
			resets[i].enabled = false;
	}
}
