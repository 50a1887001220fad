/*
 * Plays a looping particle effect for one combatant state and, for poisoning and frozen states,
 * may play a sound about once per second. OnStart sets the state and starts the sound loop.
 * PoolResource, or OnRemoveState with a matching type, clears the combatant, which ends that loop,
 * and returns the object to the pool.
 */
using System.Collections;
using UnityEngine;

public class StateEffect : MonoBehaviour
{
    private Combatant	_combatant		= null;
	private int			_stateType;
	private ParticleSystem _particle     = null;

    void Start()
    {
		_particle = GetComponentInChildren<ParticleSystem>();
		if (_particle == null)
			return;

		_particle.loop = true;
		_particle.playbackSpeed = BattleScene.Instance.timeScale;
    }
	                                                 
	public void OnStart(int stateType, Combatant combatant)
    {
		_stateType		= stateType;
		_combatant 		= combatant;
		StartCoroutine(PlaySound());
    }

	public void SetSpeed(float speed)
	{
		if (_particle != null)
			_particle.playbackSpeed = speed;
	}

	public void PoolResource()
	{
		_combatant = null;
		BattleResourcePool.Instance.poolResource(gameObject);
	}
    
    /// <summary>
    /// Returns false for a different state type, so the caller can offer the removal to every
    /// active effect.
    /// </summary>
    public bool OnRemoveState(int removedStateType)
    {
		if (_stateType != removedStateType)
			return false;

		_combatant	= null;
		BattleResourcePool.Instance.poolResource(gameObject);

		return true;
    }

	IEnumerator PlaySound()
	{
		if (_stateType == Core.StateInfo.StateEffects.PoisoningStateType)
		{
			while (_combatant != null)
			{
				// The int Range(0, 100) yields 0 to 99, so this passes 36 of 100 values, about a
				// 36% chance each second.
				if (UnityEngine.Random.Range(0, 100) <= 35)
					BattleSoundTable.Instance.PlayPoisoningSound(_combatant);

				yield return new WaitForSeconds(1.0f);
			}
		}
		else if (_stateType == Core.StateInfo.StateEffects.FrozenStateType)
		{
			while (_combatant != null)
			{
				if (UnityEngine.Random.Range(0, 100) <= 35)
					BattleSoundTable.Instance.PlayFrozenSound(_combatant);

				yield return new WaitForSeconds(1.0f);
			}
		}
	}
}
