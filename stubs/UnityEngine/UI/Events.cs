// Stand-in for the engine's UnityEvents: lists of runtime listeners called in order. Listeners added
// or removed during Invoke take effect from the next Invoke. Persistent (inspector) listeners do not
// exist here; scenes built in code add their handlers with AddListener.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> m_Calls = new List<Delegate>();

        internal void Add(Delegate call) { m_Calls.Add(call); }
        internal void Remove(Delegate call) { m_Calls.RemoveAll(d => d.Equals(call)); }

        // As in the engine, a listener whose target object has been destroyed is skipped.
        internal static bool Live(Delegate d) { Object o = d.Target as Object; return ReferenceEquals(o, null) || o != null; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke()
        {
            foreach (Delegate d in m_Calls.ToArray()) if (Live(d)) ((UnityAction)d)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in m_Calls.ToArray()) if (Live(d)) ((UnityAction<T0>)d)(arg0);
        }
    }
}
