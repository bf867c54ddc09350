/*
 * Serves as the base for in-game requests: every subclass sends COMMAND_CODE_Games with game type,
 * room and table filled in.
 */
using com.melnezo.garvibex.core.client.network;
using dorlavex.share;
using dorlavex.share.network;
namespace com.melnezo.garvibex.unity.common.command
{
    public abstract class GameBaseCommand : CommandBase
    {
        public GameBaseCommand(EGameType gameType, byte roomID, byte tableID, string actionCode, bool autoFlag = false)
            : base(NetworkCommandConstants.COMMAND_CODE_Games, default(EChannel), false, true, autoFlag)
        {
            // actionCode names the sub-command within the shared games command code.
            this[NetworkConstants.OP_PARAM_SUB_COMMAND] = actionCode;
            this[NetworkConstants.OP_PARAM_GAME_TYPE] = gameType.Code;
            this[NetworkConstants.OP_PARAM_ROOM_INDEX] = roomID;
            this[NetworkConstants.OP_PARAM_TABLE_SEQUENCE] = tableID;
        }
    }
}
