/*
 * The start: does the engine's part for the game. It opens the app (Boot: the expansion check, then
 * the first scene), then runs the frame loop at a fixed 60 frames a second of game time, driven by
 * commands on standard input, one a line, each echoed with what it did:
 *   click NAME   a UI button's onClick, or press and release over the named object's collider
 *                (when a player can see it)
 *   tap X Y      press and release at screen coordinates
 *   wait SECONDS run that many seconds of frames
 *   look         the objects a player sees, with their texts, and the current scene
 *   quit
 * Saves go to the folder named by GAME_DATA (default: a folder in the user's data directory).
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TMPro;

namespace GameHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Environment.GetEnvironmentVariable("GAME_DATA");
            if (string.IsNullOrEmpty(data)) data = Application.persistentDataPath;
            Boot.Start(data);
            Console.WriteLine("scene " + SceneManager.GetActiveScene().name + "; type click NAME, tap X Y, wait SECONDS, look or quit");
            string line;
            while (!Application.quitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") break;
                Console.WriteLine("> " + line);
                Console.WriteLine(Run(line));
            }
            return 0;
        }

        // Carries out one command and says what it did.
        public static string Run(string line)
        {
            string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) return "";
            CultureInfo ci = CultureInfo.InvariantCulture;
            switch (w[0])
            {
                case "click":
                    return w.Length > 1 ? Click(string.Join(" ", w, 1, w.Length - 1)) : "click needs a name";
                case "tap":
                    float x, y;
                    if (w.Length < 3 || !float.TryParse(w[1], NumberStyles.Float, ci, out x) || !float.TryParse(w[2], NumberStyles.Float, ci, out y))
                        return "tap needs X and Y";
                    Tap(new Vector2(x, y));
                    return "tapped at " + x.ToString(ci) + " " + y.ToString(ci);
                case "wait":
                    float s;
                    if (w.Length < 2 || !float.TryParse(w[1], NumberStyles.Float, ci, out s)) return "wait needs seconds";
                    EngineLoop.RunSeconds(s);
                    return "waited " + s.ToString(ci) + " s; scene " + SceneManager.GetActiveScene().name;
                case "look":
                    return Look();
                default:
                    return "unknown command " + w[0];
            }
        }

        // Press and release the pointer at a screen point, one frame each.
        public static void Tap(Vector2 screen)
        {
            Input.SetPointer(screen, true);
            EngineLoop.Frame();
            Input.SetPointer(screen, false);
            EngineLoop.Frame();
        }

        public static string Click(string name)
        {
            GameObject go = GameObject.Find(name);
            if (go == null) return "no active object " + name;
            if (!Seen(go)) return name + " is hidden";
            Button b = go.GetComponent<Button>();
            if (b != null)
            {
                b.OnPointerClick(new PointerEventData(EventSystem.current));
                EngineLoop.Frame();
                return "clicked button " + name;
            }
            Collider2D c = go.GetComponent<Collider2D>();
            if (c == null) return name + " is neither a button nor has a collider";
            Vector3 p = CameraOf(go).WorldToScreenPoint(c.bounds.center);
            Tap(p);
            return "clicked " + name + " at " + ((int)p.x) + " " + ((int)p.y);
        }

        // The camera that draws the object's layer (the topmost of those that do).
        static Camera CameraOf(GameObject go)
        {
            Camera cam = null;
            foreach (Camera k in Camera.allCameras)
                if ((k.cullingMask & (1 << go.layer)) != 0 && (cam == null || k.depth > cam.depth)) cam = k;
            return cam;
        }

        // What a player sees: active, not scaled to nothing, not in a Hidden animator state (popped
        // out), and on the screen through the camera that draws it.
        public static bool Seen(GameObject go)
        {
            if (!go.activeInHierarchy || go.transform.lossyScale.x == 0f || go.transform.lossyScale.y == 0f) return false;
            for (Transform t = go.transform; t != null; t = t.parent)
                if (t.GetComponent<Animator>() != null && t.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Hidden")) return false;
            Camera cam = CameraOf(go);
            Vector3 p = cam != null ? cam.WorldToScreenPoint(go.transform.position) : -Vector3.one;
            return p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
        }

        public static string Look()
        {
            var sb = new StringBuilder("scene " + SceneManager.GetActiveScene().name);
            foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
            {
                GameObject go = t.gameObject;
                if (!Seen(go)) continue;
                bool button = go.GetComponent<Button>() != null || go.GetComponent<Collider2D>() != null;
                TMP_Text text = button ? go.GetComponentInChildren<TMP_Text>() : go.GetComponent<TMP_Text>();
                if (!button && (text == null || (t.parent != null && t.parent.GetComponent<Button>() != null))) continue;
                sb.Append("\n  ").Append(go.name);
                if (button) sb.Append(" [click]");
                if (text != null && text.text != "") sb.Append(" \"").Append(text.text).Append('"');
            }
            return sb.ToString();
        }
    }
}
