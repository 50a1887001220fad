/*
 * Plays the score summary for score-based battles. In order it reveals the score, then honor
 * points (colosseum coin for colosseum), then the rank table, each step with a swish sound and a
 * counter that runs from 0 to the final value. Skip mode on the report parameter, or a left click
 * that sets _skip, makes steps jump straight to their final values. At the end it calls
 * BattleReportScene.Instance.OnBattleScoreWidgetDone to reveal the scene's buttons, then marks
 * itself shown so later Show calls do nothing.
 */
using UnityEngine;
using System.Collections;

using Core;

public class BattleReportScoreWidget : MonoBehaviour
{
	public GameObject ScoreRoot;
	public UISprite ScoreIcon;
	public CountingWidget CountingScore;

	public GameObject HonorRoot;
	public CountingWidget CountingHonor;

	public GameObject ColossenumRoot;
	public CountingWidget CountingColosseum;

	public GameObject TableRoot;
	public UILabel LabelRank;
	public UILabel LabelTotalScore;
	public UILabel LabelPercentile;
    public GameObject ColoGrade;
    public UILabel ColoGradeName;

	/// <summary>
	/// Set by any left click. A step that finds it set clears it, except the counting loops, which
	/// stop the counter but leave it set. The following step then also jumps to its final value
	/// before clearing it.
	/// </summary>
	bool _skip = false;
	
	/// <summary>
	/// Becomes true only after the whole sequence finishes.
	/// </summary>
	bool shown;
	public void Show()
	{
		if (!shown)
		{
			// All four sections start hidden and are revealed one at a time by Advance.
			ScoreRoot.SetActive(false);
			HonorRoot.SetActive(false);
			ColossenumRoot.SetActive(false);
			TableRoot.SetActive(false);
        
			StartCoroutine(Advance());
		}
	}

	void Update()
	{
		if(Input.GetMouseButtonDown(0))
			_skip = true;
	}

	IEnumerator Advance()
	{
		BattleReportSceneParams param = SceneParam.Instance<BattleReportSceneParams>();
		// On this early exit OnBattleScoreWidgetDone is never called, so the buttons Move hid stay
		// hidden.
		if(!param)
			yield break;

		// Only survival and colosseum set a sprite. Other types keep whatever the icon already
		// shows.
		switch(param.battleType)
		{
		case BattleType.Survival:
			ScoreIcon.spriteName = "Icon_Survival";
			break;
		case BattleType.Colosseum:
			ScoreIcon.spriteName = "Icon_Colosseum";
			break;
		}
		if(!param.skipMode && !_skip)
			yield return new WaitForSeconds(0.5f);
		else
		{
			_skip = false;
		}

		UISoundPack.Instance.PlaySound(UISoundType.ResultMenuSwish);
		ScoreRoot.SetActive(true);
		CountingScore.Set(0);
		yield return new WaitForSeconds(0.3f);
		if (!param.skipMode && !_skip)
		{
			// The counter's delay and the coroutine's wait are both 0.7 seconds. After that the
			// loop polls IsDone each frame and watches for a click.
			CountingScore.delay = 0.7f;
			CountingScore.BeginCounting(0, param.score, 2f);
			yield return new WaitForSeconds(0.7f);
			while (!CountingScore.IsDone)
			{
				if (_skip)
				{
					// Stops the counter's own coroutine before writing the final score, so the
					// counter cannot overwrite it afterwards.
					CountingScore.StopAllCoroutines();
					CountingScore.Set(param.score);
					break ;
				}
				yield return null;
			}
			if(!_skip)
				yield return new WaitForSeconds(0.3f);
		}
		else
		{
			_skip = false;
			CountingScore.Set(param.score);
		}

		UISoundPack.Instance.PlaySound(UISoundType.ResultMenuSwish);
		// Colosseum battles show the coin counter in place of honor points.
		if (param.battleType != BattleType.Colosseum)
		{
			HonorRoot.SetActive(true);
			CountingHonor.Set(0);
			yield return new WaitForSeconds(0.3f);
			if (!param.skipMode && !_skip)
			{
				CountingHonor.delay = 0.7f;
				CountingHonor.BeginCounting(0, param.incHonorPoint, 2f);
				yield return new WaitForSeconds(0.7f);
				while (!CountingHonor.IsDone)
                {
	                if (_skip)
	                {
	                    CountingHonor.StopAllCoroutines();
	                    CountingHonor.Set(param.incHonorPoint);
	                    break ;
	                }
	                yield return null;
                }
                if(!_skip)
	                yield return new WaitForSeconds(0.3f);
			}
			else
			{
				_skip = false;
            	CountingHonor.Set(param.incHonorPoint);
			}
		}

		else
		{
			ColossenumRoot.SetActive(true);
			CountingColosseum.Set(0);
			yield return new WaitForSeconds(0.3f);
			if (!param.skipMode && !_skip)
			{
			CountingColosseum.delay = 0.7f;
			CountingColosseum.BeginCounting(0, param.incColoCoin, 2f);
			yield return new WaitForSeconds(0.7f);
			while (!CountingColosseum.IsDone)
                {
	                if (_skip)
	                {
	                    CountingColosseum.StopAllCoroutines();
	                    CountingColosseum.Set(param.incColoCoin);
	                    break ;
	                }
	                yield return null;
                }
                if(!_skip)
	                yield return new WaitForSeconds(0.3f);
			}
			else
			{
				_skip = false;
    	        CountingColosseum.Set(param.incColoCoin);
			}
		}

		UISoundPack.Instance.PlaySound(UISoundType.ResultMenuSwish);
		TableRoot.SetActive(true);
		// Rank, percentile and total score are formatted into localized templates in that order.
		LabelRank.text = string.Format(Localizer.LT("code.battlereportscorewidget.cs.1"), param.rank);
		LabelPercentile.text = string.Format(Localizer.LT("code.battlereportscorewidget.cs.2"), param.rankPercentile);
		LabelTotalScore.text = string.Format(Localizer.LT("code.battlereportscorewidget.cs.3"), param.totalScore);

        switch (param.battleType)
        {
        case BattleType.Survival:
            break;
        case BattleType.Colosseum:
                // The grade is derived from the colosseum report's total score and drives both the
                // grade icon and its name.
                int colosseumGrade = BalanceManager.getStageTable().getColosseumGrade(param.colosseumReport.totalScore);
                ColosseumScene.SetColosseumGrade(colosseumGrade, ColoGrade);
                ColoGradeName.text = ColosseumScene.GetColosseumGradeName(colosseumGrade);
            break;
        }

        yield return new WaitForSeconds(0.3f);
		if (!param.skipMode && !_skip)
			yield return new WaitForSeconds(0.7f);
		else
		{
			_skip = false;
		}
    
		BattleReportScene.Instance.OnBattleScoreWidgetDone();
		TweenReset[] resets = GetComponentsInChildren<TweenReset>();
		for (int i = 0; i < resets.Length; ++i)
			resets[i].enabled = false;
		shown = true;
	}
}
