// Stand-in for the Unity engine: logging, the application, PlayerPrefs (kept in a file whose path
// is a setting), the device id, mouse input and the real-time wait of coroutines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Simulation.Write("log", message);

        internal static void LogError(object message) => Simulation.Write("error", message);
    }

    public static class Application
    {
        public static void Quit() => Simulation.Quit();
    }

    /// <summary>
    /// Kept in a JSON file: the environment variable PLAYERPREFS_PATH names it, by default
    /// PlayerPrefs.json in the working folder. Every change is written at once.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string path;

        internal static void Load()
        {
            path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.json";
            values = File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                : new Dictionary<string, string>();
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    Load();
                }
                return values;
            }
        }

        public static string GetString(string key) => Values.TryGetValue(key, out string value) ? value : "";

        public static int GetInt(string key) => int.TryParse(GetString(key), out int value) ? value : 0;

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(path, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }

        public static void SetInt(string key, int value) => SetString(key, value.ToString());
    }

    public static class SystemInfo
    {
        /// <summary>This machine's id (/etc/machine-id where there is one).</summary>
        public static string deviceUniqueIdentifier => File.Exists("/etc/machine-id")
            ? File.ReadAllText("/etc/machine-id").Trim()
            : Environment.MachineName;
    }

    public enum KeyCode
    {
        Mouse0
    }

    public static class Input
    {
        /// <summary>True on the frame of a click.</summary>
        public static bool GetKeyDown(KeyCode key) => Simulation.mouseDownFrame == Simulation.frame;
    }

    public class YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal virtual bool isDone => true;
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSecondsRealtime(float time) => seconds = time;
    }
}
