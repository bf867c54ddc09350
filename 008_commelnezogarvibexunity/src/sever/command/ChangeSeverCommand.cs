/*
 * Builds the change-server network command and places the target server code in the first custom
 * parameter slot; SeverPresenter sends it and reads SeverCode back when the reply arrives.
 */
using com.melnezo.garvibex.unity.common.command;

namespace com.melnezo.garvibex.unity.sever.command
{
    public class ChangeSeverCommand : BaseCommands
    {
        public readonly string SeverCode;

        public ChangeSeverCommand(string severCode) : base(40, false)
        {
            short idx = com.melnezo.garvibex.core.client.network.NetworkConstants.OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX;
            this.SeverCode = severCode;

            this.Params[idx++] = SeverCode;
        }
    }
}
