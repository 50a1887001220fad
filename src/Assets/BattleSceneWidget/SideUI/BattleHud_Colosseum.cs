/*
 * Displays the remaining battle time on the colosseum HUD and calls the world's defeat handler
 * once the limit has been exceeded. The instance is published while enabled, and its timer root is
 * hidden on disable. Every frame that is neither paused nor at advanceId -1, it derives the
 * remaining time from the world's accumulated and limit ticks.
 */
using UnityEngine;
using Core;

public class BattleHud_Colosseum : MonoBehaviour {
    public static BattleHud_Colosseum Instance;

    public GameObject TimerRoot;
    public UILabel LabelRemainTime;

    private int _lastAccumTime;
    private float _smoothingValue;

    void OnEnable()
    {
        Instance = this;

        TimerRoot.SetActive(true);
        // An immediate refresh on enable fills the label before Update first runs.
        InvalidateRemainTime();
    }

    void OnDisable()
    {
        TimerRoot.SetActive(false);
        Instance = null;
    }

    void InvalidateRemainTime()
    {
        int accumTimeMinute = Global.tickToTime(BattleScene.Instance.world.accumTick);
        int limitTimeMinute = Global.tickToTime(BattleScene.Instance.world.limitTick);

        // The label shows this difference integer-divided by 1000; for example, 12999 shows as 12.
        int remainTime = limitTimeMinute - accumTimeMinute;

        // 制限時間に到達
        if (remainTime < 0)
        {
            // Once past the limit, the value is clamped to 0 and OnDefeat, if assigned, runs on
            // each call.
            remainTime = 0;

            if (BattleScene.Instance.world.OnDefeat != null)
            {
                BattleScene.Instance.world.OnDefeat();
            }
        }
        
        // タイマー文字列を更新
        LabelRemainTime.text = string.Format(Localizer.LT("code.battlehud_survival.cs.1"), (int)remainTime / 1000);

        // moduloがリセットされた時に更新（サーバ同期時に経過時間が合うよう調整）
        if(_lastAccumTime != accumTimeMinute)
        {
            // The smoothing value resets whenever a new accumulated time arrives.
            _smoothingValue = 0f;
            _lastAccumTime = accumTimeMinute;
        }

        // スムージング値により、1ずつ増えるタイマー表示を加工
        float timeSpeed = 1f;
        // The speed multiplier is 3 for triple-fast mode, otherwise 2 for fast mode, otherwise 1.
        if (BattleScene.Instance.tribleFastMode)
        {
            timeSpeed = 3f;
        }
        else if (BattleScene.Instance.fastMode)
        {
            timeSpeed = 2f;
        }
        _smoothingValue += Time.deltaTime * timeSpeed;
    }
	
	// Update is called once per frame
	void Update () 
    {
        // Frames are skipped while paused or while advanceId is -1.
        if (BattleScene.Instance.paused || BattleScene.Instance.world.advanceId == -1)
        {
            return;
        }

        int limitTimeMinute = Global.tickToTime(BattleScene.Instance.world.limitTick);
        int accumTimeMinute = Global.tickToTime(BattleScene.Instance.world.accumTick);

        InvalidateRemainTime();
	}
}
