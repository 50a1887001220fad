/*
 * Opening logo scene: it fixes landscape auto-rotation, shows the logo, plays its sound after one
 * second and, three seconds later, loads the login scene.
 */
using UnityEngine;
using System.Collections;
using BrivoRix.Unity3d;

public class CompanyScene : MonoBehaviour
{
	public GameObject logo;
	public AudioClip logoMusic;
	bool doGoToLogin = false;

	void Awake()
	{
		Screen.orientation = ScreenOrientation.AutoRotation;
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;	//어플 실행시 절전모드 해제
	}

	// Use this for initialization
	void Start()
	{
		SdkU3d.setCallbackModule("SdkU3dCallback");
		StartCoroutine(Advance());
		AppHelper.initPersistentDataPath();
	}

	IEnumerator Advance()
	{
		logo.SetActive(true);
		yield return new WaitForSeconds(1.0f);

		SoundPlayer.Instance.PlaySfx(logoMusic);
		yield return new WaitForSeconds(3.0f);

		// Update loads the login scene on its next frame and clears this flag, so the load runs
		// once; the scene must be named exactly as SceneType.Login.
		doGoToLogin = true;
	}
	
	// Update is called once per frame
	void Update()
	{
		if (doGoToLogin == true)
		{
			Application.LoadLevel(SceneType.Login.ToString());
			doGoToLogin = false;
		}
	}
}
