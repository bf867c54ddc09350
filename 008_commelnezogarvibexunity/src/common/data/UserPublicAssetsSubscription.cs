/*
 * The item code is the fixed prefix joined to the account code, which is also kept for the log
 * lines. StartMonitor and StopMonitor attach and detach one logging handler on
 * OnBatchedDataChanged, guarded by a flag.
 */
using System.Collections.Generic;
using System.Linq;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.network.subscription;
using com.melnezo.garvibex.core.share;

namespace com.melnezo.garvibex.unity.common.data
{
    /// <summary>
    /// The account's public assets, one item per account as UserPublicInfoSubscription is ("LASS"
    /// followed by the account code). While monitored, each change of its fields is logged.
    /// </summary>
    public class UserPublicAssetsSubscription : Subscription
    {
        public const string ITEM_CODE_PREFIX = "LASS";

        private bool _isMonitoring;

        public UserPublicAssetsSubscription(AbstractNetworkManager networkManager, string accountCode)
            : this(networkManager, accountCode, SubscriptionMode.LISTENING_AND_POLLING) { }

        /// <summary>
        /// An account code "A1" gives the item code "LASSA1".
        /// </summary>
        public UserPublicAssetsSubscription(AbstractNetworkManager networkManager, string accountCode, SubscriptionMode mode)
            : base(networkManager, ITEM_CODE_PREFIX + accountCode, mode)
        {
            this.AccountCode = accountCode;
        }

        public string AccountCode { get; private set; }

        public void StartMonitor()
        {
            // The flag keeps the handler attached at most once, so repeated starts do not log a
            // change twice, and a stop without a start removes nothing.
            if (_isMonitoring) return;
            _isMonitoring = true;
            this.OnBatchedDataChanged += OnAssetsChanged;
        }

        public void StopMonitor()
        {
            if (!_isMonitoring) return;
            _isMonitoring = false;
            this.OnBatchedDataChanged -= OnAssetsChanged;
        }

        /// <summary>
        /// Each key=value pair of the batch uses the ValuePair's own text, joined by commas.
        /// </summary>
        private void OnAssetsChanged(Subscription subMe, Dictionary<short, ValuePair> data, bool isInitialData)
        {
            LogManager.LogDebug("{0} assets of {1} changed: {2}", isInitialData ? "initial" : "new", AccountCode,
                string.Join(", ", data.Select(pair => pair.Key + "=" + pair.Value)));
        }
    }
}
