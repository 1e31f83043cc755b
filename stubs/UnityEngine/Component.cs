// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour (not the engine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awoken, onEnabled, started, pendingLife;

        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.transform; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }

        internal virtual bool IsEnabled { get { return true; } }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Life.EnabledChanged(this);
            }
        }

        internal override bool IsEnabled { get { return _enabled; } }

        internal void SetEnabledRaw(bool v) { _enabled = v; }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
        /// <summary>
        /// A repeat rate of zero or less runs the method once here, unlike Unity, which throws for
        /// so small a rate.
        /// </summary>
        public void InvokeRepeating(string method, float time, float repeatRate) { Engine.AddInvoke(this, method, time, repeatRate); }
        public void CancelInvoke(string method) { Engine.CancelInvoke(this, method); }
        public static void print(object message) { Debug.Log(message); }
    }
}
