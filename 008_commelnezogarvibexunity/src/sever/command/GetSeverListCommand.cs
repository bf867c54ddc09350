/*
 * Builds a game command for one game type that carries the group id in the first custom parameter
 * slot; the game type and group id are also kept as read-only fields.
 */
using com.melnezo.garvibex.unity.common.command;
using dorlavex.share;

namespace com.melnezo.garvibex.unity.sever.command
{
    public class GetSeverListCommand : GameBaseCommand 
    {
        public readonly EGameType GameType;
        public readonly string GroupId;
        public GetSeverListCommand(dorlavex.share.EGameType gameType, string groupId) : base(gameType, 0, 0, "V", false)
        {
            short idx = com.melnezo.garvibex.core.client.network.NetworkConstants.OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX;
            this.GameType = gameType;
            this.GroupId = groupId;
            this.Params[idx++] = groupId;
        }
    }
}
