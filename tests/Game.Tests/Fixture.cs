/*
 * The one helper the tests share: it starts the game the way host/ does (the first scene and GC,
 * in a fresh data folder), registers small scene fixtures under the names the game loads, runs
 * frames through the stand-in's frame driver and presses the pointer as a player would.
 * Scene-specific builders live in the other Fixture.*.cs parts.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using GameHost;
using GC = Game.GC;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static partial class Fixture
    {
        public static string DataDir;

        // Boots the game as the host does; a new data folder unless one is given (a restart).
        public static GC Boot(string dataDir = null)
        {
            DataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "gametests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            GC gc = GameHost.Boot.Start(DataDir);
            NoErrors();
            return gc;
        }

        // Starts the game again on the same saves, as a player reopening the app.
        public static GC Restart()
        {
            NoErrors();
            return Boot(DataDir);
        }

        // Registers a scene fixture: build runs when the game loads the scene.
        public static void Scene(string name, Action build)
        {
            SceneManager.Register(name, build);
        }

        public static void Frames(int n)
        {
            for (int i = 0; i < n; i++) EngineLoop.Frame();
        }

        public static void Seconds(float s)
        {
            EngineLoop.RunSeconds(s);
        }

        // Runs frames until cond holds; false when it did not within maxSeconds.
        public static bool Until(Func<bool> cond, float maxSeconds = 10f)
        {
            for (float t = 0; t < maxSeconds; t += 1f / 60f)
            {
                if (cond()) return true;
                EngineLoop.Frame();
            }
            return cond();
        }

        public static string SceneName { get { return SceneManager.GetActiveScene().name; } }

        // Press and release the pointer over a world point seen by cam (one frame each).
        public static void Tap(Vector3 world, Camera cam)
        {
            Program.Tap(cam.WorldToScreenPoint(world));
        }

        // Press and release over an object's collider, through the camera that shows its layer,
        // once it shows (a menu sliding in).
        public static void Click(GameObject go)
        {
            Until(() => Program.Seen(go));
            Assert.StartsWith("clicked", Program.Click(go.name));
        }

        // A tap anywhere (the cinematics, the chapter card and the tutorials wait for one).
        public static void TapScreen()
        {
            Program.Tap(new Vector2(5, 5));
        }

        public static GameObject Go(string name, Transform parent, params Type[] comps)
        {
            return GameHost.Boot.Make(name, parent, false, comps);
        }

        public static T Go<T>(string name, Transform parent) where T : Component
        {
            return GameHost.Boot.Make<T>(name, parent);
        }

        public static GameObject SpriteGo(string name, Transform parent, bool collider = false)
        {
            return GameHost.Boot.MakeSprite(name, parent, collider);
        }

        // No exception was thrown by the game's code in a message, coroutine or Invoke.
        public static void NoErrors()
        {
            Assert.True(EngineLoop.exceptions.Count == 0, string.Join("\n", EngineLoop.exceptions));
        }

        public static string SaveFile(string name = "gamesave")
        {
            return Path.Combine(DataDir, "gamedata", name + ".xml");
        }
    }
}
