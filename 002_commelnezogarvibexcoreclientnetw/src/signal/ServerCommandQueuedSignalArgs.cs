/*
 * An empty signal type, carrying no data when a command is queued.
 */
namespace com.melnezo.garvibex.core.client.network.signal
{
    public class ServerCommandQueuedSignalArgs
    {
    }
}
