/*
 * Builds the item-use request under code "PI". After the shared parameters it writes the match
 * number, the action ID and the item type as a string, in that order.
 */
using dorlavex.share;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.unity.common.command;

namespace com.melnezo.garvibex.unity.play
{
    public class MagicItemCommand : GameBaseCommand
    {
        public MagicItemCommand(EGameType gameType, int actionID,
            byte roomID, byte tableID,
            bool autoFlag, string matchNo, string itemType) : base(gameType, roomID, tableID, "PI", autoFlag)
        {
            short nParamIdx = NetworkConstants.OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX;
            Params[nParamIdx++] = matchNo;
            Params[nParamIdx++] = actionID;
            Params[nParamIdx++] = itemType;
        }        
    }
}
