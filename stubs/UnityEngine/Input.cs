// Stand-in for Unity's engine (UnityEngine): Input (no touches or buttons; keys that the host presses, the pointer where
// the host puts it), Screen, and the other device and settings classes, holding their values.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None = 0, Escape = 27, A = 97, D = 100, S = 115, W = 119 }

    public static class Input
    {
        // The keys held, and those pressed or released in this frame (EngineHost.SetKey).
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        public static int touchCount { get { return 0; } }
        public static Touch[] touches { get { return new Touch[0]; } }
        internal static Vector3 pointer;

        public static Vector3 mousePosition { get { return pointer; } }

        public static Touch GetTouch(int index) { return touches[index]; }
        public static float GetAxis(string axisName) { return 0f; }
        public static bool GetButton(string buttonName) { return false; }
        public static bool GetButtonDown(string buttonName) { return false; }
        public static bool GetButtonUp(string buttonName) { return false; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
    }

    // An on-screen keyboard's state (none is ever shown here).
    public class TouchScreenKeyboard
    {
        public string text = "";
        public bool active;
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
        public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23 }

    public static class QualitySettings
    {
        static int level;
        public static float shadowDistance = 150f;

        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
    }

    public static class RenderSettings
    {
        public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f);
    }

    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public class Event
    {
        public static Event current { get { return new Event(); } }
        public Vector2 mousePosition { get { return Input.mousePosition; } }
    }

    public static class GUI
    {
        public static string TextField(Rect position, string text, int maxLength) { return text; }
        public static string TextArea(Rect position, string text, int maxLength) { return text; }
    }

    public static class Profiler
    {
        public static int GetRuntimeMemorySize(Object o) { return 0; }
    }

    // No Java runtime here: static calls do nothing and answer the default value.
    public class AndroidJavaObject : IDisposable
    {
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
