// Stand-in for Unity's engine (UnityEngine): Object, the base of every engine object (identity, destroy, clone, find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;

        int instanceId = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public int GetInstanceID() { return instanceId; }

        // Like Unity, a destroyed object compares equal to null and converts to false.
        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return instanceId; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) EngineHost.QueueDestroy(obj, Time.time + t); }
        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) obj.DestroyNow(); }

        internal virtual void DestroyNow() { destroyed = true; }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Cast<T>(FindObjectsOfType(typeof(T))); }
        public static Object FindObjectOfType(Type type) { return EngineHost.Find(type, false, true).Find(o => true); }
        public static Object[] FindObjectsOfType(Type type) { return EngineHost.Find(type, false, false).ToArray(); }

        internal static T[] Cast<T>(Object[] a) { T[] r = new T[a.Length]; Array.Copy(a, r, a.Length); return r; }

        // Clones a GameObject tree (asked for a component, the tree of its GameObject) as Unity does.
        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject;
            Component comp = original as Component;
            if (go == null && comp == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.instanceId = ++nextId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = go ?? comp.gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
            }
            clone.name = source.name + "(Clone)";
            if (clone.activeInHierarchy) clone.Activate();
            return map[original];
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object copy = Instantiate(original);
            Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
            t.position = position;
            t.rotation = rotation;
            return copy;
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, true);
            go.tag = source.tag;
            go.layer = source.layer;
            go.blank = source.blank;
            go.activeSelf = source.activeSelf;
            Transform st = source.transform, t = go.transform;
            map[source] = go;
            map[st] = t;
            t.localPosition = st.localPosition;
            t.localRotation = st.localRotation;
            t.localScale = st.localScale;
            if (parent != null) t.Attach(parent);
            foreach (Component c in source.components.ToArray())
            {
                if (c is Transform) continue;
                Component copy = (Component)New(c.GetType());
                copy.gameObject = go;
                if (c is Behaviour) ((Behaviour)copy).enabledFlag = ((Behaviour)c).enabledFlag;
                go.components.Add(copy);
                EngineHost.Register(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children.ToArray()) CloneTree(child.gameObject, t, map);
            return go;
        }

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
            catch (TargetInvocationException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // Copies what Unity would serialize: public or [SerializeField] fields of serializable types
        // (every field of the stand-in's own UnityEngine types), references into the cloned tree remapped.
        static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (; type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour)
                && type != typeof(Component) && type != typeof(Object); type = type.BaseType)
            {
                bool own = type.Namespace == "UnityEngine" || type.Namespace == "UnityEngine.Events";
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((own && !f.IsDefined(typeof(NonSerializedAttribute), false)) || (Serialized(f) && !f.IsInitOnly && Serializable(f.FieldType)))
                        f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
                }
            }
        }

        internal static bool Serialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false);
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Namespace == "UnityEngine") return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t) && !t.IsAbstract;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            Object o = v as Object;
            if (o != null) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || depth > 7) return v;
            Delegate call = v as Delegate;
            if (call != null)
            {
                Object m;
                return call.Target is Object && map.TryGetValue((Object)call.Target, out m) ? Delegate.CreateDelegate(t, m, call.Method) : v;
            }
            Array a = v as Array;
            if (a != null)
            {
                Array b = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return b;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList l = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) l.Add(CopyValue(x, map, depth + 1));
                return l;
            }
            if (t.Namespace == "UnityEngine" || !Serializable(t)) return v;
            object copy = New(t);
            CopyFields(v, copy, t, map, depth + 1);
            return copy;
        }
    }
}
