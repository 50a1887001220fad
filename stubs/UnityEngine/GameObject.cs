// Stand-in for Unity's engine (UnityEngine): GameObject, with its components, activation and messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        readonly Transform trans;
        internal bool keepOnLoad;
        // A blank prefab stands for prefab or scene content: GetComponent<T>() adds a missing T.
        internal bool blank;
        // An asset (a loaded prefab) is outside the scene: never active in hierarchy.
        internal bool asset;
        // Part of a prefab asset (what Resources.Load gives), not of the scene.
        internal bool IsAsset { get { return trans.root.gameObject.asset; } }
        bool dying;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components) AddComponent(t);
        }

        internal GameObject(string name, bool blank)
        {
            this.name = name;
            this.blank = blank;
            trans = new Transform();
            trans.gameObject = this;
            this.components.Add(trans);
            EngineHost.Register(this);
            activeSelf = true;
        }

        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; }
        public bool activeInHierarchy
        {
            get { return !asset && !dying && !destroyed && activeSelf && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); }
        }
        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return trans; } }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was && !value) Deactivate();
            else if (!was && activeInHierarchy) Activate();
        }

        // Awake (first time) and OnEnable on the subtree that just became active.
        internal void Activate()
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed && activeInHierarchy) mb.Activated();
            }
            foreach (Transform child in trans.children.ToArray())
                if (child.gameObject.activeSelf && activeInHierarchy) child.gameObject.Activate();
        }

        internal void Deactivate()
        {
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.destroyed) mb.Deactivated();
            }
            foreach (Transform child in trans.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.Deactivate();
        }

        internal override void DestroyNow()
        {
            if (destroyed || dying) return;
            if (activeInHierarchy) Deactivate();
            dying = true;
            foreach (Transform child in trans.children.ToArray()) child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray()) if (c != trans) c.DestroyNow();
            trans.Attach(null);
            trans.destroyed = true;
            destroyed = true;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponentNoAdd(r.type) == null) AddComponent(r.type);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            EngineHost.Register(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                if (blank) mb.FillBlankFields();
                if (activeInHierarchy) mb.Activated();
            }
            return c;
        }

        Component GetComponentNoAdd(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        static bool CanAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !type.ContainsGenericParameters
                && type != typeof(Transform) && type != typeof(Component);
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public Component GetComponent(Type type)
        {
            Component c = GetComponentNoAdd(type);
            if (c == null && blank && !destroyed && CanAdd(type) && !EngineHost.NeverOnBlanks.Contains(type)) c = AddComponent(type);
            return c;
        }

        public T[] GetComponents<T>() where T : Component
        {
            return components.FindAll(c => c is T && !c.destroyed).ConvertAll(c => (T)c).ToArray();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            List<Component> found = new List<Component>();
            Collect(typeof(T), false, found);
            if (found.Count > 0) return (T)found[0];
            return blank && !destroyed && CanAdd(typeof(T)) && !EngineHost.NeverOnBlanks.Contains(typeof(T)) ? (T)AddComponent(typeof(T)) : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
        {
            return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive));
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            Collect(type, includeInactive, found);
            return found.ToArray();
        }

        void Collect(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            foreach (Transform child in trans.children) child.gameObject.Collect(type, includeInactive, found);
        }

        // Finds an active object by name, or by path ("a/b", "/root/child").
        public static GameObject Find(string name)
        {
            string[] parts = name.Split(new[] { '/' }, 2);
            bool rooted = name.StartsWith("/");
            if (rooted) parts = name.Substring(1).Split(new[] { '/' }, 2);
            foreach (GameObject go in EngineHost.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != parts[0] || (rooted && go.transform.parent != null)) continue;
                if (parts.Length == 1) return go;
                Transform t = go.transform.Find(parts[1]);
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Send(methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool any = false;
            for (Transform t = trans; t != null; t = t.parent) any |= t.gameObject.Send(methodName, value);
            if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Calls the method on every MonoBehaviour of this active object, as Unity's messages do.
        internal bool Send(string methodName, object value)
        {
            if (!activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.destroyed) continue;
                MethodInfo m = Messages.Find(mb.GetType(), methodName, value);
                if (m == null) continue;
                any = true;
                Messages.Call(mb, m, value);
            }
            return any;
        }

        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
    }
}
