/*
 * Drives an NPC portrait: it swaps expression sprites, runs a cancellable eye-blink loop and, for
 * CaptainRoan, sets the costume sprite. ChangeExpression turns on the expression object whose name
 * matches and turns off the rest. When nothing matches, it starts ProcessEyeBlink. The shared
 * _expressionChangeId counter lets each newer call stop any blink coroutine started earlier.
 * OnEnable applies the saved costume when team info exists and the Default costume otherwise.
 */
using UnityEngine;
using System.Collections;

public class NpcPortraitWidget : MonoBehaviour {

	public NpcPortraitType NpcType;
	
	public UISprite CostumeSprite;
	
	public ExpressionGroup[] Expression;
	public EyeBlinkConfig EyeBlink;

	/// <summary>
	/// Raised on every ChangeExpression call; a blink coroutine keeps running only while this still
	/// equals the id it was started with.
	/// </summary>
	private int _expressionChangeId = 0;

	private void OnEnable()
	{
		if (NpcType == NpcPortraitType.CaptainRoan) {
			// 여름옷으로 시작할 수도 있으므로 Awake 가 아닌 OnEnable 에서
			if (Session.Instance.teamInfo != null) {
				ChangeCostume(LocalSaveData.CostumeType);
			} else {
				ChangeCostume((int)CaptainRoanCostumeType.Default);
			}
		}
	}

	public void ChangeExpression(string expression, bool playEmotionSound = true)
	{
		bool find = false;
		
		foreach(ExpressionGroup group in Expression) {
			if (group.Sprite.name == expression) {
				find = true;
				group.Sprite.SetActive(true);
				if (playEmotionSound) {
					RoanSoundPack.Instance.PlayEmotion(expression);
				}
			} else {
				group.Sprite.SetActive(false);
			}
		}

		// A name with no matching sprite still plays its emotion sound, so each call plays the
		// sound at most once.
		if (!find && playEmotionSound) {
			RoanSoundPack.Instance.PlayEmotion(expression);
		}

		_expressionChangeId++;
		if (EyeBlink.Root != null) {
			// Blinking runs only when no expression sprite matched; a matched expression just
			// hides the blink root.
			if (!find) {
				EyeBlink.Root.SetActive(false);
				StartCoroutine(ProcessEyeBlink( _expressionChangeId));
			} else {
				EyeBlink.Root.SetActive(false);
			}
		}
	}

	[System.Serializable]
	public class ExpressionGroup {
		public GameObject Sprite;
	}

	[System.Serializable]
	public class EyeBlinkConfig {
		public GameObject Root;
		public UISprite Sprite;
		public Vector2 Frequency;
		public float Duration;
		public string[] Frames;
	}

	private IEnumerator ProcessEyeBlink(int changeId)
	{
		// With no frames there is nothing to animate, and returning here also keeps the interval
		// division below away from a zero count.
		if (EyeBlink.Frames.Length == 0) yield break;

		yield return new WaitForSeconds(1f);
		// The first blink waits one second and is dropped if the expression changed in the
		// meantime.
		if (_expressionChangeId != changeId) yield break;

		EyeBlink.Root.SetActive(true);
		// Each frame gets an equal share of Duration; for example, a Duration of 0.3 over 3 frames
		// shows each frame for 0.1 seconds.
		float interval = EyeBlink.Duration / EyeBlink.Frames.Length;

		while(_expressionChangeId == changeId) {
			for(int i = 0; i < EyeBlink.Frames.Length; ++i) {
				if (_expressionChangeId != changeId) yield break;

				// An empty frame name hides the blink sprite for that step instead of assigning a
				// sprite name.
				if (EyeBlink.Frames[i].Length == 0) {
					EyeBlink.Sprite.gameObject.SetActive(false);
				} else {
					EyeBlink.Sprite.gameObject.SetActive(true);
					EyeBlink.Sprite.spriteName = EyeBlink.Frames[i];
				}
				yield return new WaitForSeconds(interval);
			}

			// The pause between blinks is picked at random between Frequency.x and Frequency.y.
			float delay = Random.Range(EyeBlink.Frequency.x, EyeBlink.Frequency.y);
			yield return new WaitForSeconds(delay);
		}
	}

	public void ChangeCostume(int costumeType)
	{
		if (NpcType != NpcPortraitType.CaptainRoan) return;

		string spriteName = string.Empty;
		switch(costumeType) {
		case (int)CaptainRoanCostumeType.Default:
		// Any unknown costume value falls through to the same sprite as Default.
		default:
			spriteName = "Operator_Roan_Cos01";
			break;
		case (int)CaptainRoanCostumeType.Formal:
			spriteName = "Operator_Roan_Cos02";
			break;
		case (int)CaptainRoanCostumeType.Easter:
			spriteName = "Operator_Roan_Cos03";
			break;
		case (int)CaptainRoanCostumeType.Halloween:
			spriteName = "Operator_Roan_Cos04";
			break;
		case (int)CaptainRoanCostumeType.Summer:
			spriteName = "Operator_Roan_Cos05";
			break;
		case (int)CaptainRoanCostumeType.Xmas:
			spriteName = "Operator_Roan_Cos06";
			break;
		}

		CostumeSprite.spriteName = spriteName;
	}
}
