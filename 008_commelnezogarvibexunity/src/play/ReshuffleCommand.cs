/*
 * Builds the reshuffle request under code "PR". After the shared parameters it writes the match
 * number, action ID, hash check and new map. This is the same layout as AttackCommand without the
 * cross-attack flag.
 */
using dorlavex.share;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.unity.common.command;

namespace com.melnezo.garvibex.unity.play
{
    public class ReshuffleCommand : GameBaseCommand
    {
        public ReshuffleCommand(EGameType gameType, int actionID,
            byte roomID, byte tableID,
            bool autoFlag, string matchNo, int hashCheck, byte[] newMap)
            : base(gameType, roomID, tableID, "PR", autoFlag)
        {
            short nParamIdx = NetworkConstants.OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX;
            Params[nParamIdx++] = matchNo;
            Params[nParamIdx++] = actionID;

            Params[nParamIdx++] = hashCheck;
            Params[nParamIdx++] = newMap;
        }
    }
}
