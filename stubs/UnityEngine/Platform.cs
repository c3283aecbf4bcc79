/*
 * Stand-in for the Unity engine's platform services (namespace UnityEngine): the application, the
 * screen, this machine's facts, touch and key input, PlayerPrefs kept in a file, the log, WWW,
 * time and Resources. The game's device is Android unless a test sets another platform. WWW prints
 * its request and sends nothing; OpenURL prints the address.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { Android, IPhonePlayer, WP8Player, LinuxPlayer }
    public enum SystemLanguage { English, French, German, Spanish, Italian, Unknown }
    public enum DeviceType { Unknown, Handheld, Console, Desktop }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum KeyCode { Escape }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        public static SystemLanguage systemLanguage
        {
            get { return Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out SystemLanguage l) ? l : SystemLanguage.Unknown; }
        }

        public static void OpenURL(string url) { Host.Log("[url] " + url); }
        public static void Quit() { Host.Quit(); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes, while Unity reports the real screen or window.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get { return File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName; }
        }

        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string deviceModel { get { return Environment.MachineName; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
        public static string processorType { get { return RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static int graphicsMemorySize { get { return 0; } }
    }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        internal static Touch[] current = new Touch[0];
        internal static bool back;

        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }

        // Unity turns the first touch into the left mouse button.
        public static bool GetMouseButtonDown(int button) { return button == 0 && current.Length > 0 && current[0].phase == TouchPhase.Began; }
        public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && back; }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(Host.prefsFile))
                        foreach (string line in File.ReadAllLines(Host.prefsFile))
                            if (line.Contains('\t'))
                                values[line.Substring(0, line.IndexOf('\t'))] = line.Substring(line.IndexOf('\t') + 1);
                }
                return values;
            }
        }

        internal static void Forget() { values = null; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        /// <summary>
        /// Reads any stored text that parses as a number, while Unity keeps ints and strings apart,
        /// so a key saved with SetString gives the default from Unity's GetInt.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // The whole file is rewritten on each set, while Unity writes PlayerPrefs on Save or
            // on quit.
            File.WriteAllLines(Host.prefsFile, Values.Select(pair => pair.Key + "\t" + pair.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Log("[log] " + message); }
        public static void LogWarning(object message) { Host.Log("[warning] " + message); }
        public static void LogError(object message) { Host.Log("[error] " + message); }
    }

    public class WWW
    {
        public WWW(string url, byte[] postData)
        {
            Host.Log("[www] POST " + url + " " + Encoding.UTF8.GetString(postData));
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Resources
    {
        // Loads a file under the program's Resources folder by its path without the extension.
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            if (!Directory.Exists(folder))
                return null;
            string file = Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path));
            // Any type but AudioClip gives null here, while Unity loads an asset of any type; the
            // clip is made with one sample on one channel, not read from the file.
            if (file == null || typeof(T) != typeof(AudioClip))
                return null;
            return AudioClip.Create(Path.GetFileName(path), 1, 1, 44100, false) as T;
        }
    }
}

namespace UnityEngine.UI
{
    class Namespace { }
}

namespace UnityEngine.SceneManagement
{
    class Namespace { }
}

namespace API.Case
{
    class Namespace { }
}
