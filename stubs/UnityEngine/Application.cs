// Stand-in for UnityEngine.Application, Screen, SystemInfo and their enums. The host (player/, tests) sets
// Application.persistentDataPath, platform and systemLanguage, and Screen.width/height, through public setters.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }
    public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown }

    public static class Application
    {
        static string s_persistent;
        internal static volatile bool s_quit_requested;

        /// <summary>
        /// Fixed relative paths here, whereas Unity gives an absolute path that depends on the
        /// platform.
        /// </summary>
        public static string dataPath { get { return "Assets"; } }
        public static string streamingAssetsPath { get { return "Assets/StreamingAssets"; } }
        /// Writable folder; the host sets it. Default: a folder under the system temp folder (created on first use).
        public static string persistentDataPath
        {
            get
            {
                if (s_persistent == null) persistentDataPath = Path.Combine(Path.GetTempPath(), "unity_persistent_data");
                return s_persistent;
            }
            // Unity offers no setter for this path; this setter also creates the folder.
            set { s_persistent = value; Directory.CreateDirectory(value); }
        }
        /// <summary>
        /// These four are read-only in Unity; here the host may set them.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.example.game";
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        /// No browser here: the URL is logged.
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
        /// Ends the run after the current frame; PlayerLoop delivers OnApplicationQuit.
        public static void Quit() { s_quit_requested = true; }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() { return width + " x " + height + " @ " + refreshRate + "Hz"; }
    }

    public static class Screen
    {
        /// <summary>
        /// These are read-only in Unity; here they can be set, with fixed defaults for a 750x1334
        /// portrait screen.
        /// </summary>
        public static int width { get; set; } = 750;
        public static int height { get; set; } = 1334;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
    }


    public static class SystemInfo
    {
        static string s_device_id;
        /// Stable per machine: a hash of the machine id (or host name).
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_device_id == null)
                {
                    string seed = Environment.MachineName;
                    try { if (File.Exists("/etc/machine-id")) seed = File.ReadAllText("/etc/machine-id").Trim(); } catch (Exception) { }
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(seed));
                    s_device_id = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return s_device_id;
            }
        }
        public static string deviceModel { get { return "Linux PC"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        /// <summary>
        /// This is a fixed number here, where Unity reports the device's processor frequency in
        /// MHz.
        /// </summary>
        public static int processorFrequency { get { return 2000; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        public static int graphicsMemorySize { get { return 512; } }
    }
}
