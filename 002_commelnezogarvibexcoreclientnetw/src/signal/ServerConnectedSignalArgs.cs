/*
 * An empty signal type, raised with no data on server connection.
 */
namespace com.melnezo.garvibex.core.client.network.signal
{
    public class ServerConnectedSignalArgs
    {
    }
}
