// Stand-in for Unity's Object.Instantiate (not the engine): deep copy of a hierarchy with references into it remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Clone(Object original)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // Anything that is neither a GameObject nor a component, such as a ScriptableObject,
            // throws here, unlike Unity, whose Instantiate copies any Object.
            if (src == null) throw new ArgumentException("Instantiate: unsupported object " + original.GetType().Name);
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
            bool owned = Engine.BeginDefer();
            GameObject copy;
            try
            {
                List<Component> made = new List<Component>();
                copy = Build(src, map, made);
                copy.name = src.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
                foreach (Component c in made) Life.Added(c);
            }
            finally { Engine.EndDefer(owned); }
            return map[original];
        }

        static GameObject Build(GameObject src, Dictionary<Object, Object> map, List<Component> made)
        {
            GameObject g = new GameObject(src.name);
            g.tag = src.tag;
            g.active = src.active;
            map[src] = g;
            foreach (Component c in src.components)
            {
                if (c is Transform) { map[c] = g.transform; continue; }
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
                made.Add(n);
            }
            foreach (Transform t in src.transform.children)
                Build(t.go, map, made).transform.SetParent(g.transform, false);
            return g;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).SetEnabledRaw(b.enabled);
            if (from is Transform ft)
            {
                Transform tt = (Transform)to;
                tt.localPosition = ft.localPosition;
                tt.localScale = ft.localScale;
                tt.localEulerAngles = ft.localEulerAngles;
                if (ft is RectTransform fr) ((RectTransform)tt).sizeDelta = fr.sizeDelta;
                return;
            }
            // Every instance field is copied, including private and [NonSerialized] ones, unlike
            // Unity, which copies only serialized fields and leaves the rest at their defaults.
            for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && !typeof(UnityEvent).IsAssignableFrom(f.FieldType)) continue;
                    object v = f.GetValue(from);
                    if (typeof(UnityEvent).IsAssignableFrom(f.FieldType))
                    {
                        UnityEvent e = (UnityEvent)f.GetValue(to);
                        if (e == null || v == null) { if (!f.IsInitOnly) f.SetValue(to, v == null ? null : Activator.CreateInstance(v.GetType())); e = (UnityEvent)f.GetValue(to); }
                        if (e != null && v != null) e.CopyPersistentFrom((UnityEvent)v, o => Map(o, map));
                    }
                    else if (Copyable(f.FieldType)) f.SetValue(to, Value(v, map));
                }
        }

        static bool Copyable(Type t)
        {
            // Fields of any other class type, such as a [Serializable] class, keep whatever the
            // new component's constructor gave them, unlike Unity, which copies a serializable
            // class field into a new instance.
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsArray
                || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) || t == typeof(object);
        }

        static Object Map(Object o, Dictionary<Object, Object> map)
        {
            return !ReferenceEquals(o, null) && map.TryGetValue(o, out Object n) ? n : o;
        }

        static object Value(object v, Dictionary<Object, Object> map)
        {
            if (v is Object o) return Map(o, map);
            if (v is Array a)
            {
                Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Value(a.GetValue(i), map), i);
                return r;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList r = (IList)Activator.CreateInstance(v.GetType());
                foreach (object x in l) r.Add(Value(x, map));
                return r;
            }
            return v;
        }

        class ReferenceComparer : IEqualityComparer<Object>
        {
            internal static readonly ReferenceComparer Instance = new ReferenceComparer();
            public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
        }
    }
}
