using UnityEngine;
using System.Collections;
using Core;

/// <summary>
/// BG뮤직 플레이어
/// BackgroundMusic이 구조상맞지않아서 클래스를 새로 만들었다
/// </summary>
public class BGMusicPlayer : MonoBehaviour
{
	public enum FadeType
	{
		In,
		Out
	}

	private bool _mute = false;			/// 전체 음소거 여부
	private bool _fadeout = false;		/// 페이드 아웃 중 강제종료시 필요
	private bool _destroyed = false;	/// 페이드 아웃 중 강제종료시 필요

	/// <summary>
	/// Only running fades read this flag. With no fade running, the volume is left as it is.
	/// </summary>
	public void SetMute(bool mute)
	{
		_mute = mute;
	}


	/// <summary>
	/// 페이드
	/// 페이드 아웃 중이라면 무시한다
	/// </summary>
	public void Fade(float timer, FadeType fadeType, float volume)
	{
		// Once a fade-out starts, every later Fade and FadeTo call is ignored.
		if (_fadeout)
			return;

		if (_destroyed)
			return;

		if (fadeType == FadeType.Out)
			_fadeout = true;

		// Also stops fades started by FadeTo.
		StopAllCoroutines();
		StartCoroutine(Fade_Internal(timer, fadeType, volume));
	}

	/// <summary>
	/// 볼륨을 duration 에 맞게 원하는 지정된 볼륨으로 바꾼다
	/// </summary>
	public void FadeTo(float volume, float duration)
	{
		if (_fadeout)
			return;

		if (_destroyed)
			return;

		StartCoroutine(FadeTo_Internal(volume, duration));
	}
	
	IEnumerator FadeTo_Internal(float volume, float duration)
	{
		float start = audio.volume;
		float end = volume;
		float i = 0.0f;
		float step = 1.0f / duration;
		
		while (i <= 1.0)
		{
			if (_destroyed)
				break;
			
			i += step * Time.deltaTime;
			audio.volume = _mute ? 0 : Mathf.Lerp(start, end, i);
			yield return null;
		}
	}
	
	/// <summary>
	/// Fade_Internal
	/// </summary>
	IEnumerator Fade_Internal(float timer, FadeType fadeType, float volume)
	{
		// A fade-in always starts at 0 and a fade-out at the given volume, not at the current one.
		float start = fadeType == FadeType.In ? 0.0f : volume;
		float end = fadeType == FadeType.In ? volume : 0.0f;
		float i = 0.0f;
		// i grows by deltaTime/timer per frame; for example, timer 2 at 60 fps takes about 120
		// frames. Lerp clamps i, so the last frame sets exactly end.
		float step = 1.0f / timer;
		
		while (i <= 1.0)
		{
			if (_destroyed)
				break;
			
			i += step * Time.deltaTime;
			audio.volume = _mute ? 0 : Mathf.Lerp(start, end, i);
			yield return null;
		}
		
		if (_destroyed)
			yield break;
		
		if (fadeType != FadeType.Out)
			yield break;
		
		// Only a completed fade-out destroys the object. The flag also ends any FadeTo loop still
		// running.
		_destroyed = true;
		Destroy(gameObject);
	}
}
