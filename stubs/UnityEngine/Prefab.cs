// Stand-in for Unity's prefab assets (not the engine): builds a hierarchy from Resources/X.json, outside the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Prefab
    {
        static int building;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static bool Building { get { return building > 0; } }

        internal static GameObject Load(string name, string file, Action<GameObject> built)
        {
            using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
            building++;
            try
            {
                List<KeyValuePair<Component, JsonElement>> comps = new List<KeyValuePair<Component, JsonElement>>();
                GameObject root = Node(doc.RootElement, null, comps);
                built(root);
                foreach (var pair in comps) Fields(pair.Key, pair.Value, root, name);
                return root;
            }
            finally { building--; }
        }

        static GameObject Node(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> comps)
        {
            GameObject g = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : "New Game Object");
            if (parent != null) g.transform.SetParent(parent, false);
            foreach (JsonProperty p in e.EnumerateObject())
                switch (p.Name)
                {
                    case "name": case "components": case "children": break;
                    case "active": g.active = p.Value.GetBoolean(); break;
                    case "tag": g.tag = p.Value.GetString(); break;
                    case "localPosition": g.transform.localPosition = (Vector3)Plain(p.Value, typeof(Vector3)); break;
                    case "localScale": g.transform.localScale = (Vector3)Plain(p.Value, typeof(Vector3)); break;
                    case "sizeDelta": ((RectTransform)g.transform).sizeDelta = (Vector2)Plain(p.Value, typeof(Vector2)); break;
                    default: throw new FormatException("prefab object " + g.name + ": unknown key " + p.Name);
                }
            if (e.TryGetProperty("components", out JsonElement cs))
                foreach (JsonElement c in cs.EnumerateArray())
                    comps.Add(new KeyValuePair<Component, JsonElement>(g.AddComponent(TypeOf(c.GetProperty("type").GetString())), c));
            if (e.TryGetProperty("children", out JsonElement ch))
                foreach (JsonElement c in ch.EnumerateArray()) Node(c, g.transform, comps);
            return g;
        }

        internal static Type TypeOf(string name)
        {
            Type t;
            if (types.TryGetValue(name, out t)) return t;
            try { Assembly.Load("Game"); } catch (Exception) { }
            // Components are found by short class name, taking the first non-abstract Component
            // subclass in any loaded assembly; Unity prefabs refer to their scripts by asset
            // reference instead.
            t = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException x) { return x.Types.Where(y => y != null).ToArray(); } })
                .FirstOrDefault(x => x.Name == name && typeof(Component).IsAssignableFrom(x) && !x.IsAbstract);
            if (t == null) throw new FormatException("prefab: no component type " + name);
            return types[name] = t;
        }

        static void Fields(Component c, JsonElement e, GameObject root, string file)
        {
            foreach (JsonProperty p in e.EnumerateObject())
            {
                if (p.Name == "type") continue;
                if (p.Name == "onClick" && c is UI.Button b)
                {
                    foreach (JsonElement call in p.Value.EnumerateArray()) b.onClick.persistent.Add(Call(call.GetString(), root));
                    continue;
                }
                Type ct = c.GetType();
                FieldInfo f = ct.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public);
                PropertyInfo pr = f == null ? ct.GetProperty(p.Name, BindingFlags.Instance | BindingFlags.Public) : null;
                // A key with no matching public field or writable public property throws, and
                // properties are set as well; Unity serializes fields only, including private ones
                // marked SerializeField, and ignores saved data it cannot match.
                if (f == null && (pr == null || !pr.CanWrite)) throw new FormatException(file + ": " + ct.Name + " has no field " + p.Name);
                Type ft = f != null ? f.FieldType : pr.PropertyType;
                object v = Value(p.Value, ft, root);
                if (f != null) f.SetValue(c, v);
                else pr.SetValue(c, v);
            }
        }

        static UnityEvent.PersistentCall Call(string s, GameObject root)
        {
            int dot = s.IndexOf('.'), open = s.IndexOf('(');
            string type = s.Substring(0, dot), method = open < 0 ? s.Substring(dot + 1) : s.Substring(dot + 1, open - dot - 1);
            object[] args = new object[0];
            if (open >= 0)
            {
                string a = s.Substring(open + 1, s.LastIndexOf(')') - open - 1).Trim();
                if (a.Length > 0) args = new object[] { int.TryParse(a, out int i) ? i : float.TryParse(a, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float fl) ? fl : (object)a.Trim('"', '\'') };
            }
            Type t = TypeOf(type);
            // The call targets the first component of that type found depth first from the root; a
            // Unity persistent call stores a reference to one specific object.
            Component target = Descendants(root).SelectMany(g => g.components).FirstOrDefault(x => t.IsInstanceOfType(x));
            if (target == null) throw new FormatException("prefab " + root.name + ": onClick " + s + ": no " + type + " in the prefab");
            if (UnityEvent.Persistent(t, method, args.Length) == null) throw new FormatException("prefab " + root.name + ": onClick " + s + ": no public method");
            return new UnityEvent.PersistentCall { target = target, method = method, args = args };
        }

        static IEnumerable<GameObject> Descendants(GameObject g)
        {
            yield return g;
            foreach (Transform t in g.transform.children)
                foreach (GameObject d in Descendants(t.go)) yield return d;
        }

        static object Value(JsonElement v, Type t, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null) return null;
            if (t == typeof(Sprite)) return Resources.Load<Sprite>(v.GetString()) ?? throw new FormatException("prefab " + root.name + ": no sprite " + v.GetString());
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) return Ref(v.GetString(), t, root);
            Type el = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (el != null)
            {
                List<object> items = new List<object>();
                if (v.ValueKind == JsonValueKind.String && el == typeof(Sprite)) items.AddRange(Resources.LoadAll<Sprite>(v.GetString()));
                else foreach (JsonElement x in v.EnumerateArray()) items.Add(Value(x, el, root));
                IList list;
                if (t.IsArray) list = Array.CreateInstance(el, items.Count);
                else list = (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                    if (t.IsArray) list[i] = items[i];
                    else list.Add(items[i]);
                return list;
            }
            return Plain(v, t);
        }

        static Object Ref(string path, Type t, GameObject root)
        {
            GameObject g;
            if (path.StartsWith("@"))
            {
                g = Resources.Load<GameObject>(path.Substring(1));
                if (g == null) throw new FormatException("prefab " + root.name + ": no prefab " + path);
            }
            else
            {
                Transform tr = path == "" ? root.transform : root.transform.Find(path);
                if (tr == null) throw new FormatException("prefab " + root.name + ": no object at " + path);
                g = tr.go;
            }
            if (t == typeof(GameObject)) return g;
            Component c = g.components.FirstOrDefault(x => t.IsInstanceOfType(x));
            if (c == null) throw new FormatException("prefab " + root.name + ": no " + t.Name + " on " + path);
            return c;
        }

        static object Plain(JsonElement v, Type t)
        {
            if (t == typeof(string)) return v.GetString();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString()) : Enum.ToObject(t, v.GetInt32());
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
            {
                float[] f = v.EnumerateArray().Select(x => x.GetSingle()).ToArray();
                if (t == typeof(Vector2)) return new Vector2(f[0], f[1]);
                if (t == typeof(Vector3)) return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0);
                return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1);
            }
            return Convert.ChangeType(v.GetDouble(), t, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
