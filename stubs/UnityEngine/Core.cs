// Stand-ins for Unity's static services: Time (simulated, advanced by the frame loop), Debug
// (standard output), Application (an Android device; the data folder can be set), Screen and
// Resources (assets the host registers).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// Simulated time here, the same value as unscaledTime; in Unity it is real clock time,
        /// which keeps moving even within a frame.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }

        internal static void Reset() { time = deltaTime = unscaledTime = unscaledDeltaTime = 0; timeScale = 1; frameCount = 0; }
        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt; unscaledTime += dt;
            deltaTime = dt * timeScale; time += deltaTime;
            // fixedDeltaTime is overwritten every frame with the scaled frame time, so a value set
            // by game code lasts only until the next frame; in Unity it keeps the value it was
            // given.
            fixedDeltaTime = deltaTime;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception e) => Write(LogType.Exception, e);

        static void Write(LogType type, object message)
        {
            var text = message?.ToString() ?? "Null";
            Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Raise(text, message is Exception e ? e.StackTrace ?? "" : "", type);
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string c, string s, LogType t) => logMessageReceived?.Invoke(c, s, t);

        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;

        /// <summary>The app's data folder. On this stand-in the host and tests may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(_dataPath); return _dataPath; }
            set => _dataPath = value;
        }
        static string _dataPath = Path.Combine(Android.Device.Root, "persistent");

        public static void Quit() { Debug.Log("Application.Quit"); Engine.QuitRequested = true; }
    }

    public static class Screen
    {
        internal static void Reset() { width = 640; height = 1136; _safeArea = null; }
        public static int width { get; set; } = 640;
        public static int height { get; set; } = 1136;
        public static float dpi { get; set; } = 326;
        static Rect? _safeArea;
        /// <summary>The whole screen unless the host or a test sets a notched device's area.</summary>
        public static Rect safeArea { get => _safeArea ?? new Rect(0, 0, width, height); set => _safeArea = value; }
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.LoadResource(path);
        public static T Load<T>(string path) where T : Object => Engine.LoadResource(path) as T;
    }
}
