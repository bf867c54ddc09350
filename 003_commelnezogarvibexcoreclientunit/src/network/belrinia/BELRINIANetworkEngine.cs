/*
 * Wraps one TCP client (a CMyClientTcp behind IMyClient) as an INetworkEngine. Connect closes any
 * previous client, builds a new one wired to four private callbacks, connects it and raises
 * OnConnected. Those callbacks turn client events into the OnSent, OnReceived and OnDisconnected
 * events, and they drop events from a client that is no longer the current _client. SendCommand
 * writes the command id into the argument dictionary and hands the dictionary to the client. While
 * the debug flag is set, most steps also record an entry, keyed by a timestamp string, in a
 * concurrent dictionary that SendCommand trims.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.extensions;
using DraviNex.ClientUnity.CmLib.MyConcurrent;
using DraviNex.ClientUnity.HSocket;
using dorlavex.share.network;

namespace com.melnezo.garvibex.core.client.unity.network.belrinia
{
    internal class BELRINIANetworkEngine : INetworkEngine
    {
        /// <summary>
        /// _processID and _networkServiceID are used only to tag log lines, together with GetID().
        /// </summary>
        private readonly int _processID;
        private readonly string _networkServiceID;
        private const string LOG_SUB_LEVEL_NETWORK = "network";

        public event OnNetworkCommandSentDelegate OnSent;

        public event OnNetworkDataReceivedDelegate OnReceived;

        public event Action OnDisconnected;

        public event Action OnConnected;

        /// <summary>
        /// Short per-engine tag taken by Right(4) from a new GUID's 32-digit "N" form; GetID joins
        /// it with the client's Id.
        /// </summary>
        private readonly string _id = Guid.NewGuid().ToString("N").Right(4);

        /// <summary>
        /// Current client. It is null before Connect and after Destroy, and each callback compares
        /// its sender against this field.
        /// </summary>
        private IMyClient _client = null;

        /// <summary>
        /// Debug record. Keys are "yyyyMMdd.HHmmss.ffffff" plus a step suffix such as ".Connect()".
        /// Values are the message, the reason, the error list, or null for Destroy.
        /// </summary>
        private ConcurrentDictionary<string, object> GetDebugData_cdicDebugData =
            new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Set to true here, and nothing in this class assigns it again, so every debug branch
        /// below runs.
        /// </summary>
        private bool GetDebugData_bIsDebugEnable = true;

        public BELRINIANetworkEngine(int processID, string networkServiceID)
        {
            _processID = processID;
            _networkServiceID = networkServiceID;
        }

        public void Destroy()
        {
            // Subscribers are cleared before the client is closed, so any callback that the close
            // provokes finds no handlers.
            LogManager.LogDebugHighlight("Destroy in BELRINIANetworkEngine id={0}, ns={1}, processID={2}", GetID(),
                _networkServiceID, _processID);
            if (GetDebugData_bIsDebugEnable)
            {
                string key = DateTime.Now.ToString("yyyyMMdd.HHmmss.ffffff") + ".Destroy()";
                var dicDebug = GetDebugData();
                dicDebug[key] = null;
            }
            OnSent = null;
            OnReceived = null;
            OnConnected = null;
            OnDisconnected = null;
            if (_client != null) DestroyClientNetwork("in BELRINIANetworkEngine.Destroy()");
            // Clearing the field makes IsConnected false and makes any later callback from the
            // closed client fail the sender check.
            _client = null;
        }

        public bool IsConnected()
        {
            // Relies on the client's own IsConnected flag. OnDisconnecting does not clear _client.
            return _client != null && _client.IsConnected;
        }

        /// <summary>
        /// On any failure it logs the error, closes whatever client it holds and rethrows the
        /// exception to the caller. OnConnected fires only when MyConnect returns without throwing.
        /// </summary>
        public void Connect(string serverAddress, string appID)
        {
            try
            {
                // Fixbug strange behavior: on some device, reconnect une same socket is OK. api failure on some device
                try
                {
                    // Errors while closing the old client are swallowed so that a broken previous
                    // socket cannot stop a new connection.
                    if (_client != null) DestroyClientNetwork("in BELRINIANetworkEngine.Connect()");
                }
                catch (Exception) { }
                if (GetDebugData_bIsDebugEnable)
                {
                    string key = DateTime.Now.ToString("yyyyMMdd.HHmmss.ffffff") + ".Connect().PreInitConfig";
                    var dicDebug = GetDebugData();
                    dicDebug[key] = "serverAddress = " + serverAddress + ", appID = " + appID;
                }
                LogManager.LogDebugHighlight("Connecting... BELRINIANetworkEngine id={0}, ns={1}, processID={2} to server={3}",
                    GetID(), _networkServiceID, _processID, serverAddress);
                // This check runs after the old client is closed. The exception then goes through
                // the catch below, which closes that client again and rethrows.
                if (string.IsNullOrEmpty(serverAddress)) throw new ArgumentNullException("serverAddress");

                // A fresh client is made on every Connect rather than reconnecting the old one,
                // and its four callbacks are bound to this engine.
                _client = new CMyClientTcp();
                // ReSharper disable once UseObjectOrCollectionInitializer
                _client.InitConfig(serverAddress,
                    OnDisconnecting, OnReceivedData, OnCommandSendError,
                    OnCommandSent);
                if (GetDebugData_bIsDebugEnable)
                {
                    string key = DateTime.Now.ToString("yyyyMMdd.HHmmss.ffffff") + ".Connect()";
                    var dicDebug = GetDebugData();
                    dicDebug[key] = "serverAddress = " + serverAddress + ", appID = " + appID;
                }
                _client.MyConnect();
                LogManager.LogDebugHighlight("Connected... BELRINIANetworkEngine id={0}, ns={1}, processID={2} to server={3}",
                    GetID(), _networkServiceID, _processID, serverAddress);
                if (GetDebugData_bIsDebugEnable)
                {
                    string key = DateTime.Now.ToString("yyyyMMdd.HHmmss.ffffff") + ".Connect().DoneAndMarkingStatus";
                    var dicDebug = GetDebugData();
                    dicDebug[key] = "serverAddress = " + serverAddress + ", appID = " + appID;
                }
                OnConnected?.Invoke();
            }
            catch (Exception e)
            {
                LogManager.LogDebug("Error in BELRINIANetworkEngine.Connect... Exception: {0}", e);
                LogManager.LogException(e, LOG_SUB_LEVEL_NETWORK);
                try
                {
                    // The cleanup is wrapped in its own try so that the original exception, not a
                    // close failure, reaches the caller.
                    if (_client != null) DestroyClientNetwork("in BELRINIANetworkEngine.Connect() exception");
                }
                catch (Exception) { }
                throw e;
            }
        }

        //Logic: Send multiple commands
        private void OnCommandSent(IMyClient client, IDictionary<short, object> dicMsg)
        {
            try
            {
                // Ignores confirmations from a client that an earlier Connect or Destroy replaced.
                if (_client != client) return;
                LogManager.LogDebug("OnSentSuccess in BELRINIANetworkEngine id={0}, ns={1}, processID={2}: {3}",
                    GetID(), _networkServiceID, _processID, dicMsg);
                if (GetDebugData_bIsDebugEnable)
                {
                    string key = DateTime.Now.ToString("yyyyMMdd.HHmmss.ffffff") + ".OnCommandSent()";
                    var dicDebug = GetDebugData();
                    dicDebug[key] = dicMsg;
                }
                // Reports success as true. The command code and client sequence are read back from
                // the sent dictionary, so the id written by SendCommand comes out here.
                OnSent?.Invoke(
                    NetworkConstants.GetCommandCode(dicMsg),
                    NetworkConstants.GetClientSequence(dicMsg),
                    true,
                    dicMsg);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// Reports every failed message through the same OnSent event with success false, one call
        /// per error entry.
        /// </summary>
        private void OnCommandSendError(IMyClient client, List<CMyErrSendArgs> listErrArgs)
        {
            if (_client != client)
                return;
            try
            {
                if (GetDebugData_bIsDebugEnable)
                {
                    string key = DateTime.Now.ToString("yyyyMMdd.HHmmss.ffffff") + ".OnCommandSendError()";
                    var dicDebug = GetDebugData();
                    dicDebug[key] = listErrArgs;
                }
                // A null list or a handler-less OnSent still leaves its debug entry, because the
                // entry is written before these returns.
                if (listErrArgs == null)
                    return;
                if (OnSent == null)
                    return;
                // The detail logging sits in its own try so that a failure while formatting cannot
                // stop the OnSent notifications below.
                try
                {
                    LogManager.LogDebug("OnSentError in BELRINIANetworkEngine id={0}, ns={1}, processID={2}: argCount={3}",
                        GetID(), _networkServiceID, _processID, listErrArgs.Count);
                    // i counts only non-null entries, so the error numbers stay consecutive when
                    // nulls are skipped.
                    int i = 0;
                    // ReSharper disable once ForCanBeConvertedToForeach
                    foreach (var tmp in listErrArgs)
                    {
                        if (tmp == null)
                            continue;
                        LogManager.LogDebug("Error{0}: errCode={1}, execType={2}, execMsg={3}, execData={4}, execTrace={5}",
                            i++, tmp.strErrCode,
                            tmp.excInner?.GetType().FullName,
                            tmp.excInner?.Message,
                                tmp.excInner?.Data,
                            tmp.excInner?.StackTrace
                            );
                    }
                }
                catch (Exception)
                {
                }
                // ReSharper disable once ForCanBeConvertedToForeach
                foreach (var tmp in listErrArgs)
                {
                    // Entries without a message are skipped, because the code and sequence passed
                    // to OnSent come from dicMsg.
                    if (tmp == null || tmp.dicMsg == null)
                        continue;

                    OnSent?.Invoke(
                        NetworkConstants.GetCommandCode(tmp.dicMsg),
                        NetworkConstants.GetClientSequence(tmp.dicMsg),
                        false,
                        tmp.dicMsg);
                }
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        //Logic: Receive multiple commands
        private void OnReceivedData(IMyClient client, IDictionary<short, object> dicMsg)
        {
            if (_client != client) return;
            try
            {
                if (GetDebugData_bIsDebugEnable)
                {
                    string key = DateTime.Now.ToString("yyyyMMdd.HHmmss.ffffff") + ".OnReceivedData()";
                    var dicDebug = GetDebugData();
                    dicDebug[key] = dicMsg;
                }
                LogManager.LogDebug("OnReceivedData in BELRINIANetworkEngine id={0}, ns={1}, processID={2}: {3}",
                    GetID(), _networkServiceID, _processID, dicMsg);
                // A null message is recorded and logged but never forwarded to subscribers.
                if (dicMsg == null)
                    return;
                // The first argument comes from GetCommandCategory; the others are read from the
                // message by NetworkConstants.
                OnReceived?.Invoke(
                    GetCommandCategory(dicMsg),
                    NetworkConstants.GetCommandCode(dicMsg),
                    NetworkConstants.GetClientSequence(dicMsg),
                    NetworkConstants.GetResultCode(dicMsg),
                    dicMsg);
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// excReason may be null; the ?. accesses keep the logging from throwing. The client and
        /// the handlers are left in place for the subscriber to deal with.
        /// </summary>
        private void OnDisconnecting(IMyClient client, Exception excReason)
        {
            if (_client != client)
                return;
            if (GetDebugData_bIsDebugEnable)
            {
                string key = DateTime.Now.ToString("yyyyMMdd.HHmmss.ffffff") + ".OnDisconnecting()";
                var dicDebug = GetDebugData();
                dicDebug[key] = excReason;
            }
            LogManager.LogDebug("<color={3}>Server disconnected in BELRINIANetworkEngine id={0}, ns={1}, processID={2}</color> with exception={4} reason={5}",
                GetID(), _networkServiceID, _processID, LogManager.EColor.Red,
                excReason?.GetType().FullName, excReason?.Message);
            LogManager.LogDebug("Disconnect reason data = {0}", excReason?.Data);
            LogManager.LogDebug("Disconnect reason trace = {0}", excReason?.StackTrace);
            OnDisconnected?.Invoke();
        }

        /// <summary>
        /// Closes the current client but leaves _client and all event subscribers untouched.
        /// </summary>
        private void Disconnect()
        {
            DestroyClientNetwork("in BELRINIANetworkEngine.Disconnect()");
        }

        /// <summary>
        /// Passes the reason to the client wrapped in a new Exception. It does not reset _client;
        /// Destroy does that.
        /// </summary>
        private void DestroyClientNetwork(string reason)
        {
            if (GetDebugData_bIsDebugEnable)
            {
                string key = DateTime.Now.ToString("yyyyMMdd.HHmmss.ffffff") + ".DestroyClientNetwork()";
                var dicDebug = GetDebugData();
                dicDebug[key] = reason;
            }
            LogManager.LogDebugHighlight("MyClose() in BELRINIANetworkEngine id={0}, ns={1}, processID={2}",
                GetID(), _networkServiceID, _processID);
            if (_client != null) _client.MyClose(new Exception(reason));
        }

        ///Logic: Send one commands (multiple commands we will should use SendCommands)
        public bool SendCommand(short cmdID, IDictionary<short, object> args, bool reliable, byte channel, bool encrypted)
        {
            // The caller's dictionary is changed in place, and it gets the command id even when
            // the method returns false because no client exists. A null args throws here, goes to
            // ExceptionManager and ends in false.
            try
            {
                args[NetworkConstants.OP_PARAM_COMMAND] = cmdID;
                LogManager.LogDebug("SendCommand in BELRINIANetworkEngine id={0}, ns={1}, processID={2}: cmdID={3}, dic={4}",
                    GetID(), _networkServiceID, _processID, cmdID, args);
                if (_client == null) return false;
                if (GetDebugData_bIsDebugEnable)
                {
                    string key = DateTime.Now.ToString("yyyyMMdd.HHmmss.ffffff") + ".SendCommand()." + cmdID;
                    var dicDebug = GetDebugData();
                    dicDebug[key] = args;
                    // Remove old data
                    if (dicDebug.Count >= 100)
                    {
                        // The cutoff is the current time minus three minutes, cut to seconds. A
                        // same-day key with an earlier HHmmss sorts before the cutoff and is
                        // removed. A key with the cutoff's exact seconds is longer than the
                        // cutoff, sorts after it and stays. Trimming runs only here, and only once
                        // 100 entries exist.
                        var keyRemove = DateTime.Now.AddMinutes(-3).ToString("yyyyMMdd.HHmmss");
                        // Keys are copied first so that entries are removed from a snapshot and
                        // not while the dictionary is being enumerated.
                        var listKey = dicDebug.Keys.ToList();
                        foreach (var oKey in listKey)
                        {
                            if (string.Compare(oKey, keyRemove) < 0)
                            {
                                dicDebug.Remove(oKey);
                            }
                        }
                    }
                }
                // Returns true once SendData returns. It returns false only when there is no
                // client or an exception occurs.
                _client.SendData(encrypted, args);
                return true;
            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
            return false;
        }

        public DateTime? GetServerTime()
        {
            // Null when no client exists.
            return _client?.GetServerTime();
        }

        public int GetTransferDataKey()
        {
            // -1 stands for "no client".
            if (_client == null) return -1;
            return _client.GetTransferDataKey();
        }

        private ECommandCategory GetCommandCategory(IDictionary<short, object> dic)
        {
            // The code is converted with -1 given to ToInt16 as the fallback, so an unconvertible
            // code matches no constant below.
            var tmp = NetworkConstants.GetCommandCode(dic).ToInt16(-1);
            // The four system codes map to System and UpdateItem maps to Update. Every other code,
            // including the -1 fallback, maps to UpdateBackground.
            if (tmp == NetworkCommandConstants.COMMAND_CODE_SysDisconnect ||
                tmp == NetworkCommandConstants.COMMAND_CODE_SysNotify ||
                tmp == NetworkCommandConstants.COMMAND_CODE_SysInvitePlayer ||
                tmp == NetworkCommandConstants.COMMAND_CODE_SysSendToXSys)
                return ECommandCategory.System;
            if (tmp == NetworkCommandConstants.COMMAND_CODE_UpdateItem)
                return ECommandCategory.Update;
            return ECommandCategory.UpdateBackground;
        }

        private string GetID()
        {
            // With no client, the null Id formats as empty, giving the tag followed by "-".
            return string.Format("{0}-{1}", _id, _client?.Id);
        }

        /// <summary>
        /// Returns the live dictionary, so writes by callers change this engine's own record.
        /// </summary>
        public IDictionary<string, object> GetDebugData()
        {
            return GetDebugData_cdicDebugData;
        }
    }
}
