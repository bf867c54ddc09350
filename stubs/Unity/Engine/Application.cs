// Stand-in for the Unity engine's Application, Screen, SystemInfo, QualitySettings, Time, Input,
// Debug, Random, AndroidJNI and Handheld: they answer for this machine as a desktop player.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WSAPlayerARM = 20 }
    public enum SystemLanguage { Chinese = 6, English = 10, French = 14, German = 15, Japanese = 22, Korean = 23, Russian = 30, Spanish = 34, Vietnamese = 39, Unknown = 42 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum LogType { Error, Assert, Warning, Log, Exception }
    public enum StackTraceLogType { None, ScriptOnly, Full }

    public static class Application
    {
        /// <summary>Environment variable that points persistentDataPath elsewhere (e.g. a temp folder in tests).</summary>
        public const string PersistentDataPathVariable = "UNITY_PERSISTENT_DATA_PATH";

        public static string identifier { get { return StubEngine.ApplicationIdentifier; } }
        public static string version { get { return StubEngine.ApplicationVersion; } }
        /// <summary>
        /// Fixed at false, unlike Unity, which reports true when the player runs inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool runInBackground { get; set; } = true;
        public static int targetFrameRate { get; set; } = -1;

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) return RuntimePlatform.WindowsPlayer;
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX)) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static string persistentDataPath
        {
            get
            {
                var env = Environment.GetEnvironmentVariable(PersistentDataPathVariable);
                var path = !string.IsNullOrEmpty(env) ? env : Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), identifier);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }

        public static NetworkReachability internetReachability
        {
            get
            {
                // Any available network counts as a local-area connection here; Unity can also
                // report a carrier data network, which this stub never returns.
                try { return NetworkInterface.GetIsNetworkAvailable() ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
                catch (Exception) { return NetworkReachability.NotReachable; }
            }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "en": case "iv": return SystemLanguage.English;
                    case "ja": return SystemLanguage.Japanese;
                    case "ko": return SystemLanguage.Korean;
                    case "ru": return SystemLanguage.Russian;
                    case "vi": return SystemLanguage.Vietnamese;
                    case "zh": return SystemLanguage.Chinese;
                    case "fr": return SystemLanguage.French;
                    case "de": return SystemLanguage.German;
                    case "es": return SystemLanguage.Spanish;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>
        /// Only prints the address, unlike Unity, which opens it in the system's browser or
        /// handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }

        /// <summary>Sends OnApplicationQuit, saves PlayerPrefs and sets StubEngine.QuitRequested.</summary>
        public static void Quit() { StubEngine.RequestQuit(); }

        /// <summary>
        /// Empty body: the stack-trace setting is ignored here, while Unity changes how much trace
        /// it logs for that log type.
        /// </summary>
        public static void SetStackTraceLogType(LogType logType, StackTraceLogType stackTraceType) { }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        /// <summary>
        /// A fixed 96 here, unlike Unity, which reports the real screen's density (or 0 when it
        /// cannot tell).
        /// </summary>
        public static float dpi { get { return 96f; } }
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        public static string deviceModel { get { return "PC (" + RuntimeInformation.OSArchitecture + ")"; } }
        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }

    /// <summary>No motor on a desktop player: a vibration is printed, as an opened address is.</summary>
    public static class Handheld
    {
        public static void Vibrate() { Console.WriteLine("[Vibrate]"); }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
    }

    public static class Time
    {
        private static readonly System.Diagnostics.Stopwatch s_Clock = System.Diagnostics.Stopwatch.StartNew();

        /// <summary>Game time at the start of this frame, in seconds (advanced by StubEngine.RunFrame).</summary>
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float realtimeSinceStartup { get { return (float)s_Clock.Elapsed.TotalSeconds; } }

        internal static void Advance(float dt) { deltaTime = dt; time += dt; frameCount++; Input.NextFrame(); }
    }

    public enum KeyCode { Return = 13, Escape = 27, KeypadEnter = 271, Mouse0 = 323 }

    public class LocationService
    {
        public void Stop() { }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>();

        public static LocationService location { get; } = new LocationService();
        public static bool GetKey(KeyCode key) { return s_Down.Contains(key); }
        /// <summary>
        /// Same answer as GetKey here: a key counts only on the frame after Press, whereas Unity's
        /// GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

        internal static void Press(KeyCode key) { s_Pressed.Add(key); }
        internal static void NextFrame() { s_Down.Clear(); s_Down.UnionWith(s_Pressed); s_Pressed.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogException(Exception exception) { Console.Error.WriteLine(exception); }
    }

    public static class Random
    {
        private static readonly System.Random s_Random = new System.Random();

        /// <summary>min inclusive, max exclusive (max itself if the range is empty), as in Unity.</summary>
        public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
    }

    /// <summary>No Java VM on a desktop player: every lookup finds nothing.</summary>
    public static class AndroidJNI
    {
        public static IntPtr FindClass(string name) { return IntPtr.Zero; }
        public static IntPtr GetStaticFieldID(IntPtr clazz, string name, string sig) { return IntPtr.Zero; }
        public static string GetStaticStringField(IntPtr clazz, IntPtr fieldID) { return null; }
    }
}
