/*
 * Builds the take-seat request under code "B" with the auto flag set to false. Through the indexer
 * it writes the password, seat number, buy-in amount and auto-buy-in flag, the flag converted to a
 * byte.
 */
using dorlavex.share;
using com.melnezo.garvibex.core.share.extensions;
using com.melnezo.garvibex.unity.common.command;

namespace com.melnezo.garvibex.unity.play
{
    public class TakeSeatCommand : GameBaseCommand
    {
        /// <summary>
        /// Keeps the requested seat readable on the command itself, besides the copy written into
        /// the parameters.
        /// </summary>
        public short SeatNo = -1;

        public TakeSeatCommand(EGameType gameType, byte roomID, byte tableSequence,
            string password, short seatNo, long buyInMoney, bool autoBuyIn)
            : base(gameType, roomID, tableSequence, "B", false)
        {
            SeatNo = seatNo;

            short nParamIdx = core.client.network.NetworkConstants.OP_PARAM_GAME_COMMAND_START_CUSTOM_INDEX;
            this[nParamIdx++] = password;
            this[nParamIdx++] = seatNo;
            this[nParamIdx++] = buyInMoney;
            this[nParamIdx++] = autoBuyIn.ToByte();
        }
        
    }
}
