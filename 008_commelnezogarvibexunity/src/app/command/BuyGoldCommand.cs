/*
 * Builds the network command for a chip credit purchase, keeping the purchase details in fields
 * and copying four of them into Params. ItemQueue is stored on the object but not sent.
 */
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common.command;
using com.melnezo.garvibex.unity.common.model;
using com.melnezo.garvibex.unity.common.signal;
using dorlavex.share.network;
using System.Runtime;

namespace com.melnezo.garvibex.unity.app.command
{
    public class BuyGoldCommand : BaseCommands
    {
        public readonly string ItemID;
        public readonly string AuditInfo;
        public readonly string TransactionCode;
        public readonly string IAP_TransactionInfo;
        public readonly string ItemQueue;

        public BuyGoldCommand(string transactionCode, string itemID, string auditInfo, string iap_transactionInfo, string itemQueue)
            : base(NetworkCommandConstants.COMMAND_CODE_ChipCredit, false)
        {
            short opCommandIndex = NetworkConstants.OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX;
            ItemID = itemID;
            AuditInfo = auditInfo;
            TransactionCode = transactionCode;
            IAP_TransactionInfo = iap_transactionInfo;
            ItemQueue = itemQueue;
            // Post-increment fills consecutive slots: with a start index of 10, these land in 10,
            // 11, 12 and 13, so reordering lines changes which slot each value occupies.
            Params[opCommandIndex++] = TransactionCode;
            Params[opCommandIndex++] = ItemID;
            Params[opCommandIndex++] = AuditInfo;
            Params[opCommandIndex++] = IAP_TransactionInfo;

        }
    }
}
