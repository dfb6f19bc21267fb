// Stand-in for Unity's static services the scripts call: Time and Input (set by the host's frames and
// commands), Debug and Application (printing what happens), PlayerPrefs (a file in the data folder),
// Resources (text assets under <dataPath>/Resources), Random, Screen, QualitySettings, Handheld.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time;
        public static float deltaTime;
        /// <summary>
        /// Unity's default fixed step is 0.02 seconds; this stub starts at one sixtieth.
        /// </summary>
        public static float fixedDeltaTime = 1f / 60f;
        public static float realtimeSinceStartup;
        public static int frameCount;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        UpArrow, DownArrow, RightArrow, LeftArrow, Mouse0, Mouse1
    }

    public static class Input
    {
        private static readonly List<Touch> touchList = new List<Touch>();
        private static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        private static bool mouseDown, mouseUp, mouseHeld;

        public static bool multiTouchEnabled = true;
        public static Vector3 mousePosition;

        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Only the left button (0) is tracked here; Unity also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

        // Host side: what the player's finger, keys and mouse do in the coming frame.
        public static void SetTouch(TouchPhase phase, Vector2 position)
        {
            // This stub holds at most one touch, replacing any earlier one, so touchCount is 0 or
            // 1 whatever multiTouchEnabled says; Unity tracks every finger.
            touchList.Clear();
            touchList.Add(new Touch { phase = phase, position = position });
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        public static void SetMouse(Vector2 position, bool held)
        {
            mouseDown = held && !mouseHeld;
            mouseUp = !held && mouseHeld;
            mouseHeld = held;
            mousePosition = position;
        }

        internal static void Reset()
        {
            touchList.Clear();
            EndFrame();
            mouseHeld = false;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            mouseDown = mouseUp = false;
            if (touchList.Count > 0 && (touchList[0].phase == TouchPhase.Ended || touchList[0].phase == TouchPhase.Canceled)) touchList.Clear();
        }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public static class Debug
    {
        private class Logger : ILogger
        {
            public bool logEnabled { get; set; } = true;
        }

        public static ILogger unityLogger { get; } = new Logger();

        public static void Log(object message) { if (unityLogger.logEnabled) Runtime.Print("log", message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { if (unityLogger.logEnabled) Runtime.Print("warning", message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Errors print here even with logEnabled off, unlike Unity, where turning the logger off
        /// silences errors too.
        /// </summary>
        public static void LogError(object message) { Runtime.Print("error", message == null ? "Null" : message.ToString()); }

        public static void LogException(Exception e)
        {
            string where = (e.StackTrace ?? string.Empty).Split('\n').FirstOrDefault()?.Trim();
            Runtime.Print("exception", e.GetType().Name + ": " + e.Message + " " + where);
        }
    }

    public enum RuntimePlatform { Android, IPhonePlayer }

    public static class Application
    {
        public static int targetFrameRate = -1;
        /// <summary>
        /// This is always Android here; Unity reports the platform the game runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string dataPath { get { return Runtime.AssetsFolder; } }
        public static string persistentDataPath { get { return Runtime.DataFolder; } }
        /// <summary>
        /// This only prints the address, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Runtime.Print("url", url); }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed numbers that code can overwrite, whereas Unity's Screen size is
        /// read-only and comes from the device.
        /// </summary>
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Handheld
    {
        public static void Vibrate() { Runtime.Print("vibrate", "the phone vibrates"); }
    }

    public static class Random
    {
        private static System.Random random = new System.Random();

        public static void InitState(int seed) { random = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    // Kept in <data folder>/PlayerPrefs.json, written on every change so that a second start finds it.
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> values;

        private static string FilePath { get { return Path.Combine(Runtime.DataFolder, "PlayerPrefs.json"); } }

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

        internal static void Reload() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? (int)v.GetDouble() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, JsonSerializer.SerializeToElement(value)); }
        public static void SetString(string key, string value) { Set(key, JsonSerializer.SerializeToElement(value)); }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key)) Save();
        }

        private static void Set(string key, JsonElement value)
        {
            Values[key] = value;
            Save();
        }

        public static void Save()
        {
            if (values == null) return;
            Directory.CreateDirectory(Runtime.DataFolder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
        public override string ToString() { return text; }
    }

    public static class Resources
    {
        // Text assets are the .txt files under <dataPath>/Resources; other assets (art) are not shipped.
        public static T Load<T>(string path) where T : Object
        {
            string file = Path.Combine(Application.dataPath, "Resources", path + ".txt");
            if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && File.Exists(file))
            {
                return (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        /// <summary>
        /// This ignores both arguments and always gives an empty array, whereas Unity returns the
        /// matching assets in the folder.
        /// </summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance) { return new Object[0]; }
    }
}
