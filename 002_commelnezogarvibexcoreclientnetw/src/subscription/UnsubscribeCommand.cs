/*
 * A command that unsubscribes one item on channel C0. The item code goes to the first custom
 * parameter key, and the mode byte goes to the next key.
 */
using System;

namespace com.melnezo.garvibex.core.client.network.subscription
{
    internal class UnsubscribeCommand : CommandBase
    {
        public UnsubscribeCommand (Int16 commandCode, String itemCode, Byte mode)
            : base(commandCode,
                   EChannel.C0,
                   false,
                   true,
                   false)
        {
            this.SetName("UNSUBSCRIBE");
            Int16 index = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
            this[index++] = itemCode;
            this[index++] = mode;
        }
    }
}
