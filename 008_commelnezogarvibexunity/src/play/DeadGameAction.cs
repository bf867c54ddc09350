/*
 * Game action with code "PT" recording a seat together with an EDeadReason. SeatNo is passed
 * separately from the base CausedSeatNo, so the two can name different seats.
 */
using dorlavex.share;
using com.melnezo.garvibex.core.client.network;
using com.melnezo.garvibex.core.client.unity;
using System;

namespace com.melnezo.garvibex.unity.play
{
    public class DeadGameAction : AbstractGameAction
    {
        

        public DeadGameAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime,
            int seatNo, EDeadReason deadReason)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "PT")
        {
            SeatNo = seatNo;
            DeadReason = deadReason;
        }

        public readonly int SeatNo;
        public readonly EDeadReason DeadReason;
    }
}
