// Stand-in for the engine: Object, the base of every engine object (name, destroyed-is-null,
// Destroy, DontDestroyOnLoad, Instantiate as a deep copy, FindObjectsOfType).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string objName = "";
        internal bool destroyed;

        /// <summary>
        /// The name stays readable and settable after destruction in this stub, whereas Unity
        /// throws a MissingReferenceException for a destroyed object.
        /// </summary>
        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() { return objName; }
        internal virtual void SetName(string value) { objName = value; }

        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b)
        {
            if (ReferenceEquals(a, b)) return true;
            if (ReferenceEquals(a, null)) return b.destroyed;
            if (ReferenceEquals(b, null)) return a.destroyed;
            return false;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        // ---- destruction ----
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (obj == null) return;
            EngineLoop.destroys.Add(new KeyValuePair<Object, double>(obj, Time.timeD + t));
        }
        public static void DestroyImmediate(Object obj) { if (obj != null) obj.DestroyNow(); }
        internal virtual void DestroyNow() { destroyed = true; }

        // Marks the root of the object's hierarchy as surviving scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.persistent = true;
        }

        // ---- finding ----
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
        {
            var r = new List<T>();
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (go.destroyed || !(includeInactive || go.activeInHierarchy)) continue;
                if (go is T g) r.Add(g);
                foreach (Component c in go.components) if (c is T t) r.Add(t);
            }
            return r.ToArray();
        }
        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        // ---- instantiation ----
        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, null, true, false, default, default);
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Instantiate(original, parent, false);
        }
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Clone(original, parent, worldPositionStays, false, default, default);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, null, false, true, position, rotation);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Clone(original, parent, false, true, position, rotation);
        }

        static Object Clone(Object original, Transform parent, bool stays, bool place, Vector3 pos, Quaternion rot)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            var cloner = new Cloner();
            if (src == null) return cloner.CloneAsset(original);

            GameObject copy = cloner.CopyTree(src, null);
            copy.name = src.name + "(Clone)";
            Transform t = copy.transform, st = src.transform;
            if (place)
            {
                if (parent != null) t.SetParent(parent, false);
                t.position = pos;
                t.rotation = rot;
            }
            else if (parent != null && !stays)
                t.SetParent(parent, false);
            else
            {
                // the copy takes the original's pose in the world, then keeps it under the parent
                t.position = st.position;
                t.rotation = st.rotation;
                if (parent != null) t.SetParent(parent, true);
            }
            if (copy.activeInHierarchy) copy.RefreshTree();
            return original is GameObject ? copy : cloner.map[original];
        }
    }
}
