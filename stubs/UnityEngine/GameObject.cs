// Stand-in for Unity's UnityEngine.GameObject (not the engine): components, activity, tags, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, keep, inScene;
        RectTransform _transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            inScene = !Prefab.Building;
            // Every object gets a RectTransform here, while a new GameObject in Unity gets a plain
            // Transform.
            _transform = new RectTransform();
            Attach(_transform);
            if (inScene) Engine.roots.Add(this);
        }

        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = _transform; t != null; t = t.parentT)
                    if (!t.go.active) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value || destroyed) return;
            bool before = activeInHierarchy;
            active = value;
            Life.ActivityChanged(this, before);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T t = GetComponent<T>();
            if (t != null) return t;
            foreach (Transform c in _transform.children)
            {
                t = c.go.GetComponentInChildren<T>();
                if (t != null) return t;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new() { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            Life.Added(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (inScene && !(c is Transform)) Engine.components.Add(c);
        }

        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in Engine.SceneObjects())
                if (g.activeInHierarchy && g.MatchesPath(parts, rooted)) return g;
            return null;
        }

        bool MatchesPath(string[] parts, bool rooted)
        {
            Transform t = _transform;
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parentT)
                if (t == null || t.go.name != parts[i]) return false;
            return !rooted || t == null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            // An unknown tag just gives an empty array here; Unity throws when the tag is not
            // defined in the project's tag list.
            foreach (GameObject g in Engine.SceneObjects())
                if (g.tag == tag && g.activeInHierarchy) found.Add(g);
            return found.ToArray();
        }
    }
}
