/*
 * Builds the ad-bonus request, command code 92, with bonus info and a check hash.
 */
using com.melnezo.garvibex.core.client.network;
using System.Security.Cryptography;
using com.melnezo.garvibex.core.share.extensions;
using dorlavex.share.network;

namespace com.melnezo.garvibex.unity.common.command
{
    public class GetAdBonusCommand : BaseCommands
    {
        public GetAdBonusCommand(string strAdBonusInfo, string strHashCheck)
            : base(92)
        {
            // The info fills the first custom slot and the hash the second; both are sent
            // unmodified.
            short baseCmd = NetworkConstants.OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX;
            Params[baseCmd++] = strAdBonusInfo;
            Params[baseCmd++] = strHashCheck;
        }
    }
}
