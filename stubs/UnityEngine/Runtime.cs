// Stand-in for the Unity engine (UnityEngine): time, log, shader globals, saved prefs, levels,
// device values and resources. The host sets the device values (Input, Screen, TouchScreenKeyboard,
// AndroidJavaClass.device).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.Write("" + message);
        }

        public static void LogError(object message)
        {
            EngineHost.Write("Error: " + message);
        }
    }

    public static class Shader
    {
        static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

        public static void SetGlobalColor(string name, Color value) { globals[name] = value; }
        public static void SetGlobalFloat(string name, float value) { globals[name] = value; }
        public static void SetGlobalVector(string name, Vector4 value) { globals[name] = value; }
        public static Color GetGlobalColor(string name) { return Get<Color>(name); }
        public static float GetGlobalFloat(string name) { return Get<float>(name); }
        public static Vector4 GetGlobalVector(string name) { return Get<Vector4>(name); }

        static T Get<T>(string name)
        {
            object value;
            return globals.TryGetValue(name, out value) ? (T)value : default(T);
        }
    }

    /// <summary>
    /// Kept as key=value lines in the file that PLAYERPREFS_FILE names, else PlayerPrefs.txt in the
    /// working folder; written on every change.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loadedPath;

        static Dictionary<string, string> Values
        {
            get {
                var path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                if (string.IsNullOrEmpty(path))
                    path = "PlayerPrefs.txt";
                if (values == null || loadedPath != path) {
                    loadedPath = path;
                    values = new Dictionary<string, string>();
                    if (File.Exists(path))
                        foreach (var line in File.ReadAllLines(path))
                            if (line.Contains('='))
                                values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
                }
                return values;
            }
        }

        static void Save()
        {
            File.WriteAllLines(loadedPath, values.Select(pair => pair.Key + "=" + pair.Value));
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            int result;
            return Values.TryGetValue(key, out value) && int.TryParse(value, out result) ? result : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Save();
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = string.Empty;

        // The level loads at the end of the frame.
        public static void LoadLevel(string name)
        {
            EngineHost.pendingLevel = name;
        }

        public static void Quit()
        {
            // The program keeps running, and the host has to check quitRequested, while Unity's
            // player would close.
            EngineHost.quitRequested = true;
            EngineHost.Write("[quit]");
        }
    }

    public static class Input
    {
        public static bool mousePresent;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 480 until the host sets it, not read from any display.
        /// </summary>
        public static int height = 480;
    }

    public static class TouchScreenKeyboard
    {
        public static bool isSupported;
    }

    /// <summary>
    /// The device's Java classes: static fields come from the table the host fills, keyed
    /// "class.field".
    /// </summary>
    public class AndroidJavaClass : IDisposable
    {
        public static readonly Dictionary<string, object> device = new Dictionary<string, object>();
        readonly string className;

        public AndroidJavaClass(string className)
        {
            this.className = className;
        }

        public T GetStatic<T>(string fieldName)
        {
            object value;
            // A field missing from the table gives default(T) instead of Unity's
            // AndroidJavaException.
            return device.TryGetValue(className + "." + fieldName, out value) ? (T)Convert.ChangeType(value, typeof(T)) : default(T);
        }

        public void Dispose()
        {
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        // Reads Resources/<path>.txt beside the program.
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            // Only .txt files load, and only as TextAsset; any other T gives null, where Unity
            // loads any asset type.
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } as T : null;
        }
    }
}
