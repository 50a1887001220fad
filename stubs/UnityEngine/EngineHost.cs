// Stand-in for Unity's engine (UnityEngine): EngineHost is NOT a Unity type. It is the host side of the stand-in,
// what the Player program calls to play the role of the Unity player: settings, the frame loop, scene loading, reset.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        internal static int fillDepth;
        internal static string pendingLevel;

        // The folder below which every folder named Resources is searched (default: the repository's src/).
        public static string ResourcesRoot = FindSourceRoot();
        // Application.persistentDataPath and temporaryCachePath.
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "unity-persistent");
        public static string TemporaryCachePath = Path.Combine(Path.GetTempPath(), "unity-cache");
        // Builds the scene of this name (called by Application.LoadLevel after the old scene is gone).
        public static Action<string> LoadLevel;
        // Set by Application.Quit.
        public static bool QuitRequested;

        static string FindSourceRoot()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string src = Path.Combine(d.FullName, "src");
                    if (Directory.Exists(src)) return src;
                }
            }
            return Directory.GetCurrentDirectory();
        }

        // The components that the game itself adds at run time and that prefab content never holds: a blank does not
        // make one up when asked for it.
        public static readonly HashSet<Type> NeverOnBlanks = new HashSet<Type>();

        // Makes a blank prefab: a GameObject standing for scene or prefab content (see GameObject.GetComponent).
        public static GameObject CreateBlank(string name, params Type[] components)
        {
            GameObject go = new GameObject(name, true);
            foreach (Type t in components) go.AddComponent(t);
            return go;
        }

        // Makes the prefab that Resources.Load(path) gives a plain one holding just these components (no blank content).
        public static GameObject Prefab(string path, params Type[] components)
        {
            GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), components);
            go.asset = true;
            Resources.Put(path, go);
            return go;
        }

        // Makes the TextAsset that Resources.Load(path) gives hold these bytes (a binary asset of the game's project).
        public static void Asset(string path, byte[] bytes)
        {
            Resources.Put(path, new TextAsset(bytes));
        }

        // Presses or releases a key: Input.GetKeyDown or GetKeyUp answers true during the next frame.
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && Input.held.Add(key)) Input.down.Add(key);
            else if (!pressed && Input.held.Remove(key)) Input.up.Add(key);
        }

        // Puts the pointer (a finger on the screen) at that screen point: Input.mousePosition.
        public static void SetPointer(Vector3 screenPoint) { Input.pointer = screenPoint; }

        internal static void Register(Object o)
        {
            if (o is GameObject) objects.Add((GameObject)o);
            else if (o is MonoBehaviour) behaviours.Add((MonoBehaviour)o);
        }

        internal static void QueueDestroy(Object o, float due) { destroyQueue.Add(new KeyValuePair<Object, float>(o, due)); }

        internal static List<Object> Find(Type type, bool includeInactive, bool first)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in objects)
            {
                if (go.destroyed || !(includeInactive || (go.activeInHierarchy && !go.IsAsset))) continue;     // as Unity: no prefab assets
                if (type.IsInstanceOfType(go)) found.Add(go);
                else foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
                if (first && found.Count > 0) break;
            }
            return found;
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.enabledFlag && mb.awoken && mb.gameObject.activeInHierarchy; }

        // One frame, in Unity's order: Start, Update, coroutines and invokes, LateUpdate, end-of-frame
        // coroutines, then the Destroy calls that are due and a pending level load; first the local servers' answers.
        public static void RunFrame()
        {
            WWW.Settle();
            Time.Advance();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (Live(mb) && !mb.started) { mb.started = true; Messages.CallOwn(mb, "Start"); }
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Live(mb) && mb.started) Messages.CallOwn(mb, "Update");
            foreach (Coroutine c in coroutines.ToArray()) if (c.Ready(false)) c.Step(false);
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.due > Time.time || !invokes.Contains(i)) continue;
                if (i.rate > 0f) i.due += i.rate; else invokes.Remove(i);
                if (i.owner.destroyed) { invokes.Remove(i); continue; }
                System.Reflection.MethodInfo m = Messages.Find(i.owner.GetType(), i.methodName, null);
                if (m != null) Messages.Call(i.owner, m, null);
                else Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.methodName + " couldn't be called.");
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (Live(mb) && mb.started) Messages.CallOwn(mb, "LateUpdate");
            foreach (Coroutine c in coroutines.ToArray()) if (c.Ready(true)) c.Step(true);
            foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
            {
                if (d.Value > Time.time) continue;
                destroyQueue.Remove(d);
                d.Key.DestroyNow();
            }
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                foreach (GameObject go in objects.ToArray())
                    if (!go.destroyed && !go.asset && go.transform.parent == null && !go.keepOnLoad) go.DestroyNow();
                Application.loadedLevelName = level;
                if (LoadLevel != null) LoadLevel(level);
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(o => o.destroyed);
            coroutines.RemoveAll(c => c.done);
            Input.down.Clear();
            Input.up.Clear();
        }

        // Destroys every object and clears the engine's state (between tests).
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go.transform.parent == null) go.DestroyNow();
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            pendingLevel = null;
            QuitRequested = false;
            Input.held.Clear();
            Input.down.Clear();
            Input.up.Clear();
            Input.pointer = Vector3.zero;
            Application.loadedLevelName = "";
            Time.Reset();
            Random.seed = 0;
            Resources.Reset();
            PlayerPrefs.Reset();
        }
    }
}
