/*
 * Passes an EGameType to GameBaseCommand with two zeros and "V", and keeps it in the read-only
 * GameType field for later reading.
 */
using com.melnezo.garvibex.core.client;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.unity.common.command;
using dorlavex.share;

namespace com.melnezo.garvibex.unity.top.command
{
    public class GetTopRankCommand : GameBaseCommand
    {
        public readonly EGameType GameType;

        public GetTopRankCommand(EGameType gameType) : base(gameType, 0, 0, "V")
        {
            short basePos = NetworkConstants.OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX;
            this.GameType = gameType;
        }
    }
}
