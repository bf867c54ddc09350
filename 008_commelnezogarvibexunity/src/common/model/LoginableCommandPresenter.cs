/*
 * Runs the client login flow: it finds an account's core server through a master web service when
 * needed, connects to that server, sends a login command and, on success, caches the account data
 * and builds the shared MyProfile. Login first reads cached connection info. If the code or server
 * string is missing, or fails IsValidConnString, QueryMstWeb_Acc_Location_Get asks the master URL
 * and then calls DoLogin itself. SignUp, ProcessForgotPassword and the reset-password pair follow
 * the same pattern of building a request, waiting for the callback and parsing the reply. Results
 * and failures reach subclasses through the empty protected virtual hooks, and the core-server
 * signal handlers are attached in InitAwake and removed in Destroy.
 */
using System;
using System.Collections.Generic;
using System.Text;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.network.signal;
using com.melnezo.garvibex.core.client.unity;
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.client.unity.network;
using com.melnezo.garvibex.core.client.unity.threading;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity.login.command;
using DraviNex.ClientUnity.CmLib;

namespace com.melnezo.garvibex.unity.common.model
{
    /// <summary>
    /// Generic over the view type: it adds account login, sign-up, forgot-password and
    /// reset-password flows on top of UICommandPresenter, and leaves what to show to overrides of
    /// its virtual On hooks.
    /// </summary>
    public class LoginableCommandPresenter<TView> : UICommandPresenter<TView> where TView : IUICommandView
    {
        #region Fields

        /// <summary>
        /// Account code, name, password and core server address of the last successful login.
        /// InitAwake clears them, only OnLoginResponsed fills them, and BuildProfile and OnReady
        /// read them.
        /// </summary>
        private string _AccName;
        private string _AccPw;
        private string _AccCode;
        /// <summary>
        /// Chip count from the login reply. It stays 0 until a login succeeds and is then passed to
        /// Cache_AccInfo.
        /// </summary>
        private long _signupChipCurrent;
        /// <summary>
        /// Copied from LoginCommand.IsNewSignUp after a login, and only when the ext network is in
        /// use. It is true when the login followed SignUp.
        /// </summary>
        private bool _signupIsNewUser;
        private string _coreServerAddress;
        /// <summary>
        /// Account type passed to OnReady. It starts as ACCOUNT_TYPE_NORMAL and is only ever set
        /// back to that value after a login.
        /// </summary>
        private string _signupAccountType = ACCOUNT_TYPE_NORMAL;
        /// <summary>
        /// Gate for BuildProfile: it starts true and is cleared on the first call, so a profile is
        /// built and OnReady raised at most once per presenter instance.
        /// </summary>
        private bool _isFirstTimeExServerConnected = true;

        // Account type
        public const string ACCOUNT_TYPE_NORMAL = "0";
        /// <summary>
        /// One-character codes for where an account comes from. Only ACCOUNT_TYPE_NORMAL is
        /// assigned in this class.
        /// </summary>
        public const string ACCOUNT_TYPE_FACEBOOK = "F";
        public const string ACCOUNT_TYPE_GOOGLE = "G";
        public const string ACCOUNT_TYPE_TWITTER = "T";
        public const string ACCOUNT_TYPE_RESET = "1"; //reserved code
        
        // Xweb User/Password
        private const string XWEB_USER = "SYS";
        private const string XWEB_PASSWORD = "<XWEB_PASSWORD>";
        private const string XWEB_DEFAULT_LOCATION = "VN.HN0";

        #endregion

        #region Constructors and Destroy

        public LoginableCommandPresenter()
        {
        }

        #endregion

        #region Init

        /// <summary>
        /// Runs base setup first, then reads whether the ext network is on, clears the cached login
        /// data and attaches the three core-server signal handlers that Destroy removes. Any
        /// exception goes to ExceptionManager instead of the caller.
        /// </summary>
        public override void InitAwake(object sceneData)
        {
            try
            {
                //Base
                base.InitAwake(sceneData);

                // Init Network
                IsUseExtNetwork = CMyGlobalData.Network_bIsUseXSys;

                // Init login info
                _AccName = null;
                _AccPw = null;
                _AccCode = null;
                _coreServerAddress = null;

                // Core Network
                if (IsUseCoreNetwork && CoreNetwork != null)
                {
                    // Keep this list in step with the removals in Destroy, using the same method
                    // groups.
                    CoreNetwork.AddServerSignalHandler<ServerControlSignalArgs>(OnCoreServerControl);
                    CoreNetwork.AddServerSignalHandler<ServerErrorSignalArgs>(OnCoreServerError);
                    CoreNetwork.AddServerSignalHandler<ServerConnectedSignalArgs>(OnCoreServerConnected);
                }

                //Ext Network
                if (IsUseExtNetwork && ExtNetwork != null)
                {
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        public override void Destroy()
        {
            try
            {
                //Core Network
                if (IsUseCoreNetwork && CoreNetwork != null)
                {
                    // Mirrors the three handlers added in InitAwake.
                    CoreNetwork.RemoveServerSignalHandler<ServerControlSignalArgs>(OnCoreServerControl);
                    CoreNetwork.RemoveServerSignalHandler<ServerErrorSignalArgs>(OnCoreServerError);
                    CoreNetwork.RemoveServerSignalHandler<ServerConnectedSignalArgs>(OnCoreServerConnected);
                }

                //Ext Network
                if (IsUseExtNetwork && ExtNetwork != null)
                {
                }
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }

            // Called outside the try, so base teardown still runs when removing a handler throws.
            base.Destroy();
        }

        #endregion

        // Login with default account
        public void Login(string AccName, string AccPw)
        {
            try
            {
                // The cache lookup and the rest of the login are handed to UnityThread.Run instead
                // of running inline. Exceptions inside the callback are caught there.
                UnityThread.Run(
                    new object(),
                    () =>
                    {
                        try
                        {
                            string accCode, connectInfo;
                            // Reads the cached account code and core-server connection string for
                            // this name. Either may come back empty, and then the next Login falls
                            // back to the master-server query.
                            CMyGlobalData.Cache_CkAndGetConnectInfo(AccName, out accCode, out connectInfo);
                            Login(AccName, AccPw, accCode, connectInfo);
                        }
                        catch (Exception ex)
                        {
                            ExceptionManager.ProcessException(ex);
                        }

                    },
                    true
                );
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        // Login with already known information
        public void Login(string AccName, string AccPw, string AccCode, string coreServerAddress)
        {
            try
            {
                // Any missing or unusable piece forces a new lookup. For example, a cached string
                // with no "TIMEOUT=" fails IsValidConnString and goes to the master server even
                // when a code is present.
                if (string.IsNullOrEmpty(AccCode) || string.IsNullOrEmpty(coreServerAddress) || !IsValidConnString(coreServerAddress))
                {
                    // The query resolves the code and server again and calls DoLogin itself, so
                    // nothing more is done here.
                    QueryMstWeb_Acc_Location_Get(AccName, AccPw);
                    return;
                }
                DoLogin(AccName, AccPw, AccCode, coreServerAddress);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        // Login with oauth
        public void LoginOAuth(string accountType, string linkAccountID, string linkAccountName)
        {
            try
            {
                // check if account, link account exist
                QueryMstWeb_Acc_Location_Get(null, null);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        // Do process forgot password
        public void ForgotPassword(string email)
        {
            try
            {
                UnityThread.Run(
                    new object(),
                    () =>
                    {
                        try
                        {
                            // Builds and sends the request; the result comes back through
                            // OnProcessForgotPasswordReponse.
                            ProcessForgotPassword(email);
                        }
                        catch (Exception ex)
                        {
                            ExceptionManager.ProcessException(ex);
                        }
                       
                    },
                    true
                );
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        // OAuth password generation - used by social account to handle login
        public string GenerateOAuthPassword(string accountName, string linkAccountID)
        {
            // Joins name and link ID with a dot, so "acc" and "42" give "acc.42". The same inputs
            // always give the same password.
            string password = string.Format("{0}.{1}", accountName, linkAccountID);
            return password;
        }

        // Sign up for some new account
        public void SignUp(string AccName, string AccPw, string email, int OfflineStage)
        {
            StringBuilder sb = new StringBuilder(1024);

            try
            {
                // Prepare
                string deviceID = Device.GetAgentID();
                string platformPrefix =
                    OsDetector.IsAndroidMobile() ? "A" :
                    OsDetector.IsIOSMobile() ? "I" :
                    OsDetector.IsWindowsPhone() ? "W" : "0";
                int OfflineStageValue = OfflineStage;
                // The options field is zone, platform tag and offline stage joined by commas and
                // upper-cased. For example, zone Z on Android at stage 2 gives "Z,A,2".
                string strOptions = ((CMyUtils.GetLocalZoneInfo()) + "," + platformPrefix + "," + OfflineStageValue).ToUpper();

                // Only this hash goes into the sign-up request. The plain password is kept for the
                // DoLogin that follows success.
                string accPwEncrypted = Extensions.GetSimpleHash(AccPw);
                if (!string.IsNullOrEmpty(email))
                {
                    email = email.Trim();
                }

                // The payload is pipe-separated: local timestamp, operation AL_ADD, name, password
                // hash, email, device ID and options. A null email leaves nothing between its
                // pipes.
                string inputForCkString = DateTime.Now.ToString("yyyyMMdd.HHmmss.fff") + "|" + "AL_ADD" + "|" + AccName + "|" + accPwEncrypted + "|" + email + "|" + deviceID + "|" + strOptions;
                inputForCkString = inputForCkString.MyToBase64();
                // The Base64-encoded payload is hashed, and that hash is sent as the CI parameter.
                string ckString = CMyEncryptBase.GetSimpleHash(inputForCkString);
                string masterServerUrl = CMyGlobalData.Server_strMasterServerUrl;
                // The URL is the master URL, then ?GwUC=iOS&CI= and the hash, then the encoded
                // payload appended straight after the hash with no separator.
                string strUrlFull = StringUtils.Concat(
                        sb,
                        masterServerUrl,
                        "?GwUC=", "iOS",
                        "&CI=", ckString,
                        inputForCkString
                    );


                CMyWSUtils.CallXWebWithCallBack(
                    strUrlFull,
                    arrObjReturn =>
                    {
                        try
                        {
                            // A null or empty reply is reported as "UNKNOWN".
                            if (arrObjReturn == null || arrObjReturn.Length <= 0)
                            {
                                OnSignUpError("UNKNOWN");
                                return;
                            }
                            // Element 0 is the call status. "0" means element 2 holds the
                            // serialized result; any other status is itself the error code.
                            var callStatus = Convert.ToString(arrObjReturn[0]);

                            if (string.Equals(callStatus, "0"))
                            {
                                // parse data
                                var data = arrObjReturn.Length < 3 ? null : (string)arrObjReturn[2];
                                // With fewer than three elements, data is null and is still passed
                                // to MyDeSerialize. If that throws, the catch below reports
                                // "UNKNOWN".
                                var wsReturn = CMyWSData.MyDeSerialize(data);
                                // A second error layer: the service's own ErrCode must also be
                                // "0".
                                if (!string.Equals(wsReturn.ErrCode, "0"))
                                {
                                    OnSignUpError(wsReturn.ErrCode);
                                    return;
                                }

                                // The email and an online-registered flag are stored before the
                                // reply is parsed, so they stay set even if parsing below fails.
                                LocalStorage.SetString("LSL_EM", email, true);
                                LocalStorage.SetString("LSTO_HOME_ISONLINEREGISTERED", "1", true);
                                int idxCm = 0;
                                // CmData holds nine pipe-separated fields, read in a fixed order:
                                // account code, account name, server name, IP, port, connection
                                // type, encrypt method, secret key and cluster. Fewer than nine
                                // parts throws an index error, which is reported as "UNKNOWN".
                                string[] strParts = Definition.SplitEx(wsReturn.CmData, "|");
                                string accCode = strParts[idxCm++];
                                // The name returned by the server replaces the one the caller
                                // passed in.
                                AccName = strParts[idxCm++];
                                string gameServerName = strParts[idxCm++];
                                string gameServerIp = strParts[idxCm++];
                                string gameServerPort = strParts[idxCm++];
                                string gameServerConnType = strParts[idxCm++];
                                string gameServerEncryptMethod = strParts[idxCm++];
                                string gameServerSecretKey = strParts[idxCm++];
                                string gameServerCluster = strParts[idxCm++];
                                // All server fields are cached globally before the login starts.
                                CMyGlobalData.Cache_ServerCoreInfo(gameServerName, gameServerIp, gameServerPort, gameServerConnType, gameServerEncryptMethod, gameServerSecretKey, gameServerCluster);

                                // DoLogin receives the connection-type field as its core server
                                // address. The true argument marks this as a new sign-up, which
                                // travels on LoginCommand.IsNewSignUp.
                                DoLogin(AccName, AccPw, accCode, gameServerConnType, true);
                            }
                            else
                            {
                                OnSignUpError(callStatus);
                            }
                        }
                        catch (Exception ex)
                        {
                            ExceptionManager.ProcessException(ex);
                            // A failure while parsing the reply still reaches OnSignUpError, after
                            // it is logged.
                            OnSignUpError("UNKNOWN");
                        }
                    }
                );
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                // Failures while building the request are reported the same way as failures in the
                // reply.
                OnSignUpError("UNKNOWN");
            }
        }

        // Query the master server
        private void QueryMstWeb_Acc_Location_Get(string AccName, string AccPw)
        {
            StringBuilder sb = new StringBuilder(1024);

            string masterServerUrl = CMyGlobalData.Server_strMasterServerUrl;

            try
            {
                //Check thread
                if (!UnityThread.IsOnUnityThread())
                {
                    // Posts itself to the Unity thread and returns, so everything below, including
                    // the callback registration, starts on the Unity thread.
                    UnityThread.Run(
                        new object(),
                        () =>
                        {
                            QueryMstWeb_Acc_Location_Get(AccName, AccPw);
                        },
                        true
                    );

                    return;
                }

                //Prepare the url string
                string inputForCkString = DateTime.Now.ToString("yyyyMMdd.HHmmss.fff") + "|" + "AL_GET" + "|" + AccName;
                // The payload is timestamp, AL_GET and the account name. The password is not sent
                // here and is only carried through to DoLogin.
                inputForCkString = inputForCkString.MyToBase64();
                string ckString = CMyEncryptBase.GetSimpleHash(inputForCkString);
                string strUrlFull = StringUtils.Concat(
                        sb,
                        masterServerUrl,
                        "?GwUC=", "iOS",
                        "&CI=", ckString,
                        inputForCkString
                    );

                CMyWSUtils.CallXWebWithCallBack(
                    strUrlFull,
                    arrObjReturn =>
                    {
                        try
                        {
                            if (arrObjReturn == null || arrObjReturn.Length <= 0)
                            {
                                // Errors go to OnQueryMasterServerError with the full request URL;
                                // "NullReturn" marks an empty reply.
                                OnQueryMasterServerError("NullReturn", strUrlFull);
                                return;
                            }
                            var callStatus = Convert.ToString(arrObjReturn[0]);

                            if (string.Equals(callStatus, "0"))
                            {
                                // parse data
                                var data = arrObjReturn.Length < 3 ? null : (string)arrObjReturn[2];
                                var wsReturn = CMyWSData.MyDeSerialize(data);
                                if (!string.Equals(wsReturn.ErrCode, "0"))
                                {
                                    OnQueryMasterServerError(wsReturn.ErrCode, strUrlFull);
                                    return;
                                }

                                int idxCm = 0;
                                // Same nine-field layout as the sign-up reply.
                                string[] strParts = Definition.SplitEx(wsReturn.CmData, "|");
                                string accCode = strParts[idxCm++];
                                AccName = strParts[idxCm++];
                                string gameServerName = strParts[idxCm++];
                                string gameServerIp = strParts[idxCm++];
                                string gameServerPort = strParts[idxCm++];
                                string gameServerConnType = strParts[idxCm++];
                                string gameServerEncryptMethod = strParts[idxCm++];
                                string gameServerSecretKey = strParts[idxCm++];
                                string gameServerCluster = strParts[idxCm++];
                                CMyGlobalData.Cache_ServerCoreInfo(gameServerName, gameServerIp, gameServerPort, gameServerConnType, gameServerEncryptMethod, gameServerSecretKey, gameServerCluster);
                                // Same call as after sign-up but without the sign-up flag, so
                                // isNewSignUp defaults to false.
                                DoLogin(AccName, AccPw, accCode, gameServerConnType);
                            }
                            else
                            {
                                OnQueryMasterServerError(callStatus, strUrlFull);
                            }
                        }
                        catch (Exception ex)
                        {
                            ExceptionManager.ProcessException(ex);
                            // Parsing failures report "Call Error: " followed by the exception
                            // message.
                            OnQueryMasterServerError("Call Error: " + ex.Message, strUrlFull);
                        }
                    }
                );
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                // Failures before the request is built report only the master URL, because the
                // full URL may not exist yet.
                OnQueryMasterServerError("Init for Query error: " + ex.Message, masterServerUrl);
            }
        }

        // Process forgot password
        private void ProcessForgotPassword(string email)
        {
            StringBuilder sb = new StringBuilder(1024);

            string masterServerUrl = CMyGlobalData.Server_strMasterServerUrl;

            try
            {
                //Check thread
                if (!UnityThread.IsOnUnityThread())
                {
                    // Posts itself to the Unity thread when called from another thread, then
                    // returns.
                    UnityThread.Run(
                        new object(),
                        () =>
                        {
                            ProcessForgotPassword(email);
                        },
                        true
                    );

                    return;
                }

                //Prepare the url string
                if (!string.IsNullOrEmpty(email))
                {
                    email = email.Trim();
                }
                // The payload is timestamp, AA_RP and the trimmed email.
                string inputForCkString = DateTime.Now.ToString("yyyyMMdd.HHmmss.fff") + "|" + "AA_RP" + "|" + email;
                inputForCkString = inputForCkString.MyToBase64();
                string ckString = CMyEncryptBase.GetSimpleHash(inputForCkString);
                string strUrlFull = StringUtils.Concat(
                        sb,
                        masterServerUrl,
                        "?GwUC=", "iOS",
                        "&CI=", ckString,
                        inputForCkString
                    );

                CMyWSUtils.CallXWebWithCallBack(
                    strUrlFull,
                    arrObjReturn =>
                    {
                        try
                        {
                            if (arrObjReturn == null || arrObjReturn.Length <= 0)
                            {
                                OnProcessForgotPasswordReponse("NullReturn", email, strUrlFull);
                                return;
                            }
                            var callStatus = Convert.ToString(arrObjReturn[0]);

                            // Every outcome goes to the same hook. Success reports callStatus,
                            // which is "0" at that point, so the hook gets "0" on success and any
                            // other string on failure.
                            if (string.Equals(callStatus, "0"))
                            {
                                // parse data
                                var data = arrObjReturn.Length < 3 ? null : (string)arrObjReturn[2];
                                var wsReturn = CMyWSData.MyDeSerialize(data);
                                if (!string.Equals(wsReturn.ErrCode, "0"))
                                {
                                    OnProcessForgotPasswordReponse(wsReturn.ErrCode, email, strUrlFull);
                                    return;
                                }

                                // success
                                OnProcessForgotPasswordReponse(callStatus, email, strUrlFull);
                            }
                            else
                            {
                                OnProcessForgotPasswordReponse(callStatus, email, strUrlFull);
                            }
                        }
                        catch (Exception ex)
                        {
                            ExceptionManager.ProcessException(ex);
                            OnProcessForgotPasswordReponse("Call Error: " + ex.Message, email, strUrlFull);
                        }
                    }
                );
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
                OnProcessForgotPasswordReponse("Init for Query error: " + ex.Message, email, masterServerUrl);
            }
        }

        // Do reset password with player's info
        private void DoResetPassword(string userID, string userName, string coreServerAddress)
        {
            try
            {
                // Name and address are required here. The throw is caught below, so no command is
                // sent and neither reset hook is raised.
                if (string.IsNullOrEmpty(userName) || string.IsNullOrEmpty(coreServerAddress))
                {
                    throw new ArgumentNullException();
                }

                // ConnectToCoreServer handles its own exceptions, so the command below is still
                // sent if connecting throws.
                ConnectToCoreServer(coreServerAddress);

                var deviceIDs = Device.GetDeviceIDs();
                // Needs at least three device IDs; entries 0 to 2 go into the command.
                var cmd = new ResetPasswordCommand(userID, userName, deviceIDs[0], deviceIDs[1], deviceIDs[2]);
                CoreNetwork.Execute(cmd, OnResetPasswordResponsed);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        // Do reset password 
        public void ResetPassword(string userID, string userName, string coreServerAddress)
        {
            try
            {
                // This checks user ID and address and returns quietly if either is empty.
                // DoResetPassword then checks name and address, so all three must be non-empty
                // before a request is sent.
                if (string.IsNullOrEmpty(userID) || string.IsNullOrEmpty(coreServerAddress))
                {
                    return;
                }

                DoResetPassword(userID, userName, coreServerAddress);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        // Process response from server when resetting password
        private void OnResetPasswordResponsed(int resultCode, string errorCode, CommandBase originalCommand, IDictionary<short, object> responseData)
        {
            try
            {
                // Replies for any other command type are ignored, and no hook is raised.
                var cmd = originalCommand as ResetPasswordCommand;
                if (cmd == null)
                {
                    return;
                }

                short key = NetworkConstants.RESPONSE_START_CUSTOM_INDEX;
                string accName = cmd.UserName;
                // Success needs result 0 and a non-empty string at the first custom response
                // index. Every other case, including a missing key, ends in OnResetPasswordError
                // with the name from the original command.
                if (resultCode == 0 && responseData != null && responseData.ContainsKey(key))
                {
                    string newPassword = responseData.GetString(key, null);
                    if (!string.IsNullOrEmpty(newPassword))
                    {
                        OnResetPasswordSuccess(accName, newPassword);
                        return;
                    }
                }

                OnResetPasswordError(accName);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        // Connect to core server
        private void ConnectToCoreServer(string coreServerAddress)
        {
            try
            {
                // An empty address throws and is handled here, so callers see no exception and no
                // connection attempt is made.
                if (string.IsNullOrEmpty(coreServerAddress))
                {
                    throw new ArgumentNullException();
                }

                // Re-Connect
                CoreNetwork.Connect("NT01", string.Empty, Definition.CLIENT_VERSION, Device.GetClientType(), "C", coreServerAddress, string.Empty, string.Empty);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        // Connect to ext server
        private void ConnectToExServer()
        {
            try
            {
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        // Do login
        public void DoLogin(string AccName, string AccPw, string AccCode, string coreServerAddress, bool isNewSignUp = false)
        {
            try
            {
                // Name, password and code must be non-empty. The throw is caught below, so a
                // failed check sends nothing and does not raise OnLoginError.
                if (string.IsNullOrEmpty(AccName) || string.IsNullOrEmpty(AccPw) || string.IsNullOrEmpty(AccCode))
                {
                    throw new ArgumentNullException();
                }

                // The address is only checked inside ConnectToCoreServer, which does not throw to
                // here, so the login command is still executed.
                ConnectToCoreServer(coreServerAddress);

                var deviceIDs = Device.GetDeviceIDs();
                var deviceOSVersion = Device.GetOsVersion();
                var lobbyID = 1;
                // Lobby ID is fixed at 1, and the plain password is sent. The core server address
                // is stored on the command, so the response handler can read it back.
                var cmd = new LoginCommand(Definition.CLIENT_VERSION, "C", deviceOSVersion, lobbyID, coreServerAddress, AccCode, AccName, AccPw, deviceIDs[0], deviceIDs[1], deviceIDs[2], isNewSignUp);
                CoreNetwork.Execute(cmd, OnLoginResponsed);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        // Process response from server after having logging request
        private void OnLoginResponsed(int resultCode, string errorCode, CommandBase originalCommand, IDictionary<short, object> responseData)
        {
            try
            {
                // Only LoginCommand replies are handled; others return without a hook.
                var cmd = originalCommand as LoginCommand;
                if (cmd == null)
                {
                    return;
                }

                // A non-zero result or null data falls through to OnLoginError with the server's
                // error code.
                if (resultCode == 0 && responseData != null && cmd != null)
                {
                    // Reply values sit at consecutive keys starting at
                    // RESPONSE_START_CUSTOM_INDEX, read in this order: server number, code, name,
                    // new-player flag, chips, level, rank, experience, avatar ID and a game value.
                    // With start index K, the code is at K+1 and the chips at K+4. Every read
                    // advances the index, so reordering or dropping one read shifts all later
                    // fields.
                    short indexName = NetworkConstants.RESPONSE_START_CUSTOM_INDEX;
                    var serverNumber = responseData.GetInt32(indexName++, int.MinValue);
                    // Code and name from the reply overwrite both the command's values and the
                    // presenter's fields.
                    _AccCode = cmd.AccCode = responseData.GetString<short, object>(indexName++);
                    _AccName = cmd.AccName = responseData.GetString<short, object>(indexName++);
                    // Password and server address are taken from the original command, not from
                    // the reply.
                    _AccPw = cmd.AccPw;
                    _coreServerAddress = cmd.CoreServerAddress;
                    var isNewPlayer = responseData.GetString<short, object>(indexName++);
                    _signupChipCurrent = responseData.GetInt64(indexName++, long.MinValue);

                    var nLPLevel = responseData.GetInt32(indexName++, int.MinValue);
                    var NRank = responseData.GetInt32(indexName++, int.MinValue);
                    var nExpVal = responseData.GetInt64(indexName++, long.MinValue);
                    var nAvatarId = responseData.GetInt64(indexName++, long.MinValue);
                    var favoriteGame2 = responseData.GetString<short, object>(indexName++);

                    // Login local cls:
                    try
                    {
                        // The account cache update is queued to the Unity thread. The local values
                        // are captured now, but the _Acc fields are read when the queued work
                        // runs.
                        RunOnUnityThread(() =>
                        {
                            try
                            {
                                CMyGlobalData.Cache_AccInfo(_AccCode, _AccName, _AccPw, nAvatarId, nLPLevel, nExpVal, _signupChipCurrent);
                            }
                            catch (Exception ex)
                            {
                                ExceptionManager.ProcessException(ex);
                            }
                        });
                    }
                    catch (Exception ex)
                    {
                        ExceptionManager.ProcessException(ex);
                    }
                    // Queued before the view's success, which leaves the scene and drops this
                    // presenter's tasks still waiting.
                    BuildProfile();

                    // Done Core: Connnect to Ext Network if needed
                    if (IsUseExtNetwork)
                    {
                        // The sign-up flag and account type are recorded only when the ext network
                        // is in use, before the ext connection step.
                        _signupIsNewUser = cmd.IsNewSignUp;
                        _signupAccountType = ACCOUNT_TYPE_NORMAL;
                        ConnectToExServer();
                    }

                    return;
                }

                OnLoginError(errorCode);
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        // Build player profile
        private void BuildProfile()
        {
            // Runs once per presenter. Later successful logins return here without rebuilding the
            // profile or raising OnReady.
            if (!_isFirstTimeExServerConnected)
            {
                return;
            }
            _isFirstTimeExServerConnected = false;

            DestroyMyProfile();
            // The profile is built from the fields set by OnLoginResponsed and registered under
            // CoreProcessID, replacing any entry with that ID. The final false is passed on to
            // both subscriptions' Subscribe.
            var profile = new MyProfile().Init(_AccCode, _AccName, CoreProcessID, IsMultiThreadModel, false);
            MyProfile.Set(CoreProcessID, profile);
            // OnReady is raised only after the profile is registered, so an override can already
            // fetch it with MyProfile.Get(CoreProcessID).
            OnReady(_AccName, _AccPw, _AccCode, _coreServerAddress, _signupAccountType);
        }

        // Handle when having error with master server
        protected virtual void OnQueryMasterServerError(string errorCode, string masterseverAdr)
        {
        }

        // Handle forgot password response
        protected virtual void OnProcessForgotPasswordReponse(string errorCode, string email, string masterseverAdr)
        {
        }

        // Handle when core server's gives some control signal
        protected virtual void OnCoreServerControl(ServerControlSignalArgs[] args)
        {
        }

        // Handle when connected to core server
        protected virtual void OnCoreServerConnected(ServerConnectedSignalArgs[] arg)
        {
        }

        // Handle when having error with core server
        protected virtual void OnCoreServerError(ServerErrorSignalArgs[] args)
        {
        }

        // Handle when login is done
        protected virtual void OnReady(string AccName, string AccPw, string AccCode, string coreServerAddress, string accType)
        {
        }

        // Handle login failure
        protected virtual void OnLoginError(string errorCode)
        {
        }

        // Handle when having error with signup response
        protected virtual void OnSignUpError(string errorCode)
        {
        }

        // Handle reset password failure response
        protected virtual void OnResetPasswordError(string userName)
        {
        }

        // Handle reset password success response
        protected virtual void OnResetPasswordSuccess(string userName, string newPassword)
        {
        }

        // Check string connection is valid or not
        private static bool IsValidConnString(string strConnString)
        {
            // Empty input is invalid. Otherwise the check ignores case, because the text is
            // upper-cased first.
            if (string.IsNullOrEmpty(strConnString))
            {
                return false;
            }
            strConnString = strConnString.ToUpper();
            // Valid only when TYPE=, ADDRESS=, TIMEOUT= and PASSWORD= all appear somewhere in the
            // string. Order and values are not checked, so "type=a;address=b;timeout=1;password=c"
            // passes.
            bool bRs = strConnString.Contains("TYPE=") &&
                       strConnString.Contains("ADDRESS=") &&
                       strConnString.Contains("TIMEOUT=") &&
                       strConnString.Contains("PASSWORD=");

            return bRs;
        }
    }
}
