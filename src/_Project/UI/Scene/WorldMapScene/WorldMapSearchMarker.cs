/*
 * Shows a label marker with a 0.5-second alpha tween and turns its effect object on only after the
 * same 0.5-second delay; Hide simply deactivates it.
 */
using UnityEngine;
using System.Collections;

public class WorldMapSearchMarker : MonoBehaviour
{
	public UILabel labelText;
	public GameObject effect;

	public void Show(string text)
	{
		effect.SetActive(false);
		gameObject.SetActive(true);

		TweenAlpha.Begin(gameObject, 0.5f, 1f, 0f, -1f);

		labelText.text = text;

		StartCoroutine(ShowEffect(0.5f));
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	private IEnumerator ShowEffect(float delay)
	{
		yield return new WaitForSeconds(delay);
		effect.SetActive(true);
	}
}
