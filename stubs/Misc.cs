// Stand-in for Unity's Debug, Application, PlayerPrefs (kept in a text file), the script attributes and ScriptableObject.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => EngineHost.Log("[log] " + message);
        public static void LogWarning(object message) => EngineHost.Log("[warning] " + message);

        public static void LogError(object message)
        {
            EngineHost.errors++;
            EngineHost.Log("[error] " + message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Always false in this stub; Unity gives true when the game runs inside the editor.
        /// </summary>
        public static bool isEditor => false;

        /// <summary>
        /// Only logs the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => EngineHost.Log("[url] " + url);

        public static void Quit()
        {
            // Only sets the host's flag and logs; Unity shuts the player down.
            EngineHost.quitRequested = true;
            EngineHost.Log("[quit]");
        }
    }

    // Keys hold an int or a string. The file has one key a line: a type letter (i, s),
    // a tab, the escaped key, a tab, the escaped value; backslash, tab, CR and LF are escaped.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string _path;

        public static string path
        {
            get => _path;
            set
            {
                _path = value;
                values.Clear();
                if (value != null && File.Exists(value)) Load(value);
            }
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;

        public static string GetString(string key, string defaultValue = "") =>
            values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;

        public static void SetInt(string key, int value) => values[Key(key)] = value;
        public static void SetString(string key, string value) => values[Key(key)] = value ?? "";
        public static void DeleteAll() => values.Clear();

        public static void Save()
        {
            if (_path == null) return;
            var sb = new StringBuilder();
            foreach (var pair in values.OrderBy(p => p.Key, StringComparer.Ordinal))
            {
                string type, text;
                switch (pair.Value)
                {
                    case int i: type = "i"; text = i.ToString(CultureInfo.InvariantCulture); break;
                    default: type = "s"; text = (string)pair.Value; break;
                }
                sb.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(_path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            string temp = _path + ".tmp";
            File.WriteAllText(temp, sb.ToString(), new UTF8Encoding(false));
            File.Move(temp, _path, true);
        }

        static void Load(string file)
        {
            foreach (string line in File.ReadAllText(file, Encoding.UTF8).Split('\n'))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), text = Unescape(parts[2]);
                switch (parts[0])
                {
                    case "i":
                        if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
                        break;
                    case "s":
                        values[key] = text;
                        break;
                }
            }
        }

        static string Key(string key) => key ?? throw new ArgumentNullException(nameof(key));

        static string Escape(string s) =>
            s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\r", "\\r").Replace("\n", "\\n");

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c != '\\' || i + 1 == s.Length) { sb.Append(c); continue; }
                char n = s[++i];
                sb.Append(n == 't' ? '\t' : n == 'r' ? '\r' : n == 'n' ? '\n' : n);
            }
            return sb.ToString();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// The required type is ignored, so no component is added; Unity adds the required
        /// component when this script is added to an object.
        /// </summary>
        public RequireComponent(Type requiredComponent) { }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true)]
    public abstract class PropertyAttribute : Attribute
    {
        protected PropertyAttribute() { }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }
}
