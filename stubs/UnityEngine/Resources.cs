// Stand-in for Unity's engine (UnityEngine): Resources (text files from Resources folders, else blank prefabs
// and blank assets), TextAsset, and PlayerPrefs kept in a file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        byte[] data = new byte[0];

        public TextAsset() { }
        internal TextAsset(byte[] data) { this.data = data; }

        public byte[] bytes { get { return data; } }
        public string text { get { return new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd(); } }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        static Dictionary<string, string> files;
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        internal static void Reset()
        {
            files = null;
            loaded.Clear();
        }

        // Every file in any folder named Resources below the root, by its path there without extension.
        static Dictionary<string, string> Files()
        {
            if (files != null) return files;
            files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (!Directory.Exists(EngineHost.ResourcesRoot)) return files;
            foreach (string dir in Directory.GetDirectories(EngineHost.ResourcesRoot, "Resources", SearchOption.AllDirectories))
            {
                foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    string ext = Path.GetExtension(f);
                    if (ext == ".cs" || ext == ".meta") continue;
                    string rel = Path.GetRelativePath(dir, f).Replace('\\', '/');
                    rel = rel.Substring(0, rel.Length - ext.Length);
                    if (!files.ContainsKey(rel)) files[rel] = f;
                }
            }
            return files;
        }

        internal static void Put(string path, GameObject prefab)
        {
            loaded[typeof(GameObject).FullName + ":" + path] = loaded[typeof(Object).FullName + ":" + path] = prefab;
        }

        internal static void Put(string path, TextAsset asset)
        {
            asset.name = path.Substring(path.LastIndexOf('/') + 1);
            loaded[typeof(TextAsset).FullName + ":" + path] = loaded[typeof(Object).FullName + ":" + path] = asset;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        // A text file gives a TextAsset; a GameObject (or untyped) load of anything else a blank prefab,
        // any other asset type a new blank asset of that type. The same path gives the same object again.
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null) return null;      // a key without an asset (a battle effect's KeyType.None)
            string key = systemTypeInstance.FullName + ":" + path;
            Object found;
            if (loaded.TryGetValue(key, out found) && found) return found;
            string file;
            Type t = systemTypeInstance;
            if (Files().TryGetValue(path, out file) && t.IsAssignableFrom(typeof(TextAsset)))
                found = new TextAsset(File.ReadAllBytes(file));
            else if (t == typeof(TextAsset))
                return null;
            else if (t.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(t))
            {
                GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true);
                go.asset = true;
                found = t == typeof(GameObject) || t == typeof(Object) ? (Object)go : go.GetComponent(t);
            }
            else if (!t.IsAbstract)
                found = (Object)Object.New(t);
            if (found == null) return null;
            found.name = path.Substring(path.LastIndexOf('/') + 1);
            loaded[key] = found;
            return found;
        }

        public static Object[] FindObjectsOfTypeAll(Type type) { return EngineHost.Find(type, true, false).ToArray(); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> prefs;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string[]> Prefs()
        {
            if (prefs == null)
                prefs = File.Exists(FilePath)
                    ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string[]>();
            return prefs;
        }

        internal static void Reset() { prefs = null; }

        static string Get(string key, string kind)
        {
            string[] v;
            return Prefs().TryGetValue(key, out v) && v[0] == kind ? v[1] : null;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, "int"); return v == null ? defaultValue : int.Parse(v); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, "float");
            return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "string") ?? defaultValue; }

        public static void SetInt(string key, int value) { Prefs()[key] = new[] { "int", value.ToString() }; }
        public static void SetFloat(string key, float value) { Prefs()[key] = new[] { "float", value.ToString("R", System.Globalization.CultureInfo.InvariantCulture) }; }
        public static void SetString(string key, string value) { Prefs()[key] = new[] { "string", value }; }

        public static bool HasKey(string key) { return Prefs().ContainsKey(key); }
        public static void DeleteAll() { Prefs().Clear(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs()));
        }
    }
}
