/*
 * Wraps an AbstractNetworkManager so callers can send X-SYS requests to the server and get typed
 * results back through callbacks. Each public method builds a nested command object, which writes
 * a sub-command string and positional parameters into its indexed slots, and passes it to
 * `_network.Execute`. Commands that only notify the server derive from CommandBase and go out with
 * a null handler. Commands that expect data derive from the CommonCommand chain, whose
 * OnServerResponsed routes the result code to OnSuccess or OnFailure and then calls Clean.
 * GetResponse turns the reply slots into one string, reassembling split parts and decompressing
 * when needed, and the subclasses then parse that string as JSON. Every public method catches its
 * own exceptions and reports them to ExceptionManager, and a method with a callback also invokes
 * it with a failure value, so callers always hear back when the send itself fails.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using dorlavex.share;
using dorlavex.share.analytics;
using dorlavex.share.friend;
using dorlavex.share.social;
using dorlavex.share.entertainment;
using dorlavex.share.chat;
using dorlavex.share.gift;
using dorlavex.share.network;
using dorlavex.share.rank;
using dorlavex.share.shop;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;

namespace com.melnezo.garvibex.core.client.unity.model
{
	/// <summary>
	///   Class quản lý tất cả các gói tin dùng cho command liên quan đến X-SYS.
	///   Nếu có bất cứ command mới nào liên quan đến X-SYS, hãy tạo command mới bên trong class này.
	/// </summary>
	public class ExtManager
	{
		#region Fields

		/// <summary>
		/// Every command in this class is sent through this network manager. It is set once by the
		/// constructor and cleared by Destroy, after which any method's Execute call throws inside
		/// its try block and ends in the usual failure path.
		/// </summary>
		private AbstractNetworkManager _network;

		/// <summary>
		/// Set to true only by Destroy. No method in this class reads it before sending, so callers
		/// that care must check it themselves.
		/// </summary>
		public bool IsDestroyed { get; private set; }

		#endregion

		#region Constructor

		/// <summary>
		/// The manager is stored without a null check. A null value only shows up later, when the
		/// first method's Execute call throws inside its try block.
		/// </summary>
		public ExtManager(AbstractNetworkManager network)
		{
			_network = network;
			IsDestroyed = false;
		}

		#endregion

		#region Destroy

		/// <summary>
		/// Releases the network reference and marks the manager as destroyed. There is no way to
		/// reattach a network, so a destroyed instance must be replaced rather than reused.
		/// Handlers already passed to the network are command methods bound to their own command
		/// objects, so they do not read `_network`. The one exception is the Login response lambda,
		/// which does.
		/// </summary>
		public void Destroy()
		{
			_network = null;
			IsDestroyed = true;
		}

		#endregion

		#region XSys: User methods

		/// <summary>
		/// Shows the request/response pattern the other getters repeat. The command stores the
		/// callback and its own commandID, and its OnServerResponsed is registered as the handler.
		/// When the network reports back, the reply is parsed into a UserData and passed to the
		/// callback along with commandID. If building or sending the command throws, the callback
		/// gets (-1, null) at once.
		/// </summary>
		public void GetUserInfo(uint commandID, string myID, string userID, bool isLiteData,
		                        Action<long, UserData> callback)
		{
			try
			{
				var command = new GetUserInfoCommand(commandID, myID, userID, isLiteData, callback);
				// The handler is attached only when a callback exists. With a null callback the
				// request is still sent but no response processing runs, so the command's failure
				// path never invokes a null delegate.
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				// A -1 id with a null value is the failure signal used throughout, matching what
				// CommonCommand2Factor.OnFailure sends when the server rejects a request.
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// Sends one field change with no response handling. The field id and value go to the
		/// server in exactly the form given, and nothing checks them here.
		/// </summary>
		private void UpdateUserBasicInfo(string userID, string fieldID, object data)
		{
			try
			{
				_network.Execute(new UpdateUserBasicInfoCommand(userID, fieldID, data), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		/// <summary>
		/// The whole UserData is serialized inside the command's constructor. A null info therefore
		/// throws before anything is sent, and the exception goes only to ExceptionManager.
		/// </summary>
		public void UpdateUserExtInfo(UserData info)
		{
			try
			{
				_network.Execute(new UpdateUserExtInfoCommand(info), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		/// <summary>
		/// Fire-and-forget: the avatar asset id and the default flag are sent as given, and the
		/// caller is never told whether the server accepted them.
		/// </summary>
		public void SetAvatar(string userID, string assetID, bool isDefaultAvatar)
		{
			try
			{
				_network.Execute(new SetAvatarCommand(userID, assetID, isDefaultAvatar), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		/// <summary>
		/// Sends the address and ids strings unchanged as the second and third parameters. No
		/// response is handled.
		/// </summary>
		public void UpdateGPS(string userID, string address, string ids)
		{
			try
			{
				_network.Execute(new UpdateGPSCommand(userID, address, ids), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		/// <summary>
		/// Returns matching users as a list parsed from a JSON array. An empty array still counts
		/// as success and reaches the callback as an empty list.
		/// </summary>
		public void SearchUser(uint commandID, string myID, string searchText, bool excludeFriend,
		                       Action<long, List<UserData>> callback)
		{
			try
			{
				var command = new SearchUserCommand(commandID, myID, searchText, excludeFriend, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// The list is serialized and split into several string slots by the command's constructor,
		/// so a list of any length goes out as one request. A null list throws during serialization
		/// and is only logged.
		/// </summary>
		public void UpdateFriendableList(string userID, EFriendableType type, List<FriendableData> list)
		{
			try
			{
				_network.Execute(new UpdateFriendableListCommand(userID, type, list), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		/// <summary>
		/// Same flow as GetFriendList, but the type enum is also sent, as an int.
		/// </summary>
		public void GetFriendableList(uint commandID, string userID, EFriendableType type,
		                              Action<long, List<UserData>> callback)
		{
			try
			{
				var command = new GetFriendableListCommand(commandID, userID, type, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// The only parameter sent is userID. The reply is parsed as a JSON array of UserData.
		/// </summary>
		public void GetFriendList(uint commandID, string userID, Action<long, List<UserData>> callback)
		{
			try
			{
				var command = new GetFriendListCommand(commandID, userID, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// The assertion requires non-empty sender id, name and avatar and a non-empty target id.
		/// It sits inside the try block, so anything it throws is reported like any other failure.
		/// The optional text is always written, even when it is null.
		/// </summary>
		public void MakeRequestFriend(string fromUserID, string fromUserName, string fromUserAvatar, string toUserID,
		                              string text = null)
		{
			try
			{
				DebugManager.Assert(!string.IsNullOrEmpty(fromUserID) && !string.IsNullOrEmpty(fromUserName) &&
				                    !string.IsNullOrEmpty(fromUserAvatar) && !string.IsNullOrEmpty(toUserID));
				_network.Execute(new MakeRequestFriendCommand(fromUserID, fromUserName, fromUserAvatar, toUserID, text), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		/// <summary>
		/// Sends the two user ids and the chat row key with no response handling.
		/// </summary>
		public void DenyRequestFriend(string fromUserID, string toUserID, string chatEntityRowKey)
		{
			try
			{
				_network.Execute(new DenyRequestFriendCommand(fromUserID, toUserID, chatEntityRowKey), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		/// <summary>
		/// Same parameters and order as DenyRequestFriend; only the sub-command string sent
		/// differs.
		/// </summary>
		public void SpamRequestFriend(string fromUserID, string toUserID, string chatEntityRowKey)
		{
			try
			{
				_network.Execute(new SpamRequestFriendCommand(fromUserID, toUserID, chatEntityRowKey), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		/// <summary>
		/// Unlike the other getters, this always registers the handler and always passes 0 as the
		/// command id. The callback therefore sees id 0 both on success and on server-side failure,
		/// and -1 only when sending throws. Callers should branch on the bool, not on the id.
		/// </summary>
		public void AcceptRequestFriend(string fromUserID, string fromUserName, string fromUserAvatar, string toUserID,
		                                string chatEntityRowKey, Action<long, bool> callback)
		{
			try
			{
				DebugManager.Assert(!string.IsNullOrEmpty(fromUserID) && !string.IsNullOrEmpty(fromUserName) &&
				                    !string.IsNullOrEmpty(fromUserAvatar) && !string.IsNullOrEmpty(toUserID));
				var command = new AcceptRequestFriendCommand(0, fromUserID, fromUserName, fromUserAvatar, toUserID,
				                                             chatEntityRowKey, callback);
				// The handler is attached even when callback is null.
				_network.Execute(command, command.OnServerResponsed);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, false);
			}
		}

		/// <summary>
		/// Uses the same four assertions as MakeRequestFriend, then sends the request without
		/// waiting for a reply.
		/// </summary>
		public void BreakFriend(string fromUserID, string fromUserName, string fromUserAvatar, string toUserID)
		{
			try
			{
				DebugManager.Assert(!string.IsNullOrEmpty(fromUserID) && !string.IsNullOrEmpty(fromUserName) &&
				                    !string.IsNullOrEmpty(fromUserAvatar) && !string.IsNullOrEmpty(toUserID));
				_network.Execute(new BreakFriendCommand(fromUserID, fromUserName, fromUserAvatar, toUserID), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		#endregion

		#region XSys: Social feed methods

		/// <summary>
		/// Fetches a single flat feed entry identified by feedID. The reply is parsed as one JSON
		/// object into a SocialFeedResponse.
		/// </summary>
		public void GetFlatFeed(uint commandID, ESocialFeedCategory feedCategory, string userID, string objectID,
		                        string feedID,
		                        Action<long, SocialFeedResponse<SocialFeedActivity<SocialFeedDataWithActionCount>>> callback)
		{
			try
			{
				var command = new GetFlatFeedCommand(commandID, feedCategory, userID, objectID, feedID, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// Pages through a flat feed. lastActivityID marks where the page starts and queryCount
		/// limits its size. queryRootActivity is sent as a bool flag, and the server decides what
		/// each value means.
		/// </summary>
		public void GetFlatFeedList(uint commandID, ESocialFeedCategory feedCategory, string userID, string objectID,
		                            string lastActivityID, int queryCount, bool queryRootActivity,
		                            Action<long, SocialFeedResponse<SocialFeedActivity<SocialFeedDataWithActionCount>>>
		                            	callback)
		{
			try
			{
				var command = new GetFlatFeedListCommand(commandID, feedCategory, userID, objectID, lastActivityID,
				                                         queryCount, queryRootActivity, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// Same request shape as GetFlatFeed, but the reply is parsed into notification activities
		/// instead of plain activities.
		/// </summary>
		public void GetAggregatedFeed(uint commandID, ESocialFeedCategory feedCategory, string userID, string objectID,
		                              string feedID,
		                              Action
		                              	<long, SocialFeedResponse<SocialFeedNotificationActivity<SocialFeedDataWithActionCount>>>
		                              	callback)
		{
			try
			{
				var command = new GetAggregatedFeedCommand(commandID, feedCategory, userID, objectID, feedID, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// Same parameters and order as GetFlatFeedList, but the result type is the
		/// notification-activity response.
		/// </summary>
		public void GetAggregatedFeedList(uint commandID, ESocialFeedCategory feedCategory, string userID,
		                                  string objectID, string lastActivityID, int queryCount,
		                                  bool queryRootActivity,
		                                  Action
		                                  	<long, SocialFeedResponse<SocialFeedNotificationActivity<SocialFeedDataWithActionCount>>>
		                                  	callback)
		{
			try
			{
				var command = new GetAggregatedFeedListCommand(commandID, feedCategory, userID, objectID, lastActivityID,
				                                               queryCount, queryRootActivity, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// Checks the data before building the command. Data that is present but has an empty
		/// ActorName is rejected here. Because the ArgumentException is thrown inside the try
		/// block, the caller gets (-1, null) through the callback rather than an exception. A null
		/// data object passes this check unchanged.
		/// </summary>
		public void AddFeed(uint commandID, string userID, ESocialActionType actionType, string objectID,
		                    string feedOwnerID, SocialFeedData data, SocialFeedRootInfo<SocialFeedData> rootActivity,
		                    Action<long, SocialFeedActivity<SocialFeedDataWithActionCount>> callback)
		{
			try
			{
				if (data != null && string.IsNullOrEmpty(data.ActorName))
					throw new ArgumentException(string.Format("invalid data.ActorName for actionType={0}", actionType));

				var command = new AddFeedCommand(commandID, userID, actionType, objectID, feedOwnerID, data, rootActivity,
				                                 callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// Sends the two user ids in from/to order with no response handling.
		/// </summary>
		public void AddLove(string fromUserID, string toUserID)
		{
			try
			{
				_network.Execute(new AddLoveCommand(fromUserID, toUserID), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		#endregion

		#region XSys: Album methods

		/// <summary>
		/// Uses the three-argument callback (id, page, albums) so a reply can be matched to the
		/// page that was requested. When sending throws, the page is reported as -1. When the
		/// server fails the request, GetAlbumListCommand reports the real page number instead.
		/// </summary>
		public void GetAlbumList(uint commandID, string userID, EAlbumCategory category, int pageID,
		                         Action<long, int, List<Album>> callback)
		{
			try
			{
				var command = new GetAlbumListCommand(commandID, userID, category, pageID, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, -1, null);
			}
		}

		/// <summary>
		/// Fetches one album by id and parses it through the single-object path.
		/// </summary>
		public void GetAlbumByID(uint commandID, string userID, string albumID, Action<long, Album> callback)
		{
			try
			{
				var command = new GetAlbumByIDCommand(commandID, userID, albumID, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		#endregion

		#region XSys: Chat methods

		/// <summary>
		/// Returns the user's channels as a list parsed from a JSON array.
		/// </summary>
		public void GetChatChannelList(uint commandID, string userID, Action<long, List<ChatChannelByUser>> callback)
		{
			try
			{
				var command = new GetChatChannelListCommand(commandID, userID, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// minChatID and maxChatID bound the range requested, and count caps its size. Chat ids in
		/// listExceptedChatIDs are sent so the server can skip them. A null list is allowed and is
		/// sent as a null parameter.
		/// </summary>
		public void GetChatList(uint commandID, string channelID, int count, string minChatID, string maxChatID,
		                        List<string> listExceptedChatIDs, Action<long, List<ChatAction>> callback)
		{
			try
			{
				var command = new GetChatListCommand(commandID, channelID, count, minChatID, maxChatID, listExceptedChatIDs,
				                                     callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// Asserts that the actor id, name and avatar are non-empty. The channel id and text are
		/// not checked. The created ChatAction comes back through the single-object parsing path.
		/// </summary>
		public void AddChat(uint commandID, string channelID, string actorID, string actorName, string avatar,
		                    string text, Action<long, ChatAction> callback)
		{
			try
			{
				DebugManager.Assert(!string.IsNullOrEmpty(actorID) && !string.IsNullOrEmpty(actorName) &&
				                    !string.IsNullOrEmpty(avatar));
				var command = new AddChatCommand(commandID, channelID, actorID, actorName, avatar, text, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// The channel id array is converted to a list inside the command, and the request is
		/// fire-and-forget.
		/// </summary>
		public void ClearChannelUnreadCount(uint commandID, string[] channelIDs, string actorID)
		{
			try
			{
				_network.Execute(new ClearChannelUnreadCountCommand(commandID, channelIDs, actorID), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		/// <summary>
		/// Sends only the actor id. Like the other notify-only commands, it registers no handler.
		/// </summary>
		public void RegisterForGlobalChannel(uint commandID, string actorID)
		{
			try
			{
				_network.Execute(new RegisterForGlobalChannelCommand(commandID, actorID), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		/// <summary>
		/// Mirrors RegisterForGlobalChannel with a different sub-command string.
		/// </summary>
		public void UnregisterForGlobalChannel(uint commandID, string actorID)
		{
			try
			{
				_network.Execute(new UnregisterForGlobalChannelCommand(commandID, actorID), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		#endregion

		#region XSys: Login/Logout methods

		/// <summary>
		/// Logs in with two requests in sequence. First a dedicated XSysLogin command carries the
		/// identity, a hash of the session id and three device ids. Only if that reply has result
		/// code 0 does a second XSysCmd LoginCommand send the profile and device details. The
		/// callback reports only the first step, so true can reach the caller even if the second
		/// send later fails.
		/// </summary>
		public void Login(string userID, string userName, long gemCurrent, int chipAccountLevel, long chipCurrent,
		                  int storageLevel, int speedLevel, bool isNewSignup, EResourceItemKhoiTao source,
		                  string deviceID1, string deviceID2, string deviceID3, string agentID,
		                  string device = null, string osVersion = null, string manufacturer = null,
		                  string platform = null, bool limitAdTracking = false, bool logonGamecenter = false,
		                  bool logonGoogleplay = false, bool jailbroken = false, string androidId = null,
		                  string googleplusId = null, string facebookId = null, string build = null,
		                  string engineVersion = null, string iosIdfv = null, string connectionType = null,
		                  string iosIdfa = null, string googleAid = null, Action<bool> callback = null)
		{
			try
			{
				// This is a plain CommandBase, not a CommonCommand, so the lambda below handles
				// the reply itself. The third constructor argument is true here. That is the
				// position where CommonCommand passes its encrypted flag, and every other command
				// in this class passes false there.
				var loginCommand = new CommandBase(NetworkCommandConstants.COMMAND_CODE_XSysLogin, EChannel.Tcp, true, true);

				// Parameters are written straight into Params starting at the first custom index,
				// and their order must match the order the server reads them in.
				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				loginCommand.Params[pIndex++] = userID;
				loginCommand.Params[pIndex++] = userName;
				// The session id is sent only as its GetSimpleHash result. SessionID is read from
				// `_network` when the request is built, not when the reply arrives.
				loginCommand.Params[pIndex++] = _network.SessionID.GetSimpleHash();
				loginCommand.Params[pIndex++] = deviceID1;
				loginCommand.Params[pIndex++] = deviceID2;
				loginCommand.Params[pIndex++] = deviceID3;

				// The lambda captures the manager and its arguments, so the profile values sent in
				// the second step are the ones passed to Login. It reads `_network` when the reply
				// arrives, so if Destroy has run by then, the second Execute throws and is
				// reported by the inner catch.
				_network.Execute(loginCommand, (resultCode, errorCode, originalCommand, responsedData) =>
				{
					try
					{
						if (resultCode == 0)
						{
							LogManager.LogDebugHighlight("Login to XSys ok...");
							// The caller is told about success before the follow-up LoginCommand
							// is even built, so any code in the callback runs ahead of the second
							// request.
							if (callback != null)
								callback(true);

							// This separate try block keeps a failure in the second step from
							// reaching the outer handler catch, which would otherwise also report
							// false after true was already delivered.
							try
							{
								_network.Execute(new LoginCommand(userID, userName, gemCurrent, chipAccountLevel, chipCurrent,
								                                  storageLevel, speedLevel, isNewSignup, source, agentID, device,
								                                  osVersion, manufacturer, platform, limitAdTracking,
								                                  logonGamecenter, logonGoogleplay, jailbroken, androidId,
								                                  googleplusId, facebookId, build, engineVersion, iosIdfv,
								                                  connectionType, iosIdfa, googleAid), null);
							}
							catch (Exception innerEx)
							{
								ExceptionManager.ProcessException(innerEx);
							}
						}
						else
						{
							// A non-zero result code is logged together with the error code and
							// raw data, and the profile request is never sent.
							LogManager.LogError("Login to XSys error: resultCode={0}, errorCode={1}, responsedData={2}",
							                    resultCode, errorCode, responsedData);
							if (callback != null)
								callback(false);
						}
					}
					catch (Exception handlerEx)
					{
						ExceptionManager.ProcessException(handlerEx);
						if (callback != null)
							callback(false);
					}
				});
			}
			catch (Exception ex)
			{
				// Covers exceptions thrown while building or sending the first command, for
				// example when `_network` is null after Destroy.
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(false);
			}
		}

		/// <summary>
		/// Sends only the user id. No reply is awaited and no local state changes.
		/// </summary>
		public void Logout(string userID)
		{
			try
			{
				_network.Execute(new LogoutCommand(userID), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		#endregion

		#region XSys: System config methods

		/// <summary>
		/// The reply is parsed as a JSON object into a string-keyed dictionary. See
		/// GetSystemConfigCommand for what the callback receives when the JSON is not an object.
		/// </summary>
		public void GetSystemConfig(uint commandID, Action<long, Dictionary<string, object>> callback)
		{
			try
			{
				var command = new GetSystemConfigCommand(commandID, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// Sends a key and value pair as two string parameters, with no response handling.
		/// </summary>
		public void SaveSystemConfig(string key, string value)
		{
			try
			{
				_network.Execute(new SaveSystemConfigCommand(key, value), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		#endregion

		#region Analytics: Experience/Gap methods

		/// <summary>
		/// The game type is sent through its Code member rather than an int cast. Experience score
		/// and match counts follow as ints.
		/// </summary>
		public void SetExperience(string userID, EGameType gameType, int expScore, int winMatch, int playedMatch)
		{
			try
			{
				_network.Execute(new SetExperienceCommand(userID, gameType, expScore, winMatch, playedMatch), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		/// <summary>
		/// The currency enum is sent as an int, followed by the amount.
		/// </summary>
		public void SetGemChip(string userID, EVirtualCurrency currency, int amount)
		{
			try
			{
				_network.Execute(new SetGemChipCommand(userID, currency, amount), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		/// <summary>
		/// The time is converted to a UTC string inside the command, so callers may pass either
		/// local or UTC values, as far as ToUTCString handles both.
		/// </summary>
		public void SetStorageTime(string userID, DateTime time)
		{
			try
			{
				_network.Execute(new SetStorageTimeCommand(userID, time), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		#endregion

		#region XSys: Gift methods

		/// <summary>
		/// Returns a dictionary of int to int built from the JSON object's keys and values. See
		/// GetGiftCategoryListCommand for how the keys are converted.
		/// </summary>
		public void GetGiftCategoryList(uint commandID, string userID, Action<long, Dictionary<int, int>> callback)
		{
			try
			{
				var command = new GetGiftCategoryListCommand(commandID, userID, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// The category enum is sent as an int before userID. This is the reverse of TakeGift,
		/// which sends userID first.
		/// </summary>
		public void GetGiftTaskList(uint commandID, EGiftCategoryType category, string userID,
		                            Action<long, List<GiftTaskByUser>> callback)
		{
			try
			{
				var command = new GetGiftTaskListCommand(commandID, category, userID, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// Same parameter layout as GetGiftTaskList but a different sub-command, parsed as a list
		/// of Gift.
		/// </summary>
		public void GetGiftReceivablesList(uint commandID, EGiftCategoryType category, string userID,
		                                   Action<long, List<Gift>> callback)
		{
			try
			{
				var command = new GetGiftReceivablesListCommand(commandID, category, userID, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// Milestones come back as a score map and are turned into a list sorted by ascending score
		/// before the callback sees them.
		/// </summary>
		public void GetGiftMilestoneList(uint commandID, ERankType rankType, Action<long, List<Gift>> callback)
		{
			try
			{
				var command = new GetGiftMilestoneListCommand(commandID, rankType, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// The gift ids are converted to an array for sending. The reply is read from fixed
		/// positional slots, not from JSON.
		/// </summary>
		public void TakeGift(uint commandID, string userID, EGiftCategoryType category, List<string> giftIDs,
		                     Action<long, Gift> callback)
		{
			try
			{
				var command = new TakeGiftCommand(commandID, userID, category, giftIDs, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// Claims everything for the user at once. It reads the same positional reply layout as
		/// TakeGift.
		/// </summary>
		public void TakeAllGifts(uint commandID, string userID, Action<long, Gift> callback)
		{
			try
			{
				var command = new TakeAllGiftsCommand(commandID, userID, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// count defaults to 1, so a plain call reports one completion of the task type.
		/// </summary>
		public void CompleteGiftTask(string userID, EGiftTaskType taskType, int count = 1)
		{
			try
			{
				_network.Execute(new CompleteGiftTaskCommand(userID, taskType, count), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		#endregion

		#region XSys: Upgrade methods

		/// <summary>
		/// Private, so callers outside this class cannot reach it. The command sends currentLevel
		/// before the upgrade type, which is the reverse of the method's own parameter order.
		/// </summary>
		private void GetUpgradeComboList(uint commandID, EUpgradeType upgradeType, int currentLevel,
		                                 Action<long, List<UpgradeComboInfo>> callback)
		{
			try
			{
				var command = new GetUpgradeComboListCommand(commandID, upgradeType, currentLevel, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// Sends the user id, the upgrade type as an int, and the new level, in that order.
		/// </summary>
		public void CompleteUpgrade(string userID, EUpgradeType upgradeType, int newLevel)
		{
			try
			{
				_network.Execute(new CompleteUpgradeCommand(userID, upgradeType, newLevel), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		#endregion

		#region XSys: Shop methods

		/// <summary>
		/// The reply is grouped by shop category. See GetShopItemListCommand for how keys become
		/// EShopCategory values and which entries are skipped.
		/// </summary>
		public void GetShopItemList(uint commandID, string myID,
		                            Action<long, Dictionary<EShopCategory, List<ShopItem>>> callback)
		{
			try
			{
				var command = new GetShopItemListCommand(commandID, myID, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		#endregion

		#region XSys: Rank methods

		/// <summary>
		/// Returns the master ranking list for the requesting user id through the list parsing
		/// path.
		/// </summary>
		public void GetTopRankMasterList(uint commandID, string myID, Action<long, List<TopRankMasterInfo>> callback)
		{
			try
			{
				var command = new GetTopRankMasterListCommand(commandID, myID, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// Same request shape as GetTopRankMasterList; only the sub-command string sent differs.
		/// </summary>
		public void GetTopRankMasterListForCaoThu(uint commandID, string myID,
		                                          Action<long, List<TopRankMasterInfo>> callback)
		{
			try
			{
				var command = new GetTopRankMasterListForCaoThuCommand(commandID, myID, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		/// <summary>
		/// The rank type is sent as an int and subRankType as a free string, after the requesting
		/// user id.
		/// </summary>
		public void GetTopRankDetailList(uint commandID, string myID, ERankType rankType, string subRankType,
		                                 Action<long, List<RankUser>> callback)
		{
			try
			{
				var command = new GetTopRankDetailListCommand(commandID, myID, rankType, subRankType, callback);
				OnServerResponseHandler handler = null;
				if (callback != null)
					handler = command.OnServerResponsed;
				_network.Execute(command, handler);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
				if (callback != null)
					callback(-1, null);
			}
		}

		#endregion

		#region Analytics methods

		/// <summary>
		/// Records how long a screen was viewed by sending both times as UTC strings, together with
		/// the screen enum as an int and the game type code.
		/// </summary>
		public void TrackViewForAnalytics(string userID, EScreen screen, EGameType gameType, DateTime startTime,
		                                  DateTime endTime)
		{
			try
			{
				_network.Execute(new TrackViewForAnalyticsCommand(userID, screen, gameType, startTime, endTime), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		/// <summary>
		/// Sends the user id and the message text unchanged.
		/// </summary>
		public void TrackErrorForAnalytics(string userID, string message)
		{
			try
			{
				_network.Execute(new TrackErrorForAnalyticsCommand(userID, message), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		/// <summary>
		/// Private analytics event. Currency and item type are sent as ints, followed by the item
		/// id and amount.
		/// </summary>
		private void SpendForAnalytics(string userID, EVirtualCurrency virtualCurrency, EResourceItemType itemType,
		                               string itemID, int amount)
		{
			try
			{
				_network.Execute(new SpendForAnalyticsCommand(userID, virtualCurrency, itemType, itemID, amount), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		/// <summary>
		/// Same layout as SpendForAnalytics but a different sub-command string.
		/// </summary>
		private void GainForAnalytics(string userID, EVirtualCurrency virtualCurrency, EResourceItemType itemType,
		                              string itemID, int amount)
		{
			try
			{
				_network.Execute(new GainForAnalyticsCommand(userID, virtualCurrency, itemType, itemID, amount), null);
			}
			catch (Exception ex)
			{
				ExceptionManager.ProcessException(ex);
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Wraps the Decompress string extension with timing and logging. The log shows the elapsed
		/// milliseconds and the lengths before and after, in characters, for example 1200
		/// compressed characters becoming 8000. The full decompressed text is also logged at debug
		/// level, so large replies appear in full in the debug output.
		/// </summary>
		private static string Decompress(ref string text)
		{
			// DateTime.Now is sampled before and after the call, so the elapsed time is wall-clock
			// time, with its resolution.
			DateTime now = DateTime.Now;

			int compressedSize = text.Length;
			string uncompressedText = text.Decompress();

			LogManager.LogDebug("Decompress in {0}ms: compressed-size={1}, decompressed-size={2}",
			                    (DateTime.Now - now).TotalMilliseconds, compressedSize, uncompressedText.Length);
			LogManager.LogDebug("Decompress result: {0}", uncompressedText);
			return uncompressedText;
		}
		/// <summary>
		/// Joins consecutive string slots starting at index and stops at the first missing or empty
		/// value. For example, slots 5="ab", 6="cd" and 7 empty with index 5 give "abcd". When the
		/// very first slot is empty, the result is null rather than an empty string.
		/// </summary>
		private static string CombineString(ref IDictionary<short, object> dic, byte index)
		{
			var text = new StringBuilder();
			string data;
			// index is a byte and is incremented after each read, so the slots are read in
			// ascending order.
			while (!string.IsNullOrEmpty(data = dic.GetString((short) index++)))
				text.Append(data);
			return text.Length > 0 ? text.ToString() : null;
		}

		#endregion

		#region XSys: User commands

		/// <summary>
		/// The reply is parsed as one JSON object into UserData by CommonCommand2FactorForObject.
		/// isLiteData is sent as a bool, so the server picks how much of the profile to return.
		/// </summary>
		private class GetUserInfoCommand : CommonCommand2FactorForObject<UserData>
		{
			public GetUserInfoCommand(uint commandID, string myID, string userID, bool isLiteData,
			                          Action<long, UserData> callback)
				: base(commandID, callback)
			{
				SetName("GetUserInfoCommand");
				// Every command sets its sub-command string first. The custom parameters that
				// follow are positional, starting at OP_PARAM_START_CUSTOM_INDEX, so reordering
				// the writes changes what the server receives.
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1001";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = myID;
				this[pIndex++] = userID;
				this[pIndex++] = isLiteData;
			}
		}

		/// <summary>
		/// Sends myID, the search text and excludeFriend in that order. Matches come back as a JSON
		/// array of UserData.
		/// </summary>
		private class SearchUserCommand : CommonCommand2FactorForList<UserData>
		{
			public SearchUserCommand(uint commandID, string myID, string searchText, bool excludeFriend,
			                         Action<long, List<UserData>> callback)
				: base(commandID, callback)
			{
				SetName("SearchUserCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1006";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = myID;
				this[pIndex++] = searchText;
				this[pIndex++] = excludeFriend;
			}
		}

		/// <summary>
		/// Notify-only command: false is passed in the encrypted position and no response type is
		/// declared. data is stored as an object, unconverted.
		/// </summary>
		private class UpdateUserBasicInfoCommand : CommandBase
		{
			public UpdateUserBasicInfoCommand(string userID, string fieldID, object data)
				: base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("UpdateUserBasicInfoCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1002";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = fieldID;
				this[pIndex++] = data;
			}
		}

		/// <summary>
		/// The only custom parameter is the serialized UserData string.
		/// </summary>
		private class UpdateUserExtInfoCommand : CommandBase
		{
			public UpdateUserExtInfoCommand(UserData info)
				: base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("UpdateUserExtInfoCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1003";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = info.Serialize();
			}
		}

		/// <summary>
		/// Writes userID, assetID, then the bool flag as a bool value.
		/// </summary>
		private class SetAvatarCommand : CommandBase
		{
			public SetAvatarCommand(string userID, string assetID, bool isDefaultAvatar)
				: base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("SetAvatarCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1004";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = assetID;
				this[pIndex++] = isDefaultAvatar;
			}
		}

		/// <summary>
		/// Writes the three strings in the order userID, address, ids.
		/// </summary>
		private class UpdateGPSCommand : CommandBase
		{
			public UpdateGPSCommand(string userID, string address, string ids)
				: base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("UpdateGPSCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1005";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = address;
				this[pIndex++] = ids;
			}
		}

		/// <summary>
		/// The friendable list is serialized to one string and then spread over as many consecutive
		/// slots as it needs.
		/// </summary>
		private class UpdateFriendableListCommand : CommandBase
		{
			public UpdateFriendableListCommand(string userID, EFriendableType type, List<FriendableData> list)
				: base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("UpdateFriendableListCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1007";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = (int) type;
				// Split to many chunk because the list maybe longer than MTU size.
				var dataString = list.Serialize();
				// char.MaxValue is 65535, so integer division gives chunks of 32767 characters.
				const int chunkLength = char.MaxValue / 2;
				// Example: a 70000-character string fills three slots with 32767, 32767 and 4466
				// characters, starting at offsets 0, 32767 and 65534. An empty serialization
				// writes no data slot at all. The layout matches the split form GetResponse joins
				// on replies: consecutive non-empty strings.
				for (int chunkIndex = 0; chunkIndex < dataString.Length; chunkIndex += chunkLength)
					this[pIndex++] = chunkIndex + chunkLength <= dataString.Length
						                 ? dataString.Substring(chunkIndex, chunkLength)
						                 : dataString.Substring(chunkIndex);
			}
		}

		/// <summary>
		/// Sends userID and the type enum as an int. The reply is a JSON array of UserData.
		/// </summary>
		private class GetFriendableListCommand : CommonCommand2FactorForList<UserData>
		{
			public GetFriendableListCommand(uint commandID, string userID, EFriendableType type,
			                                Action<long, List<UserData>> callback)
				: base(commandID, callback)
			{
				SetName("GetFriendableListCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1101";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = (int) type;
			}
		}

		/// <summary>
		/// Sends only userID and parses a JSON array of UserData.
		/// </summary>
		private class GetFriendListCommand : CommonCommand2FactorForList<UserData>
		{
			public GetFriendListCommand(uint commandID, string userID, Action<long, List<UserData>> callback)
				: base(commandID, callback)
			{
				SetName("GetFriendListCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1100";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
			}
		}

		/// <summary>
		/// Writes five slots, including text even when it is null, so the slot count is the same on
		/// every call.
		/// </summary>
		private class MakeRequestFriendCommand : CommandBase
		{
			public MakeRequestFriendCommand(string fromUserID, string fromUserName, string fromUserAvatar,
			                                string toUserID, string text = null)
				: base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("MakeRequestFriendCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1102";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = fromUserID;
				this[pIndex++] = fromUserName;
				this[pIndex++] = fromUserAvatar;
				this[pIndex++] = toUserID;
				this[pIndex++] = text;
			}
		}

		/// <summary>
		/// Writes the sender, the target and the row key in that order.
		/// </summary>
		private class DenyRequestFriendCommand : CommandBase
		{
			public DenyRequestFriendCommand(string fromUserID, string toUserID, string chatEntityRowKey)
				: base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("DenyRequestFriendCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1103";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = fromUserID;
				this[pIndex++] = toUserID;
				this[pIndex++] = chatEntityRowKey;
			}
		}

		/// <summary>
		/// Same three-slot layout as DenyRequestFriendCommand, under a different sub-command
		/// string.
		/// </summary>
		private class SpamRequestFriendCommand : CommandBase
		{
			public SpamRequestFriendCommand(string fromUserID, string toUserID, string chatEntityRowKey)
				: base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("SpamRequestFriendCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1104";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = fromUserID;
				this[pIndex++] = toUserID;
				this[pIndex++] = chatEntityRowKey;
			}
		}

		/// <summary>
		/// Returns only a bool, so it overrides both hooks of CommonCommand2Factor instead of
		/// parsing JSON.
		/// </summary>
		private class AcceptRequestFriendCommand : CommonCommand2Factor<bool>
		{
			public AcceptRequestFriendCommand(uint commandID, string fromUserID, string fromUserName,
			                                  string fromUserAvatar, string toUserID, string chatEntityRowKey,
			                                  Action<long, bool> callback = null)
				: base(commandID, callback)
			{
				SetName("AcceptRequestFriendCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1105";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = fromUserID;
				this[pIndex++] = fromUserName;
				this[pIndex++] = fromUserAvatar;
				this[pIndex++] = toUserID;
				this[pIndex++] = chatEntityRowKey;
			}

			/// <summary>
			/// Reports failure with this command's own CommandID and false, not -1. Because it is
			/// wrapped in try/catch, an exception thrown by the callback is reported and does not
			/// propagate back into OnServerResponsed.
			/// </summary>
			protected override void OnFailure()
			{
				try
				{
					_callback.Invoke(CommandID, false);
				}
				catch (Exception ex)
				{

					ExceptionManager.ProcessException(ex);
				}
			}

			/// <summary>
			/// Any reply with result code 0 and non-null data counts as accepted. The contents of
			/// responseData are not examined. OnSuccess returns false only when the callback
			/// throws, and that leads OnServerResponsed to call OnFailure next.
			/// </summary>
			protected override bool OnSuccess(CommonCommand cmd, IDictionary<short, object> responseData)
			{
				try
				{
					_callback.Invoke(cmd.CommandID, true);
					return true;
				}
				catch (Exception ex)
				{
					ExceptionManager.ProcessException(ex);
				}
				return false;
			}
		}

		/// <summary>
		/// Writes four slots: the sender id, name, avatar, then the target id.
		/// </summary>
		private class BreakFriendCommand : CommandBase
		{
			public BreakFriendCommand(string fromUserID, string fromUserName, string fromUserAvatar, string toUserID)
				: base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("BreakFriendCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1106";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = fromUserID;
				this[pIndex++] = fromUserName;
				this[pIndex++] = fromUserAvatar;
				this[pIndex++] = toUserID;
			}
		}

		#endregion

		#region XSys: Social feed commands

		/// <summary>
		/// Writes the feed category as an int, followed by userID, objectID and feedID. The reply
		/// is one JSON object.
		/// </summary>
		private class GetFlatFeedCommand : CommonCommand2FactorForObject<SocialFeedResponse<SocialFeedActivity<SocialFeedDataWithActionCount>>>
		{
			public GetFlatFeedCommand(uint commandID, ESocialFeedCategory feedCategory, string userID,
			                          string objectID, string feedID,
			                          Action<long, SocialFeedResponse<SocialFeedActivity<SocialFeedDataWithActionCount>>>
			                          	callback)
				: base(commandID, callback)
			{
				SetName("GetFlatFeedCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1302";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = (int) feedCategory;
				this[pIndex++] = userID;
				this[pIndex++] = objectID;
				this[pIndex++] = feedID;
			}
		}

		/// <summary>
		/// Adds paging to the flat feed request: lastActivityID, then queryCount as an int, then
		/// queryRootActivity as a bool.
		/// </summary>
		private class GetFlatFeedListCommand : CommonCommand2FactorForObject<SocialFeedResponse<SocialFeedActivity<SocialFeedDataWithActionCount>>>
		{
			public GetFlatFeedListCommand(uint commandID, ESocialFeedCategory feedCategory, string userID, string objectID,
			                              string lastActivityID, int queryCount, bool queryRootActivity,
			                              Action<long, SocialFeedResponse<SocialFeedActivity<SocialFeedDataWithActionCount>>>
			                              	callback)
				: base(commandID, callback)
			{
				SetName("GetFlatFeedListCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1300";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = (int) feedCategory;
				this[pIndex++] = userID;
				this[pIndex++] = objectID;
				this[pIndex++] = lastActivityID;
				this[pIndex++] = queryCount;
				this[pIndex++] = queryRootActivity;
			}
		}

		/// <summary>
		/// The request layout matches GetFlatFeedCommand. The reply is parsed into notification
		/// activities through the single-object path.
		/// </summary>
		private class GetAggregatedFeedCommand : CommonCommand2FactorForObject<SocialFeedResponse<SocialFeedNotificationActivity<SocialFeedDataWithActionCount>>>
		{
			public GetAggregatedFeedCommand(uint commandID, ESocialFeedCategory feedCategory, string userID,
			                                string objectID, string feedID,
			                                Action
			                                	<long, SocialFeedResponse<SocialFeedNotificationActivity<SocialFeedDataWithActionCount>>>
			                                	callback)
				: base(commandID, callback)
			{
				SetName("GetAggregatedFeedCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1302";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = (int) feedCategory;
				this[pIndex++] = userID;
				this[pIndex++] = objectID;
				this[pIndex++] = feedID;
			}
		}

		/// <summary>
		/// Same six parameters as GetFlatFeedListCommand, with the reply typed as notification
		/// activities.
		/// </summary>
		private class GetAggregatedFeedListCommand : CommonCommand2FactorForObject<SocialFeedResponse<SocialFeedNotificationActivity<SocialFeedDataWithActionCount>>>
		{
			public GetAggregatedFeedListCommand(uint commandID, ESocialFeedCategory feedCategory, string userID,
			                                    string objectID, string lastActivityID, int queryCount,
			                                    bool queryRootActivity,
			                                    Action
			                                    	<long, SocialFeedResponse<SocialFeedNotificationActivity<SocialFeedDataWithActionCount>>
			                                    	> callback)
				: base(commandID, callback)
			{
				SetName("GetAggregatedFeedListCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1300";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = (int) feedCategory;
				this[pIndex++] = userID;
				this[pIndex++] = objectID;
				this[pIndex++] = lastActivityID;
				this[pIndex++] = queryCount;
				this[pIndex++] = queryRootActivity;
			}
		}

		/// <summary>
		/// data and rootActivity are each serialized to a string and sent in the last two slots.
		/// The new activity comes back as one JSON object.
		/// </summary>
		private class AddFeedCommand : CommonCommand2FactorForObject<SocialFeedActivity<SocialFeedDataWithActionCount>>
		{
			public AddFeedCommand(uint commandID, string userID, ESocialActionType actionType, string objectID,
			                      string feedOwnerID, SocialFeedData data, SocialFeedRootInfo<SocialFeedData> rootActivity,
			                      Action<long, SocialFeedActivity<SocialFeedDataWithActionCount>> callback)
				: base(commandID, callback)
			{
				SetName("AddFeedCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1301";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = (int) actionType;
				this[pIndex++] = objectID;
				this[pIndex++] = feedOwnerID;
				this[pIndex++] = data.Serialize();
				this[pIndex++] = rootActivity.Serialize();
			}
		}

		private class AddLoveCommand : CommandBase
		{
			/// <summary>
			/// Two-slot request with the sender id first. No reply is parsed.
			/// </summary>
			public AddLoveCommand(string fromUserID, string toUserID) : base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("AddLoveCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1350";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = fromUserID;
				this[pIndex++] = toUserID;
			}
		}

		#endregion

		#region XSys: Album commands

		/// <summary>
		/// Derives from CommonCommand3Factor so the callback can also carry the page number. The
		/// class must supply its own OnFailure and OnSuccess, because the base classes provide
		/// neither.
		/// </summary>
		private class GetAlbumListCommand : CommonCommand3Factor<List<Album>>
		{
			/// <summary>
			/// Stored so that both failure and success can report the page that was asked for.
			/// </summary>
			public readonly int PageID;

			public GetAlbumListCommand(uint commandID, string userID, EAlbumCategory category, int pageID,
			                           Action<long, int, List<Album>> callback)
				: base(commandID, callback)
			{
				SetName("GetAlbumListCommand");

				PageID = pageID;

				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1250";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = (int) category;
				this[pIndex++] = pageID;
			}

			/// <summary>
			/// Reports -1 with the requested page and a null list, so the caller can tell which
			/// page failed.
			/// </summary>
			protected override void OnFailure()
			{
				_callback.Invoke(-1, PageID, null);
			}

			/// <summary>
			/// Expects a JSON array of album objects. Any other JSON, an empty reply, or a parse
			/// exception returns false, which makes OnServerResponsed call OnFailure. An empty
			/// array succeeds and reports an empty list.
			/// </summary>
			protected override bool OnSuccess(CommonCommand cmd, IDictionary<short, object> responseData)
			{
				try
				{
					String result = GetResponse(responseData);
					if (!String.IsNullOrEmpty(result))
					{
						var data = Json.Deserialize(result) as List<object>;
						if (data != null)
						{
							var albums = new List<Album>();
							foreach (var albumObj in data)
								albums.Add(new Album().ParseFromDictionary(albumObj as Dictionary<string, object>));

							// The page is read by casting cmd. If the command passed back is not a
							// GetAlbumListCommand, the cast throws, the catch logs it, and the
							// request ends as a failure.
							_callback.Invoke(cmd.CommandID, ((GetAlbumListCommand)cmd).PageID, albums);
							return true;
						}
					}
				}
				catch (Exception e)
				{
					ExceptionManager.ProcessException(e);
				}

				return false;
			}
		}

		private class GetAlbumByIDCommand : CommonCommand2FactorForObject<Album>
		{
			public GetAlbumByIDCommand(uint commandID, string userID, string albumID, Action<long, Album> callback)
				: base(commandID, callback)
			{
				SetName("GetAlbumByIDCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1251";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = albumID;
			}
		}

		#endregion

		#region XSys: Chat commands

		/// <summary>
		/// Sends userID and parses a JSON array of ChatChannelByUser.
		/// </summary>
		private class GetChatChannelListCommand : CommonCommand2FactorForList<ChatChannelByUser>
		{
			public GetChatChannelListCommand(uint commandID, string userID, Action<long, List<ChatChannelByUser>> callback)
				: base(commandID, callback)
			{
				SetName("GetChatChannelListCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1400";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
			}
		}

		/// <summary>
		/// Sends channelID, count, the two bounding chat ids, and the excluded ids, in that order.
		/// </summary>
		private class GetChatListCommand : CommonCommand2FactorForList<ChatAction>
		{
			public GetChatListCommand(uint commandID, string channelID, int count, string minChatID, string maxChatID,
			                          List<string> listExceptedChatIDs, Action<long, List<ChatAction>> callback)
				: base(commandID, callback)
			{
				SetName("GetChatListCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1401";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = channelID;
				this[pIndex++] = count;
				this[pIndex++] = minChatID;
				this[pIndex++] = maxChatID;
				// A null list is sent as a null slot. Otherwise it is converted to an array first.
				this[pIndex++] = listExceptedChatIDs == null ? null : listExceptedChatIDs.ConvertListToArray();
			}
		}

		/// <summary>
		/// Sends the channel, the actor's id, name and avatar, and the text. The stored chat comes
		/// back as one JSON object.
		/// </summary>
		private class AddChatCommand : CommonCommand2FactorForObject<ChatAction>
		{
			public AddChatCommand(uint commandID, string channelID, string actorID, string actorName,
			                      string avatar, string text, Action<long, ChatAction> callback)
				: base(commandID, callback)
			{
				SetName("AddChatCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1402";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = channelID;
				this[pIndex++] = actorID;
				this[pIndex++] = actorName;
				this[pIndex++] = avatar;
				this[pIndex++] = text;
			}
		}

		/// <summary>
		/// The array is converted to a list before sending, the reverse of GetChatListCommand,
		/// which converts a list to an array.
		/// </summary>
		private class ClearChannelUnreadCountCommand : CommandBase
		{
			public ClearChannelUnreadCountCommand(uint commandID, String[] channelIDs, String actorID)
				: base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("ClearChannelUnreadCountCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1403";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = channelIDs.ConvertArrayToList();
				this[pIndex++] = actorID;
			}
		}

		/// <summary>
		/// Only the actor id is written. The commandID argument is not stored on this CommandBase.
		/// </summary>
		private class RegisterForGlobalChannelCommand : CommandBase
		{
			public RegisterForGlobalChannelCommand(uint commandID, string actorID)
				: base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("RegisterForGlobalChannelCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1404";
				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = actorID;
			}
		}

		/// <summary>
		/// Same layout as RegisterForGlobalChannelCommand under a different sub-command string.
		/// </summary>
		private class UnregisterForGlobalChannelCommand : CommandBase
		{
			public UnregisterForGlobalChannelCommand(uint commandID, string actorID)
				: base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("UnregisterForGlobalChannelCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1405";
				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = actorID;
			}
		}

		#endregion

		#region XSys: Login/Logout commands

		/// <summary>
		/// The second step of Login. It writes 27 positional slots, from userID to googleAid. The
		/// optional parameters are written even when they are null or false, so the slot positions
		/// stay fixed.
		/// </summary>
		private class LoginCommand : CommandBase
		{
			public LoginCommand(string userID, string userName,
			                    long gemCurrent, int chipAccountLevel, long chipCurrent, int storageLevel,
			                    int speedLevel, bool isNewSignup, EResourceItemKhoiTao source, string agentID,
			                    string device = null, string osVersion = null, string manufacturer = null,
			                    string platform = null, bool limitAdTracking = false, bool logonGamecenter = false,
			                    bool logonGoogleplay = false, bool jailbroken = false, string androidId = null,
			                    string googleplusId = null, string facebookId = null, string build = null,
			                    string engineVersion = null, string iosIdfv = null, string connectionType = null,
			                    string iosIdfa = null, string googleAid = null)
				: base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("LoginCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "9000";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = userName;
				// gemCurrent and chipCurrent go out as long values, while the levels are ints.
				this[pIndex++] = gemCurrent;
				this[pIndex++] = chipAccountLevel;
				this[pIndex++] = chipCurrent;
				this[pIndex++] = storageLevel;
				this[pIndex++] = speedLevel;
				// isNewSignup is converted with ToByte, whereas the later flags such as
				// limitAdTracking are written as bool values.
				this[pIndex++] = isNewSignup.ToByte();
				// The source enum is sent as an int.
				this[pIndex++] = (int) source;
				this[pIndex++] = agentID;
				this[pIndex++] = device;
				this[pIndex++] = osVersion;
				this[pIndex++] = manufacturer;
				this[pIndex++] = platform;
				this[pIndex++] = limitAdTracking;
				this[pIndex++] = logonGamecenter;
				this[pIndex++] = logonGoogleplay;
				this[pIndex++] = jailbroken;
				this[pIndex++] = androidId;
				this[pIndex++] = googleplusId;
				this[pIndex++] = facebookId;
				this[pIndex++] = build;
				this[pIndex++] = engineVersion;
				this[pIndex++] = iosIdfv;
				this[pIndex++] = connectionType;
				this[pIndex++] = iosIdfa;
				this[pIndex++] = googleAid;
			}
		}

		/// <summary>
		/// Single-slot request carrying the user id.
		/// </summary>
		private class LogoutCommand : CommandBase
		{
			public LogoutCommand(string userID) : base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("LogoutCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "9001";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
			}
		}

		#endregion

		#region XSys: System config

		/// <summary>
		/// Sends no custom parameters, only the sub-command string.
		/// </summary>
		private class GetSystemConfigCommand : CommonCommand2Factor<Dictionary<string, object>>
		{
			public GetSystemConfigCommand(uint commandID, Action<long, Dictionary<string, object>> callback)
				: base(commandID, callback)
			{
				SetName("GetSystemConfigCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "9002";
			}

			/// <summary>
			/// Any non-empty reply succeeds, even when it does not deserialize to a JSON object. In
			/// that case the callback gets the real CommandID with a null dictionary, so callers
			/// must check the dictionary for null as well as the id.
			/// </summary>
			protected override bool OnSuccess(CommonCommand cmd, IDictionary<short, object> responseData)
			{
				try
				{
					String result = GetResponse(responseData);
					if (!String.IsNullOrEmpty(result))
					{
						var systemConfig = Json.Deserialize(result) as Dictionary<string, object>;
						_callback.Invoke(cmd.CommandID, systemConfig);
						return true;
					}
				}
				catch (Exception e)
				{
					ExceptionManager.ProcessException(e);
				}

				return false;
			}
		}

		/// <summary>
		/// Writes the key, then the value.
		/// </summary>
		private class SaveSystemConfigCommand : CommandBase
		{
			public SaveSystemConfigCommand(string key, string value) : base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("SaveSystemConfigCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "9003";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = key;
				this[pIndex++] = value;
			}
		}

		#endregion

		#region Analytics: Experience/Gap commands

		/// <summary>
		/// Writes userID, the game type's Code, the experience score, wins and matches played.
		/// </summary>
		private class SetExperienceCommand : CommandBase
		{
			public SetExperienceCommand(string userID, EGameType gameType, int expScore, int winMatch, int playedMatch) :
				base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("SetExperienceCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "9005";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = gameType.Code;
				this[pIndex++] = expScore;
				this[pIndex++] = winMatch;
				this[pIndex++] = playedMatch;
			}
		}

		/// <summary>
		/// Writes userID, the currency as an int, then the amount.
		/// </summary>
		private class SetGemChipCommand : CommandBase
		{
			public SetGemChipCommand(string userID, EVirtualCurrency currency, int amount) :
				base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("SetGemChipCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "9006";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = (int) currency;
				this[pIndex++] = amount;
			}
		}

		/// <summary>
		/// The DateTime is sent as the string produced by ToUTCString, not as a native date value.
		/// </summary>
		private class SetStorageTimeCommand : CommandBase
		{
			public SetStorageTimeCommand(string userID, DateTime time) :
				base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("SetStorageTimeCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "9007";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = time.ToUTCString();
			}
		}

		#endregion

		#region XSys: Gift commands

		/// <summary>
		/// The reply is a JSON object whose keys and values are both turned into ints.
		/// </summary>
		private class GetGiftCategoryListCommand : CommonCommand2Factor<Dictionary<int, int>>
		{
			public GetGiftCategoryListCommand(uint commandID, string userID,
			                                  Action<long, Dictionary<int, int>> callback) : base(commandID, callback)
			{
				SetName("GetGiftCategoryListCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1450";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
			}

			/// <summary>
			/// Each key and value goes through ToInt32 with 0 as its argument. Entries are stored
			/// by indexer, so when two keys convert to the same int the later entry wins. A reply
			/// that is not a JSON object returns false and ends in OnFailure.
			/// </summary>
			protected override bool OnSuccess(CommonCommand cmd, IDictionary<short, object> responseData)
			{
				try
				{
					String result = GetResponse(responseData);
					if (!String.IsNullOrEmpty(result))
					{
						var data = Json.Deserialize(result) as Dictionary<string, object>;
						if (data != null)
						{
							var dicResult = new Dictionary<int, int>();
							foreach (KeyValuePair<string, object> kv in data)
								dicResult[kv.Key.ToInt32(0)] = kv.Value.ToInt32(0);
							_callback.Invoke(cmd.CommandID, dicResult);
							return true;
						}
					}
				}
				catch (Exception e)
				{
					ExceptionManager.ProcessException(e);
				}

				return false;
			}
		}

		/// <summary>
		/// Sends the category as an int, then userID. The reply is a JSON array of GiftTaskByUser.
		/// </summary>
		private class GetGiftTaskListCommand : CommonCommand2FactorForList<GiftTaskByUser>
		{
			public GetGiftTaskListCommand(uint commandID, EGiftCategoryType category, string userID,
			                              Action<long, List<GiftTaskByUser>> callback) : base(commandID, callback)
			{
				SetName("GetGiftTaskListCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1451";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = (int) category;
				this[pIndex++] = userID;
			}
		}

		/// <summary>
		/// Same layout as GetGiftTaskListCommand. The reply is a JSON array of Gift.
		/// </summary>
		private class GetGiftReceivablesListCommand : CommonCommand2FactorForList<Gift>
		{
			public GetGiftReceivablesListCommand(uint commandID, EGiftCategoryType category, string userID,
			                                     Action<long, List<Gift>> callback) : base(commandID, callback)
			{
				SetName("GetGiftReceivablesListCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1455";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = (int) category;
				this[pIndex++] = userID;
			}
		}

		/// <summary>
		/// Sends only the rank type, as an int. Unlike the other list commands, the reply is a JSON
		/// object, not an array, so OnSuccess is overridden.
		/// </summary>
		private class GetGiftMilestoneListCommand : CommonCommand2FactorForList<Gift>
		{
			public GetGiftMilestoneListCommand(uint commandID, ERankType rankType, Action<long, List<Gift>> callback)
				: base(commandID, callback)
			{
				SetName("GetGiftMilestoneListCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1452";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = (int) rankType;
			}

			/// <summary>
			/// Each key becomes a Gift's GiftType and each value its Score. ToInt32 receives
			/// int.MinValue as its argument for the score.
			/// </summary>
			protected override bool OnSuccess(CommonCommand cmd, IDictionary<short, object> responseData)
			{
				try
				{
					String result = GetResponse(responseData);
					if (!String.IsNullOrEmpty(result))
					{
						var dicData = Json.Deserialize(result) as Dictionary<string, object>;
						if (dicData != null)
						{
							var data = new List<Gift>();
							foreach (KeyValuePair<string, object> kv in dicData)
								data.Add(new Gift{GiftType = kv.Key.ToInt32(0), Score = kv.Value.ToInt32(int.MinValue)});

							// Sorts ascending by score, so scores 500, 100 and 300 reach the
							// callback in the order 100, 300, 500.
							data.Sort((x, y) => x.Score.Value.CompareTo(y.Score.Value));

							_callback.Invoke(cmd.CommandID, data);
							return true;
						}
					}
				}
				catch (Exception e)
				{
					ExceptionManager.ProcessException(e);
				}

				return false;
			}
		}

		/// <summary>
		/// Sends userID, the category as an int, and the gift ids as an array.
		/// </summary>
		private class TakeGiftCommand : CommonCommand2FactorForObject<Gift>
		{
			public TakeGiftCommand(uint commandID, string userID, EGiftCategoryType category, List<string> giftIDs,
			                       Action<long, Gift> callback) : base(commandID, callback)
			{
				SetName("TakeGiftCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1454";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = (int) category;
				this[pIndex++] = giftIDs.ConvertListToArray();
			}

			/// <summary>
			/// Reads the reply from fixed slots instead of through GetResponse. The first custom
			/// slot is skipped, and Gem, Chip, Exp, the treasure list and GiftID follow in that
			/// order. Changing the read order shifts every later field.
			/// </summary>
			protected override bool OnSuccess(CommonCommand cmd, IDictionary<short, object> responseData)
			{
				try
				{
					var gift = new Gift();

					short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
					// Skips the slot that GetResponse would treat as the result-kind byte.
					pIndex++;
					gift.Gem = responseData.GetInt32(pIndex++);
					gift.Chip = responseData.GetInt32(pIndex++);
					gift.Exp = responseData.GetInt32(pIndex++);
					var array = responseData.GetValue(pIndex++) as IList<string>;
					// Treasures is set only when the slot holds a non-empty list of strings.
					// Otherwise it keeps the default from `new Gift()`.
					if (array != null && array.Count > 0) gift.Treasures = new List<string>(array);
					gift.GiftID = responseData.GetString(pIndex++);

					_callback.Invoke(cmd.CommandID, gift);
					return true;
				}
				catch (Exception e)
				{
					ExceptionManager.ProcessException(e);
				}

				return false;
			}
		}

		/// <summary>
		/// Sends only userID. The reply uses the same positional layout as TakeGiftCommand.
		/// </summary>
		private class TakeAllGiftsCommand : CommonCommand2FactorForObject<Gift>
		{
			public TakeAllGiftsCommand(uint commandID, string userID, Action<long, Gift> callback) :
				base(commandID, callback)
			{
				SetName("TakeAllGiftsCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1457";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
			}

			protected override bool OnSuccess(CommonCommand cmd, IDictionary<short, object> responseData)
			{
				try
				{
					// Logs the raw reply dictionary before parsing, which helps when a slot does
					// not hold the expected type.
					LogManager.LogDebugHighlight("TakeAllGiftsCommand: data={0}", responseData);

					var gift = new Gift();

					short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
					pIndex++;
					gift.Gem = responseData.GetInt32(pIndex++);
					gift.Chip = responseData.GetInt32(pIndex++);
					gift.Exp = responseData.GetInt32(pIndex++);
					var array = responseData.GetValue(pIndex++) as IList<string>;
					if (array != null && array.Count > 0) gift.Treasures = new List<string>(array);
					gift.GiftID = responseData.GetString(pIndex++);

					_callback.Invoke(cmd.CommandID, gift);
					return true;
				}
				catch (Exception e)
				{
					ExceptionManager.ProcessException(e);
				}

				return false;
			}
		}

		/// <summary>
		/// Writes userID, the task type as an int, then the count.
		/// </summary>
		private class CompleteGiftTaskCommand : CommandBase
		{
			public CompleteGiftTaskCommand(string userID, EGiftTaskType taskType, int count) :
				base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("CompleteGiftTaskCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1456";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = (int) taskType;
				this[pIndex++] = count;
			}
		}

		#endregion

		#region XSys: Upgrade commands

		/// <summary>
		/// currentLevel is written before the upgrade type, unlike CompleteUpgradeCommand, which
		/// writes the type first.
		/// </summary>
		private class GetUpgradeComboListCommand : CommonCommand2FactorForList<UpgradeComboInfo>
		{
			public GetUpgradeComboListCommand(uint commandID, EUpgradeType upgradeType, int currentLevel,
			                                  Action<long, List<UpgradeComboInfo>> callback) : base(commandID, callback)
			{
				SetName("GetUpgradeComboListCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1501";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = currentLevel;
				this[pIndex++] = (int) upgradeType;
			}
		}

		/// <summary>
		/// Writes userID, the upgrade type as an int, then the new level.
		/// </summary>
		private class CompleteUpgradeCommand : CommandBase
		{
			public CompleteUpgradeCommand(string userID, EUpgradeType upgradeType, int newLevel) : base(
				NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("CompleteUpgradeCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1500";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = (int) upgradeType;
				this[pIndex++] = newLevel;
			}
		}

		#endregion

		#region XSys: Shop commands

		/// <summary>
		/// The reply is a JSON object keyed by category number, so this overrides OnSuccess instead
		/// of using the list or object helpers.
		/// </summary>
		private class GetShopItemListCommand : CommonCommand2Factor<Dictionary<EShopCategory, List<ShopItem>>>
		{
			public GetShopItemListCommand(uint commandID, string myID, Action<long, Dictionary<EShopCategory, List<ShopItem>>> callback):base(commandID, callback)
			{
				SetName("GetShopItemListCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1650";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = myID;
			}

			/// <summary>
			/// For example, {"2":[a,b]} becomes category 2 with two parsed ShopItems. Entries whose
			/// value is not an array are skipped. A key that is not numeric makes Convert.ToInt32
			/// throw, which fails the whole reply rather than only that entry.
			/// </summary>
			protected override bool OnSuccess(CommonCommand cmd, IDictionary<short, object> responseData)
			{
				try
				{
					String result = GetResponse(responseData);
					if (!String.IsNullOrEmpty(result))
					{
						var data = Json.Deserialize(result) as Dictionary<string, object>;
						if (data != null)
						{
							var dicResult = new Dictionary<EShopCategory, List<ShopItem>>();
							foreach (KeyValuePair<string, object> kv in data)
							{
								var values = kv.Value as List<object>;
								if (values == null) continue;
								var shopItems = new List<ShopItem>();
								foreach (var shopItemObj in values)
									shopItems.Add(new ShopItem().ParseFromDictionary(shopItemObj as Dictionary<string, object>));

								// The key is cast to EShopCategory without checking that it is a
								// defined member, so unknown numbers come through as plain enum
								// values.
								dicResult[(EShopCategory)Convert.ToInt32(kv.Key)] = shopItems;
							}
							_callback.Invoke(cmd.CommandID, dicResult);
							return true;
						}
					}
				}
				catch (Exception e)
				{
					ExceptionManager.ProcessException(e);
				}

				return false;
			}
		}

		#endregion

		#region XSys: Rank commands

		/// <summary>
		/// Sends myID and parses a JSON array of TopRankMasterInfo.
		/// </summary>
		private class GetTopRankMasterListCommand : CommonCommand2FactorForList<TopRankMasterInfo>
		{
			public GetTopRankMasterListCommand(uint commandID, string myID, Action<long, List<TopRankMasterInfo>> callback) : base(commandID, callback)
			{
				SetName("GetTopRankMasterListCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1600";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = myID;
			}
		}

		/// <summary>
		/// Same layout and result type as GetTopRankMasterListCommand, under its own sub-command
		/// string.
		/// </summary>
		private class GetTopRankMasterListForCaoThuCommand : CommonCommand2FactorForList<TopRankMasterInfo>
		{
			public GetTopRankMasterListForCaoThuCommand(uint commandID, string myID, Action<long, List<TopRankMasterInfo>> callback)
				: base(commandID, callback)
			{
				SetName("GetTopRankMasterListForCaoThuCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1601";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = myID;
			}
		}

		/// <summary>
		/// Writes myID, then the rank type as an int, then the sub-rank string.
		/// </summary>
		private class GetTopRankDetailListCommand : CommonCommand2FactorForList<RankUser>
		{
			public GetTopRankDetailListCommand(uint commandID, string myID, ERankType rankType,
			                                   string subRankType, Action<long, List<RankUser>> callback) : base(commandID, callback)
			{
				SetName("GetTopRankDetailListCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "1602";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = myID;
				this[pIndex++] = (int)rankType;
				this[pIndex++] = subRankType;
			}
		}

		#endregion

		#region Analytics commands

		/// <summary>
		/// Writes the screen as an int and the game type as its Code, then both times as UTC
		/// strings.
		/// </summary>
		private class TrackViewForAnalyticsCommand : CommandBase
		{
			public TrackViewForAnalyticsCommand(string userID, EScreen screen, EGameType gameType, DateTime startTime, DateTime endTime):
				base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("TrackViewForAnalyticsCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "9100";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = (int) screen;
				this[pIndex++] = gameType.Code;
				this[pIndex++] = startTime.ToUTCString();
				this[pIndex++] = endTime.ToUTCString();
			}
		}

		/// <summary>
		/// Writes userID, then the message.
		/// </summary>
		private class TrackErrorForAnalyticsCommand : CommandBase
		{
			public TrackErrorForAnalyticsCommand(string userID, string message) : base(
				NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("TrackErrorForAnalyticsCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "9101";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = message;
			}
		}

		/// <summary>
		/// Five slots: user, currency as an int, item type as an int, item id, and amount.
		/// </summary>
		private class SpendForAnalyticsCommand : CommandBase
		{
			public SpendForAnalyticsCommand(string userID, EVirtualCurrency virtualCurrency,
			                                EResourceItemType itemType, string itemID,
			                                int amount) : base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("SpendForAnalyticsCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "9102";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = (int) virtualCurrency;
				this[pIndex++] = (int) itemType;
				this[pIndex++] = itemID;
				this[pIndex++] = amount;
			}
		}

		/// <summary>
		/// Same five-slot layout as SpendForAnalyticsCommand, under its own sub-command string.
		/// </summary>
		private class GainForAnalyticsCommand : CommandBase
		{
			public GainForAnalyticsCommand(string userID, EVirtualCurrency virtualCurrency,
			                               EResourceItemType itemType, string itemID,
			                               int amount) : base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, false, true)
			{
				SetName("GainForAnalyticsCommand");
				this[NetworkConstants.OP_PARAM_SUB_COMMAND] = "9103";

				short pIndex = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				this[pIndex++] = userID;
				this[pIndex++] = (int) virtualCurrency;
				this[pIndex++] = (int) itemType;
				this[pIndex++] = itemID;
				this[pIndex++] = amount;
			}
		}

		#endregion

		#region Common Commands

		/// <summary>
		/// Base for every command that expects a reply. It always uses the XSysCmd code over TCP,
		/// and it holds the caller-supplied CommandID, which is passed back to the callback on
		/// success.
		/// </summary>
		private abstract class CommonCommand : CommandBase
		{
			/// <summary>
			/// Chosen by the caller and sent back unchanged with the result. It lets a caller match
			/// replies when several requests are in flight.
			/// </summary>
			public readonly uint CommandID;

			public CommonCommand(uint commandID, bool encrypted = false) :
				base(NetworkCommandConstants.COMMAND_CODE_XSysCmd, EChannel.Tcp, encrypted, true)
			{
				CommandID = commandID;
			}

			/// <summary>
			/// Runs its hooks on originalCommand, not on this. A non-zero result calls OnFailure. A
			/// zero result with data calls OnSuccess and falls back to OnFailure if that returns
			/// false. A zero result with null data calls neither, so the callback is never invoked.
			/// Clean runs in finally, so the callback is dropped whichever branch ran.
			/// </summary>
			public virtual void OnServerResponsed(int resultCode, string errorCode, CommandBase originalCommand,
			                                      IDictionary<short, object> responseData)
			{
				DebugManager.Assert(originalCommand is CommonCommand);
				var cmd = originalCommand as CommonCommand;
				// Returning before the try block means a non-CommonCommand original is ignored,
				// and neither OnFailure nor Clean runs for it.
				if (cmd == null)
					return;

				try
				{
					if (resultCode != 0)
					{
						cmd.OnFailure();
						return;
					}

					if (resultCode == 0 && responseData != null)
					{
						if (!cmd.OnSuccess(cmd, responseData))
							cmd.OnFailure();
						return;
					}
				}
				catch (Exception ex)
				{
					// An exception thrown by a hook is logged, and OnFailure is then called on the
					// same command before Clean.
					ExceptionManager.ProcessException(ex);
					cmd.OnFailure();
				}
				finally
				{
					// Clearing the callback makes the command single-use for delivery.
					cmd.Clean();
				}
			}

			protected abstract void OnFailure();
			protected abstract bool OnSuccess(CommonCommand cmd, IDictionary<short, object> responseData);
			protected abstract void Clean();

			/// <summary>
			/// The first custom slot holds an ENetworkDataResult byte. NONE gives null. PLAIN
			/// returns the next string as it is. COMPRESS takes the next string and decompresses
			/// it. Any other kind joins consecutive strings until an empty one, and SPLIT_COMPRESS
			/// then decompresses the joined text.
			/// </summary>
			protected virtual String GetResponse(IDictionary<short, object> responseData)
			{
				short index = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
				var result = (ENetworkDataResult) responseData.GetByte(index++);
				if (result == ENetworkDataResult.NONE)
					return null;

				if (result == ENetworkDataResult.PLAIN)
					return responseData.GetString(index++);

				string responseText = null;

				// Compressed or MultiDataList

				if (result == ENetworkDataResult.COMPRESS)
					responseText = responseData.GetString(index++);
				else
				{
					var sb = new StringBuilder();
					// Example: slots "abc", "def" and then an empty or missing slot give "abcdef".
					// If the first part is already empty, the loop stops at once and the method
					// returns null.
					while (true)
					{
						string str = responseData.GetString(index++);
						if (string.IsNullOrEmpty(str))
							break;
						sb.Append(str);
					}
					if (sb.Length <= 0)
						return null;
					responseText = sb.ToString();
				}

				// Decompress
				if (string.IsNullOrEmpty(responseText))
					return null;

				// Only these two kinds are decompressed. Any other split kind is returned as the
				// joined plain text.
				if (result == ENetworkDataResult.COMPRESS || result == ENetworkDataResult.SPLIT_COMPRESS)
					responseText = Decompress(ref responseText);

				return responseText;
			}
		}

		/// <summary>
		/// Adds a two-argument (id, value) callback. OnFailure sends -1 with default(T), which is
		/// null for reference types such as lists and dictionaries.
		/// </summary>
		private abstract class CommonCommand2Factor<T> : CommonCommand
		{
			/// <summary>
			/// Set by the constructor and cleared by Clean once a reply has been handled.
			/// Subclasses invoke it only after OnServerResponsed has chosen success or failure.
			/// </summary>
			protected Action<long, T> _callback;

			public CommonCommand2Factor(uint commandID, Action<long, T> callback, bool encrypted = false)
				: base(commandID, encrypted)
			{
				_callback = callback;
			}

			protected override void Clean()
			{
				_callback = null;
			}

			protected override void OnFailure()
			{
				_callback.Invoke(-1, default(T));
			}
		}

		/// <summary>
		/// Holds an (id, int, value) callback. It leaves OnFailure and OnSuccess abstract, so each
		/// concrete subclass decides what the middle int and the failure values are.
		/// </summary>
		private abstract class CommonCommand3Factor<T> : CommonCommand
		{
			protected Action<long, int, T> _callback;

			public CommonCommand3Factor(uint commandID, Action<long, int, T> callback, bool encrypted = false)
				: base(commandID, encrypted)
			{
				_callback = callback;
			}

			protected override void Clean()
			{
				_callback = null;
			}
		}

		/// <summary>
		/// Expects the reply to be a JSON array. Each element is cast to a string-keyed dictionary
		/// and parsed into a fresh T. Elements that are not objects reach ParseFromDictionary as
		/// null.
		/// </summary>
		private class CommonCommand2FactorForList<T> : CommonCommand2Factor<List<T>> where T : IJsonDeserializable<T>, new()
		{
			public CommonCommand2FactorForList(uint commandID, Action<long, List<T>> callback, bool encrypted = false)
				:base(commandID, callback, encrypted)
			{
			}

			/// <summary>
			/// An empty array succeeds with an empty list. A non-array reply, an empty reply, or an
			/// exception returns false, and OnServerResponsed then calls OnFailure, which delivers
			/// -1 and null.
			/// </summary>
			protected override bool OnSuccess(CommonCommand cmd, IDictionary<short, object> responseData)
			{
				try
				{
					String result = GetResponse(responseData);
					if (!String.IsNullOrEmpty(result))
					{
						var data = Json.Deserialize(result) as List<object>;
						if (data != null)
						{
							var rankUsers = new List<T>();
							foreach (var rankUserObj in data)
								rankUsers.Add(new T().ParseFromDictionary(rankUserObj as Dictionary<string, object>));

							// The list is passed to Sort before delivery. The base Sort does
							// nothing, and no nested class here overrides it, so list order is the
							// order of the JSON array.
							Sort(ref rankUsers);

							_callback.Invoke(cmd.CommandID, rankUsers);
							return true;
						}
					}
				}
				catch (Exception e)
				{
					ExceptionManager.ProcessException(e);
				}

				return false;
			}

			protected virtual void Sort(ref List<T> data)
			{
			}
		}

		/// <summary>
		/// Expects one JSON object. The parsed T is delivered only if ParseFromDictionary returns
		/// non-null. Otherwise OnSuccess returns false and the request ends through OnFailure.
		/// </summary>
		private class CommonCommand2FactorForObject<T> : CommonCommand2Factor<T> where T : IJsonDeserializable<T>, new()
		{
			public CommonCommand2FactorForObject(uint commandID, Action<long, T> callback, bool encrypted = false)
				: base(commandID, callback, encrypted)
			{

			}

			protected override bool OnSuccess(CommonCommand cmd, IDictionary<short, object> responseData)
			{
				try
				{
					String result = GetResponse(responseData);
					if (!String.IsNullOrEmpty(result))
					{
						var data = Json.Deserialize(result) as Dictionary<string, object>;
						// If the JSON is not an object, data is null and is still passed to
						// ParseFromDictionary. Whether that yields null or an empty T depends on
						// the T implementation.
						var obj = new T().ParseFromDictionary(data);
						if (obj != null)
						{
							_callback.Invoke(cmd.CommandID, obj);
							return true;
						}
					}
				}
				catch (Exception e)
				{
					ExceptionManager.ProcessException(e);
				}

				return false;
			}
		}

		#endregion
	}
}
