/*
 * Game action with code "J", the same code LeaveSeatCommand sends. It records a seat number, an
 * account code and a LeaveReason.
 */
using dorlavex.share;
using System;

namespace com.melnezo.garvibex.unity.play
{
    public class LeaveSeatGameAction : AbstractGameAction
    {
        public LeaveSeatGameAction(int id, bool isFakeAction, string tableNo, string matchNo, int causedSeatNo, DateTime actionTime, 
            int seatNo, string accountCode, LeaveReason leaveReason)
            : base(id, isFakeAction, tableNo, matchNo, causedSeatNo, actionTime, "J")
        {
            SeatNo = seatNo;
            AccountCode = accountCode;
            LeaveReason = leaveReason;
        }


        public readonly int SeatNo;
        public readonly string AccountCode;
        public readonly LeaveReason LeaveReason;
    }
}
