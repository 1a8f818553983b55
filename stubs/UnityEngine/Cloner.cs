// Stand-in for the engine: the deep copy behind Instantiate. Like the engine's serialization it copies
// the public and [SerializeField] fields of the game's own components (arrays and List<T> element-wise),
// and all instance fields (except [NonSerialized]) of the stand-in's own types, so that renderer,
// collider and the like come along. References into the copied hierarchy are remapped to the copy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Dictionary<Type, FieldInfo[]> plans = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> structNeedsCopy = new Dictionary<Type, bool>();

        internal readonly Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        readonly Dictionary<object, object> visited = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
        readonly List<Component> sources = new List<Component>();

        // Copies a GameObject and its children, then fills the components' fields.
        internal GameObject CopyTree(GameObject src, Transform parentCopy)
        {
            GameObject root = CopyObject(src, parentCopy);
            foreach (Component s in sources)
            {
                Component d = (Component)map[s];
                if (s is Transform ts) { ((Transform)d).CopyLocal(ts); continue; }
                if (s is Behaviour bs) ((Behaviour)d).on = bs.on;
                CopyFields(s, d);
            }
            return root;
        }

        GameObject CopyObject(GameObject src, Transform parentCopy)
        {
            var go = new GameObject(src.name);
            if (src.transform is RectTransform) go.MakeRect();
            go.activeSelfField = src.activeSelfField;
            go.layer = src.layer;
            go.tag = src.tag;
            map[src] = go;
            if (parentCopy != null) { go.tr.parentTr = parentCopy; parentCopy.children.Add(go.tr); }
            foreach (Component c in src.components)
            {
                map[c] = c is Transform ? go.tr : go.AddRaw(c.GetType());
                sources.Add(c);
            }
            foreach (Transform child in src.transform.children) CopyObject(child.gameObject, go.tr);
            return go;
        }

        // Instantiate of a plain asset (a material, a texture): a field-wise copy.
        internal Object CloneAsset(Object original)
        {
            var copy = (Object)memberwiseClone.Invoke(original, null);
            map[original] = copy;
            copy.destroyed = false;
            copy.name = original.name + "(Clone)";
            CopyFields(original, copy);
            return copy;
        }

        void CopyFields(object src, object dst)
        {
            foreach (FieldInfo f in Plan(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src)));
        }

        object Copy(object v)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is MemberInfo) return v;
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (v is Delegate d) return Remap(d);
            if (t.IsValueType)
            {
                if (!NeedsCopy(t)) return v;
                foreach (FieldInfo f in Plan(t)) f.SetValue(v, Copy(f.GetValue(v)));   // v is already a boxed copy
                return v;
            }
            if (visited.TryGetValue(v, out object done)) return done;
            if (t.IsArray)
            {
                var a = (Array)((Array)v).Clone();
                visited[v] = a;
                Type e = t.GetElementType();
                if (a.Rank == 1 && !(e.IsPrimitive || e.IsEnum || e == typeof(string) || (e.IsValueType && !NeedsCopy(e))))
                    for (int i = 0; i < a.Length; i++) a.SetValue(Copy(a.GetValue(i)), i);
                return a;
            }
            if (!DeepClass(t)) return v;   // shared, as the engine would not serialize it
            object c = memberwiseClone.Invoke(v, null);
            visited[v] = c;
            CopyFields(v, c);
            return c;
        }

        Delegate Remap(Delegate d)
        {
            Delegate r = null;
            foreach (Delegate one in d.GetInvocationList())
            {
                Delegate x = one;
                if (one.Target is Object o && map.TryGetValue(o, out Object m))
                    x = Delegate.CreateDelegate(one.GetType(), m, one.Method);
                r = Delegate.Combine(r, x);
            }
            return r;
        }

        static bool IsBcl(Type t) { return t.Namespace != null && t.Namespace.StartsWith("System"); }

        // Classes copied by value: the stand-in's own, the generic collections, and the game's [Serializable] ones.
        static bool DeepClass(Type t)
        {
            if (t.Assembly == stubs) return true;
            if (IsBcl(t)) return t.IsGenericType && t.Namespace == "System.Collections.Generic";
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool NeedsCopy(Type t)
        {
            if (structNeedsCopy.TryGetValue(t, out bool b)) return b;
            structNeedsCopy[t] = false;
            bool need = false;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type ft = f.FieldType;
                if (ft.IsPrimitive || ft.IsEnum || ft.IsPointer || ft == typeof(IntPtr)) continue;
                if (!ft.IsValueType || NeedsCopy(ft)) { need = true; break; }
            }
            structNeedsCopy[t] = need;
            return need;
        }

        // The fields copied for a type: all of those declared by the stand-in or the base library,
        // the serialized ones of those declared by the game; the core bases keep their own bookkeeping.
        static FieldInfo[] Plan(Type type)
        {
            if (plans.TryGetValue(type, out FieldInfo[] p)) return p;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) break;
                bool all = t.Assembly == stubs || IsBcl(t);
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (all ? !f.IsDefined(typeof(NonSerializedAttribute), false) : IsSerialized(f)) list.Add(f);
            }
            FieldInfo[] r = list.ToArray();
            plans[type] = r;
            return r;
        }

        static bool IsSerialized(FieldInfo f)
        {
            return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType);
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Element(t.GetGenericArguments()[0]);
            if (t.Assembly == stubs) return true;
            if (IsBcl(t)) return false;
            return !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false);
        }

        // As the engine's serializer does for a new component of the game: its serialized events,
        // lists, arrays and [Serializable] objects start empty rather than null.
        internal static void InitSerialized(Component c)
        {
            if (c.GetType().Assembly == stubs) return;
            foreach (FieldInfo f in Plan(c.GetType()))
            {
                Type t = f.FieldType;
                if (f.GetValue(c) != null || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType) continue;
                if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.GetConstructor(Type.EmptyTypes) != null) f.SetValue(c, Activator.CreateInstance(t));
            }
        }

        static bool Element(Type e)
        {
            return !e.IsArray && !(e.IsGenericType && e.GetGenericTypeDefinition() == typeof(List<>)) && Serializable(e);
        }
    }
}
