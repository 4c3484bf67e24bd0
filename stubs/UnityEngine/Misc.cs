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
        internal static double timeD, timeSinceLevelLoadD;
        internal static bool inFixed;
        static float frameDelta, unscaledDelta;

        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float deltaTime { get { return inFixed ? fixedDeltaTime : frameDelta; } }
        public static float unscaledDeltaTime { get { return unscaledDelta; } }
        public static float time { get { return (float)timeD; } }
        public static float timeSinceLevelLoad { get { return (float)timeSinceLevelLoadD; } }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float seconds)
        {
            frameCount++;
            unscaledDelta = seconds;
            frameDelta = seconds * timeScale;
            timeD += frameDelta;
            timeSinceLevelLoadD += frameDelta;
        }

        internal static void Reset()
        {
            timeD = timeSinceLevelLoadD = 0;
            frameDelta = unscaledDelta = 0f;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            inFixed = false;
        }
    }

    public enum KeyCode { Escape = 27, Mouse0 = 323 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> pending = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }
        // a key pressed by the host is down (and held) for exactly one frame
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKey(KeyCode key) { return down.Contains(key); }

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

    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Always "1.0" in this stub, whereas Unity returns the version set in the project's player
        /// settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        /// <summary>
        /// Only prints the URL to the console; Unity opens it in the platform's browser or handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    // In memory; with Engine.PrefsFile set, loaded from and written to that file (one "key<TAB>value" a line).
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        internal static string file;

        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value)
        {
            // Each SetInt rewrites the whole file at once, while Unity keeps changes in memory
            // until PlayerPrefs.Save or quit.
            values[key] = value;
            if (string.IsNullOrEmpty(file)) return;
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, int> kv in values)
                sb.Append(kv.Key).Append('\t').Append(kv.Value.ToString(CultureInfo.InvariantCulture)).Append('\n');
            File.WriteAllText(file, sb.ToString());
        }

        internal static void Load()
        {
            values.Clear();
            if (string.IsNullOrEmpty(file) || !File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.Split('\t');
                if (parts.Length == 2 && int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int v)) values[parts[0]] = v;
            }
        }

        internal static void Reset() { values.Clear(); file = null; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset(byte[] data) { this.data = data; }
        public byte[] bytes { get { return data; } }
        public string text
        {
            get
            {
                bool bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF;
                return bom ? Encoding.UTF8.GetString(data, 3, data.Length - 3) : Encoding.UTF8.GetString(data);
            }
        }
    }

    // Unity's Resources folder: files under <game dir>/Resources, found by path without extension
    public static class Resources
    {
        public static Object Load(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            // Any matching file comes back as a TextAsset of its raw bytes, whatever its kind,
            // whereas Unity returns the asset type the file was imported as.
            foreach (string f in Directory.GetFiles(dir, stem + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == stem)
                    return new TextAsset(File.ReadAllBytes(f)) { name = stem };
            return null;
        }
    }

    // No network here: every request is done at once with an error (a coroutine waiting on it resumes the next frame).
    public class WWW
    {
        public WWW(string url) { }
        public bool isDone { get { return true; } }
        public string error { get { return "no network"; } }
    }

    // SceneManager.LoadSceneAsync's handle: the load happens at the end of the frame.
    public class AsyncOperation : YieldInstruction { }
}
