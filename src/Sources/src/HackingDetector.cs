/*
 * Starts the anti-cheat injection and speed-hack detectors with empty handlers, and keeps the
 * object alive across scene loads.
 */
using CodeStage.AntiCheat.Detectors;
using UnityEngine;

public class HackingDetector : MonoBehaviour
{
    void Start()
    {
        DontDestroyOnLoad(gameObject);
        
        InjectionDetector.StartDetection(OnInjectionDetected);
        SpeedHackDetector.StartDetection(OnSpeedHackDetected);
    }

    void OnSpeedHackDetected()
    {
    }

    void OnInjectionDetected()
    {
    }
}
