// Stand-in for Unity's UnityEngine.SceneManagement (not the engine): scenes are builders the host registers.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        /// <summary>
        /// Kept objects are included here; Unity moves them to a separate scene and leaves them
        /// out.
        /// </summary>
        public GameObject[] GetRootGameObjects() { return Engine.roots.ToArray(); }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string active = "";

        public static void Register(string name, Action build) { scenes[name] = build; }

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        public static void LoadScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (Engine.inFrame || Engine.scriptDepth > 0) Engine.pendingScene = name;
            else LoadNow(name);
        }

        internal static void LoadNow(string name)
        {
            foreach (GameObject g in Engine.roots.ToArray())
                if (!g.keep) Engine.DestroyNow(g);
            active = name;
            bool owned = Engine.BeginDefer();
            try { scenes[name](); }
            finally { Engine.EndDefer(owned); }
            Engine.FlushDestroys();
        }
    }
}
