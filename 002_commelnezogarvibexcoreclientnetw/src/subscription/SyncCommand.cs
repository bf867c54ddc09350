/*
 * A command that asks the server to resync one subscribed item, sent on channel C0. The values go
 * into consecutive custom parameter keys starting at OP_PARAM_START_CUSTOM_INDEX. From a start
 * index N, the item code goes to N, the sequences as a list to N+1, and the mode as a byte to N+2.
 */
using System;

namespace com.melnezo.garvibex.core.client.network.subscription
{
    internal class SyncCommand : CommandBase
    {
        public SyncCommand(Int16 commandCode,
                                     String itemCode,
                                     Int32[] sequences,
                                     SubscriptionMode mode)
            : base(commandCode,
                   EChannel.C0,
                   false,
                   true,
                   false)
        {
            this.SetName("SYNC");
            Int16 index = NetworkConstants.OP_PARAM_START_CUSTOM_INDEX;
            this[index++] = itemCode;
            this[index++] = NetworkConstants.ConvertArrayToList(sequences);
            this[index++] = (Byte)mode;
        }
    }
}
