/*
 * Builds the change-password request, command code 45, carrying hashes of the old and new
 * passwords.
 */
using com.melnezo.garvibex.core.client.network;
using System.Security.Cryptography;
using com.melnezo.garvibex.core.share.extensions;

namespace com.melnezo.garvibex.unity.common.command
{
    public class ChangePassCommand : BaseCommands
    {
        public ChangePassCommand(string oldPass, string newPass)
            : base(45)
        {
            // Slots start at the custom-index base: the old hash goes first and the new hash
            // second.
            short baseCmd = NetworkConstants.OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX;
            Params[baseCmd++] = oldPass.GetSimpleHash();
            Params[baseCmd++] = newPass.GetSimpleHash();
        }
    }
}
