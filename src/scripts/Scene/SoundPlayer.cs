/*
 * Central audio service, found or created on first use and kept across scenes. Background music
 * runs on one BGMusicPlayer at a time: a new clip hands the old player a fade-out, clears the
 * reference and starts a new player fading in. A second player holds an ambient loop. Sound
 * effects go through pooled SfxHandle objects, each run as a coroutine that afterwards returns the
 * handle to the pool or destroys it. A per-clip counter of plays in progress lets callers cap
 * overlapping plays of the same clip, and mute flags turn the reported volumes to zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundPlayer : MonoBehaviour
{
	#region Variables
	private static SoundPlayer _instance = null;
	private Soundtrack _soundtrack = null;
	private BGMusicPlayer _bgMusicPlayer = null;
	private BGMusicPlayer _ambientPlayer = null;
	/// <summary>
	/// Number of plays in progress per clip name. It is raised when a play starts and lowered when
	/// that play's coroutine ends.
	/// </summary>
	private Dictionary<string, int> _sfxPlayCount = new Dictionary<string, int>();

	private const float DefaultMusicVolume = 0.5f;
	private const float DefaultFxVolume = 1.1f;
	private const float DefaultFadeDuration = 1.5f;

	private bool _muteMusic = false;
	private bool _muteFx = false;

	Stack<SfxHandle> _unusedSfxHandle = new Stack<SfxHandle>();
	#endregion

	#region Properties
	public static SoundPlayer Instance
	{
		get
		{
			if (_instance == null)
			{
				// An instance already in the scene is reused before a new one is created.
				_instance = FindObjectOfType(typeof(SoundPlayer)) as SoundPlayer;
				if (_instance != null)
					return _instance;

				GameObject go = new GameObject("SoundPlayer");
				_instance = go.AddComponent<SoundPlayer>();
			}
			return _instance;
		}
	}

	public bool IsPlayingMusic
	{
		get
		{
			// True whenever a music player is held, even one still fading in. FadeOutMusic clears
			// it.
			return (_bgMusicPlayer != null);
		}
	}

	void Start()
	{
		NGUITools.soundVolume = DefaultFxVolume;
	}

	public float MusicVolume
	{
		// Read only when a player is started or faded, so a later mute needs MuteMusic to push the
		// new value to existing players.
		get { return _muteMusic ? 0f : DefaultMusicVolume; }
	}

	public bool IsMuteMusic
	{
		get { return _muteMusic; }
	}

	public float SoundFxVolume
	{
		get { return _muteFx ? 0f : DefaultFxVolume; }
	}

	public bool IsMuteSoundFx
	{
		get { return _muteFx; }
	}
	#endregion

	#region Methods
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}

	SfxHandle NewHandle()
	{
		//Create new SfxHandles if it needs.
		if (_unusedSfxHandle.Count == 0)
		{
			// An empty pool is refilled with two handles at once, parented under this object.
			for (int loopCount = 0; loopCount < 2; ++loopCount)
			{
				SfxHandle newHandle = new GameObject("SfxHandle").AddComponent<SfxHandle>();
				newHandle.transform.parent = transform;
				newHandle.Reset();
				_unusedSfxHandle.Push(newHandle);
			}
		}

		return _unusedSfxHandle.Pop();
	}

	public void SetMusicVolumeRate(float rate, float duration)
	{
		StartCoroutine(SetMusicVolumeRate_Internal(rate, duration));
	}

	IEnumerator SetMusicVolumeRate_Internal(float rate, float duration)
	{
		if (_bgMusicPlayer != null)
			_bgMusicPlayer.audio.volume = MusicVolume * rate;

		yield return new WaitForSeconds(duration);

		if (_bgMusicPlayer != null)
			_bgMusicPlayer.FadeTo(MusicVolume, 0.5f);
	}

	public void MuteMusic(bool onoff)
	{
		_muteMusic = onoff;

		if (_bgMusicPlayer != null)
		{
			_bgMusicPlayer.SetMute(_muteMusic);
			_bgMusicPlayer.audio.volume = MusicVolume;
		}

		if (_ambientPlayer != null)
		{
			_ambientPlayer.SetMute(_muteMusic);
			_ambientPlayer.audio.volume = MusicVolume;
		}
	}

	public void MuteSoundFx(bool onoff)
	{
		// Only affects plays started later, because SfxHandle reads SoundFxVolume when it begins.
		_muteFx = onoff;
	}

	public void SetSoundtrack(Soundtrack val)
	{
		// A soundtrack with the same name as the current one is ignored.
		if (_soundtrack && _soundtrack.name == val.name)
			return;

		_soundtrack = val;
	}

	public BGMusicPlayer PlayMusicBySoundtrack(AudioClip clip)
	{
		// Muted music returns null, so callers must handle a missing player.
		if (_muteMusic) return null;

		if (_bgMusicPlayer && _bgMusicPlayer.audio.clip.name == clip.name)
		{
			//같은 BGM이면 볼륨을 원래대로 돌려준다.
			_bgMusicPlayer.audio.volume = MusicVolume;
			return _bgMusicPlayer;
		}

		// The old player fades out over 1.5 s while the new one fades in over the same time, so
		// the two overlap.
		FadeOutMusic(DefaultFadeDuration);
		_bgMusicPlayer = CreateMusicPlayer(clip);
		_bgMusicPlayer.audio.loop = true;
		_bgMusicPlayer.audio.Play();
		_bgMusicPlayer.Fade(DefaultFadeDuration, BGMusicPlayer.FadeType.In, MusicVolume);

		return _bgMusicPlayer;
	}

	public void PlayMusic(string path, bool loop = true, float delay = 0f)
	{
		AudioClip musicClip = Resources.Load(path) as AudioClip;
		if (musicClip == null)
		{
			Debug.Log("no clip found." + path);
			return;
		}

		PlayMusic(musicClip, loop, delay);
	}

	public void PlayMusic(AudioClip clip, bool loop = true, float delay = 0f)
	{
		if (_muteMusic) return;

		if (_bgMusicPlayer && _bgMusicPlayer.audio.clip.name == clip.name)
		{
			//같은 BGM이면 볼륨을 원래대로 돌려준다.
			_bgMusicPlayer.audio.volume = MusicVolume;
			return;
		}

		// The same-clip check happens before the delay; the clip is only swapped once the
		// coroutine runs.
		StartCoroutine(PlayMusic_Internal(clip, loop, delay));
	}

	IEnumerator PlayMusic_Internal(AudioClip clip, bool loop, float delay)
	{
		if (delay > 0f)
			yield return new WaitForSeconds(delay);

		if (_soundtrack)
			_soundtrack.Pause();

		FadeOutMusic(0.1f);
		_bgMusicPlayer = CreateMusicPlayer(clip);
		_bgMusicPlayer.audio.loop = loop;
		_bgMusicPlayer.audio.Play();
		_bgMusicPlayer.Fade(DefaultFadeDuration, BGMusicPlayer.FadeType.In, MusicVolume);
	}

	public void FadeOutMusic(float fadeOutDuration = DefaultFadeDuration)
	{
		if (!_bgMusicPlayer) return;

		// Fades out from the player's current volume, then drops the reference so IsPlayingMusic
		// reports false at once.
		_bgMusicPlayer.Fade(fadeOutDuration, BGMusicPlayer.FadeType.Out, _bgMusicPlayer.audio.volume);
		_bgMusicPlayer = null;
	}

	public void FadeMusic(float volume, float duration)
	{
		if (_bgMusicPlayer)
		{
			_bgMusicPlayer.FadeTo(volume, duration);
		}
	}

	public SfxHandle PlaySfx(string path, bool checkPlayCount = false, int count = 1)
	{
		AudioClip sfxClip = Resources.Load(path) as AudioClip;
		if (sfxClip == null)
		{
			Debug.Log("no clip found. " + path);
			return null;
		}
		return PlaySfx(sfxClip, checkPlayCount, count);
	}

	public SfxHandle PlaySfx(string[] pathList, AudioSource source = null)
	{
		if (pathList.Length == 0)
			return null;

		// One path is picked at random. With a source it plays once on that source; otherwise it
		// goes through the path overload with no count check.
		int index = Random.Range(0, pathList.Length);
		if (source != null)
		{
			AudioClip sfxClip = Resources.Load(pathList[index]) as AudioClip;

			if (sfxClip != null)
				return PlaySfx(sfxClip, source);

			Debug.Log("no clip found. " + pathList[index]);
			return null;
		}
		return PlaySfx(pathList[index], false, 1);
	}

	public SfxHandle PlaySfx(AudioClip clip, bool checkPlayCount, int count = 1, float delay = 0f)
	{
		// With checkPlayCount, count is also the cap on simultaneous plays: with count 1, the clip
		// is skipped while one play of it is still in progress.
		if (checkPlayCount && _sfxPlayCount.ContainsKey(clip.name))
		{
			if (_sfxPlayCount[clip.name] >= count)
			{
				Logger.Log("Skip Sfx. " + clip.name);
				return null;
			}
		}

		// A count of 0 still plays once.
		return PlaySfx(clip, count == 0 ? 1 : count, delay);
	}

	public SfxHandle PlaySfx(AudioClip clip, AudioSource source, float delay = 0f)
	{
		if (clip == null)
		{
			Logger.Log("clip is null");
			return null;
		}

		IncreasePlayCount(clip.name);
		SfxHandle handle = NewHandle();
		handle.Set(clip, source, 1, delay);
		StartCoroutine(PlaySfx_Internal(handle));
		return handle;
	}

	public SfxHandle PlaySfx(AudioClip clip, int count = 1, float delay = 0f)
	{
		if (clip == null)
		{
			Logger.Log("clip is null");
			return null;
		}

		IncreasePlayCount(clip.name);

		SfxHandle handle = NewHandle();
		handle.Set(clip, null, count, delay);
		StartCoroutine(PlaySfx_Internal(handle));
		return handle;
	}

	public void PlayAmbient(string path)
	{
		// Any previous ambient loop is destroyed at once, without a fade.
		StopAmbient();

		AudioClip clip = Resources.Load(path) as AudioClip;

		if (clip == null)
		{
			Logger.Log("no clip found." + path);
			return;
		}

		_ambientPlayer = CreateMusicPlayer(clip);
		_ambientPlayer.audio.loop = true;
		_ambientPlayer.audio.Play();
		_ambientPlayer.Fade(DefaultFadeDuration, BGMusicPlayer.FadeType.In, MusicVolume);
	}

	public void StopAmbient()
	{
		if (_ambientPlayer != null)
		{
			Destroy(_ambientPlayer.gameObject);
			_ambientPlayer = null;
		}
	}

	#region Private methods
	void IncreasePlayCount(string clipName)
	{
		if (_sfxPlayCount.ContainsKey(clipName))
		{
			_sfxPlayCount[clipName]++;
		}
		else
		{
			_sfxPlayCount.Add(clipName, 1);
		}
	}

	IEnumerator PlaySfx_Internal(SfxHandle handle)
	{
		yield return StartCoroutine(handle.Play());
		// Runs after the handle has finished or been stopped, while it still holds its clip name.
		_sfxPlayCount[handle.ClipName]--;

		if (!handle.Stopped)
		{
			// Finished handles go back to the pool until it holds more than three. Stopped handles
			// are always destroyed.
			if (_unusedSfxHandle.Count > 3)
			{
				Destroy(handle.gameObject);
			}
			else
			{
				handle.Reset();
				_unusedSfxHandle.Push(handle);
			}
		}
		else
		{
			Destroy(handle.gameObject);
		}
	}

	BGMusicPlayer CreateMusicPlayer(AudioClip clip)
	{
		GameObject go = new GameObject();
		go.name = clip.name;

		DontDestroyOnLoad(go);
		go.transform.parent = transform;
		go.AddComponent<AudioSource>();
		go.audio.clip = clip;
		// Priority 0 is the highest AudioSource priority, so music is the last sound to be culled
		// when voices run short.
		go.audio.priority = 0;

		return go.AddComponent<BGMusicPlayer>();
	}
	#endregion
	#endregion
}
