/*
 * Shows a bonus message with a particle effect for two seconds, then fades it out over 0.1 seconds
 * and deactivates it.
 */
using System.Collections;
using UnityEngine;

public class SurvivalKillBonusWidget : MonoBehaviour
{
	public UILabel Label;
	public GameObject Particle;

	int _id;

	public void Show(string msg)
	{
		gameObject.SetActive(true);
		Particle.SetActive(true);
		Label.text = msg;
		TweenAlpha.Begin(gameObject, 0.0f, 1.0f, -1, -1);

		// Each Show bumps _id, so older Hide coroutines see a mismatch and exit, and the newest
		// message gets its full two seconds.
		StartCoroutine(Hide(++_id));
	}

	IEnumerator Hide(int id)
	{
		yield return new WaitForSeconds(2.0f);
		if (id != _id)
			yield break;
		Particle.SetActive(false);
		TweenAlpha.Begin(gameObject, 0.1f, 0.0f, 1, 1);
		yield return new WaitForSeconds(0.1f);
		gameObject.SetActive(false);
	}
}
