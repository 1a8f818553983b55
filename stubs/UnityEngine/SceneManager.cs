// Stand-in for the engine: scenes. A scene is a builder the host registers by name (and build index);
// LoadScene takes effect at the end of the frame: every root not kept by DontDestroyOnLoad is destroyed,
// the scene becomes the active one and its builder runs.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly Dictionary<string, int> indexOf = new Dictionary<string, int>();
        static readonly Dictionary<int, string> nameOf = new Dictionary<int, string>();
        static Scene active = new Scene { name = "", buildIndex = -1 };
        static bool pending;
        static Scene next;

        // Stand-in API: what a scene holds is written as code.
        public static void Register(string name, Action build, int buildIndex = -1)
        {
            builders[name] = build;
            indexOf[name] = buildIndex;
            if (buildIndex >= 0) nameOf[buildIndex] = name;
        }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string sceneName)
        {
            pending = true;
            next = new Scene { name = sceneName, buildIndex = indexOf.TryGetValue(sceneName, out int i) ? i : -1 };
        }
        public static void LoadScene(int sceneBuildIndex)
        {
            pending = true;
            next = new Scene { name = nameOf.TryGetValue(sceneBuildIndex, out string n) ? n : "", buildIndex = sceneBuildIndex };
        }

        internal static void ApplyPendingLoad()
        {
            if (!pending) return;
            pending = false;
            foreach (GameObject go in EngineLoop.objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && !go.persistent) go.DestroyNow();
            active = next;
            if (builders.TryGetValue(active.name, out Action build)) build();
            else Console.Out.WriteLine("scene " + (active.name != "" ? active.name : active.buildIndex.ToString()) + " is not written");
        }

        internal static void ResetState()
        {
            builders.Clear();
            indexOf.Clear();
            nameOf.Clear();
            active = new Scene { name = "", buildIndex = -1 };
            pending = false;
        }
    }
}
