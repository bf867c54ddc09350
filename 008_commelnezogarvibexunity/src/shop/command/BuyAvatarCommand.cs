/*
 * Builds the buy-asset network command, with the item id in the first custom parameter slot as the
 * only parameter it adds.
 */
using dorlavex.share;
using com.melnezo.garvibex.unity.common.command;

namespace com.melnezo.garvibex.unity.shop.command
{
    public class BuyAvatarCommand : BaseCommands
    {
        public readonly string ItemID;
        public readonly string AuditInfo;

        public BuyAvatarCommand(string itemID) : base(dorlavex.share.network.NetworkCommandConstants.COMMAND_CODE_BuyAsset, false)
        {

            short idx = com.melnezo.garvibex.core.client.network.NetworkConstants.OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX;
            this.ItemID = itemID;

            this.Params[idx++] = ItemID;
        }
    }
}
