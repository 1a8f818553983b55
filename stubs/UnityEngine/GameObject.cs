// Stand-in for the engine: GameObject — active state through the parents, layer, tag, the component
// list (a Transform first), Find by name or path, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Transform tr;
        internal bool activeSelfField = true;
        internal bool persistent;   // DontDestroyOnLoad; what counts is the flag of the root

        /// <summary>
        /// Any int is stored here; Unity accepts only layers 0 to 31 and logs an error for any
        /// other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is stored here, unlike Unity, which throws when the tag is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tr = new Transform { go = this };
            this.components.Add(tr);
            EngineLoop.objects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// The Transform is still returned after the object is destroyed; Unity throws a
        /// MissingReferenceException when a destroyed GameObject is used this way.
        /// </summary>
        public Transform transform { get { return tr; } }

        public bool activeSelf { get { return activeSelfField; } }
        public bool activeInHierarchy
        {
            get { return activeSelfField && !destroyed && (tr.parentTr == null || tr.parentTr.go.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            if (was != activeInHierarchy) RefreshTree();
        }

        // Runs Awake/OnEnable or OnDisable on this object and the children that follow its state.
        internal void RefreshTree()
        {
            foreach (Component c in components.ToArray()) c.Refresh();
            foreach (Transform ch in tr.children.ToArray()) if (ch.go.activeSelfField) ch.go.RefreshTree();
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return MakeRect();
            if (type == typeof(Transform)) return tr;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1 })
                    if (req != null && GetComponent(req) == null) AddComponent(req);
            Component c = AddRaw(type);
            Cloner.InitSerialized(c);
            if (activeInHierarchy) c.Refresh();
            return c;
        }

        // Adds a component without calling it (Instantiate fills its fields first).
        internal Component AddRaw(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (Component.Messages.HasAny(type)) EngineLoop.behaviours.Add(c);
            return c;
        }

        // Swaps the Transform for a RectTransform in the same place of the hierarchy.
        internal RectTransform MakeRect()
        {
            if (tr is RectTransform r) return r;
            Transform old = tr;
            var rt = new RectTransform { go = this, parentTr = old.parentTr };
            rt.CopyLocal(old);
            if (old.parentTr != null) old.parentTr.children[old.parentTr.children.IndexOf(old)] = rt;
            foreach (Transform ch in old.children) { ch.parentTr = rt; rt.children.Add(ch); }
            old.children.Clear();
            old.destroyed = true;
            components[0] = tr = rt;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>(1);
            if (includeInactive || activeInHierarchy) Walk(this, includeInactive, r, true);
            return r.Count > 0 ? r[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var r = new List<T>();
            GetComponentsInChildren(includeInactive, r);
            return r.ToArray();
        }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            if (includeInactive || activeInHierarchy) Walk(this, includeInactive, result, false);
        }
        static void Walk<T>(GameObject g, bool inactive, List<T> r, bool one)
        {
            foreach (Component c in g.components)
                if (c is T t) { r.Add(t); if (one) return; }
            foreach (Transform ch in g.tr.children)
            {
                if (inactive || ch.go.activeSelfField) Walk(ch.go, inactive, r, one);
                if (one && r.Count > 0) return;
            }
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = tr; t != null; t = t.parentTr)
            {
                T c = t.go.activeInHierarchy ? t.go.GetComponent<T>() : default;
                if (c != null) return c;
            }
            return default;
        }

        // Calls the named method on every MonoBehaviour of the object, passing the value if it takes one.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) c.Send(methodName, value);
        }

        // An active object by name, or by path "a/b" ("/a/b": a is a root).
        public static GameObject Find(string name)
        {
            bool rootOnly = name.StartsWith("/");
            string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (GameObject go in EngineLoop.objects)
            {
                if (go.destroyed || go.name != parts[0] || (rootOnly && go.tr.parentTr != null) || !go.activeInHierarchy) continue;
                if (parts.Length == 1) return go;
                Transform t = go.tr.Find(parts[1]);
                if (t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        // Destroys the object and its children: OnDisable, then OnDestroy, then gone from its parent.
        internal override void DestroyNow()
        {
            if (destroyed) return;
            var tree = new List<GameObject>();
            Collect(tree);
            foreach (GameObject g in tree) foreach (Component c in g.components.ToArray()) c.Shutdown();
            foreach (GameObject g in tree) foreach (Component c in g.components.ToArray()) c.CallOnDestroy();
            foreach (GameObject g in tree)
            {
                g.destroyed = true;
                foreach (Component c in g.components) c.destroyed = true;
            }
            if (tr.parentTr != null) tr.parentTr.children.Remove(tr);
        }
        void Collect(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform ch in tr.children) ch.go.Collect(list);
        }
    }
}
