// Stand-in for the engine: Application (paths settable by the host and tests; OpenURL is recorded and
// printed, never opened; Quit only raises a flag and an event) and Debug, which prints to the console.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public enum SystemLanguage { Chinese = 6, Dutch = 9, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Polish = 27, Portuguese = 28, Russian = 30, Spanish = 34, Turkish = 37, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public static class Application
    {
        static string Home
        {
            get
            {
                string d = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                return Path.Combine(d == "" ? Path.GetTempPath() : d, "game-standin");
            }
        }

        public static string persistentDataPath { get; set; } = Path.Combine(Home, "persistent");
        public static string dataPath { get; set; } = Path.Combine(Home, "data");
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isMobilePlatform { get { return false; } }
        public static bool isEditor { get { return false; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;

        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested;
        public static event Action Quitting;

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Console.Out.WriteLine("open url: " + url);
        }

        public static void Quit()
        {
            quitRequested = true;
            Quitting?.Invoke();
        }

        internal static void ResetState()
        {
            openedURLs.Clear();
            quitRequested = false;
            Quitting = null;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogException(Exception exception) { Console.Out.WriteLine(exception); }
    }
}
