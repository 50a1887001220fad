// Stand-in for Unity's engine (UnityEngine.Events): UnityEvent and UnityEvent<T0>, lists of listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        [NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    public abstract class UnityEvent<T0>
    {
        [NonSerialized] readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        // The calls a scene or prefab file holds: copied with the event, their targets remapped into the clone.
        List<UnityAction<T0>> persistent = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void AddPersistentListener(UnityAction<T0> call) { persistent.Add(call); }
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> a in persistent.ToArray()) a(arg0);
            foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0);
        }
    }
}
