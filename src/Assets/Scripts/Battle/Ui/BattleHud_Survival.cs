/*
 * Shows the survival-mode timer, score and kill counts, and plays kill voices with bonus banners.
 * OnEnable hooks the world's death callback; each death of a team-1 combatant starts a coroutine
 * that refreshes the score widgets. When the kill count enters a new bonus interval, that
 * coroutine also plays a voice and shows the kill bonus widget. Update refreshes the remaining
 * time every frame while the battle runs. Score and kill counts appear both as totals and as gains
 * since OnEnable.
 */
using UnityEngine;
using System.Collections;
using Core;

public class BattleHud_Survival : MonoBehaviour
{
	/// <summary>
	/// Set in OnEnable and cleared in OnDisable, so it is null whenever this HUD is disabled.
	/// </summary>
	public static BattleHud_Survival Instance;

	public GameObject TimerRoot;
	public UILabel LabelRemainTime;

	[HideInInspector]
	public float ShakeIntensity = 10f;
	[HideInInspector]
	public float ShakeDecay = 0.02f;
	[HideInInspector]
	public float ShakeDuration = 0.2f;

	public BattleScoreWidget ScoreWidget;
	public BattleScoreWidget KillCountWidget;

	public BattleScoreWidget TotalScoreWidget;
	public BattleScoreWidget TotalKillCountWidget;

	public SurvivalKillBonusWidget KillBounsWidget;
	public SurvivalKillBonusWidget ClearBonusWidget;

	int _lastAccumTime = 0;
	float _smoothingValue = 0f;

	/// <summary>
	/// Indexed by KillVoiceType and sized by Max (6 slots), so Max must stay the last enum member.
	/// </summary>
	public AudioClip[] KillVoice = new AudioClip[(int)KillVoiceType.Max];
	enum KillVoiceType : int
	{
		FirstKill,
		TenKill,
		MultiKill,
		Amzaing,
		Incredible,
		Fantastic,
		Max,
	}

	/// <summary>
	/// -1 until the first counted kill, which only plays FirstKill and sets it to 0; afterwards it
	/// holds the highest bonus interval index reached.
	/// </summary>
	int _prevKillBonusEvent = -1;

	/// <summary>
	/// Baselines taken in OnEnable; ScoreWidget and KillCountWidget show the difference from them.
	/// </summary>
	int _startScore;
	int _startKillCount;

    void OnEnable()
    {
        Instance = this;
        TimerRoot.SetActive(true);
        // Plain assignment, so it replaces any handler already set on the world.
        BattleScene.Instance.world.OnCombatantDie = OnCombatantDie;

        InvalidateRemainTime();

        // Captured before the forced refresh below, so the session widgets start at 0 while the
        // total widgets show the full values.
        _startScore = BattleScene.Instance.world.proxy.getSurvivalScore();
        _startKillCount = BattleScene.Instance.world.proxy.getSurvivalKillCount();

        InvalidateScoreAndKillCount(true);

        _smoothingValue = 0f;
    }

	void OnDisable()
	{
		TimerRoot.SetActive(false);
		Instance = null;
	}

	void InvalidateRemainTime()
	{
		var accumTime = Core.Global.tickToTime(BattleScene.Instance.world.accumTick);
        var limitTime = Core.Global.tickToTime(BattleScene.Instance.world.limitTick);
		var remainTime = limitTime - accumTime;
		if (remainTime < 0) // 보스 대기중
			remainTime = 0;
		// The label shows whole units after dividing by 1000 and truncating, e.g. 45999 shows 45.
		LabelRemainTime.text = string.Format(Localizer.LT("code.battlehud_survival.cs.1"), (int)(remainTime / 1000));

		// The smoothing value restarts at 0 on each change of accumTime, then grows by frame time
		// scaled by the speed factor.
		if (_lastAccumTime != accumTime)
		{
			_smoothingValue = 0f;
			_lastAccumTime = accumTime;
		}

		var update = 1f;
		// Triple-fast is checked first, so it wins if both speed flags are set.
		if (BattleScene.Instance.tribleFastMode)
			update = 3f;
		else if (BattleScene.Instance.fastMode)
			update = 2f;

		_smoothingValue += Time.deltaTime * update;
	}

    void OnCombatantDie(Combatant combatant)
    {
        if (combatant.teamFlag != 1)
        {
            return;
        }

        StartCoroutine(ShowBonousScoreInfo());
    }

    IEnumerator ShowBonousScoreInfo()
    {
        var curScore = BattleScene.Instance.param.worldProxy.getSurvivalScore();
        var curKillCount = BattleScene.Instance.param.worldProxy.getSurvivalKillCount();

        InvalidateScoreAndKillCount(false);

        // 첫 등장 시 사운드
        if (_prevKillBonusEvent == -1)
        {
            SoundPlayer.Instance.PlaySfx(KillVoice[(int)KillVoiceType.FirstKill], 1, 0f);
            _prevKillBonusEvent = 0;
            yield break;
        }

        // Integer division buckets kills by interval, e.g. with an interval of 10, 25 kills gives
        // event 2.
        var curEvent = curKillCount / BalanceManager.getStageTable().survivalInfo.killBonusScoreInterval;
        if (curEvent == _prevKillBonusEvent) 
            yield break;

        // The comparison below runs after this wait. If another death's coroutine already raised
        // _prevKillBonusEvent to this value, nothing more happens here.
        yield return new WaitForSeconds(1.0f);

        if (curEvent > _prevKillBonusEvent)
        {
            _prevKillBonusEvent = curEvent;

            // 10킬 달성 시...
            if (curEvent == 1)
            {
                SoundPlayer.Instance.PlaySfx(KillVoice[(int)KillVoiceType.TenKill], 1, 0f);
            }
            else // 이후 보너스 획득 마다...
            {
                // The integer overload excludes the upper bound, so idx is 0 or 1.
                var idx = Random.Range(0, 2);
                switch (idx)
                {
                    case 0:
                        SoundPlayer.Instance.PlaySfx(KillVoice[(int)KillVoiceType.Amzaing], 1, 0f);
                        break;
                    case 1:
                        SoundPlayer.Instance.PlaySfx(KillVoice[(int)KillVoiceType.Incredible], 1, 0f);
                        break;
                }
            }

            // The message shows the kill threshold reached (event times interval) and the bonus
            // score.
            var msg = string.Format(Localizer.LT("code.battlehud_survival.cs.2"), curEvent * BalanceManager.getStageTable().survivalInfo.killBonusScoreInterval, BalanceManager.getStageTable().survivalInfo.killBonusScore);
            KillBounsWidget.Show(msg);
        }
    }

    public void InvalidateScoreAndKillCount(bool force)
    {
        var curScore = BattleScene.Instance.world.proxy.getSurvivalScore();
        var curKillCount = BattleScene.Instance.world.proxy.getSurvivalKillCount();

        var scoreForCalc = curScore - _startScore;
        var killCountForCalc = curKillCount - _startKillCount;
        ScoreWidget.SetScore(scoreForCalc, force);
        KillCountWidget.SetScore(killCountForCalc, force);
        TotalScoreWidget.SetScore(curScore, force);
        TotalKillCountWidget.SetScore(curKillCount, force);
    }

    public void OnClearWave()
    {
		// The bonus scales with the current wave, e.g. a bonus of 100 at wave 3 shows 300.
		var msg = string.Format(Localizer.LT("code.battlehud_survival.cs.3"), BalanceManager.getStageTable().survivalInfo.waveClearBonus * BattleScene.Instance.param.curWave);
		ClearBonusWidget.Show(msg);
        InvalidateScoreAndKillCount(false);

		SoundPlayer.Instance.PlaySfx(KillVoice[(int)KillVoiceType.Fantastic], 1, 0f);
    }

	void Update()
	{
		// Skips timer updates while paused or while advanceId is -1.
		if (BattleScene.Instance.paused || BattleScene.Instance.world.advanceId == -1)
			return;

		var accumTime = Core.Global.tickToTime(BattleScene.Instance.world.accumTick);
        var limitTime = Core.Global.tickToTime(BattleScene.Instance.world.limitTick);
		InvalidateRemainTime();
	}
}
