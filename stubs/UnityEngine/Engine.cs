// Stand-in for Unity's player loop (not the engine): frames, life cycle, coroutines, invokes, tweens, destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances time by exactly this step, unlike Unity, whose frame time varies
        /// with how long each frame really takes.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");

        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static List<Component> pending;
        internal static int frameCount;
        internal static bool inFrame;
        internal static int scriptDepth;
        internal static string pendingScene;
        static readonly List<Object> toDestroy = new List<Object>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();
        static readonly List<KeyValuePair<Object, Func<float, bool>>> tweens = new List<KeyValuePair<Object, Func<float, bool>>>();
        static readonly List<KeyValuePair<int, Action>> answers = new List<KeyValuePair<int, Action>>();

        class InvokeCall
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;
            public bool done;
        }

        public static void Frame()
        {
            inFrame = true;
            frameCount++;
            Time.Advance(FrameTime);
            Input.BeginFrame();
            try
            {
                bool any = true;
                while (any)
                {
                    any = false;
                    foreach (Component c in components.ToArray())
                        if (!c.destroyed && c.awoken && c.onEnabled && !c.started)
                        {
                            c.started = any = true;
                            Life.Call(c, "Start");
                        }
                }
                // Only Update is called here; Unity also calls FixedUpdate and LateUpdate, which
                // this loop never calls.
                foreach (Component c in components.ToArray())
                    if (!c.destroyed && c.started && c.onEnabled) Life.Call(c, "Update");
                foreach (InvokeCall i in invokes.ToArray())
                {
                    if (i.done || i.due > Time.now + 1e-6) continue;
                    if (i.rate > 0) i.due += i.rate;
                    else i.done = true;
                    if (i.owner) Life.Call(i.owner, i.method, true);
                }
                invokes.RemoveAll(i => i.done || !i.owner);
                foreach (Coroutine c in coroutines.ToArray())
                    if (c.Due()) c.Step();
                coroutines.RemoveAll(c => c.done);
                foreach (var t in tweens.ToArray())
                {
                    if (!t.Key) { tweens.Remove(t); continue; }
                    bool end = true;
                    Safe(() => end = t.Value(Time.deltaTime));
                    if (end) tweens.Remove(t);
                }
                foreach (var a in answers.ToArray())
                    if (a.Key <= frameCount) { answers.Remove(a); Safe(a.Value); }
                FlushDestroys();
            }
            finally
            {
                Input.EndFrame();
                inFrame = false;
            }
            if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                SceneManagement.SceneManager.LoadNow(s);
            }
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds * 60 - 1e-4);
            for (int i = 0; i < n; i++) Frame();
        }

        public static void Reset()
        {
            for (int n = 0; n < 10 && roots.Count > 0; n++)
                foreach (GameObject g in roots.ToArray()) DestroyNow(g);
            roots.Clear();
            components.Clear();
            toDestroy.Clear();
            coroutines.Clear();
            invokes.Clear();
            tweens.Clear();
            answers.Clear();
            pending = null;
            pendingScene = null;
            inFrame = false;
            scriptDepth = 0;
            frameCount = 0;
            PlayerPrefs.DeleteAll();
            Application.hasQuit = false;
            Time.ResetClock();
            Input.ResetState();
            EventSystems.EventSystem.current.SetSelectedGameObject(null);
            SceneManagement.SceneManager.active = "";
        }

        public static void AddTween(Object owner, Func<float, bool> step)
        {
            tweens.Add(new KeyValuePair<Object, Func<float, bool>>(owner, step));
        }

        // A plug-in's answer that comes later (the sign-in dialog): runs after that many frames,
        // whatever the time scale.
        public static void After(int frames, Action answer)
        {
            answers.Add(new KeyValuePair<int, Action>(frameCount + frames, answer));
        }

        internal static bool Safe(Action a)
        {
            scriptDepth++;
            try { a(); return true; }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Debug.LogException(e);
                return false;
            }
            finally { scriptDepth--; }
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject g in roots)
                foreach (GameObject x in Below(g.transform)) yield return x;
        }

        static IEnumerable<GameObject> Below(Transform t)
        {
            yield return t.go;
            foreach (Transform c in t.children)
                foreach (GameObject x in Below(c)) yield return x;
        }

        static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.go);
            foreach (Transform c in t.children) Collect(c, all);
        }

        internal static bool BeginDefer()
        {
            if (pending != null) return false;
            pending = new List<Component>();
            return true;
        }

        internal static void EndDefer(bool owned)
        {
            if (!owned) return;
            List<Component> list = pending;
            pending = null;
            foreach (Component c in list) c.pendingLife = false;
            foreach (Component c in list) Life.Wake(c);
        }

        internal static void QueueDestroy(Object o)
        {
            if (o) toDestroy.Add(o);
        }

        internal static void FlushDestroys()
        {
            while (toDestroy.Count > 0)
            {
                Object[] list = toDestroy.ToArray();
                toDestroy.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            GameObject g = o as GameObject;
            if (g != null)
            {
                if (g.inScene && g.activeInHierarchy) Life.Deactivate(g, g);
                List<GameObject> all = new List<GameObject>();
                Collect(g.transform, all);
                if (g.inScene)
                    foreach (GameObject x in all)
                        foreach (Component c in x.components.ToArray())
                            if (c.awoken && !c.destroyed) { c.awoken = false; Life.Call(c, "OnDestroy"); }
                Transform p = g.transform.parentT;
                if (p != null) p.children.Remove(g.transform);
                roots.Remove(g);
                foreach (GameObject x in all)
                {
                    x.destroyed = true;
                    foreach (Component c in x.components) Ended(c);
                }
                components.RemoveAll(c => c.destroyed);
                return;
            }
            Component comp = o as Component;
            if (comp is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            if (comp != null)
            {
                if (comp.onEnabled) { comp.onEnabled = false; Life.Call(comp, "OnDisable"); }
                if (comp.awoken) { comp.awoken = false; Life.Call(comp, "OnDestroy"); }
                comp.go.components.Remove(comp);
                Ended(comp);
                components.Remove(comp);
                return;
            }
            o.destroyed = true;
        }

        static void Ended(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour m)
            {
                StopCoroutines(m);
                CancelInvoke(m, null);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner?.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(owner, routine);
            coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour m)
        {
            foreach (Coroutine c in coroutines)
                if (c.owner == (object)m) c.done = true;
        }

        internal static void AddInvoke(MonoBehaviour m, string method, float time, float rate)
        {
            invokes.Add(new InvokeCall { owner = m, method = method, due = Time.now + time, rate = rate });
        }

        internal static void CancelInvoke(MonoBehaviour m, string method)
        {
            foreach (InvokeCall i in invokes)
                if (i.owner == (object)m && (method == null || i.method == method)) i.done = true;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        int wakeFrame;
        double wakeTime;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Due()
        {
            if (done) return false;
            if (!owner) { done = true; return false; }
            if (waitFor != null) return waitFor.done;
            return Engine.frameCount >= wakeFrame && Time.now >= wakeTime - 1e-6;
        }

        internal void Step()
        {
            waitFor = null;
            while (!done)
            {
                bool more = false;
                object y = null;
                IEnumerator top = stack.Peek();
                if (!Engine.Safe(() => { more = top.MoveNext(); y = more ? top.Current : null; })) done = true;
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { done = true; return; }
                    continue;
                }
                if (y is IEnumerator inner) { stack.Push(inner); continue; }
                wakeFrame = Engine.frameCount + 1;
                // WaitForFixedUpdate, like any yielded value other than WaitForSeconds, a
                // Coroutine or an enumerator, resumes the routine on the next frame here, unlike
                // Unity, which resumes it after the next physics step.
                wakeTime = y is WaitForSeconds w ? Time.now + w.seconds : 0;
                if (y is Coroutine c) waitFor = c;
                return;
            }
        }
    }

    static class Life
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo Find(Type type, string name)
        {
            var key = (type, name);
            MethodInfo m;
            if (cache.TryGetValue(key, out m)) return m;
            for (Type t = type; t != null && m == null && t != typeof(Component); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            cache[key] = m;
            return m;
        }

        internal static void Call(Component c, string name, bool report = false)
        {
            MethodInfo m = Find(c.GetType(), name);
            // A Start declared to return IEnumerator is invoked here, but the enumerator it
            // returns is dropped, so its body never runs; Unity runs such a Start as a coroutine.
            if (m != null) Engine.Safe(() => m.Invoke(c, null));
            else if (report) Debug.LogError("Trying to Invoke method: " + c.GetType().Name + "." + name + " couldn't be called.");
        }

        internal static void Added(Component c)
        {
            if (!c.go.inScene) return;
            if (Engine.pending != null) { c.pendingLife = true; Engine.pending.Add(c); }
            else Wake(c);
        }

        internal static void Wake(Component c)
        {
            if (c.destroyed || c.pendingLife || !c.go.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake"); }
            if (!c.destroyed && c.awoken && c.IsEnabled && !c.onEnabled && c.go.activeInHierarchy)
            {
                c.onEnabled = true;
                Call(c, "OnEnable");
            }
        }

        static void Subtree(GameObject g, GameObject top, List<Component> list)
        {
            if (g != top && !g.active) return;
            list.AddRange(g.components);
            foreach (Transform t in g.transform.children.ToArray()) Subtree(t.go, top, list);
        }

        internal static void ActivityChanged(GameObject g, bool before)
        {
            if (!g.inScene || before == g.activeInHierarchy) return;
            if (before) { Deactivate(g, g); return; }
            List<Component> list = new List<Component>();
            Subtree(g, g, list);
            foreach (Component c in list) Wake(c);
        }

        internal static void Deactivate(GameObject g, GameObject top)
        {
            List<Component> list = new List<Component>();
            Subtree(g, top, list);
            foreach (Component c in list)
            {
                if (c.onEnabled && !c.destroyed) { c.onEnabled = false; Call(c, "OnDisable"); }
                if (c is MonoBehaviour m) Engine.StopCoroutines(m);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.go == null || !b.go.inScene || b.pendingLife || b.destroyed) return;
            if (b.enabled) Wake(b);
            else if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
        }
    }
}
