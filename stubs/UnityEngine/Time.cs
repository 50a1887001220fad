// Stand-in for Unity's engine (UnityEngine): Time (a simulated clock), Debug (to standard output) and Application.
using System;

namespace UnityEngine
{
    public static class Time
    {
        const float FrameTime = 1f / 30f;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void Advance()
        {
            frameCount++;
            deltaTime = FrameTime * timeScale;
            time += deltaTime;
            realtimeSinceStartup += FrameTime;
        }

        internal static void Reset()
        {
            time = deltaTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception exception) { Console.Out.WriteLine("Exception: " + exception); }
    }

    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static string persistentDataPath { get { return EngineHost.PersistentDataPath; } }
        public static string temporaryCachePath { get { return EngineHost.TemporaryCachePath; } }
        public static string loadedLevelName { get; internal set; }
        public static int targetFrameRate = -1;

        // The level is loaded at the end of the current frame, as in Unity.
        public static void LoadLevel(string name) { EngineHost.pendingLevel = name; }
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        public static void Quit() { EngineHost.QuitRequested = true; }
    }
}
