// Stand-in for the game engine's PlayerPrefs: kept in memory, read from and written on Save() to
// playerprefs.txt in Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); }
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (var parts in File.ReadAllLines(FilePath).Select(l => l.Split('\t')))
                        {
                            _values[parts[0]] = parts[1] == "f" ? float.Parse(parts[2], CultureInfo.InvariantCulture) : (object)int.Parse(parts[2], CultureInfo.InvariantCulture);
                        }
                    }
                }
                return _values;
            }
        }

        public static float GetFloat(string key)
        {
            return Values.TryGetValue(key, out var value) && value is float f ? f : 0;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value;
        }

        public static int GetInt(string key)
        {
            return Values.TryGetValue(key, out var value) && value is int i ? i : 0;
        }

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        /// <summary>
        /// Only this call writes the file, unlike Unity, which also writes the preferences when the
        /// application quits.
        /// </summary>
        public static void Save()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + (p.Value is float ? "f" : "i") + "\t"
                + ((System.IFormattable)p.Value).ToString(null, CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Drops what is in memory; the next read loads the file again.
        /// </summary>
        internal static void Reset()
        {
            _values = null;
        }
    }
}
