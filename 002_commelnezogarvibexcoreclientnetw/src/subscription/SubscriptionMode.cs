namespace com.melnezo.garvibex.core.client.network.subscription
{
	/// <summary>
	/// Sent to the server as a single byte in subscribe, unsubscribe and sync commands, so values
	/// must stay within byte range.
	/// </summary>
	public enum SubscriptionMode : byte
    {
        /// <summary>
        /// each subscribed items will be sent to client via event channel which is determined by AppID
        /// </summary>
        MODE0 = 0x00,

        /// <summary>
        /// each subscribed items will be sent to client via channel C0 which is ordered one-to-one channel
        /// server event will fire via same channel too.
        /// USED FOR: graph data request, table data request
        /// </summary>
        MODE1,

        /// <summary>
        /// each subscribed items will be sent to client via channel C0 which is event channel
        /// server event will fire via channel Cx.
        /// </summary>
        MODE2,

        LISTENING_AND_POLLING,
    }
}
