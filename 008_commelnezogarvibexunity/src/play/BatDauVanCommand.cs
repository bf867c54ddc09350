/*
 * Builds a game command with code "C" for the given room and table. After the shared parameters it
 * writes the seat number, then null into each of the next two custom slots; the auto flag goes to
 * the base.
 */
using dorlavex.share;
using com.melnezo.garvibex.unity.common.command;

namespace com.melnezo.garvibex.unity.play
{
    public class BatDauVanCommand : GameBaseCommand
    {
        public BatDauVanCommand(EGameType gameType, byte roomID, byte tableSequence, 
            int nSeatNo, bool autoFlag, string debugTurn = null, string debugCardList = null)
            : base(gameType, roomID, tableSequence, "C", autoFlag)
        {
            // start custom
            short nParamIdx = com.melnezo.garvibex.core.client.network.NetworkConstants.OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX;
            Params[nParamIdx++] = nSeatNo;
            Params[nParamIdx++] = null;
            Params[nParamIdx++] = null;
        }
        
    }
}
