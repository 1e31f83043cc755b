// Stand-in for Unity's services (not the engine): PlayerPrefs, Time, Input, Application, Debug, Camera.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for this process; Unity writes them to persistent storage.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) { return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key) { return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
        public static void SetString(string key, string value) { values[key] = value ?? ""; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }
    }

    public static class Time
    {
        internal static double now;
        static float scale = 1f;

        public static float time { get { return (float)now; } }
        public static float deltaTime { get; private set; }
        public static float timeScale { get { return scale; } set { scale = value; } }

        internal static void Advance(float frame)
        {
            deltaTime = frame * scale;
            now += deltaTime;
        }

        internal static void ResetClock() { now = 0; scale = 1f; deltaTime = 0; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;
        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static void PressKey(KeyCode key) { pressed.Add(key); }

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame() { down.Clear(); }

        internal static void ResetState()
        {
            pressed.Clear();
            down.Clear();
            mousePosition = Vector3.zero;
            deviceOrientation = DeviceOrientation.LandscapeLeft;
            multiTouchEnabled = true;
        }
    }

    public static class Application
    {
        /// <summary>
        /// Fixed values here; Unity reports the actual platform and network state.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.IPhonePlayer; } }
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }
        public static void OpenURL(string url) { Console.Out.WriteLine("OpenURL: " + url); }

        // Set by Quit; the host ends after the command that quit.
        public static bool hasQuit { get; internal set; }

        public static void Quit()
        {
            Console.Out.WriteLine("Application.Quit: the application quits");
            hasQuit = true;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message ?? "Null"); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }

        public static void LogException(Exception e)
        {
            string at = e.TargetSite != null ? " (at " + e.TargetSite.DeclaringType?.Name + "." + e.TargetSite.Name + ")" : "";
            Console.Out.WriteLine("Error: " + e.GetType().Name + ": " + e.Message.Replace('\n', ' ') + at);
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            get
            {
                foreach (GameObject g in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = g.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the position unchanged; Unity projects it through the camera.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }
}
