// Stand-in for Unity's engine (UnityEngine): MonoBehaviour's life cycle, coroutines, Invoke and message calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnableCalled;

        public bool useGUILayout = true;

        // The object became active in hierarchy (or the component was added to an active one).
        internal void Activated()
        {
            if (!awoken)
            {
                awoken = true;
                Messages.CallOwn(this, "Awake");
                if (destroyed) return;
            }
            if (enabledFlag && !onEnableCalled && gameObject.activeInHierarchy)
            {
                onEnableCalled = true;
                Messages.CallOwn(this, "OnEnable");
            }
        }

        internal void Deactivated()
        {
            if (onEnableCalled)
            {
                onEnableCalled = false;
                Messages.CallOwn(this, "OnDisable");
            }
            StopAllCoroutines();
        }

        internal override void EnabledChanged()
        {
            if (!awoken || destroyed || !gameObject.activeInHierarchy) return;
            if (enabledFlag && !onEnableCalled) { onEnableCalled = true; Messages.CallOwn(this, "OnEnable"); }
            else if (!enabledFlag && onEnableCalled) { onEnableCalled = false; Messages.CallOwn(this, "OnDisable"); }
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            if (onEnableCalled) { onEnableCalled = false; Messages.CallOwn(this, "OnDisable"); }
            StopAllCoroutines();
            CancelInvoke();
            if (awoken) Messages.CallOwn(this, "OnDestroy");
            base.DestroyNow();
        }

        // Gives each empty public or [SerializeField] GameObject/Component field of the game's own code
        // a blank prefab child holding that type, and each empty asset field a blank asset, as the prefab or scene
        // would have (bounded depth); as Unity's serialization does, an empty array or list field becomes empty and
        // a serializable record field a record.
        internal void FillBlankFields()
        {
            if (EngineHost.fillDepth >= 6) return;
            EngineHost.fillDepth++;
            try
            {
                for (Type t = GetType(); t != null && t.Assembly != typeof(MonoBehaviour).Assembly; t = t.BaseType)
                    FillFields(this, t, 0);
            }
            finally { EngineHost.fillDepth--; }
        }

        // Sounds, textures, materials ... that prefab content refers to: a blank asset (a list of them holds one).
        static bool IsAsset(Type t)
        {
            return typeof(Object).IsAssignableFrom(t) && !t.IsAbstract && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject);
        }

        static Object BlankAsset(Type t, string name)
        {
            Object asset = (Object)Object.New(t);
            asset.name = name;
            return asset;
        }

        void FillFields(object owner, Type t, int depth)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                Type ft = f.FieldType;
                if (!Serialized(f) || f.IsInitOnly) continue;
                object v = f.GetValue(owner);
                if (ft.IsArray && IsAsset(ft.GetElementType()))
                {
                    if (v != null && ((Array)v).Length > 0) continue;
                    Array one = Array.CreateInstance(ft.GetElementType(), 1);
                    one.SetValue(BlankAsset(ft.GetElementType(), f.Name), 0);
                    f.SetValue(owner, one);
                }
                else if (ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                {
                    if (v == null) f.SetValue(owner, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                }
                else if (IsAsset(ft))
                {
                    if ((Object)v == null) f.SetValue(owner, BlankAsset(ft, f.Name));
                }
                else if (ft == typeof(GameObject) || (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft != typeof(Component)))
                {
                    if ((Object)v != null) continue;
                    GameObject child = new GameObject(f.Name, true);
                    child.asset = gameObject.asset;
                    child.transform.Attach(transform);
                    f.SetValue(owner, ft == typeof(GameObject) ? child : ft == typeof(Transform) ? child.transform : (object)child.AddComponent(ft));
                }
                else if (depth < 2 && ft.IsClass && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false) && ft.Assembly != typeof(object).Assembly
                    && !typeof(Object).IsAssignableFrom(ft) && !typeof(Delegate).IsAssignableFrom(ft))
                {
                    if (v == null) f.SetValue(owner, v = Object.New(ft));
                    for (Type rt = ft; rt != null && rt != typeof(object); rt = rt.BaseType) FillFields(v, rt, depth + 1);
                }
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine) { return Start(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return Start((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }), methodName);
        }

        Coroutine Start(IEnumerator routine, string methodName)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine, methodName);
            EngineHost.coroutines.Add(c);
            c.Step(false);
            return c;
        }

        public void StopCoroutine(string methodName) { Stop(c => c.methodName == methodName); }
        public void StopCoroutine(IEnumerator routine) { Stop(c => c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { Stop(c => c == routine); }
        public void StopAllCoroutines() { Stop(c => true); }

        void Stop(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in EngineHost.coroutines)
                if (c.owner == this && which(c)) c.done = true;
        }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.invokes.Add(new Invocation { owner = this, methodName = methodName, due = Time.time + time, rate = repeatRate });
        }
        public void CancelInvoke() { EngineHost.invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { EngineHost.invokes.RemoveAll(i => i.owner == this && i.methodName == methodName); }
        public bool IsInvoking() { return EngineHost.invokes.Exists(i => i.owner == this); }
        public bool IsInvoking(string methodName) { return EngineHost.invokes.Exists(i => i.owner == this && i.methodName == methodName); }
    }

    class Invocation
    {
        public MonoBehaviour owner;
        public string methodName;
        public float due, rate;
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        object waitFor;
        int waitFrame;
        bool waitInEndPhase;
        float waitUntil;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            stack.Push(routine);
        }

        internal bool Ready(bool endPhase)
        {
            if (done) return false;
            if (waitFor is WaitForEndOfFrame) return endPhase && (waitFrame < Time.frameCount || !waitInEndPhase);
            if (endPhase || waitFrame >= Time.frameCount) return false;
            if (waitFor is WaitForSeconds) return Time.time >= waitUntil;
            if (waitFor is WWW) return ((WWW)waitFor).isDone;
            if (waitFor is Coroutine) return ((Coroutine)waitFor).done;
            return true;
        }

        // Runs the routine to its next yield; a yielded IEnumerator runs nested in place.
        internal void Step(bool endPhase)
        {
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); done = true; return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator) { stack.Push((IEnumerator)current); continue; }
                waitFor = current;
                waitFrame = Time.frameCount;
                waitInEndPhase = endPhase;
                if (current is WaitForSeconds) waitUntil = Time.time + ((WaitForSeconds)current).seconds;
                return;
            }
        }
    }

    // Finds and calls the methods Unity calls by name (private ones too), cached per type.
    static class Messages
    {
        static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

        static MethodInfo[] All(Type type, string name)
        {
            Dictionary<string, MethodInfo[]> byName;
            if (!cache.TryGetValue(type, out byName)) cache[type] = byName = new Dictionary<string, MethodInfo[]>();
            MethodInfo[] found;
            if (!byName.TryGetValue(name, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters) list.Add(m);
                }
                byName[name] = found = list.ToArray();
            }
            return found;
        }

        // A method taking the value (or one that takes none) as SendMessage chooses.
        internal static MethodInfo Find(Type type, string name, object value)
        {
            MethodInfo none = null;
            foreach (MethodInfo m in All(type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) { if (none == null) none = m; continue; }
                Type pt = ps[0].ParameterType;
                if (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value)) return m;
            }
            return none;
        }

        internal static void Call(MonoBehaviour mb, MethodInfo m, object value)
        {
            object result = Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
            if (result is IEnumerator && mb.gameObject.activeInHierarchy) mb.StartCoroutine((IEnumerator)result);
        }

        internal static void CallOwn(MonoBehaviour mb, string name)
        {
            foreach (MethodInfo m in All(mb.GetType(), name))
            {
                if (m.GetParameters().Length == 0) { Call(mb, m, null); return; }
            }
        }

        internal static object Invoke(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try { return m.Invoke(mb, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }
    }
}
