// Stand-in for the engine: Application (paths settable by the host and tests; OpenURL is recorded and
// printed, never opened; Quit only raises a flag) and Debug, which prints to the console.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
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

        public static readonly List<string> openedURLs = new List<string>();
        public static bool quitRequested;

        public static void OpenURL(string url)
        {
            openedURLs.Add(url);
            Console.Out.WriteLine("open url: " + url);
        }

        public static void Quit()
        {
            quitRequested = true;
        }

        internal static void ResetState()
        {
            openedURLs.Clear();
            quitRequested = false;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + message); }
    }
}
