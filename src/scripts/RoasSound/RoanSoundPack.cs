/*
 * Plays character voice lines and emotion sounds from inspector-assigned clip groups through a
 * singleton kept across scene loads. PlayVoice maps a VoiceType to its SoundGroup, rolls the
 * group's Chance, picks a random clip and plays it through SoundPlayer on this object's own
 * AudioSource. A coroutine tracks whether that voice is still sounding. PlayEmotion maps an
 * expression string to an EmotionGroup array and plays it on a separate child AudioSource. It does
 * nothing while a voice is playing, so voices take precedence over emotions.
 */
using UnityEngine;
using System;
using System.Collections;

public class RoanSoundPack : MonoBehaviour
{
	public enum VoiceType
	{
		NotEnoughGold,
		NotEnoughCrystal,
		NotEnoughEnergy,

		GetBattleRank1,
		GetBattleRank2,
		GetBattleRank3,

		Defeat,

		GetNewAchievement,
		GetHelperPoint,
		ReceiveMail,

		Loading,
		Greeting,
		TeamUpgrade,
	}

	[Serializable]
	public class SoundGroup
	{
		public AudioClip[] Clip;
		/// <summary>
		/// Play chance is compared against Random.Range(0, 100): 100 passes every roll, and 50
		/// passes rolls 0 to 50, which is 51 of 100.
		/// </summary>
		public int Chance = 100;
	}

	[Serializable]
	public class EmotionGroup
	{
		public AudioClip[] Normal;
		public AudioClip[] Smile;
		public AudioClip[] Angry;
		public AudioClip[] Awkward;
		public AudioClip[] Cry;
		public AudioClip[] Serious;
		public AudioClip[] Surprise;

		public int Chance = 50;
	}

	public SoundGroup NotEnoughGold;
	public SoundGroup NotEnoughCrystal;
	public SoundGroup NotEnoughEnergy;

	public SoundGroup GetBattleRank1;
	public SoundGroup GetBattleRank2;
	public SoundGroup GetBattleRank3;

	public SoundGroup Defeat;

	public SoundGroup GetNewAchievement;
	public SoundGroup GetHelperPoint;
	public SoundGroup ReceiveMail;

	public SoundGroup Loading;

	public SoundGroup Greeting;

	public SoundGroup TeamUpgrade;

	public EmotionGroup Emotion;

	static RoanSoundPack _instance;

	AudioSource _emotionAudio;

	bool _playingVoice = false;
	/// <summary>
	/// Id of the latest voice request. Each PlayVoice call increments it, so an older coroutine can
	/// tell that it has been superseded.
	/// </summary>
	int _voicePlayId = -1;

	public static RoanSoundPack Instance
	{
		get
		{
			if (_instance == null)
			{
				// First access loads the object at this path and caches its component. Awake then
				// keeps that object alive across scene loads.
				_instance = ResourceManager.LoadByPath("Sound/RoanSoundPack").GetComponent<RoanSoundPack>();
				_instance.name = "RoanSoundPack";
			}
			return _instance;
		}
	}

	void Awake()
	{
		DontDestroyOnLoad(gameObject);

		// Emotions get their own child AudioSource, so stopping an emotion never cuts off a voice
		// playing on this object's source.
		_emotionAudio = new GameObject("EmotionAudioSource").AddComponent<AudioSource>();
		_emotionAudio.transform.parent = transform;
	}

	public void PlayVoice(VoiceType type)
	{
		SoundGroup group = null;

		switch (type)
		{
			case VoiceType.NotEnoughGold:
				group = NotEnoughGold;
				break;
			case VoiceType.NotEnoughCrystal:
				group = NotEnoughCrystal;
				break;
			case VoiceType.NotEnoughEnergy:
				group = NotEnoughEnergy;
				break;
			case VoiceType.GetBattleRank1:
				group = GetBattleRank1;
				break;
			case VoiceType.GetBattleRank2:
				group = GetBattleRank2;
				break;
			case VoiceType.GetBattleRank3:
				group = GetBattleRank3;
				break;
			case VoiceType.Defeat:
				group = Defeat;
				break;
			case VoiceType.GetNewAchievement:
				group = GetNewAchievement;
				break;
			case VoiceType.GetHelperPoint:
				group = GetHelperPoint;
				break;
			case VoiceType.ReceiveMail:
				group = ReceiveMail;
				break;
			case VoiceType.Loading:
				group = Loading;
				break;
			case VoiceType.Greeting:
				group = Greeting;
				break;
			case VoiceType.TeamUpgrade:
				group = TeamUpgrade;
				break;
			default:
				break;
		}

		// Unmapped types and groups with no clips play nothing and leave the current voice
		// untouched.
		if (group == null || group.Clip.Length == 0) return;


		int rate = UnityEngine.Random.Range(0, 100);
		if (rate > group.Chance) return;

		// A new voice cuts off the one still playing instead of overlapping it.
		if(_playingVoice)
			audio.Stop();

		int clipIndex = UnityEngine.Random.Range(0, group.Clip.Length);
		// The pre-incremented id is handed to the coroutine, which makes it the current request.
		StartCoroutine(PlayVoice(++_voicePlayId, group.Clip[clipIndex]));

	}

	public void PlayEmotion(string expression)
	{
		// Emotion sounds are suppressed entirely while a voice line is in progress.
		if (_playingVoice) return;

		if(string.IsNullOrEmpty(expression))
			expression = "Normal";

		// Parsing ignores case, so "smile" and "Smile" both match. A string that names no
		// DialogTagType makes Enum.Parse throw.
		DialogTagType emotion = (DialogTagType)Enum.Parse(typeof(DialogTagType), expression.ToLower(), true);

		//Check play chance
		int rate = UnityEngine.Random.Range(0, 100);
		if (rate > Emotion.Chance) return;

		AudioClip[] clipList = null;
		switch (emotion)
		{
			case DialogTagType.Normal:
				clipList = Emotion.Normal;
				break;
			case DialogTagType.Smile:
				clipList = Emotion.Smile;
				break;
			case DialogTagType.Angry:
				clipList = Emotion.Angry;
				break;
			case DialogTagType.Awkward:
				clipList = Emotion.Awkward;
				break;
			case DialogTagType.Cry:
				clipList = Emotion.Cry;
				break;
			case DialogTagType.Serious:
				clipList = Emotion.Serious;
				break;
			case DialogTagType.Surprise:
				clipList = Emotion.Surprise;
				break;
			default:
				break;
		}

		if (clipList == null || clipList.Length == 0) return;

		// Only the previous emotion is stopped; voices play on a different source.
		_emotionAudio.Stop();
		int clipIndex = UnityEngine.Random.Range(0, clipList.Length);
		SoundPlayer.Instance.PlaySfx(clipList[clipIndex], _emotionAudio);

	}

	IEnumerator PlayVoice(int voiceId, AudioClip clip)
	{
		SoundPlayer.Instance.PlaySfx(clip, audio);
		_playingVoice = true;

		// The flag stays true for the clip's full length.
		yield return new WaitForSeconds(clip.length);

		// If a newer voice started in the meantime, that request now owns the flag, so this one
		// leaves it set instead of clearing it early.
		if (_voicePlayId != voiceId) yield break;

		_playingVoice = false;
	}
}
