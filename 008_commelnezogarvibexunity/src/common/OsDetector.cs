using UnityEngine;

namespace com.melnezo.garvibex.unity.common
{
    /// <summary>
    /// Which device the client runs on, from Application.platform.
    /// </summary>
    public static class OsDetector
    {
        public static bool IsAndroidMobile()
        {
            return Application.platform == RuntimePlatform.Android;
        }

        public static bool IsIOSMobile()
        {
            return Application.platform == RuntimePlatform.IPhonePlayer;
        }

        /// <summary>
        /// An iOS device whose model name is an iPad's.
        /// </summary>
        public static bool IsIPad()
        {
            return IsIOSMobile() && (SystemInfo.deviceModel ?? string.Empty).StartsWith("iPad");
        }

        public static bool IsWindowsPhone()
        {
            return Application.platform == RuntimePlatform.WSAPlayerARM;
        }

        public static bool IsMobilePlatform()
        {
            return IsAndroidMobile() || IsIOSMobile() || IsWindowsPhone();
        }
    }
}
