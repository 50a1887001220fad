/*
 * Holds the state of one sound-effect play for SoundPlayer: the clip, an optional target
 * AudioSource, a repeat count and a start delay. SoundPlayer calls Set, runs Play as a coroutine,
 * and afterwards either pools the handle after Reset or destroys it. Stop lets a caller end
 * playback early.
 */
using UnityEngine;
using System.Collections;

public class SfxHandle : MonoBehaviour
{
	#region Variables
	private bool _stopped = false;
	private AudioClip _clip = null;
	private AudioSource _source = null;
	private int _count = 0;
	private float _delay = 0;
	#endregion

	#region Properties
	public bool Stopped
	{
		get
		{
			return _stopped;
		}
	}

	public string ClipName
	{
		get
		{
			if (_clip != null)
			{
				return _clip.name;
			}
			return string.Empty;
		}
	}
	#endregion


	#region Methods
	public void Stop()
	{
		_stopped = true;
	}

	public void Set(AudioClip clip, AudioSource source, int count, float delay)
	{
		_clip = clip;
		_source = source;
		_count = count;
		_delay = delay;
		gameObject.name = _clip.name;
	}

	public void Reset()
	{
		_stopped = false;
		_clip = null;
		_source = null;
		_count = 0;
		_delay = 0;
		gameObject.name = "Unused";
	}

	public IEnumerator Play()
	{

		if (_delay > 0f)
			yield return new WaitForSeconds(_delay);

		if (_stopped) yield break;

		AudioSource targetSource = null;
		if (_source != null)
		{
			targetSource = _source;
		}
		else
		{
			// With no supplied source, the handle plays on an AudioSource added to its own object,
			// and that source is reused on later pooled plays.
			if (audio == null)
			{
				gameObject.AddComponent<AudioSource>();
				audio.loop = false;
			}
			targetSource = audio;
		}

		targetSource.volume = SoundPlayer.Instance.SoundFxVolume;

		if (!targetSource.gameObject.activeInHierarchy)
			yield break;

		// Each repeat waits the clip's length frame by frame, so Stop is noticed within one frame.
		// A count of 0 plays nothing.
		for (int i = 0; i < _count; ++i)
		{
			targetSource.PlayOneShot(_clip);

			float elapsed = 0f;
			while (elapsed < _clip.length)
			{
				if (_stopped)
				{
					targetSource.Stop();
					yield break;
				}

				elapsed += Time.deltaTime;
				yield return null;
			}
		}
	}
	#endregion
}
