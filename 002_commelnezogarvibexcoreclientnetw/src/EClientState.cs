/*
 * Client connection stages, numbered from zero: connecting, authenticating, connected,
 * disconnected.
 */
using System;

namespace com.melnezo.garvibex.core.client.network
{
    enum EClientState : Int32
    {
        Connecting = 0,
        Authenticating,
        Connected,
        Disconnected
    }
}
