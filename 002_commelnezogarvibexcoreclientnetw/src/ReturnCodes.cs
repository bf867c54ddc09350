/*
 * Byte-valued success code, kept apart from the string codes in ResultCodes.
 */
namespace com.melnezo.garvibex.core.client.network
{
    internal class ReturnCodes
    {
        public const byte SUCCESS = 0;
    }
}
