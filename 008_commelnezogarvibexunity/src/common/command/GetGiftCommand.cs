/*
 * Builds the gift request: only COMMAND_CODE_GetGift, with no parameters.
 */
using dorlavex.share.network;
using com.melnezo.garvibex.core.client.network;
namespace com.melnezo.garvibex.unity.common.command
{
    public class GetGiftCommand : BaseCommands
    {
        public GetGiftCommand()
            : base(NetworkCommandConstants.COMMAND_CODE_GetGift)
        {
        }
    }
}
