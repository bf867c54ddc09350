/*
 * String result codes; "-2" matches the error code that the network manager's timeout sweep passes
 * to callbacks.
 */
namespace com.melnezo.garvibex.core.client.network
{
    internal class ResultCodes
    {
        public const string SUCCESS = "0";
        public const string NETWORK_ERROR = "-1";
        public const string TIME_OUT = "-2";
    }
}
