// Stand-in for the engine: Resources, read from the folder Resources.root (path without extension:
// .xml/.txt/.bytes/.json give a TextAsset, .png/.jpg a Texture2D), and TextAsset. Missing art is a
// blank placeholder texture; anything else missing is null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly string[] textExt = { ".xml", ".txt", ".bytes", ".json" };
        static readonly string[] imageExt = { ".png", ".jpg", ".jpeg" };
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();   // the same asset for the same file

        public static Object Load(string path)
        {
            foreach (string f in Files(path)) return LoadFile(f);
            return path.StartsWith("gfx/") ? Placeholder(path) : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            foreach (string f in Files(path)) if (LoadFile(f) is T t) return t;
            return typeof(T) == typeof(Texture2D) || typeof(T) == typeof(Texture) ? (T)Placeholder(path) : null;
        }

        // Every asset of the type in the folder and its subfolders.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string dir = Path.Combine(root, path);
            if (!Directory.Exists(dir)) return new T[0];
            return Directory.GetFiles(dir, "*", SearchOption.AllDirectories).Where(Known).OrderBy(f => f, StringComparer.Ordinal)
                .Select(LoadFile).OfType<T>().ToArray();
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string k in loaded.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).Select(kv => kv.Key).ToList()) loaded.Remove(k);
        }

        internal static void ResetState() { loaded.Clear(); }

        static bool Known(string f)
        {
            string e = Path.GetExtension(f).ToLowerInvariant();
            return textExt.Contains(e) || imageExt.Contains(e);
        }

        // The files for a path given without extension; the file name is matched without regard to case.
        static IEnumerable<string> Files(string path)
        {
            string full = Path.Combine(root, path), dir = Path.GetDirectoryName(full), file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return new string[0];
            return Directory.GetFiles(dir).Where(f => Known(f) && string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal);
        }

        static Object LoadFile(string f)
        {
            if (loaded.TryGetValue(f, out Object o)) return o;
            byte[] bytes = File.ReadAllBytes(f);
            string name = Path.GetFileNameWithoutExtension(f);
            if (textExt.Contains(Path.GetExtension(f).ToLowerInvariant()))
                o = new TextAsset(bytes) { name = name };
            else
            {
                var tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                tex.name = name;
                o = tex;
            }
            return loaded[f] = o;
        }

        static Object Placeholder(string path)
        {
            string key = "placeholder:" + path;
            if (!loaded.TryGetValue(key, out Object o)) loaded[key] = o = new Texture2D(2, 2) { name = path };
            return o;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }

        public byte[] bytes { get { return data; } }
        // Decoded as the engine does: a byte-order mark chooses the encoding and is dropped, UTF-8 otherwise.
        public string text { get { using (var r = new StreamReader(new MemoryStream(data), Encoding.UTF8, true)) return r.ReadToEnd(); } }
        public override string ToString() { return text; }
    }
}
