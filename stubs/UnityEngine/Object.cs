// Stand-in for Unity's UnityEngine.Object (not the engine): names, fake null, Destroy, Find, Instantiate.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        internal bool destroyed;

        public virtual string name { get { return _name; } set { _name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

        public override bool Equals(object other) { return other == null ? this == null : other is Object o && this == o; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object o) { Engine.QueueDestroy(o); }

        public static void DestroyImmediate(Object o) { Engine.DestroyNow(o); }

        public static void DontDestroyOnLoad(Object o)
        {
            // Walks up to the root and marks it, so a child keeps its whole hierarchy; Unity
            // applies this only to root objects and warns for a child.
            Transform t = (o as GameObject ?? (o as Component)?.gameObject)?.transform;
            while (t != null && t.parentT != null) t = t.parentT;
            if (t != null) t.go.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject g in Engine.SceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                foreach (Component c in g.components)
                    if (c is T t && (!(c is Behaviour b) || b.enabled)) return t;
            }
            return null;
        }

        public static Object Instantiate(Object original) { return Cloner.Clone(original); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original); }
    }
}
