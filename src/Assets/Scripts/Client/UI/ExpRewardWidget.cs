/*
 * Shows the team's level and exp bar as they were before the battle, then moves the bar up to the
 * new level and exp from the reward. Load fills the labels with the old values and sets _loaded,
 * which Advance waits on. Go either animates level by level or sets the final state directly, then
 * raises Done after a 0.3 s pause.
 */
using UnityEngine;
using static Core.Sandbox;
using System.Collections.Generic;
using System.Collections;

public class ExpRewardWidget : MonoBehaviour
{
	public UILabel labelTeamName;
	public UILabel labelTeamLevel;
	public UILabel labelGainExp;
	public UILabel labelExp;
	public UISlider expGauge;
	public GameObject MarkLevelUp;

	private Core.MonsterTeamInfo _teamInfo;
	private Core.Reward.ExpInfo _teamExp;
	private bool _loaded;

	public bool Done
	{
		get;
		set;
	}

	public void Load(Core.MonsterTeamInfo teamInfo, Core.Reward.ExpInfo expInfo)
	{
		_loaded = true;
		
		_teamInfo = teamInfo;
		_teamExp = expInfo;
		
		labelTeamName.text = TeamDescTool.BuildTeamName(_teamInfo._id);
		labelTeamLevel.text = _teamInfo.level.ToString();
		labelGainExp.text = string.Format(Localizer.LT("code.exprewardwidget.cs.2"), 0);

				var curExp = _teamInfo.exp;
				var maxExp = Core.BalanceManager.getTeamParameter().calcMaxExp(_teamInfo.level);
				
				labelExp.text = string.Format("{0}/{1}", curExp, maxExp);
				// Clamped to 1 so that exp above the level's maximum still shows a full bar.
				expGauge.sliderValue = Mathf.Min(1f, (float)curExp / (float)maxExp);
		
		Done = false;
	}

	public void Go(bool skip)
	{
		StartCoroutine(Advance(skip));
	}
	
	private IEnumerator Advance(bool skip)
	{
		while(_loaded == false) {
			yield return null;
		}
		
		if(skip == false) {
			// Each pass fills one level. From level 5 to newLevel 7, passes run for 5, 6 and 7.
			// The first starts at the old exp and the rest start at 0. All but the last end at the
			// level maximum, and the last ends at newExp.
			var levelDiff = _teamExp.newLevel - _teamInfo.level;
			for(var i = 0; i <= levelDiff; ++i) {
				var level = _teamInfo.level + i;
				
				var maxExp = (float)Core.BalanceManager.getTeamParameter().calcMaxExp(level);
				var dstExp = 0f;
				var curExp = 0f;
				
				labelTeamLevel.text = level.ToString();
				
				curExp = i == 0 ? _teamInfo.exp : 0;
				dstExp = i < levelDiff ? maxExp : _teamExp.newExp;
				
				expGauge.sliderValue = curExp / maxExp;
				
				var deltaExp = dstExp - curExp;
				var exp = curExp;
				
				var elapsed = 0f;
				var duration = 0.5f;
				// The half second is split among the levels, so two level-ups give 0.5 / 3 ≈ 0.17
				// s per pass.
				if(levelDiff >= 1)
					duration /= (levelDiff + 1);
				
				var soundLength = UISoundPack.Instance.GetLength(UISoundType.ResultHeroExp);
				// Number of clip lengths that fit into one second, passed as the count for the
				// looping exp sound; a 0.25 s clip gives 4.
				var count = (int)(1f / soundLength);
				
				UISoundPack.Instance.PlaySound(UISoundType.ResultHeroExp, true, count);
				
				while(true) 
				{
					elapsed += Time.deltaTime;
					
					exp = Mathf.Lerp(curExp, dstExp, elapsed / duration);			
					if(exp >= dstExp) 
					{
						exp = dstExp;
						
						expGauge.sliderValue = exp / maxExp;
						labelExp.text = (int)exp + "/" + (int)maxExp;
						break;
					}

					expGauge.sliderValue = exp / maxExp;
					labelExp.text = (int)exp + "/" + (int)maxExp;
				
					yield return null;
				}
				
				if(levelDiff > 0)
				{					
					MarkLevelUp.SetActive(true);
				}				
			}
		}
		else {
			if(_teamExp.isLevelUp) {
				MarkLevelUp.SetActive(true);
			}
			else {
				MarkLevelUp.SetActive(false);
			}
			
			var maxExp = Core.BalanceManager.getTeamParameter().calcMaxExp(_teamExp.newLevel);
			
			expGauge.sliderValue = (float)_teamExp.newExp / (float)maxExp;
			labelExp.text = _teamExp.newExp + "/" + maxExp;
			labelTeamLevel.text = _teamExp.newLevel.ToString();
		}
		
		// At the level cap the label reads MAX and the bar is full, whichever path wrote them
		// before.
		if(_teamExp.newLevel == Core.BalanceManager.getTeamParameter().maxLevel) {
			labelExp.text = "MAX";
			expGauge.sliderValue = 1f;
		}

		labelGainExp.text = string.Format(Localizer.LT("code.exprewardwidget.cs.2"), _teamExp.gainExp);
		
		yield return new WaitForSeconds(0.3f);
		
		Done = true;
	}
}
