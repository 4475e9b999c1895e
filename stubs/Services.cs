// Stand-in for the Unity engine's static services: Input (fed by the host), Time (0.02 s frames),
// PlayerPrefs (kept in a file in the working directory), Debug, Gizmos (draw nothing), Random,
// Application, and the inspector attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Delete,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        Mouse0, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static Vector3 lastMouse;
        static Vector2 mouseDelta;
        static float scroll;
        internal static float pendingScroll;

        public static Vector3 mousePosition { get; internal set; }
        public static bool anyKey => held.Count > 0;

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            mousePosition = lastMouse = Vector3.zero;
            mouseDelta = Vector2.zero;
            scroll = pendingScroll = 0;
        }

        internal static void Press(KeyCode k)
        {
            if (held.Add(k)) down.Add(k);
        }

        internal static void Release(KeyCode k)
        {
            if (held.Remove(k)) up.Add(k);
        }

        internal static void BeginFrame()
        {
            mouseDelta = new Vector2((mousePosition.x - lastMouse.x) * 0.1f, (mousePosition.y - lastMouse.y) * 0.1f);
            scroll = pendingScroll;
            pendingScroll = 0;
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            lastMouse = mousePosition;
            mouseDelta = Vector2.zero;
            scroll = 0;
        }

        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
        public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);

        static KeyCode[] Button(string name) => name switch
        {
            "Fire1" => new[] { KeyCode.Mouse0, KeyCode.LeftControl },
            "Fire2" => new[] { KeyCode.Mouse1, KeyCode.LeftAlt },
            "Fire3" => new[] { KeyCode.Mouse2, KeyCode.LeftShift },
            "Jump" => new[] { KeyCode.Space },
            _ => throw new ArgumentException("Input Button " + name + " is not setup.")
        };

        public static bool GetButton(string name) => Button(name).Any(GetKey);
        public static bool GetButtonDown(string name) => Button(name).Any(GetKeyDown);

        public static float GetAxisRaw(string name) => name switch
        {
            "Mouse X" => mouseDelta.x,
            "Mouse Y" => mouseDelta.y,
            "Mouse ScrollWheel" => scroll,
            _ => throw new ArgumentException("Input Axis " + name + " is not setup.")
        };

        public static float GetAxis(string name) => GetAxisRaw(name);
    }

    public static class Time
    {
        static float scale = 1;

        public static float timeScale
        {
            get => scale;
            set => scale = Math.Max(0, value);
        }

        public static float deltaTime => Engine.inFixedUpdate ? Engine.FrameTime : Engine.FrameTime * scale;
        public static float time => Engine.time;
        /// <summary>
        /// Counted from frames rather than from the clock, unlike Unity's, which measures real
        /// elapsed time.
        /// </summary>
        public static float realtimeSinceStartup => Engine.frame * Engine.FrameTime;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 800 by 600, whereas Unity reports the size of the actual window or display.
        /// </summary>
        public static int width => 800;
        public static int height => 600;
    }

    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.json";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null) Reload();
                return values;
            }
        }

        internal static void Reload()
        {
            values = File.Exists(FileName)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FileName))
                : new Dictionary<string, string>();
        }

        static void Save() => File.WriteAllText(FileName, JsonSerializer.Serialize(Values));

        /// <summary>
        /// Every change is written to the file at once, whereas Unity keeps changes in memory until
        /// PlayerPrefs.Save is called or the application quits.
        /// </summary>
        static void Set(string key, string value)
        {
            Values[key] = value;
            Save();
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void SetFloat(string key, float value) => Set(key, "f" + value.ToString("R", CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "s" + value);

        public static float GetFloat(string key, float defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && v[0] == 'f' ? float.Parse(v.Substring(1), CultureInfo.InvariantCulture) : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) && v[0] == 's' ? v.Substring(1) : defaultValue;

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Engine.Out.WriteLine(Format(message));
        /// <summary>
        /// Written to the same output as Log with an "Error: " prefix, whereas Unity records it as
        /// an error entry in the log with no prefix.
        /// </summary>
        public static void LogError(object message) => Engine.Out.WriteLine("Error: " + Format(message));

        static string Format(object o) => o switch
        {
            null => "Null",
            float f => f.ToString(CultureInfo.InvariantCulture),
            double d => d.ToString(CultureInfo.InvariantCulture),
            _ => Convert.ToString(o, CultureInfo.InvariantCulture)
        };
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1, so every run and every Reset gives the same sequence, whereas Unity seeds
        /// its generator differently at each start.
        /// </summary>
        static System.Random rng = new System.Random(1);

        internal static void Reset() => rng = new System.Random(1);

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3((float)rng.NextDouble() * 2 - 1, (float)rng.NextDouble() * 2 - 1, (float)rng.NextDouble() * 2 - 1);
                    if (v.sqrMagnitude <= 1) return v;
                }
            }
        }
    }

    public static class Application
    {
        public static void Quit() => Engine.QuitRequested = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }
}

namespace UnityEngine.Events
{
    /// <summary>Placeholder: the scripts import this namespace and use nothing from it.</summary>
    internal static class Placeholder { }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Placeholder: the scripts import this namespace and use nothing from it.</summary>
    internal static class Placeholder { }
}

namespace UnityEngine.EventSystems
{
    /// <summary>Placeholder: the scripts import this namespace and use nothing from it.</summary>
    internal static class Placeholder { }
}

namespace UnityEngine.Serialization
{
    /// <summary>Placeholder: the scripts import this namespace and use nothing from it.</summary>
    internal static class Placeholder { }
}
