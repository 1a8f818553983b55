// Stand-in for the engine: Component and Behaviour, and the life cycle the loop runs on every component
// that declares the messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy), found
// by name, private ones too, as the engine does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, started, live;   // Awake done, Start done, between OnEnable and OnDisable

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tr; } }
        internal override string GetName() { return go != null ? go.name : base.GetName(); }
        internal override void SetName(string value) { if (go != null) go.name = value; else base.SetName(value); }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return go.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { go.GetComponentsInChildren(includeInactive, result); }
        public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

        internal virtual bool IsEnabled { get { return true; } }

        // Brings the component in line with its object: Awake once active, then OnEnable or OnDisable.
        internal void Refresh()
        {
            if (destroyed) return;
            if (Messages.HasAny(GetType()))
            {
                if (!awoken && go.activeInHierarchy)
                {
                    awoken = true;
                    Send("Awake");
                    if (destroyed) return;
                }
                bool should = IsEnabled && go.activeInHierarchy;
                if (should && !live) { live = true; Send("OnEnable"); }
                else if (!should && live) { live = false; Send("OnDisable"); }
            }
            if (!go.activeInHierarchy && this is MonoBehaviour mb) EngineLoop.StopCoroutines(mb);
        }

        internal void Shutdown()
        {
            if (live) { live = false; Send("OnDisable"); }
            if (this is MonoBehaviour mb) { EngineLoop.StopCoroutines(mb); EngineLoop.invokes.RemoveAll(i => i.owner == mb); }
        }
        internal void CallOnDestroy() { if (awoken && !destroyed) Send("OnDestroy"); }

        internal override void DestroyNow()
        {
            // Destroying a Transform is silently ignored here; the engine logs an error and keeps
            // it.
            if (destroyed || this is Transform) return;
            Shutdown();
            CallOnDestroy();
            destroyed = true;
            go.components.Remove(this);
        }

        // Calls a message or named method; an exception is reported and the loop goes on, as in the engine.
        internal object Send(string message, object arg = null)
        {
            Messages.Entry m = Messages.Get(GetType(), message);
            if (m.method == null) return null;
            try { return m.method.Invoke(this, m.args == 1 ? new[] { arg } : null); }
            catch (TargetInvocationException e) { EngineLoop.Report(e.InnerException ?? e); return null; }
        }

        internal static class Messages
        {
            internal struct Entry { internal MethodInfo method; internal int args; }
            static readonly Dictionary<(Type, string), Entry> cache = new Dictionary<(Type, string), Entry>();
            static readonly Dictionary<Type, bool> hasAny = new Dictionary<Type, bool>();
            static readonly string[] lifecycle = { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "OnDisable", "OnDestroy" };

            // The most derived method of that name with at most one parameter, any visibility.
            internal static Entry Get(Type type, string name)
            {
                if (cache.TryGetValue((type, name), out Entry e)) return e;
                for (Type t = type; e.method == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        int n = m.GetParameters().Length;
                        if (m.Name == name && !m.IsGenericMethodDefinition && n <= 1 && (e.method == null || n < e.args))
                            e = new Entry { method = m, args = n };
                    }
                cache[(type, name)] = e;
                return e;
            }

            internal static bool HasAny(Type type)
            {
                if (!hasAny.TryGetValue(type, out bool b))
                    hasAny[type] = b = Array.Exists(lifecycle, n => Get(type, n).method != null);
                return b;
            }
        }
    }

    public class Behaviour : Component
    {
        internal bool on = true;
        public bool enabled { get { return on; } set { if (on == value) return; on = value; Refresh(); } }
        public bool isActiveAndEnabled { get { return on && go.activeInHierarchy; } }
        internal override bool IsEnabled { get { return on; } }
    }
}
