/*
 * Runs a pooled particle effect for a set lifetime and then returns it to BattleResourcePool.
 * Elapsed time and particle playback speed are both measured by a time scale. A static list of
 * live instances lets ChangeTimeScale retune every effect at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PoolingEffect : MonoBehaviour {

	public float lifeTime = 2.0f;

	private float			_timeScale		= 1f;

	/// <summary>
	/// Instances join in Start and leave in OnDestroy, so an object that has never been active is
	/// not in the list.
	/// </summary>
	private static List<PoolingEffect>	poolingEffects = new List<PoolingEffect>();

	public static void ChangeTimeScale(float timeScale)
	{
		for (int i = 0; i < poolingEffects.Count; ++i)
		{
			poolingEffects[i].SetTimeScale(timeScale);
		}
	}

	void Start ()
	{
		poolingEffects.Add(this);
	}

	void OnDestroy()
	{
		poolingEffects.Remove(this);
	}

	public void StartEffect()
	{
		ParticleSystem p = GetComponent<ParticleSystem>();
		
		if (p)
		{
			p.Play();		
		}

		// A lifeTime of zero or less skips the timer; such an effect goes back to the pool only
		// through StopEffect.
		if ( lifeTime > 0.0f )
		{
			try
			{
				StartCoroutine(WaitForCompletion());
			}
			catch(System.Exception e)
			{
				Logger.Log(e.Message);
			}
		}

		if (SceneLoader.Instance.CurrentSceneType != SceneType.Battle)
		{
			SetTimeScale(1f);
		}
		else
		{
			SetTimeScale(BattleScene.Instance.timeScale);
		}
	}
	
	public void StopEffect()
	{
		BattleResourcePool.Instance.poolResource( this.gameObject );
	}
	
	private IEnumerator WaitForCompletion()
	{
		float elapsedTime = 0f;
		while ( elapsedTime < lifeTime )
		{
			// Counts scaled time. Example: with lifeTime 2 and a scale of 2, the effect is
			// returned after about 1 second of real time.
			elapsedTime += (Time.deltaTime * _timeScale);
			yield return null;
		}
		
		ParticleSystem p = GetComponent<ParticleSystem>();
		
		if (p )
		{
			p.Stop ();
			p.Clear ();
		}
		
		BattleResourcePool.Instance.poolResource( this.gameObject );
	}

	private void SetTimeScale(float scale)
	{
		_timeScale = scale;
		
		ParticleSystem[] ps = GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem p in ps)
		{
			p.playbackSpeed = _timeScale;
		}
	}

}
