// Stand-in for CodeStage.AntiCheat (Anti-Cheat Toolkit) detectors: they start and never report a detection.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    public class InjectionDetector : MonoBehaviour
    {
        public static void StartDetection(Action callback) { }
    }

    public class SpeedHackDetector : MonoBehaviour
    {
        public static void StartDetection(Action callback) { }
    }
}
