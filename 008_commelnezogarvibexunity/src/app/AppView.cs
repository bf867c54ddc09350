/*
 * Acts as the long-lived root view: it sets up language, server environment, platform flags, local
 * cache, ads, logging, screen and audio, then opens the Home scene through OnReady. Presenter
 * network callbacks update three connection flags (internet, core server, ext server), and
 * ShowServerConnectionStatus shows a waiting panel unless all three are true. Connect and deny
 * errors, disconnects and control-server disconnects send the user back to the Login scene with a
 * LoginData reason. The static audio helpers share GameAudioSource and _audioManager, which
 * InitAwake must set before they are used. A 15-second timer started in OnRevealed sends queued
 * gold-item purchases while the core server is connected.
 */
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.core.client.unity.extensions;
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.client.unity.network.belrinia;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.core.share.thread;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.common.model;
using com.melnezo.garvibex.unity.login;
using com.melnezo.garvibex.unity.widgets.dialog;
using com.melnezo.garvibex.unity.widgets.input;
using com.melnezo.garvibex.unity.widgets.panel;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace com.melnezo.garvibex.unity.app
{
	public class AppView : UICommandView<AppPresenter>
	{
		/// <summary>
		/// Shared by the static audio helpers; InitAwake takes it from the AudioSource component on
		/// this object.
		/// </summary>
		public static AudioSource GameAudioSource;

		/// <summary>
		/// Set in OnServerError before the connect-error alert is shown; nothing here clears it, so
		/// later connect or deny errors log out without alerting again.
		/// </summary>
		private bool _isShowingDialogAlertNetworkConnectionError = false;

		/// <summary>
		/// The waiting panel is hidden only when this and both server flags are true; internet
		/// starts true and the two servers start false.
		/// </summary>
		private bool _isInternetAvailable = true;
		private bool _isCoreServerConnected = false;
		private bool _isExtServerConnected = false;

		/// <summary>
		/// Started in OnRevealed to call OnTimer every 15000 ms; cancelled and set to null in
		/// Destroy.
		/// </summary>
		private UnityTimer _timer = new UnityTimer ("Timer Send Queue Buy Item Gold", false);

		#region bien app pause

		/// <summary>
		/// Written by both the focus and pause callbacks; only OnApplicationPause also drives the
		/// audio.
		/// </summary>
		private bool _isApplicationPaused = false;
		#endregion

		#region cp thiet bi
		/// <summary>
		/// Static so it outlives a single view; InitAwake destroys any previous manager before
		/// building a new one.
		/// </summary>
		private static AudioManager _audioManager = null;

		/// <summary>
		/// Time of the last click that HasClick accepted, first set in InitAwake.
		/// </summary>
		private static DateTime _TimeClick { get; set; }
		#endregion


		public AppView ()
		{
		}

		public string CurrentSceneName {
			get { 
				return GetCurrentSceneName ();
			}
		}

		/// <summary>
		/// Sets language, server environment, platform flags, local storage and ads; any exception
		/// is logged and passed to ExceptionManager instead of stopping the view.
		/// </summary>
		protected override void Start ()
		{
			base.Start ();

			try {
				CMyLanguage.Lg_InitAll ();
				// Forces the debug switch off and environment 0 before the environment is applied.
				CMyGlobalData.Server_bSwitchEnvironmentDebugEnable = false;
				CMyGlobalData.Server_nSwitchEnvironment = 0;
				CMyGlobalData.Server_DoSwitchEnvironment ();

				if (OsDetector.IsIOSMobile () || OsDetector.IsIPad ()) {
					CMyGlobalData.Client_PlatForm_bIsIOS = true;
				}

				// Builds other than iOS skip version verification.
				if (!CMyGlobalData.Client_PlatForm_bIsIOS) {
					CMyGlobalData.Client_bIsIgnoreVerifyVersion = true;
				}

				// The flag keeps local storage from loading more than once.
				if (!CMyGlobalData.Cache_bIsLocalStorageLoaded) {
					CMyGlobalData.Cache_LoadLocalStorage ();
				}

				#region GgAdmob

				bool bIsEnable = true;
				// bIsEnable is always true here, so GgAdmob_bIsInited alone keeps ad setup to a
				// single run.
				if (bIsEnable && !CMyGlobalData.GgAdmob_bIsInited) {
					// On a platform that is neither Android nor iOS no IDs are set and the
					// supported flag is left as it was, yet InitAds is still called.
					if (OsDetector.IsAndroidMobile ()) {
						CMyGlobalData.GgAdmob_Handler._bIsSupportedPlatform = true;

						CMyGlobalData.GgAdmob_Handler._strAdAppId = "YOUR_ANDROID_ADMOB_APP_ID";
						CMyGlobalData.GgAdmob_Handler._strAdUnitId_RewardVideo = "YOUR_ANDROID_ADMOB_REWARDED_VIDEO_UNIT_ID";
						CMyGlobalData.GgAdmob_Handler._strAdUnitId_RewardVideoBk = "YOUR_ANDROID_ADMOB_REWARDED_VIDEO_BACKUP_UNIT_ID";
						CMyGlobalData.GgAdmob_Handler._strAdUnitId_Interstitial = "YOUR_ANDROID_ADMOB_INTERSTITIAL_UNIT_ID";
						CMyGlobalData.GgAdmob_Handler._strAdUnitId_Banner = "YOUR_ANDROID_ADMOB_BANNER_UNIT_ID";
					} else if (OsDetector.IsIOSMobile ()) {
						CMyGlobalData.GgAdmob_Handler._bIsSupportedPlatform = true;

						CMyGlobalData.GgAdmob_Handler._strAdAppId = "YOUR_IOS_ADMOB_APP_ID";
						CMyGlobalData.GgAdmob_Handler._strAdUnitId_RewardVideo = "YOUR_IOS_ADMOB_REWARDED_VIDEO_UNIT_ID";
						CMyGlobalData.GgAdmob_Handler._strAdUnitId_RewardVideoBk = "YOUR_IOS_ADMOB_REWARDED_VIDEO_BACKUP_UNIT_ID";
						CMyGlobalData.GgAdmob_Handler._strAdUnitId_Interstitial = "YOUR_IOS_ADMOB_INTERSTITIAL_UNIT_ID";
						CMyGlobalData.GgAdmob_Handler._strAdUnitId_Banner = "YOUR_IOS_ADMOB_BANNER_UNIT_ID";
					}

					CMyGlobalData.GgAdmob_Handler.InitAds ();

					// The rewarded-video callback is set after InitAds and before the init flag is
					// raised.
					CMyGlobalData.GgAdmob_Handler._actcbRewardVideoRewarded = BizUtils.GgAdmob_FuncCm_RewardVideoRewarded;

					CMyGlobalData.GgAdmob_bIsInited = true;
				}

				#endregion GgAdmob

				string strCodeVersion = "Ver20190729a2";
				// The success marker is written at error level.
				LogManager.LogError ("AppView.Start().Success: " + strCodeVersion);
			} catch (Exception exception) {
				LogManager.LogError ("AppView.Start().Exception: " + exception.Message);
				ExceptionManager.ProcessException (exception);
			}
		}

		/// <summary>
		/// Sets up runtime, logging, screen, event hooks and audio, shows a loading panel, then
		/// calls OnReady(true) to move to Home.
		/// </summary>
		protected override void InitAwake (object sceneData)
		{
			try {
				_TimeClick = DateTime.Now;

				// Log outputs and the data path are set before Main.Init is called.
				Main.WriteLogToFile = false;
				Main.WriteLogToMobileConsole = false;
				Main.WriteLogToUnityConsole = false;
				Main.DATA_PATH = string.Empty;
				Main.Init ();

				Application.runInBackground = true;

				Application.SetStackTraceLogType (LogType.Warning, StackTraceLogType.None);

				// -1 is Unity's never-sleep value, so the screen stays on.
				Screen.sleepTimeout = -1;
				Application.targetFrameRate = Definition.Frame_Rate;
				// With vSync off, Unity applies targetFrameRate.
				QualitySettings.vSyncCount = 0;

				base.InitAwake (sceneData);

				// Keeping this object across scene loads keeps the scene-change handlers and the
				// shared audio source alive.
				DontDestroyOnLoad (gameObject);

				//Dispatch to main UnityThread
				UnityThread.Run (new object (), () => {
					Definition.CalculateScreenSize ();
				}, true);

				MessageBoxDialogBody.Localize = LocalizeMessageBox;

				// Removing the handler before adding it stops a repeated InitAwake from
				// registering it twice.
				UICamera.onScreenResize -= BroadcastOnScreenSizeChangedSignal;
				UICamera.onScreenResize += BroadcastOnScreenSizeChangedSignal;

				InputValueManager.Clear ();

				Device.Init ();

				SceneManagerUtils.SceneNameToQuit = "Login";

				SceneManagerUtils.OnActiveSceneChanging += SceneManagerUtils_OnActiveSceneChanging;
				SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;

				if (_audioManager != null) {
					_audioManager.Destroy ();
				}
				GameAudioSource = GetComponent<AudioSource> ();
				_audioManager = new AudioManager (GameAudioSource);

				// Hidden again by OnReady.
				WaitingPanel.Show (CMyLanguage.GetMsg (CMyLanguage.SA06_APP_LOADING_CONFIG), true, false);

				#region Neu chay build tren Winfow thi doc port
				// On a Windows debug build the first line of myconfig.txt, trimmed, becomes the
				// master server URL; for "host:port\r\nextra" it is "host:port". A read error
				// leaves the URL unchanged, and an empty read returns from InitAwake before
				// OnReady.
				if (CMyGlobalData.Client_PlatForm_bIsDebugOnWindows) {
					try {
						string ss = File.ReadAllText ("myconfig.txt");
						if (ss == null || ss == string.Empty) {
							return;
						}

						string[] strArrIpPorts = Definition.SplitEx (ss, "\r\n");

						CMyGlobalData.Server_strMasterServerUrl = strArrIpPorts [0].Trim ();
					} catch (Exception) {

					}
				}
				#endregion
							
				// This path always reports success, so the Home scene is opened.
				OnReady (true);

			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}
		}

		/// <summary>
		/// Removes static hooks and frees shared resources; base.Destroy sits outside the try so it
		/// runs even if teardown throws.
		/// </summary>
		protected override void Destroy ()
		{
			try {
				SignalManager.Destroy ();

				MessageBoxDialogBody.Localize = null;

				Extensions.DestroyMapPrefabNameToGameObjects ();

				UICamera.onScreenResize -= BroadcastOnScreenSizeChangedSignal;
				SceneManagerUtils.OnActiveSceneChanging -= SceneManagerUtils_OnActiveSceneChanging;
				SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;

				// Its own try block lets a texture failure be reported without skipping the rest
				// of the teardown.
				try {
					if (NoAvatarProvider.NoAvatarTexture != null) {
						Destroy (NoAvatarProvider.NoAvatarTexture);
					}
				} catch (Exception exception1) {
					ExceptionManager.ProcessException (exception1);
				}

				NoAvatarProvider.NoAvatarTexture = null;

				Input.location.Stop ();

				if (_audioManager != null) {
					_audioManager.Destroy ();
				}

				// Cancelled before being set to null so no further OnTimer calls are scheduled.
				_timer.Cancel (true);
				_timer = null;

			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}

			base.Destroy ();
		}

		private void OnApplicationFocus (bool hasFocus)
		{
			_isApplicationPaused = !hasFocus;
		}

		/// <summary>
		/// Pauses or resumes the shared audio to match the pause state.
		/// </summary>
		private void OnApplicationPause (bool pauseStatus)
		{
			try {
				_isApplicationPaused = pauseStatus;

				if (_audioManager != null) {
					if (_isApplicationPaused) {
						_audioManager.Pause ();
					} else {
						_audioManager.Resume ();
					}
				}
			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}
		}

		private void OnApplicationQuit ()
		{
			// Goes to the Login scene with a quit reason before asking the app to quit.
			Logout (ELogoutReason.ByApplicationQuit);
			Application.Quit ();
		}


		/// <summary>
		/// Hides the loading panel and opens Home on success; on failure it shows an alert whose
		/// close quits the app.
		/// </summary>
		public void OnReady (bool success)
		{
			try {
				//Destroy WaitingPanel - previously created inside InitAwake()
				WaitingPanel.Hide ();

				if (success) {
					GotoScene ("Home", 1, true, true);
				} else {
					MessageBox.Alert (CMyLanguage.GetMsg (CMyLanguage.SA07_APP_LOADING_CONFIG_ERROR), (result) => {
						try {
							Application.Quit ();
						} catch (Exception exception) {
							ExceptionManager.ProcessException (exception);
						}
					});
				}
			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}
		}

		public void OnLogined ()
		{
			try {
			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}
		}

		public void OnLogouted ()
		{
			try {
			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}
		}

		/// <summary>
		/// Acts only on a change: a repeated true or false returns at once, while a change updates
		/// the flag and refreshes the waiting panel.
		/// </summary>
		internal void CheckNetworkAvailability (bool available)
		{
			try {
				if (_isInternetAvailable == available) {
					return;
				}

				_isInternetAvailable = available;

				ShowServerConnectionStatus ();
			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}
		}

		internal void OnCoreServerError (EServerError error, object objParam)
		{
			OnServerError (error, true, objParam);
		}

		/// <summary>
		/// Nothing happens on the Login scene. A downed server logs out and shows a titled message;
		/// a kick from another session logs out and shows one without a title. Other reasons do
		/// nothing.
		/// </summary>
		internal void OnCoreServerControlDisconnect (AppPresenter.EServerControlDisconnectReason reason)
		{
			try {
				if (GetCurrentSceneName () == "Login") {
					return;
				}

				switch (reason) {
				case AppPresenter.EServerControlDisconnectReason.ServerIsDowned:

					Logout (ELogoutReason.ServerConnectError);

					MyShowTextBox (true, CMyLanguage.Cm_Sys_Inform, CMyLanguage.GetMsg (CMyLanguage.SA03_APP_SERVER_CONTROL_DISCONNECT));
					break;
				case AppPresenter.EServerControlDisconnectReason.KickedByOtherSession:

					Logout (ELogoutReason.ServerKick);

					MyShowTextBox (false, CMyLanguage.Cm_Sys_Inform, CMyLanguage.GetMsg (CMyLanguage.SA04_APP_SERVER_CONTROL_KICK));
					break;
				}
			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}
		}

		internal void OnCoreServerControlNotify (byte notificationType, string text)
		{
			try {
				// Null or empty text shows nothing; other text appears in an untitled box.
				if (string.IsNullOrEmpty (text)) {
					return;
				}

				MyShowTextBox (false, null, text);
			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}
		}

		internal void OnCoreServerControlInvite (string fromAccountCode, string tableNo, long smallBlind, byte turnTime, int options, string password)
		{
			try {
			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}
		}

		/// <summary>
		/// Set here and cleared by OnCoreServerDisconnected; both refresh the waiting panel.
		/// </summary>
		internal void OnCoreServerConnected ()
		{
			_isCoreServerConnected = true;
			ShowServerConnectionStatus ();
		}

		private void OnCoreServerDisconnected ()
		{
			_isCoreServerConnected = false;
			ShowServerConnectionStatus ();
		}

		internal void OnExtServerError (EServerError error)
		{
		}

		internal void OnExtServerConnected ()
		{
			_isExtServerConnected = true;
			ShowServerConnectionStatus ();
		}

		private void OnExtServerDisconnected ()
		{
			_isExtServerConnected = false;
			ShowServerConnectionStatus ();
		}

		protected override void OnRevealed (object sceneData)
		{
			base.OnRevealed (sceneData);

			try {
				// Cancelling first keeps a repeated reveal from stacking a second repeating timer.
				_timer.Cancel (false);
				_timer.Repeat (15000, OnTimer);
			} catch (Exception ex) {
				ExceptionManager.ProcessException (ex);
			}
		}

		/// <summary>
		/// Connect or deny errors hide the panel and, outside Login, log out and then alert once. A
		/// disconnect shows a retry dialog: result 3 reopens Login with Relogin, any other result
		/// with None. Other error values are ignored.
		/// </summary>
		private void OnServerError (EServerError error, bool isCoreServer, object objParam)
		{
			if (error == EServerError.COULD_NOT_CONNECT_TO_SERVER || error == EServerError.DENIED_BY_SERVER) {
				try {
					WaitingPanel.Hide ();

					if (GetCurrentSceneName () == "Login") {
						return;
					}

					//Back To Login Scene after Logout
					Logout (ELogoutReason.ServerConnectError);

					if (_isShowingDialogAlertNetworkConnectionError) {
						return;
					}

					//Alert Server Has Downed
					string strServerIpPort = Convert.ToString (objParam);
					// The address text shown to the user has that substring removed and ":443"
					// turned into ":x", so "host:443" is shown as "host:x".
					strServerIpPort = strServerIpPort.Replace ("Password=YOUR_PASSWORD", string.Empty);
					strServerIpPort = strServerIpPort.Replace (":443", ":x");

					// Raised before the box is shown so a second error reaching this point returns
					// early.
					_isShowingDialogAlertNetworkConnectionError = true;

					MyShowTextBox (false, CMyLanguage.Cm_Sys_Inform,
								CMyLanguage.GetMsgWithFormat (CMyLanguage.SA01_APP_NETWORK_CONNECT_ERROR, strServerIpPort));
				} catch (Exception exception) {
					ExceptionManager.ProcessException (exception);
				}
			} else if (error == EServerError.DISCONNECTED) {
				string strServerIpPort = Convert.ToString (objParam);
				strServerIpPort = strServerIpPort.Replace ("Password=YOUR_PASSWORD", string.Empty);
				strServerIpPort = strServerIpPort.Replace (":443", ":x");
                    
				// Same text cleanup as the connect-error branch, but this box is built with retry
				// enabled.
				MyShowBox a1 = Extensions.CreateGameObjectFromPrefab<MyShowBox> (@"Prefabs\MyShowBox", true);
				a1.SetData (true, CMyLanguage.Cm_Sys_Inform,
					CMyLanguage.GetMsgWithFormat (CMyLanguage.SA05_APP_NETWORK_DISCONNECTED, strServerIpPort), true);
				MyPanel.Show (a1, DialogBase.AnimationType.SCALE, (r, d) => {
					try {
						if (r == 3) { //Retry
							GotoScene ("Login",new LoginData (ELogoutReason.Relogin), true, true);
						} else {
							GotoScene ("Login", new LoginData (ELogoutReason.None), true, true);
						}
					} catch (Exception exception) {
						ExceptionManager.ProcessException (exception);
					}
				});
			}
		}

		/// <summary>
		/// Builds a new MyShowBox from the prefab on each call; its close callback takes no action
		/// for any result.
		/// </summary>
		public static void MyShowTextBox (bool isShowTitle, string Title, string texBody)
		{
			MyShowBox a1 = Extensions.CreateGameObjectFromPrefab<MyShowBox> (@"Prefabs\MyShowBox", false);
			a1.SetData (isShowTitle, Title, texBody, false);
			MyPanel.Show (a1, DialogBase.AnimationType.SCALE, (r, d) => {
				try {
					if (r == 3) { //Retry
					}
				} catch (Exception exception) {
					ExceptionManager.ProcessException (exception);
				}
			});
		}

		private void OnServerConnected ()
		{
			try {
			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}
		}

		/// <summary>
		/// Ignored on the Login and App scenes. A core command with a missing or closed core link
		/// marks the core server down; otherwise the ext link is checked and, if missing or closed,
		/// marked down.
		/// </summary>
		internal void OnServerCommandQueued (bool isCoreServer)
		{
			try {
				if (SceneManagerUtils.CurrentSceneName == "Login" || SceneManagerUtils.CurrentSceneName == "App") {
					return;
				}
			
				if (isCoreServer && (Presenter.CoreNetwork == null || !Presenter.CoreNetwork.IsConnected)) {
					OnCoreServerDisconnected ();
				} else if (Presenter.ExtNetwork == null || !Presenter.ExtNetwork.IsConnected) {
					OnExtServerDisconnected ();
				}
			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}
		}

		/// <summary>
		/// Does nothing on the Login scene, so the panel is neither shown nor hidden there.
		/// </summary>
		private void ShowServerConnectionStatus ()
		{
			try {
				if (GetCurrentSceneName () == "Login") {
					return;
				}

				if (_isCoreServerConnected && _isExtServerConnected && _isInternetAvailable) {
					WaitingPanel.Hide ();
				} else {
					WaitingPanel.Show (CMyLanguage.GetMsg (CMyLanguage.SA02_APP_NETWORK_DISCONNECT), true, false);
				}
			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}
		}

		/// <summary>
		/// Used by MessageBoxDialogBody to localize button keys; the key is trimmed and
		/// upper-cased, so " retry " becomes "RETRY" and maps to Cm_Sys_Retry. Null, empty or
		/// unknown keys are returned unchanged, also after an exception.
		/// </summary>
		private string LocalizeMessageBox (string key)
		{
			try {
				if (string.IsNullOrEmpty (key)) {
					return key;
				}

				switch (key.Trim ().ToUpper ()) {
				case "OK":
					return CMyLanguage.Cm_Sys_OK;
				case "CANCEL":
					return CMyLanguage.Cm_Sys_Cancel;
				case "YES":
					return CMyLanguage.Cm_Sys_Yes;
				case "NO":
					return CMyLanguage.Cm_Sys_No;
				case "RETRY":
					return CMyLanguage.Cm_Sys_Retry;
				case "ABORT":
					return CMyLanguage.Cm_Sys_Abort;
				case "IGNORE":
					return CMyLanguage.Cm_Sys_Ignore;
				}

				return key;
			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}
			return key;
		}

		/// <summary>
		/// Every logout opens the Login scene and passes the reason through LoginData.
		/// </summary>
		private void Logout (ELogoutReason reason)
		{
			GotoScene ("Login", new LoginData (reason), true, true);
		}

		private void BroadcastOnScreenSizeChangedSignal ()
		{
			try {
				// Screen size is recomputed before dispatch so listeners read the new values.
				Definition.CalculateScreenSize ();

				SignalManager.GetSignal<ScreenSizeChangedSignalArgs> ().Dispatch (null);
			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}
		}

		private void SceneManagerUtils_OnActiveSceneChanging ()
		{
			try {
			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}
		}

		/// <summary>
		/// Adapts Unity's two-scene event to the handler without parameters.
		/// </summary>
		private void SceneManager_activeSceneChanged (Scene oldScene, Scene newScene)
		{
			SceneManager_activeSceneChanged ();
		}

		private void SceneManager_activeSceneChanged ()
		{
			try {
				// The App scene or an empty name stops the audio; any other scene starts the
				// common background music on a loop.
				string strActiveSceneName = SceneManager.GetActiveScene ().name;
				if (String.IsNullOrEmpty ( strActiveSceneName) || strActiveSceneName == "App") {
					GameAudioSource.Stop ();
				} else {							
					OPenAudio (true, SoundProvider.getCommonBackgroundMusic());
				}
			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}
		}

		//Play Audio
		public static void OPenAudio (bool Loop, string Url)
		{					
			// Stops the current clip, then plays the given URL looped or once; if background music
			// is off in Options it is started and at once paused. Needs InitAwake to have set the
			// source and manager.
			GameAudioSource.Stop ();

			if (Loop) {
				_audioManager.PlayLoop (Url);
			} else {
				_audioManager.PlayOnce (Url);
			}
			if (!Options.isBGMusicOn())
				_audioManager.Pause ();
		}

		public static void ChangeAudioState (bool stateNew)
		{
			// Saves the choice to Options and starts or pauses the music; with no manager it does
			// nothing and the option is not saved.
			if (_audioManager != null) {							
				if (stateNew) {
					Options.setBGMusicOnOff (true);
					OPenAudio (true, SoundProvider.getCommonBackgroundMusic ());
				} else {
					Options.setBGMusicOnOff (false);					
					_audioManager.Pause ();
				}
			}
		}

		public static bool GetAudioState ()
		{
			// Reports whether the shared source is playing, not the saved option.
			return GameAudioSource.isPlaying;
		}

		public static bool HasClick ()
		{
			// Click debounce: under 500 ms since the last accepted click returns false and keeps
			// the old time, so with clicks at 0, 300 and 600 ms only the 600 ms click passes.
			long seconds = com.melnezo.garvibex.core.share.extensions.Extensions.ToInt64 ((DateTime.Now - _TimeClick).TotalMilliseconds, long.MinValue);
			if (seconds < 500) {
				return false;
			}
			_TimeClick = DateTime.Now;
			return true;
		}

		private void OnTimer (MyCancellationToken token)
		{
			try {
				// A null or cancelled token, or a core server that is not connected, skips
				// sending.
				if (token == null || token.IsCancellationRequested) {
					return;
				}

				if (!_isCoreServerConnected) {
					return;
				}

				// Each queued string is sent through the presenter in list order; an empty list
				// sends nothing.
				List<string> Arr_MaHoaGold = Definition.GetListQueueItemGold ();
			
				if (Arr_MaHoaGold.Count <= 0) {
					return;
				}
			
				foreach (var str in Arr_MaHoaGold) {
					Presenter.SendBuyItemGold (str);
				}

			} catch (Exception exception) {
				ExceptionManager.ProcessException (exception);
			}
		}

		/// <summary>
		/// A static instance keeps BELRINIANetworkService referenced, so Unity's code stripping keeps
		/// the type.
		/// </summary>
		private static BELRINIANetworkService _dummyToKeepReferenceFromStrippingCode = new BELRINIANetworkService();

		#region dummy
		private static void dummy()
		{
		    Definition.CalculateScreenSize();
		}
		#endregion dummy
	}

}
