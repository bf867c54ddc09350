using System;

namespace com.melnezo.garvibex.core.client.network
{
    /// <summary>
    /// SubscriptionManager reacts only to DISCONNECTED, which marks every subscription as
    /// disconnected. Other errors leave subscriptions alone.
    /// </summary>
    public enum EServerError : Int32
    {
        /// <summary>
        /// can not connect server -- send SERVER_CONNECT_ERROR error.
        /// </summary>
        CONNECT_ERROR = 0x00,

        /// <summary>
        /// can connect server but wrong credential informations -- send SERVER_AUTHENTICATE_ERROR error.
        /// </summary>
        AUTHENTICATE_ERROR,

        /// <summary>
        /// when networkengine is disconnected -- send SERVER_DISCONNECTED_OUT_OF_RECONNECT error.
        /// </summary>
        DISCONNECTED,

        NEEDMANUALRECONNECT,

        COULD_NOT_CONNECT_TO_SERVER = CONNECT_ERROR,
        DENIED_BY_SERVER = AUTHENTICATE_ERROR,
        HELO_ClientKicked = NEEDMANUALRECONNECT + 1,
        SocketError,
    }
}
