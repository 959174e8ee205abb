// Stand-in for the Unity engine (headless): Application, Screen, Cursor, QualitySettings, SystemInfo and Debug (engine log).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Spanish = 34, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        static string s_PersistentDataPath;

        public static string persistentDataPath
        {
            // Unlike Unity, where the platform and the product settings choose this folder, this
            // stub takes GAME_DATA_PATH or else a userdata folder under the working directory,
            // resolves it once and creates the folder on every read.
            get
            {
                if (s_PersistentDataPath == null)
                {
                    var env = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                    s_PersistentDataPath = Path.GetFullPath(string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "userdata") : env);
                }
                Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
        }
        /// <summary>Points persistentDataPath at a folder (tests use a temporary one). Null goes back to the default.</summary>
        public static void SetPersistentDataPath(string path)
        {
            s_PersistentDataPath = path == null ? null : Path.GetFullPath(path);
            PlayerPrefs.ClearCache();
        }
        public static bool isPlaying => true;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        /// <summary>True once the game has called Quit (the host ends its loop).</summary>
        public static bool QuitRequested { get; private set; }
        public static event Action quitting;
        public static event Action<string, string, LogType> logMessageReceived;
        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
        public static void Quit() => Quit(0);
        /// <summary>
        /// Unlike Unity, which closes the player, this stub only sets QuitRequested, saves
        /// PlayerPrefs and raises quitting; calls after the first do nothing, and exitCode is
        /// ignored.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (QuitRequested) return;
            QuitRequested = true;
            PlayerPrefs.Save();
            quitting?.Invoke();
        }
        internal static void Reset() { QuitRequested = false; }
    }

    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        static int s_Width = 1920, s_Height = 1080;
        static FullScreenMode s_Mode = FullScreenMode.FullScreenWindow;
        static readonly int[,] s_Modes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1280, 1024 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };

        public static int width => s_Width;
        public static int height => s_Height;
        public static bool fullScreen { get => s_Mode != FullScreenMode.Windowed; set => s_Mode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed; }
        /// <summary>
        /// Unlike Unity, which reports the modes the display supports, this stub always gives the
        /// same seven sizes from s_Modes, each at 60 Hz.
        /// </summary>
        public static Resolution[] resolutions
        {
            get
            {
                var r = new Resolution[s_Modes.GetLength(0)];
                for (int i = 0; i < r.Length; i++) r[i] = new Resolution { width = s_Modes[i, 0], height = s_Modes[i, 1], refreshRate = 60 };
                return r;
            }
        }
        public static void SetResolution(int width, int height, bool fullscreen) => SetResolution(width, height, fullscreen ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed);
        /// <summary>
        /// Unlike Unity, which switches resolution when the current frame ends, this stub changes
        /// width, height and mode at once; preferredRefreshRate is ignored, and a width or height
        /// of zero or less leaves everything as it was.
        /// </summary>
        public static void SetResolution(int width, int height, FullScreenMode mode, int preferredRefreshRate = 0)
        {
            if (width <= 0 || height <= 0) return;
            s_Width = width; s_Height = height; s_Mode = mode;
        }
        internal static void Reset() { s_Width = 1920; s_Height = 1080; s_Mode = FullScreenMode.FullScreenWindow; }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class QualitySettings
    {
        static int s_Level = 2;
    }

    public static class SystemInfo
    {
        public static string deviceName => Environment.MachineName;
        public static string deviceModel => "Headless";
    }

    /// <summary>One line of the engine log.</summary>
    public struct LogEntry
    {
        public LogType type; public string message; public Object context;
        public override string ToString() => type + ": " + message;
    }

    public static class Debug
    {
        /// <summary>The engine log (the latest entries; the host prints it or tests read it).</summary>
        public static readonly List<LogEntry> Messages = new List<LogEntry>();
        public static int MaxMessages { get; set; } = 10000;
        /// <summary>Raised for every log line.</summary>
        public static event Action<LogType, string> Logged;

        static void Write(LogType type, object message, Object context)
        {
            string text = message is null ? "Null" : message.ToString();
            lock (Messages)
            {
                if (Messages.Count >= MaxMessages) Messages.RemoveRange(0, Messages.Count - MaxMessages + 1);
                Messages.Add(new LogEntry { type = type, message = text, context = context });
            }
            Logged?.Invoke(type, text);
            // logMessageReceived gets an empty stack trace here, even for errors and exceptions,
            // where Unity passes one.
            Application.RaiseLog(text, "", type);
        }
        public static void Log(object message) => Write(LogType.Log, message, null);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
        public static void LogWarning(object message) => Write(LogType.Warning, message, null);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args), null);
        public static void LogError(object message) => Write(LogType.Error, message, null);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception, null);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception, context);
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        internal static void Clear() { lock (Messages) Messages.Clear(); }
    }
}
