// The host's commands: what a player does on the phone (clicks, touches, the back key, turning the
// device, waiting), each followed by frames, and `show`, the screen as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class HostApp
{
    const int DragSteps = 5;
    static readonly Regex Indexed = new Regex(@"^(.*)\[([1-9][0-9]*)\]$");

    // Registers the scenes, loads "Main" at once and runs its first frame.
    public static void Start()
    {
        SceneManager.Register("Main", BuildMain);
        SceneManager.Register("Game", BuildGame);
        SceneManager.LoadScene("Main");
        Engine.Frame();
    }

    // Runs one command line, then a second of frames (wait: its seconds; show and errors: none).
    // Returns what show prints, or the line telling why a command did nothing; else "".
    public static string Run(string command)
    {
        List<string> a = Split(command);
        if (a.Count == 0)
        {
            return "";
        }
        string error = null;
        switch (a[0])
        {
            case "show":
                return a.Count > 2 ? "usage: show [path]" : Show(a.Count == 2 ? a[1] : null);
            case "click":
                error = a.Count != 2 ? "usage: click <path>" : Click(a[1]);
                break;
            case "tap":
                error = a.Count != 2 ? "usage: tap <path>" : Tap(a[1]);
                break;
            case "drag":
                error = a.Count != 3 ? "usage: drag <path> <path>" : Drag(a[1], a[2]);
                break;
            case "key":
                if (a.Count != 2 || a[1] != "escape")
                {
                    return "usage: key escape";
                }
                Input.PressKey(KeyCode.Escape);
                break;
            case "orient":
                if (a.Count != 2 || (a[1] != "portrait" && a[1] != "landscape"))
                {
                    return "usage: orient portrait|landscape";
                }
                Input.deviceOrientation = a[1] == "portrait" ? DeviceOrientation.Portrait : DeviceOrientation.LandscapeLeft;
                break;
            case "wait":
                float seconds;
                if (a.Count != 2 || !float.TryParse(a[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) || seconds < 0)
                {
                    return "usage: wait <seconds>";
                }
                Engine.Run(seconds);
                return "";
            case "quit":
                return "";
            default:
                return "unknown command: " + a[0] + " (show, click, tap, drag, key escape, orient, wait, quit)";
        }
        if (error != null)
        {
            return error;
        }
        Engine.Run(1f);
        return "";
    }

    // Words split on spaces; a quoted part ("Canvas/Table/tableaus 1") is one word, spaces kept.
    static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder word = null;
        bool quoted = false;
        foreach (char c in line ?? "")
        {
            if (c == '"')
            {
                quoted = !quoted;
                word = word ?? new StringBuilder();
            }
            else if (char.IsWhiteSpace(c) && !quoted)
            {
                if (word != null)
                {
                    words.Add(word.ToString());
                }
                word = null;
            }
            else
            {
                (word = word ?? new StringBuilder()).Append(c);
            }
        }
        if (word != null)
        {
            words.Add(word.ToString());
        }
        return words;
    }

    // A GameObject.Find path, where a segment name[n] is the n-th (from 1) active child of that
    // name at that place (the segments after it are then each the first active child of the name).
    static GameObject Find(string path, out string error)
    {
        string[] parts = path.Split('/');
        int i = Array.FindIndex(parts, p => Indexed.IsMatch(p));
        GameObject g = i < 0 ? GameObject.Find(path) : null;
        IEnumerable<GameObject> level = i == 0 ? SceneManager.GetActiveScene().GetRootGameObjects()
            : i > 0 ? Children(GameObject.Find(string.Join("/", parts, 0, i))) : null;
        for (; i >= 0 && i < parts.Length; i++)
        {
            Match m = Indexed.Match(parts[i]);
            string name = m.Success ? m.Groups[1].Value : parts[i];
            int n = m.Success ? int.Parse(m.Groups[2].Value) : 1;
            g = level.Where(c => c.activeInHierarchy && c.name == name).Skip(n - 1).FirstOrDefault();
            level = Children(g);
        }
        error = g == null ? "no active object at " + path : null;
        return g;
    }

    static IEnumerable<GameObject> Children(GameObject g)
    {
        return g == null ? Enumerable.Empty<GameObject>() : g.transform.Cast<Transform>().Select(t => t.gameObject);
    }

    // What a finger on the object touches: the topmost active object with an Image in its subtree
    // (a child draws over its parent, a later sibling over an earlier one), or null.
    static GameObject Touched(GameObject g)
    {
        GameObject top = g.GetComponent<Image>() != null ? g : null;
        foreach (GameObject child in Children(g).Where(c => c.activeInHierarchy))
        {
            top = Touched(child) ?? top;
        }
        return top;
    }

    static string Click(string path)
    {
        string error;
        GameObject g = Find(path, out error);
        if (g == null)
        {
            return error;
        }
        Button button = g.GetComponent<Button>();
        if (button == null)
        {
            return path + " is not a button";
        }
        EventSystem.current.SetSelectedGameObject(g);
        if (!g.activeInHierarchy || !button.enabled || !button.interactable)
        {
            return path + " is not clickable";
        }
        Guard(() => button.onClick.Invoke());
        return null;
    }

    // A finger down and up on the element: the touch reports what it touches as picked, at the
    // element's world position (the camera maps screen to world one to one).
    static string Tap(string path)
    {
        string error;
        GameObject g = Find(path, out error);
        if (g == null)
        {
            return error;
        }
        Vector3 at = g.transform.position;
        if ((g = Touched(g)) == null)
        {
            return NoTouch(path);
        }
        Touch(EasyTouch.RaiseTouchStart, g, at);
        Engine.Frame();
        Touch(EasyTouch.RaiseTouchUp, g, at);
        return null;
    }

    // A finger down on the first element, moved in steps onto the second one's position (a frame a
    // step; the touch keeps what it first touched as picked, as EasyTouch does), then lifted.
    static string Drag(string from, string to)
    {
        string error;
        GameObject g = Find(from, out error);
        GameObject target = g == null ? null : Find(to, out error);
        if (target == null)
        {
            return error;
        }
        Vector3 start = g.transform.position, end = target.transform.position;
        if ((g = Touched(g)) == null)
        {
            return NoTouch(from);
        }
        Touch(EasyTouch.RaiseTouchStart, g, start);
        Engine.Frame();
        for (int i = 1; i <= DragSteps; i++)
        {
            Touch(EasyTouch.RaiseTouchDown, g, start + (end - start) * ((float)i / DragSteps));
            Engine.Frame();
        }
        Touch(EasyTouch.RaiseTouchUp, g, end);
        return null;
    }

    static string NoTouch(string path)
    {
        return "nothing at " + path + " takes a touch (no active Image there)";
    }

    static void Touch(Action<Gesture> raise, GameObject picked, Vector3 at)
    {
        Input.mousePosition = at;
        Guard(() => raise(new Gesture { pickedUIElement = picked, position = new Vector2(at.x, at.y) }));
    }

    // A script's exception in a handler is logged and play goes on, as in Unity.
    static void Guard(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Debug.LogException(e);
        }
    }

    // The active hierarchy (or the subtree at path), one object a line, indented by depth.
    public static string Show(string path = null)
    {
        StringBuilder sb = new StringBuilder();
        if (path != null)
        {
            string error;
            GameObject g = Find(path, out error);
            if (g == null)
            {
                return error;
            }
            Write(sb, g.transform, 0);
        }
        else
        {
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                Write(sb, root.transform, 0);
            }
        }
        return sb.ToString().TrimEnd('\n');
    }

    static void Write(StringBuilder sb, Transform t, int depth)
    {
        GameObject g = t.gameObject;
        if (!g.activeSelf)
        {
            return;
        }
        sb.Append(' ', depth * 2).Append(g.name);
        if (g.tag != "Untagged")
        {
            sb.Append(" [").Append(g.tag).Append(']');
        }
        Image image = g.GetComponent<Image>();
        SpriteRenderer sr = g.GetComponent<SpriteRenderer>();
        Sprite sprite = image != null ? image.sprite : sr != null ? sr.sprite : null;
        if (sprite != null)
        {
            sb.Append(" sprite=").Append(sprite.name);
        }
        Text text = g.GetComponent<Text>();
        TextMeshProUGUI tmp = g.GetComponent<TextMeshProUGUI>();
        if (text != null || tmp != null)
        {
            sb.Append(" \"").Append((text != null ? text.text : tmp.text).Replace("\n", "\\n")).Append('"');
        }
        Button button = g.GetComponent<Button>();
        if (button != null)
        {
            sb.Append(!button.enabled ? " (button: disabled)" : button.interactable ? " (button)" : " (button: not interactable)");
        }
        sb.Append('\n');
        foreach (Transform child in t)
        {
            Write(sb, child, depth + 1);
        }
    }
}
