// Stand-in for Unity's small services (UnityEngine): Time, Input, KeyCode, Screen, Application, Debug, PlayerPrefs, Resources, TextAsset, WWW, AsyncOperation.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledTimeD, timeSinceLevelLoadD;
        internal static bool inFixed;
        static float frameDelta, unscaledDelta;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float time { get { return (float)timeD; } }
        public static float unscaledTime { get { return (float)unscaledTimeD; } }
        public static float realtimeSinceStartup { get { return (float)unscaledTimeD; } }
        public static float timeSinceLevelLoad { get { return (float)timeSinceLevelLoadD; } }
        public static float fixedTime { get { return (float)timeD; } }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float seconds)
        {
            frameCount++;
            unscaledDelta = seconds;
            frameDelta = seconds * timeScale;
            timeD += frameDelta;
            timeSinceLevelLoadD += frameDelta;
            unscaledTimeD += seconds;
        }

        internal static void Reset()
        {
            timeD = unscaledTimeD = timeSinceLevelLoadD = 0;
            frameDelta = unscaledDelta = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            inFixed = false;
        }
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        // a key pressed by the host is down (and held) for exactly one frame
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return false; }
        public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButton(int button) { return down.Contains(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return false; }

        internal static void BeginFrame() { down.Clear(); down.UnionWith(pending); pending.Clear(); }
        internal static void EndFrame() { down.Clear(); }
        internal static void Reset() { pending.Clear(); down.Clear(); mousePosition = Vector3.zero; }
    }

    // Unity's are read-only to scripts; the host sets them here
    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
    }

    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor, WebGLPlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static string version { get { return "1.0"; } }
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Error: " + e); }
    }

    // In memory; with Engine.PrefsFile set, loaded from and written to that file (one "key<TAB>type<TAB>value" a line).
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        internal static string file;

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { values[key] = value; Save(); }
        public static void SetString(string key, string value) { values[key] = value ?? ""; Save(); }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }

        public static void Save()
        {
            if (string.IsNullOrEmpty(file)) return;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string text = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(text)).Append('\n');
            }
            File.WriteAllText(file, sb.ToString());
        }

        internal static void Load()
        {
            values.Clear();
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[0]), text = Unescape(parts[2]);
                if (parts[1] == "i" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
                else if (parts[1] == "f" && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f;
                else if (parts[1] == "s") values[key] = text;
            }
        }

        internal static void Reset() { values.Clear(); file = null; }
        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(byte[] data) { this.data = data ?? new byte[0]; }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text ?? "")) { }
        public byte[] bytes { get { return data; } }
        public string text
        {
            get
            {
                bool bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF;
                return bom ? Encoding.UTF8.GetString(data, 3, data.Length - 3) : Encoding.UTF8.GetString(data);
            }
        }
        public override string ToString() { return text; }
    }

    // Unity's Resources folder: files under <game dir>/Resources, found by path without extension
    public static class Resources
    {
        public static Object Load(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir, stem + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == stem)
                    return new TextAsset(File.ReadAllBytes(f)) { name = stem };
            return null;
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    // No network here: every request is done at once with an error.
    public class WWW : IDisposable
    {
        public WWW(string url) { this.url = url; }
        public string url { get; private set; }
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string error { get { return "no network"; } }
        public string text { get { return ""; } }
        public byte[] bytes { get { return new byte[0]; } }
        public void Dispose() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
    }
}
