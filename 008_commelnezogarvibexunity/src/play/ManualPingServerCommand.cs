/*
 * Command built on BaseCommands with the NetworkCommandConstants.COMMAND_CODE_AccManualPing code
 * and a false flag. It has no parameters of its own.
 */
using dorlavex.share.network;
using com.melnezo.garvibex.core.share;
using com.melnezo.garvibex.unity.common.command;
using com.melnezo.garvibex.unity.common.data;

namespace com.melnezo.garvibex.unity.play
{
    public class ManualPingServerCommand : BaseCommands
    {
        public ManualPingServerCommand()
            : base(NetworkCommandConstants.COMMAND_CODE_AccManualPing, false)
        {

        }

    }
}
