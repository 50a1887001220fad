/*
 * Drives background music for the whole game: a persistent component that shuffles its music
 * clips. A per-frame coroutine asks SoundPlayer to start the next clip whenever a countdown runs
 * out, and in the camp scene it may pick a random ambient clip instead. Create and Resume find or
 * load the instance and register it with SoundPlayer. Pause stops the loop until Resume restarts
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Soundtrack : MonoBehaviour
{
	#region Variables
	public int ambientPlayRate = 50;
	public AudioClip[] musicTrack;
	public AudioClip[] ambientTrack;

	List<AudioClip> _musicSequence = new List<AudioClip>();
	int _musicIndex = 0;
	float _changeDelay = 0f;
	bool _pause = false;
	bool _ambientPlaying = false;
	#endregion

	#region Methods
	public static void Create(bool forceResume = false)
	{
		if (!Resume(forceResume))
		{
			GameObject go = ResourceManager.LoadByPath("Sound/OST");
			go.name = "Soundtrack";
			SoundPlayer.Instance.SetSoundtrack(go.GetComponent<Soundtrack>());
		}
	}

	public static bool Resume(bool force = false)
	{
		Soundtrack inst = FindObjectOfType(typeof(Soundtrack)) as Soundtrack;

		if (inst != null)
		{
			SoundPlayer.Instance.SetSoundtrack(inst);

			// The loop is restarted only when it is paused or the restart is forced, so a running
			// loop is left alone.
			if (inst._pause || force)
			{
				inst.StopAllCoroutines();
				inst.StartCoroutine(inst.Play());
			}

			return true;
		}

		return false;
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		Shuffle();
		StartCoroutine(Play());
	}

	public void Pause()
	{
		_pause = true;
		StopAllCoroutines();
	}

	void Shuffle()
	{
		_musicSequence.Clear();
		_musicIndex = 0;

		for (int i = 0; i < musicTrack.Length; ++i)
		{
			_musicSequence.Add(musicTrack[i]);
		}
		System.Random rng = new System.Random();
		int count = _musicSequence.Count;
		while (count > 1)
		{
			count--;
			// Fisher–Yates step: each slot, working from the end, swaps with a random slot at or
			// below it.
			int idx = rng.Next(count + 1);

			AudioClip temp = _musicSequence[idx];
			_musicSequence[idx] = _musicSequence[count];
			_musicSequence[count] = temp;
		}
	}

	bool CanPlayAmbient()
	{
		if (SceneLoader.Instance.CurrentSceneType == SceneType.Camp)
		{
			return true;
		}

		return false;
	}

	IEnumerator Play()
	{
		SoundPlayer.Instance.FadeOutMusic(0.1f);

		_pause = false;
		_changeDelay = 0f;

		while (true)
		{
			_changeDelay -= Time.deltaTime;

			//Ambient재생중인데 현재 Scene에서 재생할 수 없으면 바로 BGM재생
			if (_ambientPlaying && !CanPlayAmbient())
			{
				_changeDelay = 0f;
			}

			//켜진 상태에서 재생중인 음악이 없을 땐 바로 재생
			if (SoundPlayer.Instance.IsMuteMusic == false && SoundPlayer.Instance.IsPlayingMusic == false)
			{
				_changeDelay = 0f;
			}

			if (_changeDelay <= 0f)
			{
				int rand = Random.Range(0, 100);

				// Random.Range(0, 100) is checked with <=, so a rate of 50 picks ambient on 51 of
				// 100 rolls.
				if (CanPlayAmbient() && rand <= ambientPlayRate && ambientTrack.Length > 0)
				{
					int idx = Random.Range(0, ambientTrack.Length);
					SoundPlayer.Instance.PlayMusicBySoundtrack(ambientTrack[idx]);
					_changeDelay = ambientTrack[idx].length - 1.5f; 
					_ambientPlaying = true;

				}
				else
				{
					SoundPlayer.Instance.PlayMusicBySoundtrack(_musicSequence[_musicIndex]);
					// The next change fires 1.5 s before the clip ends, the same length as
					// SoundPlayer's default fade, so tracks overlap. When music is muted nothing
					// plays, but the index still advances.
					_changeDelay = _musicSequence[_musicIndex].length - 1.5f;
					_ambientPlaying = false;
					++_musicIndex;
					if (_musicIndex >= _musicSequence.Count)
					{
						// Reshuffles after the last track; Shuffle also resets the index to 0.
						Shuffle();
					}
				}
			}
			yield return null;
		}
	}
	#endregion
}
