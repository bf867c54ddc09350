/*
 * Builds the outgoing attack request under code "PA". Starting at the first custom parameter
 * index, it writes the match number, action ID, cross-attack flag, hash check and new map, in that
 * order.
 */
using dorlavex.share;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.unity.common.command;

namespace com.melnezo.garvibex.unity.play
{
    public class AttackCommand : GameBaseCommand
    {
        public AttackCommand(EGameType gameType, int actionID,
            byte roomID, byte tableID,
            bool autoFlag, bool isCrossAttack,
            string matchNo, int hashCheck, byte[] newMap) : base(gameType, roomID, tableID, "PA", autoFlag)
        {
            short nParamIdx = NetworkConstants.OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX;
            Params[nParamIdx++] = matchNo;
            Params[nParamIdx++] = actionID;

            // Sent as the int 1 or 0, not as a bool.
            Params[nParamIdx++] = isCrossAttack ? 1 : 0;

            Params[nParamIdx++] = hashCheck;
            Params[nParamIdx++] = newMap;
        }
    }
}
