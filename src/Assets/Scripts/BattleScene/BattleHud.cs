/*
 * Battle HUD showing team names, the wave count, the timer, and one morale gauge per side.
 * OnEnable fills the static labels from BattleScene and the scene parameters. It then starts a
 * coroutine that runs every frame while the object stays active. That coroutine reads each team's
 * morale, eases large rises, and shakes a gauge whenever its value moves.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using Core;

public class BattleHud : MonoBehaviour
{
	public UILabel[] labelTeamName;
	public UILabel[] labelHelperTeamName;
	public UISlider[] gauges;
	public BattleTimer timer;
	public UILabel labelWave;

	public float shakeIntensity = 10f;
	public float shakeDecay = 0.02f;

	void OnEnable()
	{
		if (BattleScene.Instance.world == null)
			return;

		if (timer != null)
			timer.StartStopwatch();

		foreach (var team in BattleScene.Instance.world.battleTeams)
		{
            // Helper teams are skipped here. Each non-helper team's name goes into the label
            // indexed by its team flag.
            if (team.proxy.isHelper == false)
                SetTeamName(team.proxy.teamFlag, TeamDescTool.BuildTeamName(team.teamName, false));
		}

		SetHelperTeamName(0, TeamDescTool.BuildTeamName(SceneParam.Find<BattleSceneParam>().getHelperTeamName(0), false));
		SetHelperTeamName(1, TeamDescTool.BuildTeamName(SceneParam.Find<BattleSceneParam>().getHelperTeamName(1), false));

		labelWave.text = string.Format("{0}/{1}", BattleScene.Instance.param.curWave, BattleScene.Instance.param.maxWave);

		// Shake 중지
		foreach (var gauge in gauges)
		{
			Shake shake = gauge.GetComponent<Shake>();
			if (shake != null)
				shake.Stop();
		}

		StartCoroutine(UpdateMoraleGauge());
	}
			
	private void SetTeamName(int teamFlag, String teamName)
	{
		labelTeamName[teamFlag].text = teamName;
	}

	private void SetHelperTeamName(int teamFlag, String teamName){
		// An empty helper name leaves the helper panel as it was, so the panel only appears when a
		// helper exists.
		if (string.IsNullOrEmpty(teamName))
			return;

		labelHelperTeamName[teamFlag].transform.parent.gameObject.SetActive (true);
		labelHelperTeamName[teamFlag].text = teamName;
	}

	private IEnumerator UpdateMoraleGauge()
	{
		// Starting at 1 means a first reading below full drops the gauge at once, with no easing.
		float lastRedRatio = 1.0f;
		float lastBlueRatio = 1.0f;

		int maxRedTeamGauge = 0;
		int maxBlueTeamGauge = 0;

		BattleWorld world = BattleScene.Instance.world;
		// Flag 0 feeds gauges[0] and flag 1 feeds gauges[1]. If several teams match, the last one
		// is used, and a missing team reads as an empty gauge. Max morale is read only once, when
		// the coroutine starts.
		BattleTeam redTeam = world.battleTeams.FindLast(t => { return t.teamFlag == 0; });
		BattleTeam blueTeam = world.battleTeams.FindLast(t => { return t.teamFlag == 1; });

		if (redTeam != null)
			maxRedTeamGauge = redTeam.getMaxMorale();
		if (blueTeam != null)
			maxBlueTeamGauge = blueTeam.getMaxMorale();


		Shake redTeamShake = gauges[0].gameObject.AddComponent<Shake>();
		Shake blueTeamShake = gauges[1].gameObject.AddComponent<Shake>();

		while (true)
		{
			// get current team gauge
			int curRedTeamGauge = 0;
			int curBlueTeamGauge = 0;

			if (redTeam != null)
				curRedTeamGauge = redTeam.getCurrentMorale();
			if (blueTeam != null)
				curBlueTeamGauge = blueTeam.getCurrentMorale();


			// calculate ratio
			float curRedRatio = 0.0f;
			if (maxRedTeamGauge > 0)
				curRedRatio = (float)curRedTeamGauge / (float)maxRedTeamGauge;

			// calculate ratio
			float curBlueRatio = 0.0f;
			if (maxBlueTeamGauge > 0)
				curBlueRatio = (float)curBlueTeamGauge / (float)maxBlueTeamGauge;

			float diffRedRatio = curRedRatio - lastRedRatio;
			float diffBlueRatio = curBlueRatio - lastBlueRatio;

			// Only rises larger than 0.1 are eased. For example, last 0.5, new 0.9 and deltaTime
			// 0.02 give 0.5 + 0.4 * 0.04 = 0.516. Drops and smaller rises apply at once.
			if (diffRedRatio > 0.1f)
			{
				curRedRatio = lastRedRatio + (diffRedRatio * (Time.deltaTime * 2.0f));
			}

			if (diffBlueRatio > 0.1f)
			{
				curBlueRatio = lastBlueRatio + (diffBlueRatio * (Time.deltaTime * 2.0f));
			}

			lastRedRatio = curRedRatio;
			lastBlueRatio = curBlueRatio;

			// if changed
			if (System.Math.Abs(gauges[0].sliderValue - curRedRatio) > 0.001f)
			{
				gauges[0].sliderValue = curRedRatio;

				redTeamShake.Begin(shakeIntensity, shakeDecay, 0.2f);
			}

			if (System.Math.Abs(gauges[1].sliderValue - curBlueRatio) > 0.001f)
			{
				gauges[1].sliderValue = curBlueRatio;

				blueTeamShake.Begin(shakeIntensity, shakeDecay, 0.2f);
			}

			yield return null;
		}
	}
}
