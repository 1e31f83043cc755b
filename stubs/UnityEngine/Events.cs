// Stand-in for Unity's UnityEngine.Events (not the engine): UnityEvent with runtime listeners and persistent (prefab) calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        internal readonly List<PersistentCall> persistent = new List<PersistentCall>();
        readonly List<UnityAction> listeners = new List<UnityAction>();

        internal class PersistentCall
        {
            public Object target;
            public string method;
            public object[] args;
        }

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            Engine.Safe(() =>
            {
                foreach (PersistentCall p in persistent.ToArray())
                {
                    if (!p.target) continue;
                    MethodInfo m = Persistent(p.target.GetType(), p.method, p.args.Length);
                    if (m == null) throw new MissingMethodException(p.target.GetType().Name, p.method);
                    m.Invoke(p.target, Args(m, p.args));
                }
                foreach (UnityAction a in listeners.ToArray()) a();
            });
        }

        internal static MethodInfo Persistent(Type t, string name, int argc)
        {
            // Picks the first public instance method with this name and parameter count, whatever
            // its parameter types; a Unity persistent call also records its argument type and
            // matches the method by it.
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public))
                if (m.Name == name && m.GetParameters().Length == argc) return m;
            return null;
        }

        static object[] Args(MethodInfo m, object[] args)
        {
            ParameterInfo[] ps = m.GetParameters();
            object[] r = new object[args.Length];
            for (int i = 0; i < args.Length; i++) r[i] = Convert.ChangeType(args[i], ps[i].ParameterType);
            return r;
        }

        internal void CopyPersistentFrom(UnityEvent src, Func<Object, Object> map)
        {
            persistent.Clear();
            foreach (PersistentCall p in src.persistent)
                persistent.Add(new PersistentCall { target = map(p.target), method = p.method, args = p.args });
        }
    }
}
