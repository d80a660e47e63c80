// Stand-in for UnityEngine.PlayerPrefs (Unity engine, not available here): kept in memory, and
// written to a file on Save when the host names one (FilePath), so that settings survive a restart.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        /// <summary>The file the prefs are read from now and saved to from now on; null keeps them in memory only.</summary>
        public static string FilePath
        {
            get { return file; }
            set
            {
                file = value;
                values.Clear();
                if (file == null || !File.Exists(file)) return;
                foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
                {
                    string[] p = line.Split(new[] { '\t' }, 3);
                    if (p.Length < 3) continue;
                    string key = Unescape(p[1]), v = Unescape(p[2]);
                    if (p[0] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
                    else if (p[0] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
                    else values[key] = v;
                }
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { b.Append(s[i]); continue; }
                char c = s[++i];
                b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return b.ToString();
        }

        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value ?? string.Empty; }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, string.Empty); }
        public static string GetString(string key, string defaultValue)
        {
            object v;
            return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }

        public static void Save()
        {
            // With no FilePath set, Save writes nothing. Unity always writes to its platform
            // store.
            if (file == null) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> kv in values)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : System.Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                lines.Add(type + "\t" + Escape(kv.Key) + "\t" + Escape(v));
            }
            File.WriteAllLines(file, lines, Encoding.UTF8);
        }
    }
}
