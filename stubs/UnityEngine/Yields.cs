// Stand-in for Unity's coroutine types, Time, Debug, Application, Screen, Input and the small
// runtime services the game calls. Time runs in fixed frames of 1/60 s times Time.timeScale.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using StandIn;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal IEnumerator routine;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int readyFrame;
        internal float resumeAt;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime;
        readonly float until;
        public WaitForSecondsRealtime(float time) { waitTime = time; until = Time.realtimeSinceStartup + time; }
        public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        /// <summary>
        /// Progress only jumps from 0 to 1 when isDone is set here, whereas Unity reports
        /// fractional progress while loading and holds at 0.9 while scene activation is held back.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }
    public class ResourceRequest : AsyncOperation
    {
        internal Object loaded;
        public Object asset { get { return loaded; } }
    }

    public static class Time
    {
        public const float FrameSeconds = 1f / 60f;
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float deltaTime { get; private set; } = FrameSeconds;
        /// <summary>
        /// A fixed 1/60 s every frame here, unaffected by real elapsed time, where Unity measures
        /// the actual frame interval.
        /// </summary>
        public static float unscaledDeltaTime { get { return FrameSeconds; } }
        /// <summary>
        /// Returns deltaTime unchanged, while Unity's value is smoothed over recent frames.
        /// </summary>
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Advances by 1/60 s per simulated frame rather than by the wall clock as in Unity, so a
        /// WaitForSecondsRealtime ends after a count of frames, not real seconds.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// Mirrors time, so it never restarts when a scene loads, unlike Unity, which resets it
        /// with each level load.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = FrameSeconds * timeScale;
            time += deltaTime;
            unscaledTime += FrameSeconds;
            realtimeSinceStartup += FrameSeconds;
        }
        internal static void ResetClock()
        {
            time = unscaledTime = realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public class Logger
    {
        public bool logEnabled = true;
    }

    public static class Debug
    {
        public static readonly Logger logger = new Logger();
        public static Logger unityLogger { get { return logger; } }
        /// <summary>True: the stand-in plays a development build.</summary>
        public static bool isDebugBuild = true;
        /// <summary>Each line logged, for the host and tests to read.</summary>
        public static event Action<LogType, string> Logged;

        static void Write(LogType type, object message)
        {
            var text = message == null ? "Null" : message.ToString();
            Logged?.Invoke(type, text);
            Application.RaiseLog(text, type);
            if (logger.logEnabled && type != LogType.Log) Console.Error.WriteLine(type + ": " + text);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }
        public static void LogException(Exception e) { World.LogException(e); }
        public static void Assert(bool condition) { if (!condition) Write(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) Write(LogType.Assert, message); }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void Break() { }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }
    public enum SystemLanguage { Japanese, English, Unknown }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        /// <summary>Each message logged through Debug.</summary>
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// The stack trace is always an empty string here, whereas Unity passes the call stack to
        /// these handlers.
        /// </summary>
        internal static void RaiseLog(string text, LogType type) { logMessageReceived?.Invoke(text, string.Empty, type); }
        /// <summary>The folder in GAME_DATA_DIR, else ./gamedata.</summary>
        public static string persistentDataPath
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? "gamedata" : dir);
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        public static string temporaryCachePath { get { return Path.Combine(persistentDataPath, "cache"); } }
        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>The app version from Resources/version.txt, else 1.0.0.</summary>
        public static string version
        {
            get
            {
                var file = Path.Combine(Prefabs.ResourcesRoot, "version.txt");
                return File.Exists(file) ? File.ReadAllText(file).Trim() : "1.0.0";
            }
        }
        public static string bundleIdentifier { get { return "com.example.game"; } }
        public static string identifier { get { return bundleIdentifier; } }
        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.Japanese; } }
        public static int targetFrameRate { get; set; } = 60;
        public static bool runInBackground { get; set; }
        /// <summary>The stand-in is online unless a test says otherwise.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>The last URL opened, for the host and tests; nothing is opened.</summary>
        public static string LastOpenedUrl;
        public static void OpenURL(string url) { LastOpenedUrl = url; Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Only logs a line, where Unity ends the player application.
        /// </summary>
        public static void Quit() { Debug.Log("Quit"); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 640;
        public static int height { get; private set; } = 1136;
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; }
        public static float dpi { get { return 326f; } }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// No touch or mouse input ever arrives in this stub: the count is always 0 and the button
        /// and key queries below always return false, unlike Unity, which reads the device.
        /// </summary>
        public static int touchCount { get { return 0; } }
        public static Vector3 mousePosition { get; set; }
        public static bool GetMouseButton(int button) { return false; }
        public static bool GetMouseButtonDown(int button) { return false; }
        public static bool GetMouseButtonUp(int button) { return false; }
        public static bool GetKeyDown(KeyCode key) { return false; }
    }
    public enum KeyCode { None, Escape, Space, Return }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "StandIn Device"; } }
        public static string deviceUniqueIdentifier { get { return "standin-device"; } }
        public static string graphicsDeviceName { get { return "StandIn GPU"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int systemMemorySize { get { return 4096; } }
        /// <summary>A mains-powered machine: the battery reads full and charging.</summary>
        public static float batteryLevel { get { return 1f; } }
        public static BatteryStatus batteryStatus { get { return BatteryStatus.Charging; } }
    }
    public enum BatteryStatus { Unknown, Charging, Discharging, NotCharging, Full }

    public static class QualitySettings
    {
        public static string[] names = { "Low", "Medium", "High" };
        static int level = 2;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { level = index; }
        public static void SetQualityLevel(int index) { level = index; }
        public static int vSyncCount { get; set; }
    }

    public static class Caching
    {
        public static bool ready { get { return true; } }
        /// <summary>
        /// Reports success without removing anything, whereas Unity clears its cached downloads.
        /// </summary>
        public static bool CleanCache() { return true; }
    }

    /// <summary>Player settings kept in a file under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedFrom;
        /// <summary>In persistentDataPath/Unity, the engine's own folder, which a cache clear keeps.</summary>
        static string FilePath
        {
            get
            {
                var dir = Path.Combine(Application.persistentDataPath, "Unity");
                Directory.CreateDirectory(dir);
                return Path.Combine(dir, "playerprefs.json");
            }
        }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? LitJson.JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }
        static string Get(string key) { return Values.TryGetValue(key, out var v) ? v : null; }
        /// <summary>
        /// Every set writes the whole file at once, while Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        static void Set(string key, string v) { Values[key] = v; Save(); }
        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key); return v == null ? defaultValue : int.Parse(v); }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            var v = Get(key);
            return v == null ? defaultValue : float.Parse(v, System.Globalization.CultureInfo.InvariantCulture);
        }
        public static string GetString(string key, string defaultValue = "") { return Get(key) ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetFloat(string key, float value) { Set(key, value.ToString("R", System.Globalization.CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save() { File.WriteAllText(FilePath, LitJson.JsonMapper.ToJson(Values)); }
    }
}
