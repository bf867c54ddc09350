using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.network.subscription;

namespace com.melnezo.garvibex.unity.common.data
{
    /// <summary>
    /// The table's own item, keyed by its table number ("LTGY.room.table"). A snapshot holds the
    /// actions of the running match so far, each later push only the actions that follow.
    /// </summary>
    public class PlayTableSubscription : Subscription
    {
        /// <summary>
        /// A list of actions; each action is a list: code, id, match number, caused seat, time,
        /// then the fields of that code (PolySubscriptionDataProcessor reads them).
        /// </summary>
        public const short TABLE_ACTIONS = 500;

        public PlayTableSubscription(AbstractNetworkManager networkManager, string tableNo)
            : base(networkManager, tableNo, SubscriptionMode.MODE1)
        {
        }
    }
}
