/*
 * Battle menu that both drives and mirrors pause, playback speed, camera mode and auto-play.
 * Button handlers call into BattleScene to change state and then call Invalidate. Invalidate
 * rebuilds the icon set from BattleScene's pause and speed flags rather than from state kept here.
 * Auto-play lives in the shared BattleSceneParam: it is loaded from LocalSaveData for Adventure
 * and Survival, forced on with a lock overlay for every other type, and written back when toggled.
 * The speed-up buttons are gated by team level; below that level a tweened tip label plays
 * instead.
 */
using UnityEngine;

public class BattleGameMenuWidget : MonoBehaviour
{
	public UICheckbox CameraMode;
	public GameObject Pause;
	public GameObject Play;
	public GameObject Normal;
	public GameObject Fast;
	public GameObject TribleFast;

	public GameObject Tips;
	public UILabel TipsLable;

	public GameObject autoPlayOn;
	public GameObject autoPlayOff;

	public GameObject autoPlayLock;

	public UILabel labelPauseInfo;

	private TweenPosition tweenPosition;
	private TweenAlpha tweenAlpha;

	void Awake()
	{
		tweenAlpha = TipsLable.GetComponent<TweenAlpha>();
		tweenPosition = TipsLable.GetComponent<TweenPosition>();
	}

	void OnEnable()
	{
		BattleSceneParam param = SceneParam.Find<BattleSceneParam>();
		if (param == null) return;
		// Registers this object as the camera's mode-change target and syncs the checkbox to
		// manual mode right away.
		BattleCamera.Instance.OnCameraModeChangedTarget = gameObject;
		CameraMode.isChecked = (BattleCamera.Instance.Mode == BattleCamera.CameraModeType.Manual);

		Invalidate();

		if (param.battleType == Core.BattleType.Adventure ||
			param.battleType == Core.BattleType.Survival)
		{
			// Adventure and Survival restore the player's saved choice. Every other battle type
			// forces auto-play on and shows the lock.
			param.doAutoPlay = LocalSaveData.AutoPlay;
			autoPlayLock.SetActive(false);
		}
		else
		{
			param.doAutoPlay = true;
			autoPlayLock.SetActive(true);
		}
		InvalidateAutoPlay();

		// 200레벨 모드일때
		AdventureBattleSceneParam advadv = SceneParam.Find<AdventureBattleSceneParam>();
		// Invalidate repeats the same hiding at its end, so these buttons stay hidden after later
		// refreshes.
		if (advadv != null && advadv.StageId == 990)
		{
			CameraMode.gameObject.SetActive(false);
			Normal.SetActive(false);
			Fast.SetActive(false);
			TribleFast.SetActive(false);
			autoPlayOn.SetActive(false);
			autoPlayOff.SetActive(false);
		}
	}

	public void OnCameraModeChanged()
	{
		CameraMode.isChecked = (BattleCamera.Instance.Mode == BattleCamera.CameraModeType.Manual);
	}

	public void TogglePause()
	{
		// Resuming picks the speed whose flag is still set, checking triple speed before fast.
		// This way a pause keeps the previous speed.
		if (BattleScene.Instance.paused)
		{
			if (BattleScene.Instance.tribleFastMode)
				BattleScene.Instance.ChangeToTribleFastMode();
			else if (BattleScene.Instance.fastMode)
				BattleScene.Instance.ChangeToFastMode();
			else
				BattleScene.Instance.ChangeToNormalMode();
		}
		else
		{
			BattleScene.Instance.Pause();
		}

		Invalidate();
	}

	public void SetCheckedPause()
	{
		BattleScene.Instance.Pause();
		Invalidate();
	}

	public void SetCheckedPlay()
	{
		BattleScene.Instance.ChangeToNormalMode();
		Invalidate();
	}

	public void SetCheckedFast()
	{
        // Below level 8 the speed stays unchanged, and only the tip animates in.
        if (Session.Instance.teamInfo.level < 8)
        {
			TipsLable.text = Localizer.LT("code.battlegamemenuwidget.cs.8"); //Hasty decisions require fast calculation. Unlock at level 8.
            TipsLable.gameObject.SetActive(true);
            tweenPosition.Play(true);
            tweenAlpha.Play(true);
            return;
        }
		BattleScene.Instance.ChangeToFastMode();
		Invalidate();
	}

	public void SetTribleFast()
	{
		// Unlike the fast button, a refused triple-speed press also drops the battle back to
		// normal speed.
		if (Session.Instance.teamInfo.level < 20)
		{
			TipsLable.text = Localizer.LT("code.battlegamemenuwidget.cs.9");
			TipsLable.gameObject.SetActive(true);
			tweenPosition.Play(true);
			tweenAlpha.Play(true);
			BattleScene.Instance.ChangeToNormalMode();
			Invalidate();
			return;
		}
		else
		{
			BattleScene.Instance.ChangeToTribleFastMode();
		}
		Invalidate();
	}

	public void Invalidate()
	{
		bool tribleFaster = BattleScene.Instance.tribleFastMode;
		bool fast = BattleScene.Instance.fastMode;

		// Exactly one speed icon is shown, and triple speed wins if both flags are set.
		if (tribleFaster)
		{
			TribleFast.SetActive(true);
			Normal.SetActive(false);
			Fast.SetActive(false);
		}
		else if (fast)
		{
			TribleFast.SetActive(false);
			Fast.SetActive(true);
			Normal.SetActive(false);
		}
		else
		{
			TribleFast.SetActive(false);
			Fast.SetActive(false);
			Normal.SetActive(true);
		}

		bool paused = BattleScene.Instance.paused;

		// The Pause button shows while the battle runs and the Play button while it is paused,
		// with the label text switched to match.
		Pause.SetActive(!paused);
		labelPauseInfo.text = (paused ?
			Localizer.LT("code.battlegamemenuwidget.cs.6") : Localizer.LT("code.battlegamemenuwidget.cs.7"));
		Play.SetActive(paused);

		// 200레벨 모드일때
		AdventureBattleSceneParam advadv = SceneParam.Find<AdventureBattleSceneParam>();
		if (advadv != null && advadv.StageId == 990)
		{
			CameraMode.gameObject.SetActive(false);
			Normal.SetActive(false);
			Fast.SetActive(false);
			TribleFast.SetActive(false);
			autoPlayOn.SetActive(false);
			autoPlayOff.SetActive(false);
		}
	}

	private void PressedToggleAutoPlay()
	{
		BattleSceneParam param = SceneParam.Find<BattleSceneParam>();
		if (param == null) return;
		// In Colosseum battles auto-play stays as OnEnable set it, and the saved preference is
		// left unchanged.
		if (param.battleType == Core.BattleType.Colosseum) return;

		param.doAutoPlay = !param.doAutoPlay;
		LocalSaveData.AutoPlay = param.doAutoPlay;

		InvalidateAutoPlay();
	}

	private void InvalidateAutoPlay()
	{
		BattleSceneParam param = SceneParam.Find<BattleSceneParam>();
		if (param == null) return;
		if (param.doAutoPlay)
		{
			autoPlayOn.SetActive(true);
			autoPlayOff.SetActive(false);
		}
		else
		{
			autoPlayOn.SetActive(false);
			autoPlayOff.SetActive(true);
		}

		// Lets the world react to the new auto-play state; this is skipped before the world
		// exists.
		if (BattleScene.Instance.world != null)
			BattleScene.Instance.world.AddAutoUseNewType();
	}

	private void EndTweenAndReset()
	{
		// Hides the tip and rewinds the alpha and both tweens, so the next locked-speed press
		// plays the tip from its start.
		TipsLable.gameObject.SetActive(false);
		TipsLable.alpha = 1f;
		tweenAlpha.Reset();
		tweenPosition.Reset();
	}
}
