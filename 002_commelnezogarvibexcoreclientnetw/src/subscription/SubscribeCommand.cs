/*
 * Builds a subscribe command on channel C0, unencrypted and reliable, carrying an item code and a
 * mode as custom parameters.
 */
namespace com.melnezo.garvibex.core.client.network.subscription
{
    internal class SubscribeCommand : CommandBase
    {
        public SubscribeCommand(short commandCode, string itemCode, byte mode)
            : base(commandCode, EChannel.C0, false, true, false) {
            SetName("SUBSCRIBE");
            // The counter starts at OP_PARAM_START_CUSTOM_INDEX (20) and post-increments, so
            // itemCode lands at key 20 and mode at key 21.
            short counter = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
            this[counter++] = itemCode;
            this[counter++] = mode;
        }       
    }
}
