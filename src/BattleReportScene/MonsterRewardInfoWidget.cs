/*
 * Shows one monster's post-battle result. Load fills the portrait, the death mark and the MVP,
 * killer and assist badges from the report parameter. Go starts Advance, which waits until Load
 * has run. Advance then either animates the experience bar level by level from the old level and
 * exp to the new ones, or, when skip is true, jumps to the final state. Done turns true when it
 * finishes, so callers can poll it.
 */
using UnityEngine;
using System.Collections;

using Core;

public class MonsterRewardInfoWidget : MonoBehaviour
{
	public UILabel LabelGainExp;
	public GameObject MarkLevelUp;
	public GameObject IsMvp;
	public GameObject IsKiller;
	public GameObject IsAssist;
	public GameObject DeadMark;

	public MonsterInfoWidget MonsterInfoWidget;

	MonsterInfo _monsterInfo;
	Reward.ExpInfo _expInfo;
	PersonalRecordInfo _recordInfo;
	float _delay;

	bool _done;
	public bool Done { get { return _done; } }
	bool _loaded;

	/// <summary>
	/// If no report parameter exists, Load returns before setting _loaded, and a running Advance
	/// keeps waiting.
	/// </summary>
	public void Load(Reward.ExpInfo expInfo, PersonalRecordInfo recordInfo, float delay)
	{
		BattleReportSceneParams param = SceneParam.Find<BattleReportSceneParams>();
		if(param == null)
			return;
		_loaded = true;
		_delay = delay;
		_expInfo = expInfo;
		_recordInfo = recordInfo;
		_monsterInfo = param.findMonsterInfo(_expInfo.monsterUid);

		LabelGainExp.text = string.Empty;

		if (recordInfo.dead)
			DeadMark.SetActive(true);
		else
			DeadMark.SetActive(false);

		// Badges are checked only when the monster did not level up. Each badge compares the match
		// record's uid with the monster's _id.
		if (!expInfo.isLevelUp)
		{
			if (param.historyInfo.matchRecord.bestAssister.uid == _monsterInfo._id)
			{
				IsAssist.SetActive(true);
			}
			if (param.historyInfo.matchRecord.bestKiller.uid == _monsterInfo._id)
			{
				IsKiller.SetActive(true);
			}
			if (param.historyInfo.matchRecord.mvp.uid == _monsterInfo._id)
			{
				IsMvp.SetActive(true);
			}
		}

		MonsterInfoWidget.Set(_monsterInfo, false);
		if (recordInfo.dead)
			MonsterInfoWidget.SetPortraitColor(new Color(0.4f, 0.4f, 0.4f, 1));
	}
    
	public void Go(bool skip)
	{
		StartCoroutine(Advance(skip));
	}
    
	IEnumerator Advance(bool skip)
	{
		while(!_loaded)
		{yield return null;}
		
		if (_recordInfo.dead)
			MonsterInfoWidget.modelViewer.PlayAnimation(AnimationStateType.Fail, false);

		// With no change in level or exp there is nothing to animate, so only the MAX label can
		// change.
		if (_monsterInfo.level == _expInfo.newLevel &&
			_monsterInfo.exp == _expInfo.newExp)
		{
			if (_expInfo.newLevel >= _monsterInfo.maxLevel)
				LabelGainExp.text = "MAX";
			_done = true;
			yield break;
		}
		if (!skip)
		{
			yield return new WaitForSeconds(_delay);

			// One pass per level from the old level to the new one, inclusive. Going from level 5
			// with 30 exp to level 7 with 10 exp gives levelDiff 2: the bar fills from 30 to level
			// 5's max, then from 0 to level 6's max, then from 0 to 10.
			int levelDiff = _expInfo.newLevel - _monsterInfo.level;
			int maxExp;
			float curExp, nextExp;
			for (int i = 0; i <= levelDiff; ++i)
			{
				int level = _monsterInfo.level + i;
				maxExp = BalanceManager.getMonsterParameter().calcMaxExp(level);

				MonsterInfoWidget.InvalidateLevelName(level);

				curExp = (i == 0 ? _monsterInfo.exp : 0);
				nextExp = (i < levelDiff ? maxExp : _expInfo.newExp); 
				MonsterInfoWidget.sliderExp.sliderValue = curExp / (float)maxExp;
				// The per-frame step is fixed from the first frame's deltaTime and grows with the
				// levels gained. With levelDiff 2 (speedUp 3), a 100-exp span at deltaTime 0.02
				// adds 100 * 0.02 * 2 * 3 = 12 per frame.
				float speedUp = 1 + levelDiff;
				float incExp = (nextExp - curExp) * Time.deltaTime * 2 * speedUp;
				float exp = curExp;

				float soundLength = UISoundPack.Instance.GetLength(UISoundType.ResultHeroExp);
				// The exp sound replays each time its length elapses, so it loops while the bar
				// fills.
				float incSoundDelay = soundLength;
				UISoundPack.Instance.PlaySound(UISoundType.ResultHeroExp, true);
				while(true)
				{
					incSoundDelay -= Time.deltaTime;
					if(incSoundDelay <= 0)
					{
						UISoundPack.Instance.PlaySound(UISoundType.ResultHeroExp, true);
						incSoundDelay = soundLength;
					}
					exp += incExp;
					if (exp >= nextExp)
					{
						exp = nextExp;
						MonsterInfoWidget.sliderExp.sliderValue = exp / (float)maxExp;
						break;
					}
					MonsterInfoWidget.sliderExp.sliderValue = exp / (float)maxExp;
					yield return null;
				}
				// When any level was gained, the level-up mark, win animation and sound play after
				// every pass, including the last.
				if (levelDiff <= 0)
					continue;

				MarkLevelUp.SetActive(true);
				MonsterInfoWidget.modelViewer.PlayAnimation(AnimationStateType.Win, false);
				UISoundPack.Instance.PlaySound(UISoundType.ResultHeroLevelUp, true);
			}
		}
		else
		{
			if (_expInfo.isLevelUp)
			{
				MarkLevelUp.SetActive(true);
				MonsterInfoWidget.modelViewer.PlayAnimation(AnimationStateType.Win, false);
			}
			int maxExp = BalanceManager.getMonsterParameter().calcMaxExp(_expInfo.newLevel);
			MonsterInfoWidget.InvalidateLevelName(_expInfo.newLevel);
		}

		// A capped monster shows MAX. Otherwise the gained exp shows as, for example, (+120), or
		// nothing when zero.
		if (_expInfo.newLevel >= _monsterInfo.maxLevel)
			LabelGainExp.text = "MAX";
		else
			LabelGainExp.text = (_expInfo.gainExp > 0 ? "(+" + _expInfo.gainExp + ")" : string.Empty);

		// The final level and exp are written whether the bar was animated or skipped.
		MonsterInfoWidget.InvalidateExp(_expInfo.newLevel, _expInfo.newExp);
		_done = true;
	}
}
