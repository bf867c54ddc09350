/*
 * Gathers facts about the app, device, OS, network and client type into private static fields and
 * returns them as strings. Each getter returns its cached value when one is set and otherwise
 * works it out, so later calls keep giving the first answer even if the device state changes. Init
 * calls the getters in turn to fill those caches; an exception stops that run and goes to
 * ExceptionManager. OS details come through Android JNI lookups on android.os.Build, with
 * "unknown" or "android 0.0" used when those fail. The remaining methods pass URLs and tel: links
 * to Application.OpenURL and trigger vibration.
 */
using System;
using System.Text;

using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.client.unity;
using UnityEngine;
using DraviNex.ClientUnity.CmLib;

namespace com.melnezo.garvibex.unity.common {

    /// <summary>
    /// http://www.riptutorial.com/dynamics-nav/example/17869/retrieving-device-information
    /// 
    /// 
    /// Data Read
    /// ==================================================
    /// UnityEngine.SystemInfo.deviceName (iPhone/iPad)
    /// UnityEngine.SystemInfo.deviceModel (Android)
    /// 
    /// UnityEngine.SystemInfo.graphicsDeviceName
    /// UnityEngine.SystemInfo.graphicsDeviceVendor
    /// 
    /// UnityEngine.SystemInfo.graphicsDeviceVersion
    /// UnityEngine.SystemInfo.graphicsDeviceID
    /// 
    /// UnityEngine.SystemInfo.graphicsDeviceVendorID
    /// UnityEngine.SystemInfo.graphicsDeviceType
    /// 
    /// UnityEngine.SystemInfo.graphicsMemorySize
    /// 
    /// UnityEngine.SystemInfo.graphicsPixelFillrate
    /// UnityEngine.SystemInfo.graphicsPixelFillrate
    /// 
    /// UnityEngine.SystemInfo.graphicsShaderLevel
    /// UnityEngine.SystemInfo.graphicsMultiThreaded
    /// 
    /// UnityEngine.SystemInfo.maxTextureSize
    /// 
    /// UnityEngine.SystemInfo.processorType
    /// UnityEngine.SystemInfo.processorCount
    /// 
    /// UnityEngine.SystemInfo.supportedRenderTargetCount
    /// 
    /// UnityEngine.SystemInfo.supportsImageEffects
    /// UnityEngine.SystemInfo.supports3DTextures
    /// UnityEngine.SystemInfo.supportsComputeShaders
    /// UnityEngine.SystemInfo.supportsGyroscope
    /// 
    /// UnityEngine.SystemInfo.supportsInstancing
    /// UnityEngine.SystemInfo.supportsLocationService
    /// 
    /// UnityEngine.SystemInfo.supportsRawShadowDepthSampling
    /// UnityEngine.SystemInfo.supportsShadows
    /// UnityEngine.SystemInfo.supportsSparseTextures
    /// UnityEngine.SystemInfo.supportsStencil
    /// UnityEngine.SystemInfo.supportsVibration
    /// 
    /// UnityEngine.SystemInfo.systemMemorySize
    /// 
    /// UnityEngine.SystemInfo.unsupportedIdentifier
    /// 
    /// UnityEngine.SystemInfo.usesReversedZBuffer
    /// 
    /// UnityEngine.SystemInfo.copyTextureSupport
    /// 
    /// Application.dataPath
    /// Application.systemLanguage
    /// </summary>
    public class Device {
	    /// <summary>
	    /// This fallback is stored when the manufacturer lookup fails or comes back empty.
	    /// </summary>
	    private const String UNKNOWN = "unknown";

        // Application
        private static String _appVersion;

        // Device
        private static string[] _deviceIDs = null;
        private static String _deviceName;

	    // OS
	    private static String _osVersion;
	    private static String _osPlatform;

	    // Device
	    private static String _deviceManufacturer;

	    // Engine
	    private static String _engineVersion;

	    // Connection
	    private static String _connectionType;

        // Client
        private static String _clientType;

        /// <summary>
        /// Constructor
        /// </summary>
        public Device() {
        }

		/// <summary>
		/// If one getter throws, the getters after it are skipped in this run. Each of them still
		/// fills its own cache on its first direct call.
		/// </summary>
		public static void Init() {
			try {
                GetDeviceIDs();
                GetAgentID();

				GetAppVersion();

				GetDeviceName();
				GetDeviceManufacture();

				GetOsVersion();
				GetOsPlatform();

				GetEngineVersion();

				GetConnectionType();
				GetClientType();

			} catch (Exception ex) {
				ExceptionManager.ProcessException(ex);
			}
		}

        /// <summary>
        /// Not cached: it reads CMyGlobalData on every call, so the call from Init only reads the
        /// value.
        /// </summary>
        public static string GetAgentID() {
            return CMyGlobalData.Client_strAgentCode;
        }

		/// <summary>
		/// Get App version
		/// </summary>
		public static String GetAppVersion() {
			if (!String.IsNullOrEmpty(_appVersion)) return _appVersion;

			_appVersion = Application.version;

			return _appVersion;
		}

		/// <summary>
		/// Get application package ID. The same with bundle ID in iPhone version.
		/// </summary>
		public static String GetAppPackageID() {
			return Application.identifier;
		}

        /// <summary>
        /// Get device IDs
        /// </summary>
        /// <returns></returns>
        public static string[] GetDeviceIDs() {
            // Filled once with three entries that hold the same fixed text. The same array
            // instance is returned every time, so a caller that writes into it changes what later
            // callers see.
            if (_deviceIDs != null)
                return _deviceIDs;

            _deviceIDs = new string[3];
            _deviceIDs[0] = "MYDEVICE";
            _deviceIDs[1] = "MYDEVICE";
            _deviceIDs[2] = "MYDEVICE";
            
            return _deviceIDs;
        }


        /// <summary>
        /// Get device name
        /// </summary>
        /// <returns></returns>
        public static String GetDeviceName()
		{
			// Only a non-empty model is cached, so an empty SystemInfo.deviceModel is read again
			// on the next call.
			if (!String.IsNullOrEmpty(_deviceName)) return _deviceName;

			_deviceName = SystemInfo.deviceModel;

			return _deviceName;
		}

		/// <summary>
		/// Get device manufacture
		/// </summary>
		/// <returns></returns>
		public static String GetDeviceManufacture()
		{
			try
			{
				// Reads the static MANUFACTURER field of android.os.Build through JNI. If that
				// throws or gives an empty string, "unknown" is stored, and because that value is
				// non-empty the lookup is never tried again.
				if (!String.IsNullOrEmpty(_deviceManufacturer)) return _deviceManufacturer;

				IntPtr osVersionClass = AndroidJNI.FindClass("android/os/Build");
				IntPtr releaseFieldId = AndroidJNI.GetStaticFieldID(osVersionClass, "MANUFACTURER", "Ljava/lang/String;");
				_deviceManufacturer = AndroidJNI.GetStaticStringField(osVersionClass, releaseFieldId);
				if (!String.IsNullOrEmpty(_deviceManufacturer)) return _deviceManufacturer;
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}

			_deviceManufacturer = UNKNOWN;

			return _deviceManufacturer;
		}

		/// <summary>
		/// Get OS version
		/// </summary>
		public static String GetOsVersion()
		{
			// Get OS platform
			var osPlatform = GetOsPlatform();

			// The platform is fetched before the try block so the catch fallback can still build
			// "android 0.0". The JNI path reads Build.VERSION.RELEASE and returns a string such as
			// "android 13".
			try
			{
				if (!String.IsNullOrEmpty(_osVersion)) return _osVersion;

				IntPtr osVersionClass = AndroidJNI.FindClass("android/os/Build$VERSION");
				IntPtr releaseFieldId = AndroidJNI.GetStaticFieldID(osVersionClass, "RELEASE", "Ljava/lang/String;");
				_osVersion = String.Format("{0} {1}", osPlatform, AndroidJNI.GetStaticStringField(osVersionClass, releaseFieldId));
				if (!String.IsNullOrEmpty(_osVersion)) return _osVersion;


				_osVersion = osPlatform + " 0.0";
				var os = SystemInfo.operatingSystem;
				if (String.IsNullOrEmpty(os)) return _osVersion;

				// Keeps only digits, dots and spaces, then takes the first space-separated run and
				// cuts it at its second dot. "OS 10.3.1 API" becomes "10.3.1" and then "10.3".
				StringBuilder builder = new StringBuilder();
				foreach (char c in os)
				{
					if (c != ' ' && c != '.' && (c < '0' || c > '9')) continue;
					builder.Append(c);
				}
				if (builder.Length <= 0) return _osVersion;

				var parts = builder.ToString().Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
				if (parts == null || parts.Length <= 0) return _osVersion;
				if (String.IsNullOrEmpty(parts[0])) return _osVersion;

				var version = parts[0];
				int numOfDot = 2;
				for (int i = 0; i < version.Length; i++)
				{
					if (version[i] != '.') continue;
					numOfDot = numOfDot - 1;
					if (numOfDot <= 0)
					{
						version = version.Substring(0, i);
						break;
					}
				}

				_osVersion = String.Format("{0} {1}", osPlatform, version);
				return _osVersion;

			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}

			_osVersion = osPlatform + " 0.0";

			return _osVersion;
		}

		/// <summary>
		/// Get OS platform
		/// </summary>
		public static String GetOsPlatform()
		{
			// This is always "android", whatever the device.
			if (!String.IsNullOrEmpty(_osPlatform)) return _osPlatform;
			 
			_osPlatform = "android";

			return _osPlatform;
		}

		/// <summary>
		/// Get Engine version
		/// </summary>
		public static String GetEngineVersion()
		{
			if (!String.IsNullOrEmpty(_engineVersion)) return _engineVersion;
			return null;
		}

		/// <summary>
		/// Get Connection Type
		/// </summary>
		public static String GetConnectionType() {
			if (!String.IsNullOrEmpty(_connectionType)) return _connectionType;

			// The mapping is fixed on the first call: carrier data becomes "wwan", local network
			// "wifi", not reachable "offline", and any other value "lan".
			switch (Application.internetReachability) {
				case NetworkReachability.NotReachable:
					_connectionType = "offline";
					break;
				case NetworkReachability.ReachableViaCarrierDataNetwork:
					_connectionType = "wwan";
					break;
				case NetworkReachability.ReachableViaLocalAreaNetwork:
					_connectionType = "wifi";
					break;
				default:
					_connectionType = "lan";
					break;
			}

			return _connectionType;
		}

		/// <summary>
		/// Get client type
		/// </summary>
		public static String GetClientType()
		{
            if (!String.IsNullOrEmpty(_clientType))
                return _clientType;

            // Defaults to "D". Only a mobile platform that OsDetector identifies as Android, iOS
            // or Windows Phone changes it, to "A", "I" or "W" respectively.
            _clientType = "D";

            if ( OsDetector.IsMobilePlatform() ) {
                if (OsDetector.IsAndroidMobile()) _clientType = "A";
                else if (OsDetector.IsIOSMobile()) _clientType = "I";
                else if (OsDetector.IsWindowsPhone()) _clientType = "W";
            }

			return _clientType;
		}

		#region Open WebSite, AppMarket, Phone call and Network Setting

		/// <summary>
		/// Opens web site
		/// </summary>
		public static void OpenWebsite(String url) {
	        Application.OpenURL(url);
		}

		/// <summary>
		/// Opens current app market page
		/// </summary>
		public static void OpenAppMarket(String appID) {
		}

		/// <summary>
		/// Opens phone call
		/// </summary>
		public static void OpenPhoneCall(string phoneNumber) {
			// Adds the tel: scheme so the number is opened as a phone call. The number is passed
			// on without being checked or escaped.
			Application.OpenURL("tel:" + phoneNumber);
		}

		/// <summary>
		/// Opens network settings page
		/// </summary>
		public static void OpenNetworkSettingsPage() {
		}
		#endregion

		#region Phone Vibrate
		/// <summary>
		/// Vibrate
		/// </summary>
		public static void Vibrate(int milliseconds = 0) {
			Handheld.Vibrate();
		}

		#endregion
	}
}
