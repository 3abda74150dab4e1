// Stand-in for the Unity engine (UnityEngine): Debug, PlayerPrefs (kept in a file), Application, SystemInfo, Screen, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Output.WriteLine("[log] " + message);
        }

        public static void LogWarning(object message)
        {
            Engine.Output.WriteLine("[warn] " + message);
        }

        public static void LogError(object message)
        {
            Engine.Output.WriteLine("[error] " + message);
        }

        // Unity logs an exception and the frame goes on; the first stack line says where.
        public static void LogException(Exception exception)
        {
            string where = "";
            if (exception.StackTrace != null)
            {
                string[] lines = exception.StackTrace.Split('\n');
                if (lines.Length > 0)
                    where = " " + lines[0].Trim();
            }
            Engine.Output.WriteLine("[error] " + exception.GetType().Name + ": " + exception.Message + where);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true)
        {
        }
    }

    // Kept in a text file, one key a line: "<kind> <escaped key>=<escaped value>" (kind i, f or s).
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH");
                return string.IsNullOrEmpty(p) ? "player.prefs" : p;
            }
        }

        internal static void Drop()
        {
            values = null;
        }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                    Read();
                return values;
            }
        }

        static void Read()
        {
            values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
                return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                if (line.Length < 3)
                    continue;
                int eq = line.IndexOf('=');
                if (eq < 2)
                    continue;
                string key = Unescape(line.Substring(2, eq - 2));
                string val = Unescape(line.Substring(eq + 1));
                char kind = line[0];
                if (kind == 'i')
                    values[key] = int.Parse(val, System.Globalization.CultureInfo.InvariantCulture);
                else if (kind == 'f')
                    values[key] = float.Parse(val, System.Globalization.CultureInfo.InvariantCulture);
                else
                    values[key] = val;
            }
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("=", "\\e");
        }

        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    b.Append(n == 'n' ? '\n' : n == 'r' ? '\r' : n == 'e' ? '=' : n);
                }
                else
                {
                    b.Append(c);
                }
            }
            return b.ToString();
        }

        public static void Save()
        {
            StringBuilder b = new StringBuilder();
            foreach (KeyValuePair<string, object> p in Values)
            {
                string kind = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                string val = p.Value is float ? ((float)p.Value).ToString("R", System.Globalization.CultureInfo.InvariantCulture)
                    : Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture);
                b.Append(kind).Append(' ').Append(Escape(p.Key)).Append('=').Append(Escape(val)).Append('\n');
            }
            string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
            if (!string.IsNullOrEmpty(dir))
                Directory.CreateDirectory(dir);
            File.WriteAllText(FilePath, b.ToString());
        }

        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object v;
            return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object v;
            return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        Android = 11
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string version { get; set; } = "1.0";

        public static void OpenURL(string url)
        {
            Engine.Output.WriteLine("[open-url] " + url);
        }
    }

    public static class SystemInfo
    {
        public static float batteryLevel { get; set; } = 1f;
        public static string deviceName { get; set; } = "Device";
        public static string deviceModel { get; set; } = "Model";
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    // Attributes (no effect but SerializeField, which Instantiate's copy honours).
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public readonly string header;

        public HeaderAttribute(string header)
        {
            this.header = header;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;
    }
}
