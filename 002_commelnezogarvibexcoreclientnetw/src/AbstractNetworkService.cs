/*
 * Runs one client network connection per process ID, keyed in a static map so callers share a
 * single service instance for each process. A subclass supplies the engine and command codes, and
 * the service rebuilds that engine whenever a connection ends or fails. Connect moves the state
 * through Connecting, Authenticating and Connected. Commands sent before Connected wait in a queue
 * and are flushed once authentication completes. Engine callbacks are only wrapped and handed to
 * an ActionProcessor, so responses, server events, realtime updates and control messages are
 * routed to signals or the SubscriptionManager on that processor's thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.core.share.signal;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.core.share.thread;
using com.melnezo.garvibex.core.client.network.signal;
using com.melnezo.garvibex.core.client.network.subscription;

using Timer = com.melnezo.garvibex.core.share.thread.Timer;

namespace com.melnezo.garvibex.core.client.network
{
	public abstract class AbstractNetworkService
	{
		// ----------------------------------------- Const and readonly


		private int OnDisconnected_nCountRetryReConnect = 0;
		/// <summary>
		/// Its Retry and GetRemainTime walk a fixed table of delays, and Init resets it.
		/// </summary>
		private readonly RetryExponentialBackoff _retryExponentialBackoff = new RetryExponentialBackoff();

		/// <summary>
		/// Replaced as a whole by SetupNetworkEngine whenever a connection ends, errors or is
		/// dropped, so a reference to the old engine goes stale.
		/// </summary>
		private INetworkEngine _networkEngine = null;
		private bool _isInitialized = false;
		/// <summary>
		/// Raw state only; the ClientState property reports Disconnected whenever the engine is not
		/// connected, whatever this holds.
		/// </summary>
		private EClientState _clientState = EClientState.Disconnected;
		private string _connectKey;
		private string _connectValue;
		/// <summary>
		/// Stays -1 until Setup; SendCommand lets only this code through while Authenticating, and
		/// responses with it are consumed internally instead of dispatched.
		/// </summary>
		private short _authenticationOpCode = -1;
		/// <summary>
		/// Mixed into every outgoing security code by GenerateHash; set on authentication and reset
		/// to 0 by Destroy.
		/// </summary>
		private int _secretKey = 0;
		/// <summary>
		/// Kept across reconnects only when Connect is called with keepSession true; server
		/// rejections of the session clear it.
		/// </summary>
		private string _lastSessionID = null;
		/// <summary>
		/// Seeded randomly in Setup and advanced atomically by GetClientSequence, so each sent or
		/// queued command gets a distinct sequence.
		/// </summary>
		private int _clientSequence;
		/// <summary>
		/// Four characters taken from a fresh GUID in "N" form; used to tag log lines and passed to
		/// CreateNetworkEngine each time an engine is built.
		/// </summary>
		private readonly string _id = Guid.NewGuid().ToString( "N" ).Right( 4 );

		/// <summary>
		/// Concurrent because SendCommand may enqueue from caller threads while
		/// SendQueuedOperations drains it from an engine callback.
		/// </summary>
		private readonly ConcurrentQueue<CommandInfo> _queuedOperations = new ConcurrentQueue<CommandInfo>();
		/// <summary>
		/// Every engine callback is funnelled through this processor, so ProcessDataReceived and
		/// its handlers run in arrival order on its thread.
		/// </summary>
		private ActionProcessor<object> _processorDataReceived;
		private Timer _timerReconnect;
		/// <summary>
		/// Created once and kept across later Init calls; every SLEEP_SPAN_TIME_UNUSED_COMMAND
		/// (60000) it dispatches ServerKillTimeoutCommandSignalArgs with false.
		/// </summary>
		private Timer _timerKillUnusedCommand = null;
		private const int SLEEP_SPAN_TIME_UNUSED_COMMAND = 60000;


		private const string LOG_SUB_LEVEL_NETWORK = "network";

		/// <summary>
		/// Result-code strings compared against data.ResultCode in ProcessEventReceived; 2115 and
		/// 2120 lead to a reconnect-style disconnect rather than an authentication error.
		/// </summary>
		private const string PrcCmd_2110_AuthConnect = "2110";
		private const string PrcCmd_2115_AuthConnect_SessionNotExist = "2115";
		private const string PrcCmd_2120_AuthConnect_DeviceIPChanged = "2120";
		private const string PrcCmd_2125_AuthConnect_InvalidInputServerType = "2125";
		private const string PrcCmd_2130_AuthConnect_NotBeMasterServer = "2130";
		private const string PrcCmd_2132_AuthConnect_NotBeCoreGame = "2132";
		private const string PrcCmd_2134_AuthConnect_NotBeXSys = "2134";
		private const string PrcCmd_2140_AuthConnect_NotSupportReTakeSession = "2140";

		/// <summary>
		/// Keyed only by process ID, so two subclasses asked for the same ID get the same instance,
		/// whichever type created it first.
		/// </summary>
		private static readonly ConcurrentDictionary<int, AbstractNetworkService> _mapProcessIDToNetworkService = new ConcurrentDictionary<int, AbstractNetworkService>();


		// ----------------------------------------- Abstract Methods


		public abstract INetworkEngine CreateNetworkEngine ( int processID, string networkServiceID );
		public abstract short GetSubscribeCommandCode();
		public abstract short GetUnsubscribeCommandCode();
		public abstract short GetSyncCommandCode();
		public abstract void ParseItemUpdateData( System.Collections.Generic.IDictionary<short, Object> data, out short[] keys, out Object[] values );


		// ----------------------------------------- Public Star API
		public string AppID { get; set; }
		public string AppVersion { get; set; }
		public string ClientType { get; set; }
		public string ClientVersion { get; set; }
		public string ServerType { get; set; }
		public string ServerAddress { get; set; }
		/// <summary>
		/// Delegates to the current engine, so the value comes from whichever engine
		/// SetupNetworkEngine last built.
		/// </summary>
		public DateTime? ServerTime
		{
			get { return NetworkEngine.GetServerTime(); }
		}
		public INetworkEngine NetworkEngine
		{
			get { return _networkEngine; }
		}


		// ----------------------------------------- Other public API
		public static AbstractNetworkService GetNetworkServiceByProcessID<T> ( int processID, short authenticationOpCode, bool isMultiThreadModel = true, bool isAutoCreate = true, ThreadPriority priority = ThreadPriority.Normal )
			where T : AbstractNetworkService, new()
    	{
			try
			{
				// A new service is registered in the map before Init runs, so it stays registered
				// even if Init reports an exception; with isAutoCreate false a missing ID yields
				// null.
				if ( !_mapProcessIDToNetworkService.ContainsKey( processID ) )
				{
					if ( !isAutoCreate )
						return null;

					T network = new T();
					network.Setup( processID, authenticationOpCode, isMultiThreadModel );

					_mapProcessIDToNetworkService.TryAddOrUpdate( processID, network );
					network.Init( priority );
					return network;
				}
				else
				{
					// Returns the existing instance as the base type even when T differs from the
					// type that created it.
					return _mapProcessIDToNetworkService.TryGetValue( processID );
				}
			}
			catch ( Exception e )
			{ ExceptionManager.ProcessException( e, null ); return null; }
		}


		/// <summary>
		/// Lookup only; never creates a service.
		/// </summary>
		public static AbstractNetworkService GetNetworkServiceByProcessID ( int processID )
		{
			try	{ return _mapProcessIDToNetworkService.TryGetValue( processID ); }
			catch ( Exception e )
			{ ExceptionManager.ProcessException( e, null ); return null; }
		}


		// ----------------------------------------- Internal API


		private void Setup ( int processID, short authenticationOpCode, bool isMultiThreadModel = true )
		{
			ProcessID = processID;
			IsMultiThreadModel = isMultiThreadModel;
			_authenticationOpCode = authenticationOpCode;
			Random random = new Random();
			// Random.Next excludes its upper bound, so the seed lies in 10001..49999; with a seed
			// of 20000 the first command gets sequence 20001.
			_clientSequence = random.Next( 10001, 50000 );
		}


		internal bool IsMultiThreadModel { get; private set; }
		internal bool IsDestroyed { get; private set; }


		internal String SessionID
		{
			get { return _lastSessionID; }
			set { _lastSessionID = value; }
		}


		internal int ProcessID { get; private set; }


		internal EClientState ClientState
		{
			// NetworkEngine must be non-null here; SendCommand checks for null before reading this
			// property for that reason.
			get { return !NetworkEngine.IsConnected() ? EClientState.Disconnected : _clientState; }
			private set { _clientState = value; }
		}


		internal SubscriptionManager SubscriptionManager { get; private set; }


		/// <summary>
		/// Runs once per instance: it builds the engine, restarts the data processor and reconnect
		/// timer, starts the unused-command timer if it is missing, and replaces the
		/// SubscriptionManager, all inside one catch so a failure part-way leaves the rest unset.
		/// </summary>
		private void Init ( ThreadPriority priority )
		{
			try
			{
				LogManager.LogDebug ( "init <color={0}>NetworkService {1}</color> for processID={2}", LogManager.EColor.Magenta, GetServiceIDDebug(), this.ProcessID );
				DebugManager.Assert ( _isInitialized == false, "MYERROR: NetworkService is not singleton in init" );

				if ( _isInitialized )
					throw new Exception ( "MY ERROR: cannot init this network service since it has been initialized already." );
				if ( IsDestroyed )
					throw new Exception ( "MY ERROR: cannot init this network service since it has been destroyed already." );

				// Set before the engine is built so Destroy later accepts the instance even if a
				// following step threw.
				_isInitialized = true;
				
				SetupNetworkEngine();

				if (_processorDataReceived != null)
					_processorDataReceived.Stop(true);
				_processorDataReceived = new ActionProcessor<object>(string.Format( "NetworkService #{0}-Process command responsed", ProcessID ), ProcessDataReceived);
				_processorDataReceived.Priority = priority;
				// IsMultiThreadModel from Setup decides how the processor runs
				// ProcessDataReceived.
				_processorDataReceived.Start( IsMultiThreadModel );

				if (_timerReconnect != null)
					_timerReconnect.Cancel(true);
				_timerReconnect = new Timer("NetworkService #{0}-Reconnect Timer");
				_retryExponentialBackoff.Reset();

				// Unlike the other members, this timer is left in place if it already exists, so
				// it keeps its schedule.
				if (_timerKillUnusedCommand == null)
				{
					_timerKillUnusedCommand = new Timer(string.Format("timerKillUnusedCommand for networkService={0} in processID={1}", this.GetServiceIDDebug(), this.ProcessID));
					_timerKillUnusedCommand.Repeat(SLEEP_SPAN_TIME_UNUSED_COMMAND, (token) => 
					{
						if (token.IsCancellationRequested) return;
						SignalManager.GetSignal<ServerKillTimeoutCommandSignalArgs>().Dispatch(false);
					});
				}

				// The old manager is destroyed first so its resources are released before a new
				// one for the same ProcessID is initialised.
				if ( SubscriptionManager != null )
					SubscriptionManager.Destroy();
				SubscriptionManager = new SubscriptionManager( ProcessID );
				SubscriptionManager.Init();
            }
            catch ( Exception e )	{ ExceptionManager.ProcessException( e, null ); }
        }
		

		/// <summary>
		/// Tears down listeners, processor, timers, subscriptions, engine and queue, then frees the
		/// process ID so a later GetNetworkServiceByProcessID&lt;T&gt; creates a fresh service.
		/// </summary>
		public void Destroy()
        {
			try
			{
				// A second call returns at once, so Destroy can be called repeatedly.
				if ( IsDestroyed )
					return;

				LogManager.LogDebug ( "destroy <color={0}>NetworkService {1}</color> for processID={2}", LogManager.EColor.Magenta, GetServiceIDDebug(), this.ProcessID );
				if ( !_isInitialized )
					throw new Exception( "MY ERROR: cannot destroy this network service since it has NOT been initialized yet." );
				
				// Listeners registered through AddServerSignalHandler are tied to this source and
				// are removed together here.
				SignalManager.RemoveAllListenersFromSource( this );

				// Each teardown step has its own try/finally so one failure does not skip the
				// rest, and each field is nulled even when stopping throws.
				try { if (_processorDataReceived != null) _processorDataReceived.Stop(true); }
				catch ( Exception e ) { ExceptionManager.ProcessException( e, null ); }
				finally { _processorDataReceived = null; }

				try { if (_timerReconnect != null) _timerReconnect.Cancel(true); }
				catch ( Exception e ) { ExceptionManager.ProcessException( e, null ); }
				finally { _timerReconnect = null; }

				try { LogManager.LogDebugHighlight("kill _timerKillUnusedCommand..."); if (_timerKillUnusedCommand != null) _timerKillUnusedCommand.Cancel(true); }
				catch ( Exception e ) { ExceptionManager.ProcessException( e, null ); }
				finally { _timerKillUnusedCommand = null; }

				try { if ( SubscriptionManager != null ) SubscriptionManager.Destroy(); }
				catch ( Exception e ) { ExceptionManager.ProcessException( e, null ); }
				finally { SubscriptionManager = null; }

				CleanNetworkEngine();
				ClearOperationQueue();

				_secretKey = 0;
				AbstractNetworkService service;
				// Removes by ProcessID without checking which instance is stored under it.
				_mapProcessIDToNetworkService.TryRemove( this.ProcessID, out service );
			}
			catch ( Exception e ) { ExceptionManager.ProcessException( e, null ); }
			// Set outside the try, so the instance is marked destroyed even when the
			// not-initialized exception was thrown.
			IsDestroyed = true;
		}


		/// <summary>
		/// Only valid from Disconnected; it stores the credentials for reconnect, optionally
		/// forgets the session, and asks the engine to connect, with OnConnected carrying the state
		/// forward.
		/// </summary>
		public virtual void Connect( string key, string value, bool keepSession )
		{
			try
			{
				DebugManager.Assert( this.ClientState == EClientState.Disconnected, "MY ERROR: connect when state is {0}", this.ClientState );
				if ( IsDestroyed )
					throw new Exception( "MY ERROR: cannot Connect this network service since it has been destroyed already." );

				if ( this.ClientState != EClientState.Disconnected )
				{
					ExceptionManager.ProcessException( new Exception( "MY ERROR: cannot Connect this network service since it's status=" + this.ClientState.ToString() ) );
					return;
				}

				_connectKey = key;
				_connectValue = value;

				// With keepSession false the next authentication starts without a session ID.
				if ( !keepSession )
					_lastSessionID = null;

				LogManager.LogDebug( "Connect to game server at <color=yellow>{0}</color> for processID={1}", this.ServerAddress, this.ProcessID );
				// Set before the engine call so OnConnected, which asserts Connecting, sees the
				// right state if the engine raises it immediately.
				this.ClientState = EClientState.Connecting;
				this.NetworkEngine.Connect( this.ServerAddress, AppID );
			}
			catch ( Exception e )
			{
				// A failed connect goes through OnDisconnected, which sets Disconnected, raises
				// the DISCONNECTED error and rebuilds the engine, while queued commands stay in
				// place.
				ExceptionManager.ProcessException( e, LOG_SUB_LEVEL_NETWORK );
				this.OnDisconnected();
			}
		}


		/// <summary>
		/// Drops the connection by discarding the current engine and building a fresh one; no error
		/// signal is raised here.
		/// </summary>
		public virtual void Disconnect()
		{
			this.SetupNetworkEngine();
		}


		/// <summary>
		/// Public entry point: draws the next sequence and allows queuing, returning that sequence
		/// or Int32.MinValue on failure.
		/// </summary>
		public virtual int SendCommand( CommandBase command )
		{
			if ( IsDestroyed )
				throw new Exception( "MY ERROR: cannot SendCommand this network service since it has been destroyed already." );

			return this.SendCommand( command, this.GetClientSequence() );
		}


		/// <summary>
		/// Returns the sequence when the command was sent or queued, and Int32.MinValue for a null
		/// command, a failed send, an exception, or a command that could not be queued when
		/// canQueue is false.
		/// </summary>
		protected virtual int SendCommand( CommandBase command, int seq, bool canQueue = true )
		{
			try
			{
				if ( command == null )
					return Int32.MinValue;

				// && binds tighter than ||: the command is held unless the engine exists and the
				// state is Connected, or the state is Authenticating and the command is the
				// authentication command.
				if ( this.NetworkEngine == null || this.ClientState != EClientState.Connected && ( this.ClientState != EClientState.Authenticating || command.CommandCode != this._authenticationOpCode ) )
				{
					// SendQueuedOperations passes false so a command that still cannot go out is
					// dropped with an error rather than re-queued.
					if ( !canQueue )
					{
						LogManager.LogError( "MY ERROR: cannot queue command <color=yellow><b>{0}</b></color> in processID={1}, networkService={4} with seq={2}, data={3}", command.GetName(), this.ProcessID, seq, command, this.GetServiceIDDebug() );
						return Int32.MinValue;
					}

					if ( String.IsNullOrEmpty( command.GetName() ) )
						LogManager.LogDebug( "queued command in processID={0}, networkService={3} for seq={1}, data={2}", this.ProcessID, seq, command, this.GetServiceIDDebug() );
					else
						LogManager.LogDebug( "queued command <color=yellow><b>{0}</b></color> in processID={1}, networkService={4} with seq={2}, data={3}", command.GetName(), this.ProcessID, seq, command, this.GetServiceIDDebug() );

					// The sequence is fixed at queue time, so a command flushed later keeps the
					// number already returned to its caller.
					this._queuedOperations.Enqueue( new CommandInfo( command, seq ) );
					// Listeners learn that a command is waiting; it is sent only after a later
					// successful authentication.
					SignalManager.GetSignal<ServerCommandQueuedSignalArgs>().DispatchFromSource( this );
					return seq;
				}

				if ( String.IsNullOrEmpty( command.GetName() ) )
					LogManager.LogDebug( "send operation in processID={0}, networkService={3} for seq={1}, data={2}", this.ProcessID, seq, command, this.GetServiceIDDebug() );
				else
					LogManager.LogDebug( "send <color=yellow><b>{0}</b></color> in processID={1}, networkService={4} with seq={2}, data={3}", command.GetName(), this.ProcessID, seq, command, this.GetServiceIDDebug() );

				// The sequence, security code, auto flag and server time are written into the
				// command just before sending, so queued commands carry values from when they are
				// sent.
				command[ NetworkConstants.OP_PARAM_CLIENT_SEQUENCE ] = seq;
				// Hashes the sequence plus command code with the secret key; for seq 20001 and
				// code 4 the hashed value is 20005.
				command[ NetworkConstants.OP_PARAM_SECURITY_CODE ] = this.GenerateHash( seq + command.CommandCode, this._secretKey );
				command[NetworkConstants.OP_PARAM_AUTO_FLAG] = command.AutoFlag.ToByte();
				command[NetworkConstants.OP_PARAM_SERVER_TIME_AT_CLIENT] = NetworkEngine.GetServerTime();
				LogManager.LogDebug( "sending..." );
				// A false return from the engine is reported as Int32.MinValue, the same as an
				// exception.
				if ( !this.NetworkEngine.SendCommand( command.CommandCode, command.Params, command.Reliable, command.Channel, command.Encrypted ) )
					return Int32.MinValue;

				LogManager.LogDebug( "waiting for response..." );
				return seq;
			}
			catch ( Exception e )
			{ ExceptionManager.ProcessException( e ); return Int32.MinValue; }
		}


		#region >------------ RAISE EVENT ------------<

		/// <summary>
		/// Listeners are registered with this service as their source so Destroy can remove them
		/// all at once.
		/// </summary>
		internal void AddServerSignalHandler<T>( System.Action<T[]> callback ) 
		{
			if ( IsDestroyed )
				throw new Exception( "MY ERROR: cannot AddServerSignalHandler this network service since it has been destroyed already." );

			SignalManager.GetSignal<T>().AddListenerFromSource( this, callback );
		}


		internal void RemoveServerSignalHandler<T>( System.Action<T[]> callback ) 
		{
			if ( IsDestroyed )
				throw new Exception ( "MY ERROR: cannot RemoveServerSignalHandler this network service since it has been destroyed already." );

			SignalManager.GetSignal<T>().RemoveListenerFromSource( this, callback );
		}

		#endregion


		#region >------------ LISTENING EVENT ------------<


		/// <summary>
		/// Engine callback: moves Connecting to Authenticating and starts authentication at once.
		/// </summary>
		private void OnConnected()
        {
			try
			{
				LogManager.LogDebug ( "Connected to gameserver in processID={0}, networkService={1}.", this.ProcessID, GetServiceIDDebug() );
				DebugManager.Assert( this.ClientState == EClientState.Connecting, "MYERROR: OnConnected() when client state={0}", this.ClientState );
				
				LogManager.LogDebug( "Authenticating in processID={0}...", this.ProcessID );
				// Must precede Authenticate, which asserts Authenticating and lets only the
				// authentication command pass SendCommand in this state.
				this.ClientState = EClientState.Authenticating;
				Authenticate();
				this.OnDisconnected_nCountRetryReConnect = 1;
			}
			catch ( Exception e )
			{ ExceptionManager.ProcessException( e ); }
		}


		/// <summary>
		/// Stores the key and session, switches to Connected, then flushes the queue before
		/// announcing ServerConnectedSignalArgs, so queued commands go out before listeners react.
		/// </summary>
		private void OnAuthenticated( int secretKey, string sessionID )
		{
			try
			{
				LogManager.LogDebug( "Authenticated successfully in processID={0}, networkService={1}", this.ProcessID, GetServiceIDDebug() );
				_secretKey = secretKey;
				_lastSessionID = sessionID;

				DebugManager.Assert( this.ClientState == EClientState.Authenticating, "MYERROR: OnAuthenticated() when client state={0}", this.ClientState );
				this.ClientState = EClientState.Connected;

				// Runs after the state is Connected so SendCommand sends each queued command
				// instead of queueing it again.
				this.SendQueuedOperations();
				SignalManager.GetSignal<ServerConnectedSignalArgs>().DispatchFromSource( this );
			}
			catch ( Exception e )
			{ ExceptionManager.ProcessException( e ); }
		}


		/// <summary>
		/// Handles every failure path: the error is dispatched to listeners and the engine is
		/// rebuilt, so the next Connect starts on a fresh engine.
		/// </summary>
		private void OnError( EServerError error, Object objParam )
		{
			if ( IsDestroyed )
				throw new Exception ( string.Format( "MY ERROR: cannot OnError {0} this network service {1} since it has been destroyed already.", error, GetServiceIDDebug() ) );

			// Only DISCONNECTED keeps the queue, so commands survive a dropped connection but are
			// discarded on authentication and other errors.
			if ( error != EServerError.DISCONNECTED )
				this.ClearOperationQueue();

			SignalManager.GetSignal<ServerErrorSignalArgs>().DispatchFromSource( this, args: new ServerErrorSignalArgs { Error = error, ObjParam = objParam } );
			this.SetupNetworkEngine();
		}


		/// <summary>
		/// Also called directly from Connect's catch and for the 2115/2120 authentication results,
		/// not only from the engine event.
		/// </summary>
		private void OnDisconnected()
		{
			if ( IsDestroyed )
				throw new Exception( string.Format( "MY ERROR: cannot OnDisconnected this network service {0} since it has been destroyed already.", GetServiceIDDebug() ) );

			ClientState = EClientState.Disconnected;
			OnError( EServerError.DISCONNECTED, ServerAddress );
		}


		/// <summary>
		/// May run on the engine's thread; it only wraps the data and hands it to the processor,
		/// and after Destroy the processor is null so the data is dropped.
		/// </summary>
		private void OnNetworkDataReceived( ECommandCategory category, short commandCode, int clientSequence, string resultCode, IDictionary<short, object> data )
		{
			LogManager.LogDebug( "Network data received for networkService of processID={0}, networkService={1}: category={2}, commandCode={3}, clientSequence={4}, resultCode={5}, data={6}",
				this.ProcessID, GetServiceIDDebug(), category, commandCode, clientSequence, resultCode, data );

			if ( this._processorDataReceived != null )
				this._processorDataReceived.Put( new NetworkEngineReceivedData()
				{
					CommandCategory = category,
					CommandCode = commandCode,
					CommandClientSequence = clientSequence,
					ResultCode = resultCode,
					Parameters = data
				} );
		}


		private void OnCommandResponsed( short commandCode, int clientSequence, bool success, IDictionary<short, object> originalParams )
		{
			LogManager.LogDebug( "Command responsed for networkService of processID={0}, networkService={1}: commandCode={2}, clientSequence={3}, success={4}, originalParams={5}", ProcessID, GetServiceIDDebug(), commandCode, clientSequence, success, originalParams );

			// Same hand-off as OnNetworkDataReceived, so send results and received data are
			// processed in one ordered stream.
			if ( _processorDataReceived != null )
				_processorDataReceived.Put( new NetworkEngineCommandResponse()
				{
					CommandCode = commandCode,
					CommandClientSequence = clientSequence,
					IsSuccess = success,
					Parameters = originalParams
				} );
		}

		#endregion


		#region >------------ PRIVATE METHOD ------------<

		/// <summary>
		/// Fetches the transfer key from the engine and completes authentication locally through
		/// OnAuthenticated, returning 0, or Int32.MinValue after raising AUTHENTICATE_ERROR.
		/// </summary>
		private int Authenticate()
		{
			try
			{
				DebugManager.Assert( ClientState == EClientState.Authenticating );
				LogManager.LogDebug( "send authenticate command in processID={0} for code={1} with sessionID={2}...", ProcessID, _authenticationOpCode, _lastSessionID );
		
				int secretKey = _networkEngine.GetTransferDataKey();
				string sessionID = "MyWaitLogin";

				OnAuthenticated( secretKey,sessionID );
				
				return 0;
			}
			catch ( Exception e )
			{ ExceptionManager.ProcessException( e ); OnError( EServerError.AUTHENTICATE_ERROR, ServerAddress ); return Int32.MinValue; }
		}

		/// <summary>
		/// Skips work when the token is cancelled or the service is destroyed; otherwise it
		/// reconnects with the stored credentials and keepSession false, so the old session is not
		/// kept.
		/// </summary>
		private void Reconnect( MyCancellationToken token )
		{
			try
			{
				if ( token != null && token.IsCancellationRequested )
					return;

				if ( IsDestroyed )
					return;

				LogManager.LogDebugHighlight( "Auto Reconnect for processID={0}...", this.ProcessID );
				Connect(_connectKey, _connectValue, false);
			}
			catch ( Exception e )			
			{ ExceptionManager.ProcessException( e ); }
		}

		/// <summary>
		/// Builds a new engine for ProcessID and _id and wires its four events here, so every
		/// rebuild gets the same handlers.
		/// </summary>
		private void SetupNetworkEngine()
		{
			if ( _networkEngine != null )
				CleanNetworkEngine();

			_networkEngine = CreateNetworkEngine( ProcessID, _id );
			_networkEngine.OnConnected += OnConnected;
			_networkEngine.OnDisconnected += OnDisconnected;
			_networkEngine.OnSent += OnCommandResponsed;
			_networkEngine.OnReceived += OnNetworkDataReceived;
		}

		/// <summary>
		/// Handlers are detached before Destroy so the discarded engine no longer reaches this
		/// service.
		/// </summary>
		private void CleanNetworkEngine()
		{
			if ( _networkEngine == null )
				return;

			_networkEngine.OnConnected -= OnConnected;
			_networkEngine.OnDisconnected -= OnDisconnected;
			_networkEngine.OnSent -= OnCommandResponsed;
			_networkEngine.OnReceived -= OnNetworkDataReceived;
			_networkEngine.Destroy();
			_networkEngine = null;
		}

		private void ClearOperationQueue()
		{
			this._queuedOperations.TryClear();
		}

		/// <summary>
		/// Loops until the queue reports empty; each item is sent with canQueue false, so a command
		/// that fails is logged and dropped rather than looping back.
		/// </summary>
		private void SendQueuedOperations()
		{
			try
			{
				LogManager.LogDebug( "send queuedOperations in processID={0} with total={1}", this.ProcessID, this._queuedOperations.Count );

				while ( this._queuedOperations.Count > 0 )
				{
					CommandInfo info = null;

					if ( this._queuedOperations.TryDequeue( out info ) )
                        if ( info != null )
							SendCommand( info.Command, info.Sequence, false );
				}
			}
			catch ( Exception e )
			{ ExceptionManager.ProcessException( e ); }
		}

		
		/// <summary>
		/// Interlocked keeps sequences distinct when several threads send at once.
		/// </summary>
		private int GetClientSequence()
		{
			return Interlocked.Increment( ref this._clientSequence );
		}


		private string GetServiceIDDebug()
		{
			return this._id;
		}

		/// <summary>
		/// Splits value and key into 16-bit halves and multiplies two 15-bit masked sums; + binds
		/// tighter than &amp;, so each factor is (12345 + parts) &amp; 32767.
		/// </summary>
		private int GenerateHash( int value, int key )
		{
			int hiValue = value >> 16;
			int loValue = value & 0xFFFF;

			int hiKey = key >> 16;
			int loKey = key & 0xFFFF;

			// For value 20005 and key 131075: hiValue 0, loValue 20005, hiKey 2, loKey 3, giving
			// 12348 * 32352 = 399482496; neither factor exceeds 32767, so the product stays within
			// int.
			return ( 12345 + hiValue + loKey & 32767 ) * ( 12345 + loValue + hiKey & 32767 );
       }


		/**
		* This function is called when a message arrives and when a request is sent
		* @param obj : is the obj send by OnNetworkDataReceived or by OnCommandResponsed
		**/
		private void ProcessDataReceived( object obj )
		{
			// Anything other than the two wrapper types throws NotImplementedException on the
			// processor.
			if ( obj is NetworkEngineCommandResponse )
				this.ProcessCommandResponsed( obj as NetworkEngineCommandResponse );
			else if ( obj is NetworkEngineReceivedData )
				this.ProcessEventReceived( obj as NetworkEngineReceivedData );
			else
				throw new NotImplementedException();
		}

		/**
		* This function is called when the network engine reports a sent command
		* @param commandResponse : is the response send by OnCommandResponsed
		**/
		private void ProcessCommandResponsed( NetworkEngineCommandResponse commandResponse )
		{
			try
			{
				if ( commandResponse != null && commandResponse.IsSuccess == false )
					LogManager.LogDebug( LogManager.EColor.Teal, "ProcessCommandResponsed in processID={0}, networkService={2} with response={1}", ProcessID, commandResponse, GetServiceIDDebug() );
				else
					LogManager.LogDebug( "ProcessCommandResponsed in processID={0}, networkService={2} with response={1}", ProcessID, commandResponse, GetServiceIDDebug() );

				LogManager.LogDebug( "ProcessCommandResponsed in thread #{0}", Thread.CurrentThread.ManagedThreadId );

				if ( commandResponse == null ) return;
				// Authentication send results are consumed here: only a failure raises
				// AUTHENTICATE_ERROR, and success is left to the response handled in
				// ProcessEventReceived.
				if ( commandResponse.CommandCode == this._authenticationOpCode )
				{
					if ( !commandResponse.IsSuccess )
						OnError( EServerError.AUTHENTICATE_ERROR, ServerAddress );
					return;
				}

				// Every other send result reaches listeners with its code, sequence and original
				// parameters.
				SignalManager.GetSignal<ServerCommandResponseSignalArgs>().DispatchFromSource( this, args : new ServerCommandResponseSignalArgs
				{
					CommandCode = commandResponse.CommandCode,
					CommandClientSequence = commandResponse.CommandClientSequence,
					IsSuccess = commandResponse.IsSuccess,
					Parameters = commandResponse.Parameters
				} );
			}
			catch ( Exception e )
			{ ExceptionManager.ProcessException( e ); }
		}

		/**
		* Process data when OnNetworkDataReceived is called.
		* @param data : is the data when OnNetworkDataReceived is called
		**/
		private void ProcessEventReceived( NetworkEngineReceivedData data )
		{
			try
			{
				if ( data != null && data.CommandCategory == ECommandCategory.COMMAND_RESPONSE && !data.IsSuccess() )
					LogManager.LogDebug( "<color=red>ProcessDataReceived</color> in processID={0}, networkService={1} with data={1}", ProcessID, data, GetServiceIDDebug() );
				else
					LogManager.LogDebug( "ProcessDataReceived in processID={0}, networkService={1} with data={1}", ProcessID, data, GetServiceIDDebug() );

				LogManager.LogDebug( "ProcessDataReceived in thread #{0}", Thread.CurrentThread.ManagedThreadId );

				// Items without parameters are ignored, including authentication responses, so
				// they never change the state.
				if ( data == null || data.Parameters == null )
					return;

				if ( data.CommandCategory == ECommandCategory.COMMAND_RESPONSE && data.CommandCode == _authenticationOpCode )
				{
					// On success the secret key is read at RESPONSE_START_CUSTOM_INDEX and the
					// session ID at the next index, defaulting to int.MinValue and null.
					if ( data.IsSuccess() )
						this.OnAuthenticated( data.Parameters.GetInt32( NetworkConstants.RESPONSE_START_CUSTOM_INDEX, int.MinValue ), data.Parameters.GetString( (short)( NetworkConstants.RESPONSE_START_CUSTOM_INDEX + 1 ), null ) );
					else if ( data.ResultCode == PrcCmd_2115_AuthConnect_SessionNotExist || data.ResultCode == PrcCmd_2120_AuthConnect_DeviceIPChanged )
					{
						if ( data.ResultCode == PrcCmd_2115_AuthConnect_SessionNotExist )
							LogManager.LogDebug( "sessionID is not existed any more. Re-authenticate now for processID={0}...", ProcessID );
						else
							LogManager.LogDebug( "sessionID is invalid. Re-authenticate now for processID={0}...", ProcessID );

						// The session is cleared so the next login does not reuse it;
						// OnDisconnected keeps the queue, unlike the branch below.
						this._lastSessionID = null;
						OnDisconnected();
					}
					else
					{
						// Other authentication failures clear the session and raise
						// AUTHENTICATE_ERROR, which also clears the queue.
						this._lastSessionID = null;
						OnError( EServerError.AUTHENTICATE_ERROR, ServerAddress );
					}
				}
				else if ( data.CommandCategory == ECommandCategory.COMMAND_RESPONSE )
				{
					// Non-authentication responses go to listeners; realtime updates go to
					// SubscriptionManager, and control messages carry the byte at
					// RESPONSE_START_CUSTOM_INDEX, or 255 when absent.
					SignalManager.GetSignal<ServerEventResponseSignalArgs>().DispatchFromSource( this, args : new ServerEventResponseSignalArgs
					{
						CommandCategory = data.CommandCategory,
						CommandCode = data.CommandCode,
						CommandClientSequence = data.CommandClientSequence,
						ResultCode = data.ResultCode,
						Parameters = data.Parameters
					} );
				}
				else if ( data.CommandCategory == ECommandCategory.REALTIME_UPDATE )
					this.SubscriptionManager.Update( data.Parameters );
				else if ( data.CommandCategory == ECommandCategory.SERVER_CONTROL )
					SignalManager.GetSignal<ServerControlSignalArgs>().DispatchFromSource( this, args : new ServerControlSignalArgs( data.Parameters.GetByte( NetworkConstants.RESPONSE_START_CUSTOM_INDEX, (byte)255 ), data.Parameters ) );
				else
					DebugManager.Error( "Unknown server command category {0}", data.CommandCategory );
			}
			catch ( Exception e )
			{ ExceptionManager.ProcessException( e ); }
		}

		#endregion


		#region >------------ INNER CLASSES ------------<


		/// <summary>
		/// Pairs a queued command with the sequence already returned to its caller.
		/// </summary>
		private class CommandInfo
		{
			public readonly CommandBase Command;
			public readonly int Sequence;

			public CommandInfo( CommandBase cmd, int seq )
			{
				this.Command = cmd;
				this.Sequence = seq;
			}
		}


		/// <summary>
		/// Tracks how many retries have been made and maps that count to a delay from a fixed
		/// table.
		/// </summary>
		private class RetryExponentialBackoff
		{
			private const int MAX_RETRY_RECONNECT = 8;

			private int _retries = 0;

			private int[] _time = new int[] {
				75, 150, 250, 500, 1000, 1500, 2000, 3000, 4000, 5000
			};

			public void Reset()
			{
				this._retries = 0;
			}

			/// <summary>
			/// The comparison uses the count before increment, so the first nine calls return true;
			/// on the tenth, with no queued command it returns true, otherwise it resets the count
			/// and returns false.
			/// </summary>
			public bool Retry( bool hasQueuedCommand )
			{
				if ( _retries++ > MAX_RETRY_RECONNECT )
                {
					if ( !hasQueuedCommand )
						return true;

					Reset(); // infinitive retry if there is queued command
					return false;
				}

				return true;
			}

			public double GetRemainTime()
			{
				// The count indexes the table directly: after three Retry calls it gives 500, and
				// from ten on it stays at the last value, 5000.
				return ( _retries >= _time.Length ) ? _time[ _time.Length - 1 ] : _time[ _retries ];
			}
		}

		#endregion
	}
}
