// Stand-in for UnityEngine.PlayerPrefs (Unity engine): in memory, saved as JSON to persistentDataPath/PlayerPrefs.json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using LitJson;

namespace UnityEngine
{
    public class PlayerPrefs
    {
        /// <summary>
        /// Prefs live in a JSON file under persistentDataPath in this stub, unlike Unity, which
        /// keeps them in platform storage such as the registry on Windows or a plist on macOS.
        /// </summary>
        private const string FileName = "PlayerPrefs.json";

        private static readonly Dictionary<string, int> s_Ints = new Dictionary<string, int>();
        private static readonly Dictionary<string, float> s_Floats = new Dictionary<string, float>();
        private static readonly Dictionary<string, string> s_Strings = new Dictionary<string, string>();
        private static string s_LoadedFrom;

        /// <summary>
        /// Loads lazily from the current persistentDataPath, again whenever that path changes.
        /// </summary>
        private static void EnsureLoaded()
        {
            string path = Application.persistentDataPath;
            if (s_LoadedFrom == path)
            {
                return;
            }
            s_LoadedFrom = path;
            s_Ints.Clear();
            s_Floats.Clear();
            s_Strings.Clear();
            string file = Path.Combine(path, FileName);
            if (!File.Exists(file))
            {
                return;
            }
            try
            {
                JsonData root = JsonMapper.ToObject(File.ReadAllText(file, Encoding.UTF8));
                ReadSection(root, "ints", (key, value) => s_Ints[key] = (int)ToDouble(value));
                ReadSection(root, "floats", (key, value) => s_Floats[key] = (float)ToDouble(value));
                ReadSection(root, "strings", (key, value) => s_Strings[key] = value.IsString ? (string)value : value.ToString());
            }
            catch (System.Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + file + ": " + e.Message);
            }
        }

        private static void ReadSection(JsonData root, string name, System.Action<string, JsonData> read)
        {
            if (!root.IsObject || !root.ContainsKey(name) || !root[name].IsObject)
            {
                return;
            }
            JsonData section = root[name];
            foreach (string key in section.Keys)
            {
                JsonData value = section[key];
                if (value != null)
                {
                    read(key, value);
                }
            }
        }

        private static double ToDouble(JsonData value)
        {
            if (value.IsInt) { return (int)value; }
            if (value.IsLong) { return (long)value; }
            if (value.IsDouble) { return (double)value; }
            return double.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void Save()
        {
            EnsureLoaded();
            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);
            writer.PrettyPrint = true;
            writer.WriteObjectStart();
            writer.WritePropertyName("ints");
            writer.WriteObjectStart();
            foreach (KeyValuePair<string, int> pair in s_Ints)
            {
                writer.WritePropertyName(pair.Key);
                writer.Write(pair.Value);
            }
            writer.WriteObjectEnd();
            writer.WritePropertyName("floats");
            writer.WriteObjectStart();
            foreach (KeyValuePair<string, float> pair in s_Floats)
            {
                writer.WritePropertyName(pair.Key);
                writer.Write(double.Parse(pair.Value.ToString("R", System.Globalization.CultureInfo.InvariantCulture), System.Globalization.CultureInfo.InvariantCulture));
            }
            writer.WriteObjectEnd();
            writer.WritePropertyName("strings");
            writer.WriteObjectStart();
            foreach (KeyValuePair<string, string> pair in s_Strings)
            {
                writer.WritePropertyName(pair.Key);
                writer.Write(pair.Value);
            }
            writer.WriteObjectEnd();
            writer.WriteObjectEnd();
            File.WriteAllText(Path.Combine(s_LoadedFrom, FileName), sb.ToString(), new UTF8Encoding(false));
        }

        public static void SetInt(string key, int value)
        {
            EnsureLoaded();
            s_Floats.Remove(key);
            s_Strings.Remove(key);
            s_Ints[key] = value;
            // Every SetInt writes the whole file at once in this stub, unlike Unity, which keeps
            // changes in memory until Save is called or the application quits.
            Save();
        }

        public static int GetInt(string key, int defaultValue)
        {
            EnsureLoaded();
            int value;
            return s_Ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            EnsureLoaded();
            s_Ints.Remove(key);
            s_Floats.Remove(key);
            s_Strings[key] = value ?? "";
            // As with SetInt, each SetString rewrites the file straight away, unlike Unity, which
            // writes only on Save or at quit.
            Save();
        }

        public static string GetString(string key, string defaultValue)
        {
            EnsureLoaded();
            string value;
            return s_Strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// EngineLoop.Reset: forget what is in memory; the file is read again on next use.
        /// </summary>
        internal static void ResetMemory()
        {
            s_Ints.Clear();
            s_Floats.Clear();
            s_Strings.Clear();
            s_LoadedFrom = null;
        }
    }
}
