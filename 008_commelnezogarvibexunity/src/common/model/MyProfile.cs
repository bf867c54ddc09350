/*
 * Keeps one player profile per integer ID in a static registry guarded by a lock, together with
 * the network managers and subscriptions that feed its values. Init creates a core NetworkManager
 * plus public-info and public-assets subscriptions for an account, first tearing down any it
 * already holds; the second Init adds an ext manager. The chip, match, level and other read-only
 * properties read through PublicUser, so they need Init to have run. Destroy(id) and DestroyAll
 * release an instance's subscriptions and managers and drop it from the registry.
 */
using System;
using System.Collections.Generic;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.unity.model;
using com.melnezo.garvibex.core.client.unity.network;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common.data;

namespace com.melnezo.garvibex.unity.common.model
{
    public class MyProfile
    {
        /// <summary>
        /// Profiles by ID. Every access goes through _lockMyProfiles.
        /// </summary>
        private static readonly Dictionary<int, MyProfile> _myProfiles = new Dictionary<int, MyProfile>();
        private static readonly object _lockMyProfiles = new object();

        #region Public Properties

        private UserPublicInfoSubscription _publicUser;
        /// <summary>
        /// Guards _publicUser, which Init and Destroy replace while readers go through PublicUser.
        /// </summary>
        private readonly object _objLockPublicUser = new object();
        public static MyProfile Get(int id = 0)
        {
            lock (_lockMyProfiles)
            {
                // An unknown ID returns null; the default ID is 0.
                return _myProfiles.ContainsKey(id) ? _myProfiles[id] : null;
            }
        }

        public static MyProfile Set(int id, MyProfile myProfile)
        {
            lock (_lockMyProfiles)
            {
                // Overwrites any existing entry without destroying it, so tearing down the old one
                // is left to the caller.
                _myProfiles[id] = myProfile;
            }

            return myProfile;
        }

        public static MyProfile Destroy(int id)
        {
            // The instance is destroyed outside the registry lock and its entry removed
            // afterwards. Returns the destroyed instance, or null when none was registered; the
            // key is removed either way.
            var ret = Get(id);
            if (ret != null)
            {
                ret.Destroy();
            }
            lock (_lockMyProfiles)
            {
                _myProfiles.Remove(id);
            }
            return ret;
        }

        public static void DestroyAll()
        {
            lock (_lockMyProfiles)
            {
                // Unlike Destroy(id), each instance here is destroyed while the registry lock is
                // held.
                foreach (var v in _myProfiles.Values)
                {
                    v.Destroy();
                }
                _myProfiles.Clear();
            }
        }

        public string MyAccountCode { get; private set; }

        public string MyAccountName { get; private set; }

        public string MyFeedChannel { get; private set; }

        public AbstractNetworkManager CoreNetworkManager { get; private set; }

        public ExtManager ExtManager { get; private set; }

        public UserPublicInfoSubscription PublicUser
        {
            get
            {
                lock (_objLockPublicUser)
                {
                    return _publicUser;
                }
            }
        }

        public UserPublicAssetsSubscription PublicAssets { get; private set; }

        #endregion

        #region Contructors, Destructor and Init

        public MyProfile()
        {
        }
        public MyProfile Init(string accountCode, string accountName, int coreProcessID, bool isMultiThreadModel, bool bIsNeedSendMsgToServer)
        {
            try
            {
                MyAccountCode = accountCode;
                MyAccountName = accountName;
                // The feed channel is simply the account code.
                MyFeedChannel = accountCode;

                //Core network
                if (CoreNetworkManager != null && !CoreNetworkManager.IsDestroyed)
                {
                    // A manager that is already destroyed is not destroyed again.
                    CoreNetworkManager.Destroy();
                }
                CoreNetworkManager = new NetworkManager(coreProcessID, isMultiThreadModel, System.Threading.ThreadPriority.Normal);
                CoreNetworkManager.Init();

                lock (_objLockPublicUser)
                {
                    if (_publicUser != null)
                    {
                        // The old subscription is unsubscribed and replaced under the same lock
                        // that PublicUser reads, so a reader sees either the old or the new
                        // instance.
                        _publicUser.Unsubscribe();
                    }
                    _publicUser = new UserPublicInfoSubscription(CoreNetworkManager, accountCode);
                    _publicUser.Subscribe(bIsNeedSendMsgToServer);
                }

                // Works on a local copy and publishes PublicAssets only after Subscribe. During
                // the swap the property is null rather than a half-set instance.
                var tmpPublicAssets = PublicAssets;
                if (tmpPublicAssets != null)
                {
                    tmpPublicAssets.StopMonitor();
                    tmpPublicAssets.Unsubscribe();
                    PublicAssets = null;
                }
                tmpPublicAssets = new UserPublicAssetsSubscription(CoreNetworkManager, accountCode);
                tmpPublicAssets.Subscribe(bIsNeedSendMsgToServer);
                PublicAssets = tmpPublicAssets;
                PublicAssets.StartMonitor();

            }
            catch (Exception ex)
            {
                // Exceptions are logged and this is still returned, so a profile can come back
                // with only some of its parts set.
                ExceptionManager.ProcessException(ex);
            }

            return this;
        }

        /// <summary>
        /// Unlike the core Init, exceptions here reach the caller.
        /// </summary>
        public MyProfile Init(int extProcessID, bool isMultiThreadModel)
        {
            //Ext process
            if (ExtManager != null)
            {
                ExtManager.Destroy();
            }
            var tmpEx = new NetworkManager(extProcessID, isMultiThreadModel, System.Threading.ThreadPriority.Normal);
            tmpEx.Init();
            ExtManager = new ExtManager(tmpEx);

            return this;
        }

        #endregion

        #region Public Properties

        public long MyAvailableChip
        {
            get
            {
                // These getters read from PublicUser, which is null before Init and after Destroy.
                return PublicUser.GetValueInt64(UserPublicInfoSubscription.CHIP_AVAILABLE);
            }
        }

        public long MyTotalChip
        {
            get
            {
                return PublicUser.GetValueInt64(UserPublicInfoSubscription.CHIP_CURRENT);
            }
        }

        public long MyMatchCount
        {
            get
            {
                return PublicUser.GetValueInt64(UserPublicInfoSubscription.MATCH_COUNT);
            }
        }

        public long MyMatchWin
        {
            get
            {
                return PublicUser.GetValueInt64(UserPublicInfoSubscription.MATCH_WIN_COUNT);
            }
        }

        public DateTime MyTimeBonus
        {
            get
            {
                return PublicUser.GetValueObject<DateTime>(UserPublicInfoSubscription.ACCOUNT_TIME_BONUS, default(DateTime));
            }
        }

        public long MyLevel
        {
            // Level is read as a 32-bit value and widened to long.
            get { return PublicUser.GetValueInt32(UserPublicInfoSubscription.LP_LEVEL); }
        }
        public long MyMaxBlood
        {
            get { return PublicUser.GetValueInt64(UserPublicInfoSubscription.LP_VAL_MAX); }
        }

        public long MyEXP
        {
            get { return PublicUser.GetValueInt64(UserPublicInfoSubscription.EXP_VAL); }
        }

        public long MyAvatar
        {
            get { return PublicUser.GetValueInt64(UserPublicInfoSubscription.ACCOUNT_AVATAR_DEFAULT_ID); }
        }
        

        #endregion
        public bool IsBot()
        {
            return false;
        }

        public bool IsSpecialAccount()
        {
            if (string.IsNullOrEmpty(MyAccountCode))
            {
                return false;
            }
            // Special accounts are those whose code starts with "H", so "H12" counts. A null or
            // empty code never does.
            return MyAccountCode.StartsWith("H");
        }

        #region Profile info
        public bool IsUpdatedPhoneContact { get; set; }
        public bool IsUpdatedMailContact { get; set; }
        public bool IsUpdatedLocation { get; set; }
        public float LocationLatitude { get; set; }
        public float LocationLongitude { get; set; }
        #endregion

        #region Destructor and Private Methods

        protected void Destroy()
        {
            try
            {
                // The inner try lets the network managers below be torn down even if unsubscribing
                // throws.
                try
                {
                    MyAccountCode = null;
                    MyAccountName = null;
                    MyFeedChannel = null;
                    IsUpdatedPhoneContact = false;
                    IsUpdatedLocation = false;
                    LocationLatitude = 0;
                    LocationLongitude = 0;
                    // Unsubcribe the last one
                    lock(_objLockPublicUser)
                    { 
                        if (_publicUser != null)
                        {
                            _publicUser.Unsubscribe();
                        }
                        _publicUser = null;
                    }

                    if (PublicAssets != null)
                    {
                        PublicAssets.StopMonitor();
                        PublicAssets.Unsubscribe();
                    }
                }
                catch (Exception ex)
                {
                    ExceptionManager.ProcessException(ex);
                }
                // Set to null outside the inner try, so PublicAssets is cleared even after a
                // failed unsubscribe.
                PublicAssets = null;

                if (CoreNetworkManager != null)
                {
                    CoreNetworkManager.Destroy();
                }

                CoreNetworkManager = null;
                if (ExtManager != null)
                {
                    ExtManager.Destroy();
                }
                ExtManager = null;
            }
            catch (Exception ex)
            {
                ExceptionManager.ProcessException(ex);
            }
        }

        #endregion
    }
}
