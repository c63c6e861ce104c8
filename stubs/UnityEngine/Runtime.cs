// Stand-in for the Unity engine (not Unity): time, input, cursor, log, saved settings, quality
// levels and the inspector's attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>The frame's seconds times timeScale.</summary>
        public static float deltaTime { get; internal set; }
        public static float time => (float)Host.now;
        public static float timeScale { get; set; } = 1f;
    }

    public enum KeyCode
    {
        Space = 32,
        Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, D = 100, E, F, G, K = 107, R = 114, S, W = 119,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, LeftShift = 304, Mouse0 = 323,
    }

    public static class Input
    {
        internal static HashSet<KeyCode> held = new HashSet<KeyCode>(), last = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition => Vector3.zero;
        public static bool GetKey(KeyCode key) => held.Contains(key);

        /// <summary>Only on the frame the key goes down.</summary>
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !last.Contains(key);

        public static bool GetButton(string buttonName) =>
            buttonName == "Fire1" ? GetKey(KeyCode.Mouse0) : buttonName == "Jump" && GetKey(KeyCode.Space);

        static float Pair(KeyCode plus, KeyCode plus2, KeyCode minus, KeyCode minus2) =>
            (GetKey(plus) || GetKey(plus2) ? 1 : 0) - (GetKey(minus) || GetKey(minus2) ? 1 : 0);

        /// <summary>Horizontal and Vertical come from the keys; the mouse axes as the host sets them.</summary>
        public static float GetAxis(string axisName) => axisName switch
        {
            "Horizontal" => Pair(KeyCode.D, KeyCode.RightArrow, KeyCode.A, KeyCode.LeftArrow),
            "Vertical" => Pair(KeyCode.W, KeyCode.UpArrow, KeyCode.S, KeyCode.DownArrow),
            _ => axes.TryGetValue(axisName, out var v) ? v : 0,
        };
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    /// <summary>Values by key and type; Save writes them to a file in the working folder, read back by a later run.</summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>Reads back what was saved, as a new start does (Host.Reset, also run when the world
        /// first comes up); what wasn't saved is gone.</summary>
        internal static void Load()
        {
            values.Clear();
            if (!File.Exists(FileName)) return;
            foreach (var parts in File.ReadAllLines(FileName).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                values[parts[0]] = parts[1] == "int" ? int.Parse(parts[2], CultureInfo.InvariantCulture) : (object)float.Parse(parts[2], CultureInfo.InvariantCulture);
        }

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetInt(string key, int value) => values[key] = value;

        /// <summary>Removes the keys for good: the saved file goes too.</summary>
        public static void DeleteAll()
        {
            values.Clear();
            File.Delete(FileName);
        }

        public static void Save() => File.WriteAllLines(FileName, values.Select(p =>
            $"{p.Key}\t{(p.Value is int ? "int" : "float")}\t{Convert.ToString(p.Value, CultureInfo.InvariantCulture)}"));
    }

    public static class QualitySettings
    {
        internal const int DefaultLevel = 5;
        static int level = DefaultLevel;

        public static string[] names => new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        public static int GetQualityLevel() => level;
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = Math.Clamp(index, 0, names.Length - 1);
        internal static void Reset() => level = DefaultLevel;
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type requiredComponent) => type = requiredComponent;
    }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class TextAreaAttribute : Attribute { }
    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
}
