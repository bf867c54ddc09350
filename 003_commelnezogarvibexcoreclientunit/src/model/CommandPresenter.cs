/*
 * Presenter base that, on InitAwake, builds network managers for two process IDs: a core one and
 * an ext one, the latter also wrapped in an ExtManager. Configuration comes from properties given
 * defaults in the constructor (core 0, ext 1, multithreaded, core and ext enabled, chat disabled)
 * and from protected option flags. Because InitAwake reads these values, subclasses need them set
 * before the view's Awake triggers it. Destroy tears down the core manager, then the ext manager,
 * then the ExtManager, optionally destroying each process's service right after its manager, and
 * finally calls the base Destroy.
 */
using com.melnezo.garvibex.core.client.network;
using System;
using com.melnezo.garvibex.core.share;

using com.melnezo.garvibex.core.client.unity.network;
using com.melnezo.garvibex.core.client;
using System.Threading;

namespace com.melnezo.garvibex.core.client.unity.model
{
    public abstract class CommandPresenter<V> : BasePresenter<V>, ICommandPresenter where V : ICommandView
    {
        private AbstractNetworkManager _coreNetworkManager = null;
        private AbstractNetworkManager _extNetworkManager = null;
        private ExtManager _extManager = null;

        protected bool _showMessageWhenNetworkError = true;
        /// <summary>
        /// When true, InitAwake disconnects any service already registered for CoreProcessID before
        /// creating a new manager; the ext flag below does the same for ExtProcessID.
        /// </summary>
        protected bool _optionDisconnectCoreNetwork = false;
        protected bool _optionDisconnectExtNetwork = false;
        /// <summary>
        /// When true, Destroy also destroys the services registered for both process IDs, not just
        /// the managers.
        /// </summary>
        protected bool _optionKillConnectionWhenDestroy = false;

        public CommandPresenter():base()
        {
            CoreProcessID = 0;
            ExtProcessID = 1;
            IsMultiThreadModel = true;
            IsUseCoreNetwork = true;
            IsUseExtNetwork = true;
            IsUseChatNetwork = false;

            CoreNetworkPriority = ThreadPriority.Normal;
            ExtNetworkPriority = ThreadPriority.Normal;
        }

    #region interface
        public override void InitAwake(Object sceneData)
        {
            try
            {
                base.InitAwake(sceneData);
                LogManager.LogDebug("init {0} in processID={1} and IsMultiThreadModel={2}", GetType().Name, CoreProcessID, IsMultiThreadModel );

                // init core network and connection first
                if (IsUseCoreNetwork)
                {
                    // Any manager left from an earlier InitAwake is destroyed first. The inner
                    // catch lets creation of the new manager continue even if that destroy throws.
                    try
                    {
                        if (_coreNetworkManager != null)
                            _coreNetworkManager.Destroy();
                    }
                    catch (Exception e) {
                        ExceptionManager.ProcessException(e);
                    }

                    // The ?. skips the call when the lookup returns no service for that process
                    // ID.
                    if(_optionDisconnectCoreNetwork )
                        AbstractNetworkService.GetNetworkServiceByProcessID(CoreProcessID)?.Disconnect();

                    // The manager is built from the current ID, threading model and priority, so
                    // changing these properties later has no effect until InitAwake runs again.
                    _coreNetworkManager = new NetworkManager(CoreProcessID, IsMultiThreadModel, CoreNetworkPriority);
                    _coreNetworkManager.Name = string.Format("CoreNetwork in {0}", GetType().Name);
                    _coreNetworkManager.Init();
                }

                // init ext network with participated in CoreConnection sharing.
                if (IsUseExtNetwork )
                {
                    try
                    {
                        if( _extNetworkManager != null)
                            _extNetworkManager.Destroy();
                    }
                    catch (Exception e)
                    {
                        ExceptionManager.ProcessException(e);
                    }

                    if (_optionDisconnectExtNetwork)
                        AbstractNetworkService.GetNetworkServiceByProcessID(ExtProcessID)?.Disconnect();

                    _extNetworkManager = new NetworkManager(ExtProcessID, IsMultiThreadModel, ExtNetworkPriority);
                    _extNetworkManager.Name = string.Format("ExtNetwork in {0}", GetType().Name);
                    _extNetworkManager.Init();
                    // ExtManager always wraps the ext manager created just above.
                    _extManager = new ExtManager(_extNetworkManager);

                }

                if (IsUseChatNetwork)
                {
                }

            }catch(Exception e)
            {
                ExceptionManager.ProcessException(e);
            }
        }

        public override void Destroy()
        {
            try
            {
                if (_coreNetworkManager != null)
                    _coreNetworkManager.Destroy();
                _coreNetworkManager = null;

                if (_optionKillConnectionWhenDestroy)
                    AbstractNetworkService.GetNetworkServiceByProcessID(CoreProcessID)?.Destroy();

                if (_extNetworkManager != null)
                    _extNetworkManager.Destroy();
                _extNetworkManager = null;


                if (_optionKillConnectionWhenDestroy)
                    AbstractNetworkService.GetNetworkServiceByProcessID(ExtProcessID)?.Destroy();

                // Avoiding internal Destroy() call before normal presenter destroy to make sure there will not call anything from View from the presenter unexpectingly
                if (_extManager != null)
                    _extManager.Destroy();
                _extManager = null;

            }
            catch (Exception e)
            {
                ExceptionManager.ProcessException(e);
            }

            // Outside the try, so the base cleanup (view reset, task removal, IsDestroyed) still
            // happens if network teardown throws.
            base.Destroy();
        }

        #endregion interface

        #region define property
        public AbstractNetworkManager CoreNetwork
        {
            get
            {
                return _coreNetworkManager;
            }
        }
        public AbstractNetworkManager ExtNetwork
        {
            get
            {
                return _extNetworkManager;
            }
        }

        public ExtManager ExtManager{
            get
            {
                return _extManager;
            }
        }
        #endregion property

        #region Common properties

        /// <summary>
        /// Passed both to NetworkManager and to GetNetworkServiceByProcessID, so each manager and
        /// the disconnect or destroy options address the same service.
        /// </summary>
        public int CoreProcessID
        {
            get;
            set;
        }

        public int ExtProcessID
        {
            get;
            set;
        }

        public bool IsMultiThreadModel
        {
            get;
            set;
        }

        public bool IsUseCoreNetwork
        {
            get;
            set;
        }
        public bool IsUseExtNetwork
        {
            get;
            set;
        }
        public bool IsUseChatNetwork
        {
            get;
            set;
        }

        #endregion Common properties

        #region Optional properties
        /// <summary>
        /// Thread priorities handed to the network managers; being protected, only subclasses can
        /// change them, and only before InitAwake.
        /// </summary>
        protected ThreadPriority CoreNetworkPriority
        {
            get;
            set;
        }

        protected ThreadPriority ExtNetworkPriority
        {
            get;
            set;
        }
        #endregion Optional properties

        #region custom properties
        /// <summary>
        /// Use this to sync client server time for every requests.
        /// </summary>
        protected virtual DateTime? CoreServerTime
        {
            get
            {
                // Reading this when the core network is off, before InitAwake or after Destroy,
                // dereferences a null manager and throws.
                return _coreNetworkManager.ServerTime;
            }
        }

        #endregion custom properties
    }
}
