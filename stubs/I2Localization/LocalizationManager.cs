// Stand-in for I2 Localization (I2.Loc): languages and terms come from the text asset
// Resources/I2Languages, read on first use. Its format, tab-separated, lines starting with '#'
// skipped:
//   Term<TAB>English [en]<TAB>Spanish [es]...     header: one "Name [code]" per language
//   Chapter/Chapter<TAB>Chapter<TAB>Capítulo...    a term, then its translation per language
// The first language is current until one is set. A term with no (or an empty) translation has none.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<string> names, codes;
        static Dictionary<string, string[]> terms;
        static int cur = -1;

        static LocalizationManager() { EngineLoop.ResetHooks += () => names = null; }

        static void Ensure()
        {
            if (names != null) return;
            TextAsset ta = Resources.Load<TextAsset>("I2Languages");
            LoadData(ta != null ? ta.text : string.Empty);
        }

        // Stand-in API: replaces all languages and terms with those of a text in the format above;
        // the first language becomes current.
        public static void LoadData(string data)
        {
            names = new List<string>(); codes = new List<string>();
            terms = new Dictionary<string, string[]>();
            bool header = true;
            foreach (string raw in data.Split('\n')) {
                string line = raw.TrimEnd('\r');
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] cols = line.Split('\t');
                if (header) {
                    for (int i = 1; i < cols.Length; i++) {
                        int b = cols[i].LastIndexOf('[');
                        names.Add(cols[i].Substring(0, b).Trim());
                        codes.Add(cols[i].Substring(b + 1).TrimEnd(']', ' '));
                    }
                    header = false;
                } else {
                    terms[cols[0]] = cols[1..];
                }
            }
            cur = names.Count > 0 ? 0 : -1;
        }

        public static string CurrentLanguage
        {
            get { Ensure(); return cur >= 0 ? names[cur] : string.Empty; }
            set { Ensure(); SetLanguage(names.IndexOf(value)); }
        }

        public static string CurrentLanguageCode
        {
            get { Ensure(); return cur >= 0 ? codes[cur] : string.Empty; }
            set { Ensure(); SetLanguage(codes.FindIndex(c => string.Equals(c, value, StringComparison.OrdinalIgnoreCase))); }
        }

        // An unknown language leaves the current one; a change relocalizes every active Localize.
        static void SetLanguage(int i)
        {
            if (i < 0 || i == cur) return;
            cur = i;
            foreach (Localize loc in UnityEngine.Object.FindObjectsOfType<Localize>())
                loc.OnLocalize();
        }

        // The language name for a code; without exactMatch, "en-US" also finds "en" by its first two letters. null if none.
        public static string GetLanguageFromCode(string code, bool exactMatch = true)
        {
            Ensure();
            int i = codes.FindIndex(c => string.Equals(c, code, StringComparison.OrdinalIgnoreCase));
            if (i < 0 && !exactMatch && code != null && code.Length >= 2)
                i = codes.FindIndex(c => c.Length >= 2 && string.Compare(c, 0, code, 0, 2, StringComparison.OrdinalIgnoreCase) == 0);
            return i >= 0 ? names[i] : null;
        }

        // The term in the current language, or null when it has no translation.
        public static string GetTranslation(string Term)
        {
            Ensure();
            string[] tr;
            if (cur < 0 || Term == null || !terms.TryGetValue(Term, out tr) || cur >= tr.Length || tr[cur].Length == 0) return null;
            return tr[cur];
        }
    }
}
