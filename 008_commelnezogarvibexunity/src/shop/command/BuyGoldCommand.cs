/*
 * Builds the chip-credit network command for a purchase, carrying its transaction code, item id,
 * audit info and in-app transaction info, each also kept as a read-only field.
 */
using dorlavex.share;
using com.melnezo.garvibex.unity.common.command;

namespace com.melnezo.garvibex.unity.shop.command
{
    public class BuyGoldCommand : BaseCommands
    {
        public readonly string ItemID;
        public readonly string AuditInfo;
        public readonly string TransactionCode;
        public readonly string IAP_TransactionInfo;

        public BuyGoldCommand(string transactionCode, string itemID,string auditInfo,string iap_transactionInfo) : base(dorlavex.share.network.NetworkCommandConstants.COMMAND_CODE_ChipCredit, false)
        {
            short idx = com.melnezo.garvibex.core.client.network.NetworkConstants.OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX;
            this.ItemID = itemID;
            this.AuditInfo = auditInfo;
            this.TransactionCode = transactionCode;
            this.IAP_TransactionInfo = iap_transactionInfo;
            // idx++ puts the four values in consecutive slots from the custom start index:
            // transaction code at start, item id at start+1, audit info at start+2 and transaction
            // info at start+3.
            this.Params[idx++] = TransactionCode;
            this.Params[idx++] = ItemID;
            this.Params[idx++] = AuditInfo;
            this.Params[idx++] = IAP_TransactionInfo;
        }
    }
}
