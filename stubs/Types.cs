// Stand-in for Unity's engine (UnityEngine), not Unity itself: values, time, input, the player's settings and
// files, and the plain components, with only what this game's scripts and the console example use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Mathf.Clamp(t, 0f, 1f);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 down => new Vector3(0f, -1f, 0f);
        public static Vector3 left => new Vector3(-1f, 0f, 0f);
        public static Vector3 right => new Vector3(1f, 0f, 0f);
        public static Vector3 forward => new Vector3(0f, 0f, 1f);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        // Around z, then x, then y, as Unity turns Euler angles.
        public static Quaternion Euler(float x, float y, float z) => Turn(0f, 1f, 0f, y) * Turn(1f, 0f, 0f, x) * Turn(0f, 0f, 1f, z);

        private static Quaternion Turn(float ax, float ay, float az, float degrees)
        {
            var half = degrees * MathF.PI / 360f;
            return new Quaternion(ax * MathF.Sin(half), ay * MathF.Sin(half), az * MathF.Sin(half), MathF.Cos(half));
        }

        public Vector3 eulerAngles => new Vector3(
            Degrees(MathF.Asin(Mathf.Clamp(2f * (w * x - y * z), -1f, 1f))),
            Degrees(MathF.Atan2(2f * (w * y + x * z), 1f - 2f * (x * x + y * y))),
            Degrees(MathF.Atan2(2f * (w * z + x * y), 1f - 2f * (x * x + z * z))));

        private static float Degrees(float radians) => (radians * 180f / MathF.PI + 360f) % 360f;

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);

        public float this[int index]
        {
            get => index switch { 0 => r, 1 => g, 2 => b, 3 => a, _ => throw new IndexOutOfRangeException("Invalid Color index(" + index + ")!") };
            set
            {
                switch (index)
                {
                    case 0: r = value; break;
                    case 1: g = value; break;
                    case 2: b = value; break;
                    case 3: a = value; break;
                    default: throw new IndexOutOfRangeException("Invalid Color index(" + index + ")!");
                }
            }
        }

        public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;

        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public static class Random
    {
        private static readonly System.Random Source = new System.Random();

        // The maximum is excluded.
        public static int Range(int min, int max) => min < max ? Source.Next(min, max) : min;

        public static float Range(float min, float max) => min + (float)Source.NextDouble() * (max - min);

        public static float value => (float)Source.NextDouble();
    }

    public static class Time
    {
        // Both scaled by timeScale.
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public enum KeyCode { LeftArrow, RightArrow, UpArrow, DownArrow, Escape, G, P, Q, R }

    public static class Input
    {
        internal static HashSet<string> held = new HashSet<string>(), previous = new HashSet<string>();
        public static Vector3 mousePosition;

        public static bool GetKey(KeyCode key) => held.Contains(key.ToString());

        public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());

        public static bool GetKeyUp(KeyCode key) => !held.Contains(key.ToString()) && previous.Contains(key.ToString());

        public static bool GetButtonDown(string buttonName) => held.Contains(buttonName) && !previous.Contains(buttonName);

        // The keyboard's axes: the arrow keys give -1, 0 or 1.
        public static float GetAxis(string axisName) =>
            axisName == "Horizontal" ? Axis(KeyCode.RightArrow, KeyCode.LeftArrow) : Axis(KeyCode.UpArrow, KeyCode.DownArrow);

        private static float Axis(KeyCode positive, KeyCode negative) => (GetKey(positive) ? 1f : 0f) - (GetKey(negative) ? 1f : 0f);
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }

    // The player's log goes to standard error.
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }

    public enum RuntimePlatform { LinuxPlayer, WebGLPlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;

        // Where a Linux player keeps its files.
        public static string persistentDataPath = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "DefaultCompany", "SpaceShooter");

        // The player ends after the current frame.
        public static void Quit() => Engine.quitting = true;
    }

    // Kept in the file "prefs" under persistentDataPath.
    public static class PlayerPrefs
    {
        private static string _file;
        private static Dictionary<string, string> _prefs;

        private static Dictionary<string, string> Prefs
        {
            get
            {
                var file = Path.Combine(Application.persistentDataPath, "prefs");
                if (file == _file) return _prefs;
                _file = file;
                _prefs = File.Exists(file)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                    : new Dictionary<string, string>();
                return _prefs;
            }
        }

        public static int GetInt(string key) => Prefs.TryGetValue(key, out var value) && int.TryParse(value, out var i) ? i : 0;

        public static void SetInt(string key, int value) => Prefs[key] = value.ToString();

        public static string GetString(string key, string defaultValue) => Prefs.TryGetValue(key, out var value) ? value : defaultValue;

        public static void SetString(string key, string value) => Prefs[key] = value;

        public static void DeleteAll() => Prefs.Clear();

        public static void Save()
        {
            var prefs = Prefs;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(_file, JsonSerializer.Serialize(prefs));
        }
    }

    // The public and [SerializeField] fields, by name.
    public static class JsonUtility
    {
        public static string ToJson(object obj) =>
            "{" + string.Join(",", Fields(obj.GetType()).Select(f => JsonSerializer.Serialize(f.Name) + ":" + JsonSerializer.Serialize(f.GetValue(obj), f.FieldType))) + "}";

        public static T FromJson<T>(string json)
        {
            object result = Activator.CreateInstance<T>();
            using (var document = JsonDocument.Parse(json))
                foreach (var field in Fields(typeof(T)))
                    if (document.RootElement.TryGetProperty(field.Name, out var value))
                        field.SetValue(result, value.Deserialize(field.FieldType));
            return (T)result;
        }

        private static IEnumerable<FieldInfo> Fields(Type type) =>
            type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => f.IsPublic || f.IsDefined(typeof(SerializeField)));
    }

    // A placeholder file under Resources/ beside the program stands for the asset at that path.
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object, new()
        {
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var name = Path.GetFileName(path);
            return Directory.Exists(folder) && Directory.EnumerateFiles(folder, name + ".*").Any() ? new T { name = name } : null;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Color color = Color.white;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class Light : Component
    {
        public Color color = Color.white;
    }

    public class Animator : Component
    {
        public string lastTrigger;

        public void SetTrigger(string name) => lastTrigger = name;
    }

    // The stand-in's speaker: it logs which source plays.
    public class AudioSource : Component
    {
        public void Play() => Debug.Log("AudioSource " + name + " plays");
    }

    public class Collider2D : Component
    {
    }

    // An axis-aligned box of its size around the position.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) * 2f < size.x + other.size.x && Math.Abs(a.y - b.y) * 2f < size.y + other.size.y;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}
