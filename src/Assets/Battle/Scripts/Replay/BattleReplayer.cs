/*
 * Runs the replay interface on top of BattleScene. Reset, called by BattleScene.Reset in replay
 * mode, hides the live-battle widgets, shows the replay controls and counter, starts a per-frame
 * coroutine that mirrors the world tick onto a slider and label, and runs the world at normal
 * speed. Moving the slider pauses the scene, and MoveReplayTick then rebuilds the world at the
 * chosen tick through BattleScene.Jump. Choosing a replay wraps around the list, and ExitReplay
 * loads the battle report scene and destroys the world.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Core;
using static Core.Sandbox;

public class BattleReplayer : MonoBehaviour {
    private static BattleReplayer _instance;
    public BattleTweenController tweenControl;
    public GameObject sprReplay;
    public UILabel labelReplayCount;
    public GameObject buttonExit;
    public GameObject buttonShowFirstTargeting;

    public UICheckbox buttonPause;
    public UICheckbox buttonPlay;
    public UICheckbox buttonFastPlay;


    public UISlider replaySlider;
    public UILabel labelPosition;
    public GameObject[] HideWidgets;

    public GameObject replayMoveMode;

    public static BattleReplayer Instance
    {
        get
        {
            if (_instance) return _instance;

            _instance = (BattleReplayer)FindObjectOfType(typeof(BattleReplayer));
            return _instance;
        }
    }

    public void Reset()
    {
        BattlePlayer.Instance.PlayMusic();
        for (int i = 0; i < HideWidgets.Length; i++)
        {
            HideWidgets[i].SetActive(false);
        }

        sprReplay.SetActive(true);
        buttonExit.SetActive(true);
        replayMoveMode.SetActive(false);
        buttonShowFirstTargeting.SetActive(false);
        // Shows a 1-based position: replayIdx 0 of 3 replays reads 1/3.
        labelReplayCount.text = string.Format("{0}/{1}", BattleScene.Instance.param.replayIdx + 1, BattleScene.Instance.param.replayDatas.Count);
        tweenControl.replayMenu.SetActiveTargets(true);
        tweenControl.replayMenu.Forward(true);

        InvalidateReplyPosition(true);

        StartCoroutine(UpdateSlider());
        BattleScene.Instance.world.Run();
        BattleScene.Instance.ChangeToNormalMode();
    }

    private void InvalidateReplyPosition(bool updateSlider = true)
    {
        // Position as a fraction of the replay length: tick 300 of 1200 gives 0.25. The step count
        // is set to the length in ticks.
        float ratio = (float)BattleScene.Instance.world.accumTick / (float)BattleScene.Instance.param.getCurrentReplayLength();
        replaySlider.numberOfSteps = BattleScene.Instance.param.getCurrentReplayLength();
        // Passing false leaves the slider where the user dragged it, while the label still shows
        // the world tick.
        if (updateSlider)
        {
            replaySlider.sliderValue = ratio;
        }

        labelPosition.text = string.Format("{0}/{1}", BattleScene.Instance.world.accumTick, BattleScene.Instance.param.getCurrentReplayLength());
    }

    IEnumerator UpdateSlider()
    {
        while (true)
        {
            // While playing, the slider follows the world and the move control is hidden; while
            // paused, the move control is shown and the slider is left alone.
            if (BattleScene.Instance.paused == false)
            {
                InvalidateReplyPosition(true);

                float ratio = (float)BattleScene.Instance.world.accumTick / (float)BattleScene.Instance.param.getCurrentReplayLength();

                replaySlider.sliderValue = ratio;

                labelPosition.text = string.Format("{0}/{1}", BattleScene.Instance.world.accumTick, BattleScene.Instance.param.getCurrentReplayLength());

                if (replayMoveMode.activeSelf)
                {
                    replayMoveMode.SetActive(false);
                }
            }
            else
            {
                if (replayMoveMode.activeSelf == false)
                {
                    replayMoveMode.SetActive(true);
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Any slider change pauses the scene and checks the pause button without moving the slider
    /// back.
    /// </summary>
    void OnSliderChange_Replay(float value)
    {
        BattleScene.Instance.Pause();
        buttonPause.isChecked = true;
        InvalidateReplyPosition(false);
    }

    void MoveReplayTick()
    {
        // Acts only while paused, and skips the rebuild when the target equals the current tick.
        if (BattleScene.Instance.paused == false)
        {
            return;
        }
        // Example: length 1200 and slider 0.25 give tick 300; the cast truncates any fraction.
        int tick = (int)(BattleScene.Instance.param.getCurrentReplayLength() * replaySlider.sliderValue);

        if (tick == BattleScene.Instance.accumTick)
        {
            return;
        }
        buttonPause.isChecked = true;
        // Jump replaces the world, so the selection is cleared first and Run starts the new world.
        BattleScene.Instance.Unselect();
        BattleScene.Instance.Jump(tick);
        InvalidateReplyPosition();
        BattleScene.Instance.world.Run();
    }

    public void ExitReplay()
    {
        // The flag is set before loading, and the world and HUD pool are destroyed in the load
        // callback.
        BattleScene.Instance.DestroySceneWhenClosed = true;
        SoundPlayer.Instance.FadeOutMusic(0.5f);
        BattleReportSceneParams param = SceneParam.Instance<BattleReportSceneParams>();
        param.nextScene = BattleScene.Instance.param.nextScene;
        SceneLoader.Instance.Load(SceneType.BattleReport, () => {
            BattleScene.Instance.world.Destroy();
            CombatantHudPool.Destroy();
        });
    }

    void MovePrevReplay()
    {
        MoveReplayIndex(BattleScene.Instance.param.replayIdx - 1);
    }

    void MoveNextReplay()
    {
        MoveReplayIndex(BattleScene.Instance.param.replayIdx + 1);
    }

    void MoveReplayIndex(int index)
    {
        // The equality check runs before wrapping, so with a single replay MoveNextReplay still
        // reloads index 0.
        if (index == BattleScene.Instance.param.replayIdx) return;

        // Indexes out of range wrap around: with 3 replays, next from 2 gives 0 and previous from
        // 0 gives 2.
        if (index >= BattleScene.Instance.param.replayDatas.Count)
        {
            BattleScene.Instance.param.replayIdx = 0;
        }
        else if (index < 0)
        {
            BattleScene.Instance.param.replayIdx = BattleScene.Instance.param.replayDatas.Count - 1;
        }
        else
        {
            BattleScene.Instance.param.replayIdx = index;
        }

        // The world is rebuilt during the curtain transition by BattleScene.Reset, which in replay
        // mode calls Reset on this component again.
        Curtain.Create().CloseAndOpen(() =>
        {
            BattleScene.Instance.Reset();
        }
        );
    }
}
