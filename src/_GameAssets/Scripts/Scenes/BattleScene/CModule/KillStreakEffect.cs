/*
 * Plays a kill-streak banner. Show picks a texture by kill count and runs one coroutine that
 * scales the banner in, shakes it, holds it, fades it out and then deactivates the object. The
 * coroutine is a three-step state machine over an ease enumerator, and it swaps in the next ease
 * when the current one finishes. OnHide stops the coroutine and hides the banner at any point.
 */
using UnityEngine;
using System.Collections;

public class KillStreakEffect : MonoBehaviour
{
	public Texture2D[] textures;

	public UITexture uiTex;
	
	public Interpolate.EaseType scaleEaseType;
	public float fromScaleInit;
	public float fromScaleStep;
	public float toScaleInit;
	public float toScaleStep;
	public float scaleDuration;
	
	public Interpolate.EaseType shakeEaseType;
	public float shakeAmount;
	public float shakeFrequency;
	public float shakeDuration;
	
	public float keepDuration;
	
	public Interpolate.EaseType fadeOutEaseType;
	public float fadeOutDuration;
	
	int step;
	IEnumerator coroutine;
	IEnumerator ease;
	Vector3 initialPos;

	public void Show (int killCount)
	{
		step = 0;
		// Shake positions are computed as offsets from the position captured here.
		initialPos = transform.localPosition;
		
		if (coroutine != null)
		{
			StopCoroutine (coroutine);
			coroutine = null;
		}
		
		gameObject.SetActive (true);
		// An inactive parent keeps the object inactive in the hierarchy, and then no coroutine can
		// run, so Show stops here.
		if (gameObject.activeInHierarchy == false)
			      return;

		// A kill count of 1 uses the first texture, and counts past the end of the array reuse the
		// last one. Example: 5 kills with 3 textures gives index 2, and 0 kills gives index 0.
		int index = Mathf.Clamp (killCount - 1, 0, textures.Length - 1);
		Texture2D tex = textures [index];
		uiTex.mainTexture = tex;
		uiTex.color = Color.white;

		// Start and end scale grow linearly with index. Example: fromScaleInit 1 and fromScaleStep
		// 0.5 give 2 at index 2.
		float k0_fromScale = fromScaleInit + fromScaleStep * index;
		float k0_toScale = toScaleInit + toScaleStep * index;
		ease = Interpolate.NewEase (
			Interpolate.Ease (scaleEaseType),
			new Vector3 (k0_fromScale, k0_fromScale, k0_fromScale),
			new Vector3 (k0_toScale, k0_toScale, k0_toScale),
			scaleDuration);
		
		coroutine = StartEase ();
		StartCoroutine (coroutine);
	}
	
	public void OnHide ()
	{
		if (coroutine != null)
		{
			StopCoroutine (coroutine);
			coroutine = null;
		}
		gameObject.SetActive (false);
		transform.localScale = Vector3.zero;
	}
	
	IEnumerator StartEase ()
	{
		float elapsed = 0f;
		
		while (true)
		{
			// Each MoveNext yields the next eased Vector3. When an ease ends, the branches below
			// switch step in the same frame without yielding.
			if (ease.MoveNext ())
			{
				if (step == 0)
				{
					//+ scale
					transform.localScale = (Vector3)ease.Current;
				}
				else if (step == 1)
				{
					//+ shake
					float scale = ((Vector3)ease.Current).x;
					
					// The shake ease runs from 1 to 0 and multiplies shakeAmount, so the circular
					// motion shrinks to nothing over shakeDuration.
					elapsed += Time.deltaTime;
					
					transform.localPosition = new Vector3(
						initialPos.x + Mathf.Cos (elapsed * Mathf.PI * 2 * shakeFrequency * 0.8f) * shakeAmount * scale,
						initialPos.y + Mathf.Sin (elapsed * Mathf.PI * 2 * shakeFrequency * 0.8f) * shakeAmount * scale, 
						initialPos.z);
				}
				else if (step == 2)
				{
					//+ fadeout
					uiTex.color = new Color (1f, 1f, 1f, ((Vector3)ease.Current).x);
				}
				yield return null;
			}
			else if (step == 0)
			{
				elapsed = 0f;
				step = 1;
				ease = Interpolate.NewEase (Interpolate.Ease (shakeEaseType), Vector3.one, Vector3.zero, shakeDuration);
			}
			else if (step == 1)
			{
				//+ keep
				yield return new WaitForSeconds (keepDuration);
				
				step = 2;
				ease = Interpolate.NewEase (Interpolate.Ease (fadeOutEaseType), Vector3.one, Vector3.zero, fadeOutDuration);
				yield return null;
			}
			else
			{
				gameObject.SetActive (false);
				yield break;
			}
		}
	}
}
