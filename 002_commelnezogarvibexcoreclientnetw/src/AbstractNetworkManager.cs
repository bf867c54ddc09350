/*
 * Tracks commands sent through a per-process network service and routes each server reply back to
 * the callback given at send time. Execute sends a command and records it in a concurrent map,
 * keyed by the client sequence the service returns. The response and event signal handlers look
 * replies up by that sequence, remove the entry and invoke the callback. A kill-timeout signal
 * purges entries older than two minutes and gives them a timeout callback. Init must run before
 * Destroy; both register or unregister the three signal listeners against whichever service
 * ProcessID resolves to at that moment.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using com.melnezo.garvibex.core.client.network.signal;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.signal;

namespace com.melnezo.garvibex.core.client.network
{
    public abstract class AbstractNetworkManager
    {
        /// <summary>
        /// Passed as resultCode when SendCommand returns a sequence of zero or less, so callers can
        /// tell a failed send from the -1 that server replies and timeouts use.
        /// </summary>
        public const int RESULT_CODE_NETWORK_ERROR = int.MinValue;
        public const int RESULT_CODE_SUCCESS = 0;
        /// <summary>
        /// 2*60*1000 = 120000 ms, compared against the age of each pending entry in
        /// OnServerKillTimeoutCommand.
        /// </summary>
        private const long MAX_SPAN_TIME_UNUSED_COMMAND = 2*60*1000;

        /// <summary>
        /// Pending commands keyed by client sequence; the same object is the lock that Execute and
        /// OnServerEventResponse share.
        /// </summary>
        private readonly ConcurrentDictionary<int, InternalCommandData> _mapClientSequenceToCommand = new ConcurrentDictionary<int, InternalCommandData>();
        private bool _isInitialized = false;
        /// <summary>
        /// Random GUID per instance; only its last four characters appear in log and error
        /// messages, through GetServiceIDDebug.
        /// </summary>
        private readonly string _id = Guid.NewGuid().ToString();

        /// <summary>
        /// The service is not stored here; NetworkService resolves it from ProcessID on each
        /// access.
        /// </summary>
        public AbstractNetworkManager(AbstractNetworkService networkService, int processID = 0, bool isMultiThreadModel = true)
        {
            this.ProcessID = processID; 
            this.IsMultiThreadModel = isMultiThreadModel;
        }

        #region PROPERIES
        public string Name { get; set; }
        /// <summary>
        /// False when no service is registered for ProcessID.
        /// </summary>
        public bool IsConnected { get { return NetworkService != null && NetworkService.ClientState == EClientState.Connected; } }
        public bool IsDestroyed { get; private set; }
        public int ProcessID { get; private set; }
        public bool IsMultiThreadModel { get; private set; }
        public string SessionID {
            get { return NetworkService?.SessionID; }
            set { if(NetworkService != null) NetworkService.SessionID = value; }
        }

        public DateTime? ServerTime {
            get { return NetworkService?.ServerTime; }
        }
        #endregion

        /// <summary>
        /// Resolved again on every read, so each call in this class sees whatever service is
        /// registered for ProcessID at that moment, and may see null.
        /// </summary>
        public AbstractNetworkService NetworkService { 
            get { return AbstractNetworkService.GetNetworkServiceByProcessID(ProcessID); } 
        }

        /// <summary>
        /// Errors, including a second Init or an Init after Destroy, go to ExceptionManager rather
        /// than to the caller. _isInitialized is set only after all three listeners are added, so a
        /// failure part way leaves it false.
        /// </summary>
        public virtual void Init() {
            try {
                if (_isInitialized) throw new Exception("MY ERROR: cannot init this network manager since it has been initialized already.");
                if (IsDestroyed) throw new Exception("MY ERROR: cannot init this network manager since it has been destroyed already.");

                LogManager.LogDebug("init <color={0}>NetworkManager={1}</color> for processID={2}", LogManager.EColor.DarkViolet, GetServiceIDDebug(), ProcessID);
                // Each listener is registered with the current NetworkService as its source;
                // Destroy removes them by passing the same source argument.
                SignalManager.GetSignal<ServerKillTimeoutCommandSignalArgs>().AddListenerFromSource(NetworkService, OnServerKillTimeoutCommand);
                SignalManager.GetSignal<ServerCommandResponseSignalArgs>().AddListenerFromSource(NetworkService, OnServerOperationResponse);
                SignalManager.GetSignal<ServerEventResponseSignalArgs>().AddListenerFromSource(NetworkService, OnServerEventResponse);
                _isInitialized = true;
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// Requires a prior successful Init; a second call asserts and then returns without doing
        /// anything.
        /// </summary>
        public void Destroy() {
            try { 
                DebugManager.Assert(!IsDestroyed, "cannot destroy this network manager since it has been destroyed");
                if (IsDestroyed) return;
                if (!_isInitialized) throw new Exception("MY ERROR: cannot destroy this network manager since it has NOT been initialized yet.");
                LogManager.LogDebug("Destroy <color={0}>networkManager={1}</color> for processID={2}", LogManager.EColor.DarkViolet, GetServiceIDDebug(), ProcessID);
                SignalManager.GetSignal<ServerCommandResponseSignalArgs>().RemoveListenerFromSource(NetworkService, OnServerOperationResponse);
                SignalManager.GetSignal<ServerEventResponseSignalArgs>().RemoveListenerFromSource(NetworkService, OnServerEventResponse);
                SignalManager.GetSignal<ServerKillTimeoutCommandSignalArgs>().RemoveListenerFromSource(NetworkService, OnServerKillTimeoutCommand);
                IsDestroyed = true;
                // Pending commands are dropped here without their callbacks being invoked.
                _mapClientSequenceToCommand.Clear();
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// Returns quietly when already connected. Otherwise it copies the identity and address
        /// fields onto the service before asking it to connect, so they are already set when the
        /// connect runs.
        /// </summary>
        public virtual void Connect(string appID, string appVersion, string clientVersion, string clientType, string serverType, string serverAddress, string connectKey, string connectValue) {
            try { 
                DebugManager.Assert(!IsDestroyed);
                DebugManager.Assert(!IsConnected);
                if (IsDestroyed) throw new MyException("MY ERROR: cannot Connect this network manager={0} since it has been destroyed already.", GetServiceIDDebug());
                if (IsConnected) return;
                if (NetworkService == null) throw new MyException("MY ERROR: cannot Connect this network manager={0} since NetworkService=null.", GetServiceIDDebug());
                NetworkService.AppID = appID;
                NetworkService.AppVersion = appVersion;
                NetworkService.ClientVersion = clientVersion;
                NetworkService.ClientType = clientType;
                NetworkService.ServerType = serverType;
                NetworkService.ServerAddress = serverAddress;
                NetworkService.Connect(connectKey, connectValue, false);
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }
        }
        
        /// <summary>
        /// A null command is ignored and gets no callback. A sequence of zero or less counts as a
        /// failed send: the callback then runs at once, still inside the lock, with
        /// RESULT_CODE_NETWORK_ERROR, a null error code and null response data.
        /// </summary>
        public virtual void Execute<D>(D command, OnServerResponseHandler callback = null) where D:CommandBase {
            try { 
                if (command == null) return;
                DebugManager.Assert(!IsDestroyed, "cannot Execute this network manager since it has been destroyed");
                if (IsDestroyed) throw new MyException("MY ERROR: cannot ExecuteCommand this network manager={0} since it has been destroyed already.", GetServiceIDDebug());
                if (NetworkService == null) throw new MyException("MY ERROR: cannot Execute command in this network manager={0} since NetworkService=null.", GetServiceIDDebug());
             
                // Sent and recorded under the lock the reply's handler takes, so a reply that comes
                // back before the command is recorded still finds it.
                lock (_mapClientSequenceToCommand) {
                    int seq = NetworkService.SendCommand(command);

                    if (seq > 0) {
                        bool isSuccess = _mapClientSequenceToCommand.TryAdd(seq, new InternalCommandData(command, callback));
                        // TryAdd fails only if the sequence is already pending; in that case the
                        // new command is not tracked and no reply will reach its callback.
                        DebugManager.Assert(isSuccess, "MY ERROR: failed to add command to _mapClientSequenceToCommand in AbstractNetworkManager");
                    } else {
                        OnServerResponse(RESULT_CODE_NETWORK_ERROR, null, command, null, callback);
                    }
                }
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }
        }
        
        /// <summary>
        /// Unlike the other public methods, this one throws its failures to the caller instead of
        /// passing them to ExceptionManager.
        /// </summary>
        public void AddServerSignalHandler<T>(Action<T[]> callback) {
            if (IsDestroyed) throw new MyException("MY ERROR: cannot AddServerSignalHandler this network manager={0} since it has been destroyed already.", GetServiceIDDebug());
            if (NetworkService == null) throw new MyException("MY ERROR: cannot AddServerSignalHandler in this network manager={0} since NetworkService=null.", GetServiceIDDebug());
            NetworkService.AddServerSignalHandler<T>(callback);
        }
                       
        public void RemoveServerSignalHandler<T>(Action<T[]> callback) {
            // A null service makes removal a no-op, but a destroyed manager still throws.
            if (IsDestroyed) throw new Exception("MY ERROR: cannot RemoveServerSignalHandler this network manager since it has been destroyed already.");
            NetworkService?.RemoveServerSignalHandler(callback);
        }

        /// <summary>
        /// Common delivery point for completed commands: it logs, then calls the callback if one
        /// was given. An exception thrown by the callback is reported, not propagated.
        /// </summary>
        private void OnServerResponse(int resultCode, string errorCode, CommandBase originalCommand, IDictionary<short, object> responseData, OnServerResponseHandler callback) {
            try {
                LogManager.LogDebug(
                    "OnServerResponse: resultCode={1}, errorCode={2}, originalCommand={3}, responseData=={4}",
                    GetType().Name,
                    resultCode,
                    errorCode,
                    originalCommand,
                    responseData
                );

                if (callback != null) {
                    callback(resultCode, errorCode, originalCommand, responseData);
                }
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// Each element is handled in its own try, so one bad reply does not stop the rest.
        /// Elements with IsSuccess true are skipped here, so through this path a pending command
        /// completes only on a failed operation, and its callback receives -1 with a null error
        /// code.
        /// </summary>
        private void OnServerOperationResponse(ServerCommandResponseSignalArgs[] args) {
            try {
                if (IsDestroyed) return;
                if (args == null || args.Length == 0) return;
                foreach (ServerCommandResponseSignalArgs arg in args) { 
                    try {
                        if (arg == null) {
                            continue;
                        }

                        if (arg.IsSuccess) {
                            continue;
                        }
                        int clientSequence = arg.GetClientSequence();


                        InternalCommandData data = null;
                        // The entry can still vanish between this check and TryRemove if another
                        // handler or the timeout sweep takes it, which leaves data null.
                        if (!_mapClientSequenceToCommand.ContainsKey(clientSequence)) {
                            continue;
                        }
                        _mapClientSequenceToCommand.TryRemove(clientSequence, out data);
                        if (data == null) {
                            continue;
                        }

                        OnServerResponse(arg.IsSuccess ? 0 : -1, null, data.Command, arg.Parameters, data.Callback);
                        // Clearing the fields stops the removed record from holding the command
                        // and the callback.
                        data.Callback = null;
                        data.Command = null;
                    } catch (Exception ex) {
                        ExceptionManager.ProcessException(ex);
                    }
                }
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }
        }

        private void OnServerEventResponse(ServerEventResponseSignalArgs[] args) {
            try {
                if (IsDestroyed) return;
                if (args == null || args.Length == 0) return;
                foreach (ServerEventResponseSignalArgs arg in args) { 
                    try {
                        if (arg == null) continue;
                        int clientSequence = arg.GetClientSequence();


                        InternalCommandData data = null;
                        // The check and the removal happen under the same lock that Execute holds
                        // while sending and recording. A reply that arrives before TryAdd finishes
                        // therefore waits instead of missing its entry.
                        lock (_mapClientSequenceToCommand) {
                            if (!_mapClientSequenceToCommand.ContainsKey(clientSequence)) {
                                continue;
                            }

                            _mapClientSequenceToCommand.TryRemove(clientSequence, out data);
                        }
                        if (data == null) { 
                            continue;
                        }

                        // "0" maps to 0; any other string, including null, maps to -1 and is
                        // passed through as the error code. For example, "5" gives callback(-1,
                        // "5", command, parameters).
                        string resultCode = arg.GetResultCode();
                        OnServerResponse(resultCode == "0" ? 0 : -1, resultCode, data.Command, arg.Parameters, data.Callback);
                        data.Callback = null;
                        data.Command = null;
                    } catch (Exception ex) {
                        ExceptionManager.ProcessException(ex);
                    }
                }
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }
        }

        /// <summary>
        /// Sweeps all pending commands on each timeout signal; enumerating a ConcurrentDictionary
        /// while removing from it does not throw. Example: an entry started at 10:00:00.000 and
        /// checked at 10:02:00.500 is 120500 ms old, above 120000, so it is removed.
        /// </summary>
        private void OnServerKillTimeoutCommand(ServerKillTimeoutCommandSignalArgs[] args) {
            try {
                DateTime curTime = DateTime.Now;
                ConcurrentDictionary<int, InternalCommandData> dic = _mapClientSequenceToCommand;
                foreach (var kvp in dic) {
                    if (kvp.Value == null) continue;
                    if ((curTime - kvp.Value.StartTime).TotalMilliseconds > MAX_SPAN_TIME_UNUSED_COMMAND) {
                        LogManager.LogWarning(
                            "Remove unused command in networkManager={2}, with clientSequence={0}, cmd={1}",
                            kvp.Key,
                            dic[kvp.Key],
                            GetServiceIDDebug()
                        );

                        InternalCommandData data;
                        // TryRemove succeeds for only one remover, so a concurrent reply handler
                        // and this sweep never both call the callback. The timeout callback gets
                        // -1 and "-2" with no response data.
                        if (_mapClientSequenceToCommand.TryRemove(kvp.Key, out data)) {
                            if (data != null && data.Callback != null) { 
                                try {
                                    data.Callback(-1,"-2", data.Command, null);
                                } catch (Exception ex) {
                                    ExceptionManager.ProcessException(ex);
                                }
                            }

                        }
                    }
                }
            } catch (Exception e) {
                ExceptionManager.ProcessException(e);
            }
        }    


        /// <summary>
        /// A GUID string in the default format ends in hex digits, so this yields four hex
        /// characters.
        /// </summary>
        private string GetServiceIDDebug() { return _id.Substring(_id.Length - 4); }
        /// <summary>
        /// Pending-command record; StartTime is taken from DateTime.Now when the record is created,
        /// and the timeout sweep measures each entry's age from it.
        /// </summary>
        private class InternalCommandData {
            public CommandBase Command;
            public OnServerResponseHandler Callback;
            public readonly DateTime StartTime;
            public InternalCommandData(CommandBase command, OnServerResponseHandler callback) {
                this.Command = command;
                this.Callback = callback;
                StartTime = DateTime.Now;
            }

            public override string ToString() {
                return string.Format("InternalCommandData: cmd={0}, startTick={1}", Command, StartTime.ToString("HH:mm:ss.fff"));
            }
        }
    }
}
