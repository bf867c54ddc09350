using System;
using System.IO;
using com.melnezo.garvibex.core.client.unity.network.belrinia;
using com.melnezo.garvibex.core.share;

namespace com.melnezo.garvibex.unity.common
{
    /// <summary>
    /// Start and end of the client as a whole. Init sets the wire constants of this game's server
    /// (before any network manager is built) and sends the log where the switches say: the Unity
    /// console, and a file in DATA_PATH. This client has no mobile console of its own, so that
    /// switch sends nothing.
    /// </summary>
    public static class Main
    {
        public static bool WriteLogToFile;

        public static bool WriteLogToMobileConsole;

        public static bool WriteLogToUnityConsole;

        public static string DATA_PATH = string.Empty;

        private const string LOG_FILE_NAME = "log.txt";

        private static readonly object _lockFile = new object();

        public static void Init()
        {
            BELRINIANetworkManager.InitGlobal();

            LogManager.OnLogged -= OnLogged;
            LogManager.OnLogged += OnLogged;
        }

        public static void Destroy()
        {
            LogManager.OnLogged -= OnLogged;
        }

        private static void OnLogged(LogManager.ELogLevel level, string subLevel, DateTime time, string color, string text, string trace)
        {
            string line = string.Format("{0:HH:mm:ss.fff} [{1}]{2} {3}", time, level, string.IsNullOrEmpty(subLevel) ? string.Empty : " " + subLevel, text);
            if (level == LogManager.ELogLevel.EXCEPTION || level == LogManager.ELogLevel.TRACE)
            {
                line += Environment.NewLine + trace;
            }

            if (WriteLogToUnityConsole)
            {
                UnityEngine.Debug.Log(line);
            }

            if (WriteLogToFile && !string.IsNullOrEmpty(DATA_PATH))
            {
                lock (_lockFile)
                {
                    File.AppendAllText(Path.Combine(DATA_PATH, LOG_FILE_NAME), line + Environment.NewLine);
                }
            }
        }
    }
}
