// Stand-in for the Unity engine's platform services: Time, Screen, Application, Debug,
// PlayerPrefs (kept in a file in the working directory), and Input set by the host each frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; } = EngineLoop.FrameTime;
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
    }

    /// <summary>A fixed portrait screen.</summary>
    public static class Screen
    {
        public static int width => 720;
        public static int height => 1280;
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        public static bool isEditor => false;
        /// <summary>
        /// The working directory here, not the per-application folder that Unity gives.
        /// </summary>
        public static string persistentDataPath => Directory.GetCurrentDirectory();
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Only prints the URL in this stub, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("url: " + url);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("warning: " + message);
        public static void LogError(object message) => Console.WriteLine("error: " + message);
        public static void LogException(Exception e) => Console.WriteLine("exception: " + e);
    }

    /// <summary>Kept in PlayerPrefs.txt in persistentDataPath, one "key\tvalue" a line.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (System.IO.File.Exists(File))
                    foreach (var line in System.IO.File.ReadAllLines(File))
                    {
                        var parts = line.Split('\t', 2);
                        if (parts.Length == 2) values[parts[0]] = parts[1];
                    }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            System.IO.File.WriteAllLines(File, values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0)
            => Values.TryGetValue(key, out var v) && int.TryParse(v, out var i) ? i : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static string GetString(string key, string defaultValue = "")
            => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) => Set(key, value);
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Mouse0 = 323 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>The host sets the state of each frame with Set before it steps the frame.</summary>
    public static class Input
    {
        static bool down, held, up;
        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static Vector3 mousePosition { get; private set; }
        public static Touch GetTouch(int index) => touches[index];
        /// <summary>
        /// The key argument is ignored, so every key reports the single button state given to Set;
        /// Unity tracks each key separately.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => down;
        public static bool GetKey(KeyCode key) => held;
        public static bool GetKeyUp(KeyCode key) => up;
        /// <summary>
        /// The button number is ignored here, unlike Unity, which reports each mouse button apart.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => down;
        public static bool GetMouseButtonUp(int button) => up;

        public static void Set(Touch[] frameTouches, Vector3 mouse, bool buttonDown, bool buttonHeld, bool buttonUp)
        {
            touches = frameTouches;
            mousePosition = mouse;
            down = buttonDown;
            held = buttonHeld;
            up = buttonUp;
        }
    }

    public class Collision
    {
        /// <summary>
        /// Never set in this stub, so it is always null, whereas Unity gives the object that was
        /// hit.
        /// </summary>
        public GameObject gameObject { get; }
    }

    public class Collision2D
    {
        public GameObject gameObject { get; }
    }
}
