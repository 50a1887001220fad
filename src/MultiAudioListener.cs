/*
 * Registers this listener with SplitscreenManager.listeners while enabled, so multi-listener
 * sources can compute their volume from it.
 */
using UnityEngine;


public class MultiAudioListener : MonoBehaviour
{
    public float Volume = 1f;


    /// <summary>
    /// Adding on enable and removing on disable keeps the shared list limited to active listeners.
    /// </summary>
    void OnEnable()
    {

        SplitscreenManager.listeners.Add(this);
    }

    void OnDisable()
    {
        SplitscreenManager.listeners.Remove(this);
    }
}
