using System.Threading;
using com.melnezo.garvibex.core.client.unity.network.belrinia;

namespace com.melnezo.garvibex.core.client.unity.network
{
    // ReSharper disable once ClassNeverInstantiated.Global
    public class NetworkManager : BELRINIANetworkManager
    {
        /// <summary>
        /// The parameters are passed through to BELRINIANetworkManager unchanged.
        /// </summary>
        public NetworkManager(int processID = 0, bool isMultiThreadModel = true,
            ThreadPriority priority = ThreadPriority.Normal)
            : base(processID, isMultiThreadModel, priority)
        {
        }

        /// <summary>
        ///     !!!! phải chạy trên main thread để init tham số debug bên Unity. Hơn nữa bên Unity phải init tham số trước khi start
        ///     NetworkManager bên Unity
        /// </summary>
        public static new void InitGlobal()
        {
            // Must run on the Unity main thread, before the NetworkManager is started.
            BELRINIANetworkManager.InitGlobal();
        }
    }
}
