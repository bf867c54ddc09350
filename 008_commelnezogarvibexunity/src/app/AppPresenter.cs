/*
 * Connects the app screen's presenter to the core and optional ext network connections, the shared
 * signal bus and a one-minute timer, and hands the resulting events to the view on the Unity
 * thread. InitAwake registers the network handlers and signal listeners and starts the timer.
 * Destroy undoes these steps in reverse and shuts down profiles, signals and Main. Core
 * server-control packets are parsed field by field from a custom index. A queued gold purchase
 * string is turned into a BuyGoldCommand, and its response decides whether the queue entry is
 * removed and which message box appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DraviNex.ClientUnity.CmLib;
using UnityEngine;
using com.melnezo.garvibex.unity.common.command;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.network.signal;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.core.share.thread;
using com.melnezo.garvibex.unity.common;
using com.melnezo.garvibex.unity.common.data;
using com.melnezo.garvibex.unity.common.model;
using com.melnezo.garvibex.unity.common.signal;
using UnityEngine.Purchasing;
using com.melnezo.garvibex.unity.app.command;

namespace com.melnezo.garvibex.unity.app
{
	public class AppPresenter : UICommandPresenter<AppView>
	{
		/// <summary>
		/// Matched against GetServerControlCode in OnCoreServerControl to pick the parser for each
		/// control packet.
		/// </summary>
		private const byte CORE_SERVER_CONTROL_DISCONNECT = 11;
		private const byte CORE_SERVER_CONTROL_INVITE     = 13;
		private const byte CORE_SERVER_CONTROL_NOTIFY     = 12;
	
		private Timer _timerMinute;
		private UnityTimer _timerCheckNetworkAvailability;
	
		/// <summary>
		/// Wire reason codes are mapped explicitly, not cast: code 1 becomes KickedByOtherSession
		/// (value 2) and code 2 becomes ServerIsDowned (value 1).
		/// </summary>
		public enum EServerControlDisconnectReason : int
		{
			Unknown      = 0,
			ServerIsDowned,
			KickedByOtherSession,
		}
		
		public AppPresenter()
		{
			_optionKillConnectionWhenDestroy = true;
			_screen = dorlavex.share.EScreen.App;
		}
		
		public override void InitAwake(object sceneData)
		{
			try
			{
				// Set before base.InitAwake so the base initialization and the checks below see
				// the configured ext-network choice.
				IsUseExtNetwork = CMyGlobalData.Network_bIsUseXSys;

				base.InitAwake(sceneData);

				SignalManager.GetSignal<LoginSignalArgs>().AddListener(OnLoginedSignalHandle);
				SignalManager.GetSignal<common.signal.LogoutSignalArgs>().AddListener(OnLogoutedSignalHandle);
				SignalManager.GetSignal<TrackViewSignalArgs>().AddListener(OnTrackViewSignalArgs);
				
				// Each handler is removed before it is added, so a repeated InitAwake leaves one
				// registration per handler instead of stacking duplicates.
				if (IsUseCoreNetwork && CoreNetwork != null)
				{
					CoreNetwork.RemoveServerSignalHandler<ServerErrorSignalArgs>(OnCoreServerError);
					CoreNetwork.RemoveServerSignalHandler<ServerControlSignalArgs>(OnCoreServerControl);
					CoreNetwork.RemoveServerSignalHandler<ServerConnectedSignalArgs>(OnCoreServerConnected);
					CoreNetwork.RemoveServerSignalHandler<ServerCommandQueuedSignalArgs>(OnCoreServerCommandQueued);

					CoreNetwork.AddServerSignalHandler<ServerErrorSignalArgs>(OnCoreServerError);
					CoreNetwork.AddServerSignalHandler<ServerControlSignalArgs>(OnCoreServerControl);
					CoreNetwork.AddServerSignalHandler<ServerConnectedSignalArgs>(OnCoreServerConnected);
					CoreNetwork.AddServerSignalHandler<ServerCommandQueuedSignalArgs>(OnCoreServerCommandQueued);
				}

				if (IsUseExtNetwork && ExtNetwork != null)
				{
					ExtNetwork.RemoveServerSignalHandler<ServerControlSignalArgs>(OnExtServerControl);
					ExtNetwork.RemoveServerSignalHandler<ServerErrorSignalArgs>(OnExtServerError);
					ExtNetwork.RemoveServerSignalHandler<ServerConnectedSignalArgs>(OnExtServerConnected);
					ExtNetwork.RemoveServerSignalHandler<ServerCommandQueuedSignalArgs>(OnExtServerCommandQueued);

					ExtNetwork.AddServerSignalHandler<ServerControlSignalArgs>(OnExtServerControl);
					ExtNetwork.AddServerSignalHandler<ServerErrorSignalArgs>(OnExtServerError);
					ExtNetwork.AddServerSignalHandler<ServerConnectedSignalArgs>(OnExtServerConnected);
					ExtNetwork.AddServerSignalHandler<ServerCommandQueuedSignalArgs>(OnExtServerCommandQueued);
				}

				// event per minute signal start
				if (_timerMinute != null) { _timerMinute.Cancel(true); }
				// Any previous timer is cancelled first so that at most one minute timer
				// dispatches. Repeat(60000) fires every 60 seconds and broadcasts
				// MinuteTimerSignalArgs with false.
				_timerMinute = new Timer("Minute-timer");
				_timerMinute.Repeat(60000, token =>
				{
					SignalManager.GetSignal<MinuteTimerSignalArgs>().Dispatch(false);
				});
				// event per minute signal end
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessException(ex, null);
			}
		}
		
		public override void Destroy()
		{
			try
			{
				// Cleanup runs in this order: network handlers, signal listeners, profiles, the
				// signal manager, both timers and then Main.
				if (IsUseCoreNetwork && CoreNetwork != null)
				{
					CoreNetwork.RemoveServerSignalHandler<ServerErrorSignalArgs>(OnCoreServerError);
					CoreNetwork.RemoveServerSignalHandler<ServerControlSignalArgs>(OnCoreServerControl);
					CoreNetwork.RemoveServerSignalHandler<ServerConnectedSignalArgs>(OnCoreServerConnected);
					CoreNetwork.RemoveServerSignalHandler<ServerCommandQueuedSignalArgs>(OnCoreServerCommandQueued);
				}

				if (IsUseExtNetwork && ExtNetwork != null)
				{
					ExtNetwork.RemoveServerSignalHandler<ServerControlSignalArgs>(OnExtServerControl);
					ExtNetwork.RemoveServerSignalHandler<ServerErrorSignalArgs>(OnExtServerError);
					ExtNetwork.RemoveServerSignalHandler<ServerConnectedSignalArgs>(OnExtServerConnected);
					ExtNetwork.RemoveServerSignalHandler<ServerCommandQueuedSignalArgs>(OnExtServerCommandQueued);
				}

				SignalManager.GetSignal<LoginSignalArgs>().RemoveListener(OnLoginedSignalHandle);
				SignalManager.GetSignal<common.signal.LogoutSignalArgs>().RemoveListener(OnLogoutedSignalHandle);
				SignalManager.GetSignal<TrackViewSignalArgs>().RemoveListener(OnTrackViewSignalArgs);

				DestroyAllProfiles();

				SignalManager.Destroy();

				// event per minute signal start
				if (_timerMinute != null) { _timerMinute.Cancel(true); }
				_timerMinute = null;
				// event per minute signal end

				if (_timerCheckNetworkAvailability != null) { _timerCheckNetworkAvailability.Cancel(true); }
				_timerCheckNetworkAvailability = null;

				Main.Destroy();
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessException(ex, null);
			}
			
			// Sits outside the try, so base teardown still runs when a cleanup step above throws.
			base.Destroy();
		}
		
		internal void ChangePassword(string oldPassword, string newPassword)
		{
			try
			{
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessException(ex, null);
			}
		}

		private void OnCoreServerError(ServerErrorSignalArgs[] args)
		{
			if (!HasView || args == null) { return; }

			// error and objectParam are declared inside the loop, so each queued lambda captures
			// its own arg's values rather than the last one.
			foreach (var arg in args)
			{
				if (arg == null) { continue; }

				EServerError error       = arg.Error;
				object       objectParam = arg.ObjParam;
				
				RunOnUnityThread(() => View.OnCoreServerError(error, objectParam));
			}
		}
		
		private void OnCoreServerControl(ServerControlSignalArgs[] args)
		{
			try
			{
				if (args == null || args.Length <= 0) { return; }

				foreach (var arg in args)
				{
					if (arg == null) { continue; }

					switch (arg.GetServerControlCode())
					{
						// 1byte=Response.Disconnect
						// 2byte=Reason
						case CORE_SERVER_CONTROL_DISCONNECT:
						{
							EServerControlDisconnectReason reason = EServerControlDisconnectReason.Unknown;

							// A packet with no data, or with a missing reason byte (the 255
							// default), is dropped without telling the view. Any other
							// unrecognised code is still reported as Unknown.
							if (arg.Data == null) { break; }

							// The first custom slot is skipped by this pre-increment, so the
							// reason is read at RESPONSE_START_CUSTOM_INDEX + 1. The invite and
							// notify parsers use the same layout.
							Int16 index = NetworkConstants.RESPONSE_START_CUSTOM_INDEX;
							index++;
							byte reasonCode = arg.Data.GetByte(index++, (byte)255);

							if (reasonCode == 255) { break; }

							if (reasonCode == 1)
							{
								reason = EServerControlDisconnectReason.KickedByOtherSession;
							}
							else if (reasonCode == 2)
							{
								reason = EServerControlDisconnectReason.ServerIsDowned;
							}
							
							if (HasView) { RunOnUnityThread(() => View.OnCoreServerControlDisconnect(reason)); }
							break;
						}
						
						// 1byte=Response.Invite
						// 2byte=From.AccountCode
						// 3byte=TableNo
						// 4byte=SmallBlind
						// 5byte=TurnTime
						// 6byte=Options
						// 7byte=Password
						case CORE_SERVER_CONTROL_INVITE:
						{
							// Fields are read in order, and the first missing or invalid one
							// aborts the whole invite. Strings must be non-empty, smallBlind and
							// options must be greater than 0, and turnTime must not be the 255
							// default. Only password may be null.
							if (arg.Data == null) { break; }

							Int16 index = NetworkConstants.RESPONSE_START_CUSTOM_INDEX;
							index++;
							var fromAccountCode = arg.Data.GetString(index++, null);
							if (String.IsNullOrEmpty(fromAccountCode)) { break; }

							var tableNo = arg.Data.GetString(index++, null);
							if (String.IsNullOrEmpty(tableNo)) { break; }

							var smallBlind = arg.Data.GetInt64(index++, -1);
							if (smallBlind <= 0) { break; }

							var turnTime = arg.Data.GetByte(index++, (byte)255);
							if (turnTime == 255) { break; }

							var options = arg.Data.GetInt32(index++, -1);
							if (options <= 0) { break; }

							var password = arg.Data.GetString(index++, null);
							
							if (HasView) { RunOnUnityThread(() => View.OnCoreServerControlInvite(fromAccountCode, tableNo, smallBlind, turnTime, options, password)); }
							break;
						}
						
						// 1byte=Response.Notify
						// 2byte=NotificationType
						// 3byte=Text
						case CORE_SERVER_CONTROL_NOTIFY:
						{
							if (arg.Data == null) { break; }

							Int16 index = NetworkConstants.RESPONSE_START_CUSTOM_INDEX;
							index++;
							
							// 255 is the default GetByte returns when the slot is absent, so it
							// marks a missing notification type.
							var notificationType = arg.Data.GetByte(index++, (byte)255);
							if (notificationType == 255) { break; }

							var text = arg.Data.GetString(index++, null);
							if (string.IsNullOrEmpty(text)) { break; }

							if (HasView) { RunOnUnityThread(() => View.OnCoreServerControlNotify(notificationType, text)); }
							break;
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessException(ex, null);
			}
		}

		private void OnCoreServerConnected(ServerConnectedSignalArgs[] args)
		{
			if (!HasView) { return; }

			RunOnUnityThread(() => View.OnCoreServerConnected());
		}
		
		private void OnCoreServerCommandQueued(ServerCommandQueuedSignalArgs[] obj)
		{
			try
			{
				// The view is told about queued commands only while the core connection is down.
				// The true argument identifies the core connection, and the ext handler passes
				// false.
				if (CoreNetwork.IsConnected) { return; }

				RunOnUnityThread(() => View.OnServerCommandQueued(true));
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessException(ex, null);
			}
		}

		private void OnExtServerError(ServerErrorSignalArgs[] args)
		{
			if (!HasView || args == null) { return; }

			foreach (var arg in args)
			{
				if (arg == null) { continue; }

				EServerError error = arg.Error;

				RunOnUnityThread(() => View.OnExtServerError(error));
			}
		}
		
		private void OnExtServerControl(ServerControlSignalArgs[] args)
		{
			try
			{
				if (args == null || args.Length <= 0) { return; }

				var appNames = new List<String>();

				foreach (var arg in args)
				{
					if (arg == null) { continue; }

					var serverControlCode = arg.GetServerControlCode();
					
					switch (serverControlCode)
					{
						// 1byte=Response.RequestAppNames
						// 2byte=AppName
						case 0:
						{
							if (arg.Data == null) { break ; }

							// Unlike the core parsers, this one starts from
							// OP_PARAM_START_CUSTOM_INDEX, again skipping one slot before reading
							// the name.
							Int16 index = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
							index++;
							var appName = arg.Data.GetString(index++, null);
							if (string.IsNullOrEmpty(appName)) { break; }

							appNames.Add(appName);
							break;
						}
					}
				}
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessException(ex, null);
			}
		}
		
		private void OnExtServerConnected(ServerConnectedSignalArgs[] args)
		{
			if (!HasView) { return; }

			RunOnUnityThread(() => View.OnExtServerConnected());
		}
		
		private void OnExtServerCommandQueued(ServerCommandQueuedSignalArgs[] obj)
		{
			try
			{
				if (ExtNetwork.IsConnected) { return; }

				RunOnUnityThread(() => View.OnServerCommandQueued(false));
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessException(ex, null);
			}
		}
		
		private void OnLoginedSignalHandle(LoginSignalArgs[] args)
		{
			try
			{
				// Only the first login arg is checked. The -= before += follows C# event rules and
				// keeps exactly one subscription across repeated logins.
				if (args == null || args.Length <= 0 || args[0] == null) { return ; }
	
				MyProfile.Get(0).PublicUser.OnBatchedDataChanged -= OnPublicUserBatchedDataChanged;
				MyProfile.Get(0).PublicUser.OnBatchedDataChanged += OnPublicUserBatchedDataChanged;

				RunOnUnityThread(View.OnLogined);
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessException(ex, null);
			}
		}
	
		private void OnLogoutedSignalHandle(LogoutSignalArgs[] args)
		{
			try
			{
				RunOnUnityThread(View.OnLogouted);
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessException(ex, null);
			}
		}

		private void OnPublicUserBatchedDataChanged(core.client.network.subscription.Subscription subMe, Dictionary<short, core.client.network.subscription.Subscription.ValuePair> data, bool isInitialData)
		{
			try
			{
				// Only batches that carry the chip-overflow key reach the read below, and a
				// missing value reads as 0.
				if (data == null || data.Count <= 0) { return; }
		
				var pUserPublicInfo = MyProfile.PublicUser;
			
				// Cash
				if (data.ContainsKey(UserPublicInfoSubscription.CHIP_OVERFLOW_VALUE))
				{
					Int64 cash = pUserPublicInfo.GetValueInt64(UserPublicInfoSubscription.CHIP_OVERFLOW_VALUE, 0);
				}
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessException(ex, null);
			}
		}
		
		private void OnTrackViewSignalArgs(params TrackViewSignalArgs[] args)
		{
			try
			{
				if (args == null) { return ; }
				// Tracking is forwarded only when the ext network is enabled and ExtManager
				// exists. Args without a user ID are skipped one at a time.
				if (!IsUseExtNetwork || ExtManager == null) { return ; }
		
				foreach (var arg in args)
				{
					if (arg == null || string.IsNullOrEmpty(arg.UserID)) { continue ; }
					
					ExtManager.TrackViewForAnalytics(arg.UserID, arg.Screen, arg.GameType, arg.StartTime, arg.EndTime);
				}
			}
			catch (System.Exception ex)
			{
				ExceptionManager.ProcessException(ex, null);
			}
		}

		public void SendBuyItemGold(string ItemQueue)
		{
			try
			{
				LogManager.LogError("ItemQueue:{0}", ItemQueue);
				if (string.IsNullOrEmpty(ItemQueue))
				{
					return;
				}
				// The queue string must split on '$' into at least four fields and be at least 15
				// characters long. Entries failing either check are removed from the gold queue
				// and not sent.
				string[] split = ItemQueue.Split('$');
				if (split.Length < 4 || ItemQueue.Length < 15)
				{
					Definition.RemoveQueueItemGold(ItemQueue);
					return ;
				}
				// The first 15 characters are parsed as a creation time in yyyyMMdd.HHmmss form (8
				// date digits, a dot and 6 time digits).
				string TimeCreate = ItemQueue.Substring(0,15);
				DateTime timeQueue = DraviNex.ClientUnity.CmLib.CMyCommonBaseExtension.MyParseDateTime(TimeCreate, "yyyyMMdd.HHmmss");
				// When the creation time is less than 10 seconds before now, the entry is removed
				// from the queue and no command is sent.
				if ((DateTime.Now - timeQueue).TotalSeconds < 10)
				{
					Definition.RemoveQueueItemGold(ItemQueue);
					return;
				}
				// The first four '$' fields become the command arguments. The whole string is kept
				// as ItemQueue so the response handler can remove this exact entry.
				BuyGoldCommand command = new BuyGoldCommand(split[0], split[1], split[2], split[3], ItemQueue);
				CoreNetwork.Execute<BuyGoldCommand>(command, OnBuyItemGoldResponsed);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex, null);
			}
		}

		private void OnBuyItemGoldResponsed(int resultCode, string errorCode, CommandBase originalCommand, IDictionary<short, object> responseData)
		{
			try
			{
				var Command = originalCommand as BuyGoldCommand;
				if(Command == null)
				{
					return ;
				}

				// The account name is the third '|' separated field of TransactionCode and appears
				// in the success message.
				string AccName = Command.TransactionCode.Split('|')[2];
				// Success is resultCode 0 or errorCode "0". The queue entry is removed and a
				// message shows the gold amount from GetItemGold.
				if (resultCode == 0 || "0".Equals(errorCode))
				{
					RunOnUnityThread(() => {
					Definition.RemoveQueueItemGold(Command.ItemQueue);
					AppView.MyShowTextBox(false, CMyLanguage.Cm_Sys_Inform, 
						CMyLanguage.GetMsgWithFormat(CMyLanguage.SA09_SHOP_MESSAGE_INFORM_BUY_GOLD_SUCCESS,Definition.FormatMoney(GetItemGold(Command.ItemID)), AccName));
					});
					return;
				}
				else if (!string.IsNullOrEmpty(errorCode))
				{
					RunOnUnityThread(() => {
					Definition.RemoveQueueItemGold(Command.ItemQueue);
					if (!errorCode.Contains("7125"))
					{
						AppView.MyShowTextBox(false, CMyLanguage.Cm_Sys_Inform,
						CMyLanguage.GetMsgWithFormat(CMyLanguage.SA10_SHOP_MESSAGE_INFORM_BUY_GOLD_Fail, errorCode));
					}
					});
					return;
				}
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex, null);
			}

		}
		#region function
		/// <summary>
		/// Maps a product ID to the gold amount shown in the success message. For example,
		/// "iap.usd.5" yields 240000. Null, empty or unknown IDs yield 0.
		/// </summary>
		int GetItemGold(string ID)
		{
			int Gold = 0;
			if (string.IsNullOrEmpty(ID))
			{
				return Gold;
			}
			if (ID.Equals("iap.usd.1"))
			{
				Gold = 40000;
			}
			else if (ID.Equals("iap.usd.2"))
			{
				Gold = 85000;
			}
			else if (ID.Equals("iap.usd.5"))
			{
				Gold = 240000;
			}
			else if (ID.Equals("iap.usd.10"))
			{
				Gold = 500000;
			}
			else
			{
				Gold = 0;
			}
			return Gold;
		}
		#endregion
	}
}
