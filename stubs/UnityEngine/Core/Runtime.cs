// A stand-in for the Unity engine: attributes, Time, Input, Application, Debug, PlayerPrefs,
// Resources and TextAsset, fed and kept by the host (EngineLoop).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is dropped here, so nothing is added because of it; in Unity, adding a
        /// component that carries this attribute also adds the required component when the
        /// GameObject lacks it.
        /// </summary>
        public RequireComponent(Type requiredComponent)
        {
        }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
        Mouse0 = 323, Mouse1, Mouse2
    }

    public static class Time
    {
        private static float scale = 1f;

        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }

        public static float timeScale
        {
            get { return scale; }
            set
            {
                if (value < 0f || value > 100f)
                {
                    throw new ArgumentException("Time.timeScale is out of range. Needs to be between 0 and 100.");
                }
                scale = value;
            }
        }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * scale;
            smoothDeltaTime = frameCount == 0 ? deltaTime : smoothDeltaTime * 0.8f + deltaTime * 0.2f;
            time += deltaTime;
            unscaledTime += dt;
            // This counts only the steps the host passes in, unlike Unity, which reads the real
            // clock here, so the two differ whenever a step is not real elapsed time.
            realtimeSinceStartup += dt;
            frameCount++;
        }

        internal static void Reset()
        {
            scale = 1f;
            deltaTime = unscaledDeltaTime = smoothDeltaTime = time = unscaledTime = realtimeSinceStartup = 0f;
            frameCount = 0;
        }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();

        internal static void Press(KeyCode key)
        {
            if (held.Add(key))
            {
                down.Add(key);
            }
        }

        internal static void Release(KeyCode key)
        {
            if (held.Remove(key))
            {
                up.Add(key);
            }
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
        }

        internal static void Clear()
        {
            held.Clear();
            EndFrame();
        }

        /// <summary>The host moves no mouse pointer, so it stays at the origin.</summary>
        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static bool anyKeyDown
        {
            get { return down.Count > 0; }
        }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return down.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return up.Contains(key);
        }

        public static bool GetMouseButton(int button)
        {
            return held.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonDown(int button)
        {
            return down.Contains(KeyCode.Mouse0 + button);
        }

        public static bool GetMouseButtonUp(int button)
        {
            return up.Contains(KeyCode.Mouse0 + button);
        }

        /// <summary>Fire1 follows the left mouse button (and left Ctrl); other axes rest at 0.</summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Fire1")
            {
                return GetMouseButton(0) ? 1f : 0f;
            }
            return 0f;
        }
    }

    public static class Application
    {
        /// <summary>
        /// This is a fixed folder under the system temp path, unlike Unity, where the path depends
        /// on the platform and on the project's company and product names.
        /// </summary>
        internal static string persistent = Path.Combine(Path.GetTempPath(), "game-data");
        internal static string streaming = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string persistentDataPath
        {
            get { return persistent; }
        }

        public static string streamingAssetsPath
        {
            get { return streaming; }
        }

        /// <summary>
        /// This is always true here, whereas in Unity it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying
        {
            get { return true; }
        }

        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }
    }

    public static class Debug
    {
        /// <summary>Every line logged, for a host to read back.</summary>
        public static readonly List<string> Lines = new List<string>();

        /// <summary>
        /// The level prefix becomes part of the logged text here, while Unity keeps the log type
        /// apart from the message and adds no such prefix.
        /// </summary>
        private static void Write(string prefix, object message)
        {
            string line = prefix + (message == null ? "Null" : message.ToString());
            Lines.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }
    }

    /// <summary>Kept in a JSON file under Application.persistentDataPath, written on every set.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); }
        }

        internal static void Unload()
        {
            values = null;
        }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            JsonElement e;
            return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }
    }

    public class TextAsset : Object
    {
        private readonly string content;

        public TextAsset(string text)
        {
            content = text;
        }

        public string text
        {
            get { return content; }
        }

        public byte[] bytes
        {
            get { return System.Text.Encoding.UTF8.GetBytes(content); }
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        /// <summary>A registered object, else a TextAsset from Resources/path.json|.txt beside the game.</summary>
        public static Object Load(string path)
        {
            Object obj;
            if (registered.TryGetValue(path, out obj) && obj != null)
            {
                return obj;
            }
            foreach (string ext in new[] { ".json", ".txt", ".bytes" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(file))
                {
                    // A .bytes file is read as text too, so its TextAsset.bytes gives the UTF-8
                    // encoding of that text; in Unity a .bytes asset gives back the file's raw
                    // bytes.
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object obj = Load(path);
            return obj != null && systemTypeInstance.IsInstanceOfType(obj) ? obj : null;
        }
    }
}
