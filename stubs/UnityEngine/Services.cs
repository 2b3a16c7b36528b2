// Stand-in for Unity's static services: Time (paced to the wall clock), Application, Screen, Debug
// (lines on standard output), Input (set by the host for one frame), PlayerPrefs (a plain key/value
// file in persistentDataPath), Resources (Json text from the output's Resources folder, blank
// placeholders for art, prefabs from the host's registry), Handheld and LayerMask.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static double s_Last;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup => (float)s_Clock.Elapsed.TotalSeconds;

        internal static void BeginFrame()
        {
            double now = s_Clock.Elapsed.TotalSeconds;
            float elapsed = (float)(now - s_Last);
            s_Last = now;
            unscaledDeltaTime = Math.Min(elapsed, maximumDeltaTime);
            unscaledTime += unscaledDeltaTime;
            deltaTime = unscaledDeltaTime * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void SkipPausedTime() { s_Last = s_Clock.Elapsed.TotalSeconds; }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Spanish = 34, Unknown = 42 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string s_DataPath;

        /// <summary>
        /// Always Android in this stub, while Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;
        /// <summary>
        /// Always reachable over the local network here, while Unity reports the device's real
        /// connection state.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>The setting GAME_DATA_PATH, or a folder under the user's local application data.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (s_DataPath == null)
                {
                    string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    if (string.IsNullOrEmpty(path))
                        path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityStandIn", "Game");
                    Directory.CreateDirectory(path);
                    s_DataPath = path;
                }
                return s_DataPath;
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ja": return SystemLanguage.Japanese;
                    case "zh": return SystemLanguage.Chinese;
                    case "ko": return SystemLanguage.Korean;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "es": return SystemLanguage.Spanish;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        public static void Quit() { Engine.QuitRequested = true; }

        public static void OpenURL(string url) { Debug.Log("[OpenURL] " + url); }

        /// <summary>Writes a blank PNG of the screen's size, as the screen holds no picture here.</summary>
        [Obsolete("use ScreenCapture.CaptureScreenshot")]
        public static void CaptureScreenshot(string filename)
        {
            var texture = new Texture2D(Screen.width, Screen.height);
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), texture.EncodeToPNG());
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed, settable values in this stub, while Unity's width and height are read-only and
        /// give the real screen size in pixels.
        /// </summary>
        public static int width { get; set; } = 1242;
        public static int height { get; set; } = 2208;
        public static bool fullScreen { get; set; } = true;
    }

    public static class Debug
    {
        static readonly object s_Lock = new object();

        static void Write(string line)
        {
            lock (s_Lock)
                Console.Out.WriteLine(line);
        }

        public static void Log(object message) => Write(message?.ToString() ?? "Null");
        /// <summary>
        /// The context object is dropped, while Unity uses it to point at that object in the
        /// editor's console.
        /// </summary>
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => Write("[Warning] " + message);
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Write("[Error] " + message);
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) => Write("[Exception] " + exception);
        public static void Assert(bool condition) { if (!condition) LogError("Assertion failed"); }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

    public static class Input
    {
        static readonly Queue<Action> s_Pending = new Queue<Action>();
        static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        static bool s_Down, s_Up;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only button 0 is ever reported, so any other button always gives false, while Unity
        /// reports each mouse button.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_Up;
        public static bool GetKeyDown(KeyCode key) => s_KeysDown.Contains(key);

        /// <summary>Host: a finger down at a screen point on the next frame and up on the one after.</summary>
        public static void SimulateTouch(Vector2 screenPoint)
        {
            lock (s_Pending)
            {
                s_Pending.Enqueue(() => { mousePosition = screenPoint; s_Down = true; });
                s_Pending.Enqueue(() => s_Up = true);
            }
        }

        /// <summary>Host: a key pressed for one frame.</summary>
        public static void SimulateKey(KeyCode key)
        {
            lock (s_Pending)
                s_Pending.Enqueue(() => s_KeysDown.Add(key));
        }

        internal static void BeginFrame()
        {
            lock (s_Pending)
            {
                if (s_Pending.Count > 0)
                    s_Pending.Dequeue()();
            }
        }

        internal static void EndFrame()
        {
            s_Down = false;
            s_Up = false;
            s_KeysDown.Clear();
        }
    }

    /// <summary>
    /// Unity's PlayerPrefs, with the GetBool/SetBool/GetLong/SetLong/Flush the game's scripts call
    /// beside them. The values live in persistentDataPath/PlayerPrefs.txt, one "key=value" a line,
    /// loaded at first use and written on Flush, Save and at quit.
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, string> s_Values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (s_Values == null)
                {
                    s_Values = new Dictionary<string, string>();
                    string path = Path.Combine(Application.persistentDataPath, FileName);
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path))
                        {
                            int eq = line.IndexOf('=');
                            if (eq > 0)
                                s_Values[line.Substring(0, eq)] = line.Substring(eq + 1).Replace("\\n", "\n").Replace("\\\\", "\\");
                        }
                    }
                }
                return s_Values;
            }
        }

        static string Raw(string key) => Values.TryGetValue(key, out string v) ? v : null;

        public static int GetInt(string key, int defaultValue = 0) =>
            int.TryParse(Raw(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);

        public static long GetLong(string key, long defaultValue = 0) =>
            long.TryParse(Raw(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out long v) ? v : defaultValue;
        public static void SetLong(string key, long value) => Values[key] = value.ToString(CultureInfo.InvariantCulture);

        public static string GetString(string key, string defaultValue = "") => Raw(key) ?? defaultValue;
        public static void SetString(string key, string value) => Values[key] = value ?? "";

        public static bool GetBool(string key, bool defaultValue = false)
        {
            string raw = Raw(key);
            if (raw == null)
                return defaultValue;
            return raw == "1" || raw.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        public static void SetBool(string key, bool value) => Values[key] = value ? "True" : "False";

        public static void Flush() => Save();

        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in Values)
                sb.Append(pair.Key).Append('=').Append(pair.Value.Replace("\\", "\\\\").Replace("\n", "\\n")).Append('\n');
            File.WriteAllText(Path.Combine(Application.persistentDataPath, FileName), sb.ToString());
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone => true;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();

        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        static string LastPart(string path) => path.Substring(path.LastIndexOf('/') + 1);

        public static Object Load(string path)
        {
            GameObject prefab = Engine.FindPrefab(path);
            if (prefab != null)
                return prefab;
            foreach (string extension in new[] { ".json", ".txt", ".bytes" })
            {
                string file = Path.Combine(Root, path + extension);
                if (File.Exists(file))
                    return Cached(path, () => new TextAsset(File.ReadAllText(file)) { name = LastPart(path) });
            }
            if (path.StartsWith("Materials/"))
                return Cached(path, () => new Material((Shader)null) { name = LastPart(path) });
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            Type type = typeof(T);
            if (type == typeof(Sprite))
                return (T)Cached("Sprite:" + path, () => Sprite.Placeholder(LastPart(path)));
            if (type == typeof(Texture2D) || type == typeof(Texture))
                return (T)Cached("Texture:" + path, () => new Texture2D(2, 2) { name = LastPart(path) });
            if (type == typeof(AudioClip))
                return (T)Cached("Audio:" + path, () => AudioClip.Create(LastPart(path), 44100, 1, 44100, false));
            return Load(path) as T;
        }

        /// <summary>
        /// type is ignored and the lookup goes by path alone, while Unity only returns an asset of
        /// the given type.
        /// </summary>
        public static Object Load(string path, Type type) => Load(path);

        /// <summary>
        /// At most the one asset at path itself is returned, while Unity loads every asset of type
        /// T in the folder at path.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            T one = Load<T>(path);
            return one == null ? new T[0] : new[] { one };
        }

        static Object Cached(string key, Func<Object> make)
        {
            if (!s_Loaded.TryGetValue(key, out Object o) || o == null)
                s_Loaded[key] = o = make();
            return o;
        }

        /// <summary>
        /// Nothing is unloaded and the operation is already done, while Unity frees the assets
        /// nothing refers to.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0, Inversed = 1, Small = 2, InversedSmall = 3 }

    public static class Handheld
    {
        public static bool IsIndicatorActive { get; private set; }
        /// <summary>
        /// The style is ignored in this stub, while Unity uses it for the indicator's look on
        /// Android.
        /// </summary>
        public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
        public static void StartActivityIndicator() { IsIndicatorActive = true; }
        public static void StopActivityIndicator() { IsIndicatorActive = false; }
    }

    public struct LayerMask
    {
        /// <summary>
        /// Layer names are a fixed table here, while Unity takes them from the project's tag and
        /// layer settings.
        /// </summary>
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Enemy" };

        public int value;

        public static int NameToLayer(string layerName) => Array.IndexOf(s_Names, layerName);

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }
}
