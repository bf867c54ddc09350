/*
 * An empty internal signal type for killing a command's timeout.
 */
namespace com.melnezo.garvibex.core.client.network.signal
{
    internal class ServerKillTimeoutCommandSignalArgs
    {
    }
}
