using com.melnezo.garvibex.core.client.unity.network.belrinia;

namespace com.melnezo.garvibex.core.client.unity.network
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class NetworkService : BELRINIANetworkService
    {
    }
}
