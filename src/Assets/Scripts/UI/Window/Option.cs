/*
 * Applies saved settings to the running game: frame rate, sound muting, a team reload while in
 * camp, and graphics quality. Apply reads PlayerPrefs on each call, so callers must write the
 * prefs before calling it.
 */
using UnityEngine;

public class Option {
	public Option() {

	}

    public static bool ShowFps = false;
    public static void Apply() {
        int savedTargetFrameRate = PlayerPrefs.GetInt("ConserveBattery");
        if (savedTargetFrameRate == 1) {
            // A stored ConserveBattery of 1 caps the frame rate at 20. Any other value, including
            // 0 from a missing key, gives 60.
            Application.targetFrameRate = 20;
        } else {
            Application.targetFrameRate = 60;
        }

        bool MuteFx = ((PlayerPrefs.GetInt("MuteSoundFx") == 1) ? true : false);
        SoundPlayer.Instance.MuteSoundFx(MuteFx);
        bool MuteMusic = ((PlayerPrefs.GetInt("MuteMusic") == 1) ? true : false);
        SoundPlayer.Instance.MuteMusic(MuteMusic);
        if(SceneLoader.Instance.CurrentSceneType == SceneType.Camp) {
            CampManager.Instance.LoadMyTeam(true);
        }

        QualitySettings.SetQualityLevel(LocalSaveData.GraphicQuality);
    }
}
