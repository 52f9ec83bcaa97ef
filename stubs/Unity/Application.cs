// Stand-in for the engine's Application and Screen, and for the device's answers. Everything the
// device would tell comes from the settings file (see README), read by Settings.Load.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Settings
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>Reads a key=value file; lines starting with # are comments, and a later key wins.</summary>
        public static void Load(string path)
        {
            values = new Dictionary<string, string>();
            foreach (var line in File.ReadAllLines(path).Select(l => l.Trim()).Where(l => !l.StartsWith("#") && l.Contains('=')))
                values[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
        }

        public static string Get(string key, string fallback = "") => values.TryGetValue(key, out var v) ? v : fallback;
        public static float GetFloat(string key, float fallback) =>
            values.TryGetValue(key, out var v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : fallback;
        public static bool GetBool(string key) => Get(key, "false") == "true";
    }

    public enum SystemLanguage { Chinese, ChineseSimplified, ChineseTraditional, English, French, German, Hindi, Japanese, Korean, Russian, Spanish, Thai, Unknown }
    public enum RuntimePlatform { Android, IPhonePlayer }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                // Taken from the dataPath setting and created on each read, unlike Unity's fixed
                // per-app folder.
                var path = Path.GetFullPath(Settings.Get("dataPath", "data"));
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static SystemLanguage systemLanguage => Enum.Parse<SystemLanguage>(Settings.Get("systemLanguage", "English"));
        public static RuntimePlatform platform => Enum.Parse<RuntimePlatform>(Settings.Get("platform", "Android"));
        public static NetworkReachability internetReachability => Enum.Parse<NetworkReachability>(Settings.Get("network", "ReachableViaLocalAreaNetwork"));

        /// <summary>
        /// Only logs the address, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Engine.Print("OpenURL: " + url);

        /// <summary>
        /// Only logs and sets QuitRequested, where Unity closes the player.
        /// </summary>
        public static void Quit()
        {
            Engine.Print("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public static class Screen
    {
        public static int width => (int)Settings.GetFloat("screenWidth", 1080);
        public static int height => (int)Settings.GetFloat("screenHeight", 1920);
    }
}
