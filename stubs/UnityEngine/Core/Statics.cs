// Stand-in for Unity's Time, Debug, Screen, Application, SystemInfo and RenderSettings (engine
// stand-in, written for this project; not Unity's code).
using System;
using System.IO;
using System.Globalization;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Time
    {
        public const float FrameTime = 1f / 60f;
        /// <summary>
        /// Fixed at a sixtieth of a second here, and time grows by that much on each Advance call,
        /// whereas Unity measures the real time each frame took.
        /// </summary>
        public static float deltaTime { get { return FrameTime; } }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance() { frameCount++; time += FrameTime; }
        internal static void Reset() { frameCount = 0; time = 0; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace); }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        /// <summary>
        /// The fullscreen argument is ignored here; in Unity it also sets the full-screen mode.
        /// </summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }
    public enum OperatingSystemFamily { Other, MacOSX, Windows, Linux }

    public static class Application
    {
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "App");
                Directory.CreateDirectory(path);
                return path;
            }
        }
        /// <summary>
        /// Unity returns the version string set in the player settings; this stub reports the
        /// assembly's version in three parts instead, major.minor.build.
        /// </summary>
        public static string version { get { return typeof(Application).Assembly.GetName().Version.ToString(3); } }
        public static SystemLanguage systemLanguage
        {
            get
            {
                string english = CultureInfo.GetCultureInfo(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName).EnglishName;
                return Enum.TryParse(english.Split(' ')[0], out SystemLanguage lang) ? lang : SystemLanguage.English;
            }
        }
        /// <summary>
        /// This stub only writes the URL to the console, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        /// <summary>
        /// This stub only sets Engine.QuitRequested, whereas Unity shuts the player down.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class SystemInfo
    {
        public static string deviceName { get { return Environment.MachineName; } }
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] hash = System.Security.Cryptography.SHA1.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
        public static OperatingSystemFamily operatingSystemFamily
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return OperatingSystemFamily.Windows;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return OperatingSystemFamily.MacOSX;
                return RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? OperatingSystemFamily.Linux : OperatingSystemFamily.Other;
            }
        }
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static Light sun;
    }
}
