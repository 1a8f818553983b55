/*
 * The shared helper's start part: a saved game reopened at the start screen, the level save a
 * started level leaves, the start screen's and main menu's buttons as a player sees them, and
 * what the game prints (sign-in, sharing, analytics).
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using GameHost;
using Xunit;
using GC = Game.GC;

namespace Game.Tests
{
    public static partial class Fixture
    {
        // A game with progress (set on a fresh one) saved, then the app reopened at the start screen.
        public static GC SavedGame(Action<GC> progress)
        {
            GC gc = Boot();
            progress(gc);
            gc.SaveGame();
            return Restart();
        }

        // The level save a started level leaves behind (only its ID matters to GC).
        public static void WriteLevelSave(int id)
        {
            File.WriteAllText(SaveFile("levelsave"), "<LevelSave><LevelData ID=\"" + id + "\" /></LevelSave>");
        }

        // Active in the scene, as GameObject.Find sees it.
        public static bool IsShown(string name)
        {
            return GameObject.Find(name) != null;
        }

        // A start screen button popped in (its animator's Show).
        public static bool Popped(Button b)
        {
            return b.GetComponent<Animator>().GetBool("Show");
        }

        // Presses a UI button once it shows (a menu sliding in).
        public static void PressUI(string button)
        {
            Until(() => GameObject.Find(button) != null && Program.Seen(GameObject.Find(button)));
            Assert.Equal("clicked button " + button, Program.Click(button));
        }

        // What the game prints while a runs.
        public static string GamePrints(Action a)
        {
            TextWriter old = Console.Out;
            StringWriter w = new StringWriter();
            Console.SetOut(w);
            try { a(); }
            finally { Console.SetOut(old); }
            return w.ToString();
        }
    }
}
