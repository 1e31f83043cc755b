// Stand-in for Unity's UnityEngine.Resources, Sprite and AudioClip (not the engine): X.json prefabs and X.png sprites, loaded once.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load<Object>(path); }

        public static T Load<T>(string path) where T : Object
        {
            path = path.Replace('\\', '/').Trim('/');
            bool wantsPrefab = typeof(T).IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(typeof(T));
            if (wantsPrefab && File.Exists(Full(path + ".json")))
            {
                GameObject g = (GameObject)Cached(path + ".json");
                return g as T ?? (T)(object)g.GetComponent<T>();
            }
            if (typeof(T).IsAssignableFrom(typeof(Sprite)) && File.Exists(Full(path + ".png"))) return (T)Cached(path + ".png");
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            path = path.Replace('\\', '/').Trim('/');
            string dir = Full(path);
            List<T> found = new List<T>();
            if (!Directory.Exists(dir)) return found.ToArray();
            foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                string rel = Path.GetRelativePath(Engine.ResourcesRoot, f).Replace('\\', '/');
                string ext = Path.GetExtension(rel);
                if (ext != ".json" && ext != ".png") continue;
                T t = Load<T>(rel.Substring(0, rel.Length - ext.Length));
                if (t != null && !found.Contains(t)) found.Add(t);
            }
            found.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
            return found.ToArray();
        }

        static string Full(string rel) { return Path.Combine(Engine.ResourcesRoot, rel); }

        static Object Cached(string file)
        {
            Object o;
            if (cache.TryGetValue(file, out o)) return o;
            // Any .png becomes a Sprite that holds only its file name; Unity loads the image data
            // and gives a Sprite only when the texture is imported as one.
            if (file.EndsWith(".png")) o = new Sprite { name = Path.GetFileNameWithoutExtension(file) };
            else o = Prefab.Load(file, Full(file), g => cache[file] = g);
            cache[file] = o;
            return o;
        }
    }
}
